/*
 * Names five jewel-quality codes, 0–4 (superior, epic, legendary, artifact, relic), each with a
 * one-letter string and a full-word string. The class only holds constants and overrides none of
 * the message methods.
 */
using engine.network;

namespace game.messages.mission
{
	public class RxTournament_JewelQualities : RxNetMessageBase
	{
		/// <summary>
		/// Declaration order is not numeric order, so go by the assigned values and not by their
		/// position here.
		/// </summary>
		public const uint SUPERIOR = 0u;
		public const string SUPERIOR_LETTER = "s";
		public const uint RELIC = 4u;
		public const string EPIC_LETTER = "e";
		public const string ARTIFACT_LETTER = "a";
		public const uint ARTIFACT = 3u;
		public const string SUPERIOR_WORD = "superior";
		public const string RELIC_WORD = "relic";
		public const uint LEGENDARY = 2u;
		public const string LEGENDARY_WORD = "legendary";
		public const string ARTIFACT_WORD = "artifact";
		public const uint EPIC = 1u;
		public const string RELIC_LETTER = "r";
		public const string LEGENDARY_LETTER = "l";
		public const string EPIC_WORD = "epic";

		public RxTournament_JewelQualities()
		{
		}
	}
}
