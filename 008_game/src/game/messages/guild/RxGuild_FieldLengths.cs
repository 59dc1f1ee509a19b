/*
 * Holds four unsigned length constants, NAME_MIN, NAME, MOTTO and MOTD, and adds no serialization
 * members.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
namespace game.messages.guild{
	public class RxGuild_FieldLengths : RxNetMessageBase
	{
		public const uint NAME_MIN = 3;
		public const uint MOTTO = 50;
		public const uint MOTD = 150;
		public const uint NAME = 30;
		public RxGuild_FieldLengths() { }
	}
}
