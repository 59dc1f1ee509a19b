/*
 * Sends a story id and an explicit flag under message id 41438, with the flag packed into one byte
 * after the string.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.social
{
	public class RxSocial_TriggerOpenGraphStory : RxNetMessageBase
	{
		
		public string storyId = default(string);

		/// <summary>
		/// Needs the @ prefix because explicit is a C# keyword.
		/// </summary>
		public uint @explicit = (uint)(0);
		
		public const  int messageId = 41438;

		public const  bool fixedSize = false;

		public RxSocial_TriggerOpenGraphStory() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// The + 1 is the single byte that Write_uint8 emits for @explicit, so a storyId whose
			// string size is n gives n + 1.
			return GetSize_String(storyId) + 1;
		}
		
		override public int GetId()
		{
			return messageId;
		}

		override public bool IsFixedSize()
		{
			return RxSocial_TriggerOpenGraphStory.fixedSize;
		}
		
		override public bool IsCompressed()
		{
			return false;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_String(__data, storyId);
			Write_uint8(__data, @explicit);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			storyId = Read_String(__data);
			@explicit = Read_uint8(__data);
		}
	}

}
