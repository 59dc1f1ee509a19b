/*
 * Sends a list of client leaderboard entries under message id 27248. Each entry serializes its
 * expiry, reward, header, nested participating record and image through the object-array helpers.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.specialevents
{
	public class RxSpecialEvents_UpdateClientLeaderboardData : RxNetMessageBase
	{
		
		/// <summary>
		/// Starts empty. FromBinary fills this same vector instead of assigning a new one, so any
		/// holder of this reference sees the entries that were read.
		/// </summary>
		public  Vector<RxSpecialEvents_ClientLeaderboardData> data = new Vector<RxSpecialEvents_ClientLeaderboardData>(0, false);

		public const  int messageId = 27248;

		public const  bool fixedSize = false;

		public RxSpecialEvents_UpdateClientLeaderboardData() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			return GetSize_object_array(data, typeof(RxSpecialEvents_ClientLeaderboardData), __referenceDate);
		}
		
		override public int GetId()
		{
			return messageId;
		}

		override public bool IsFixedSize()
		{
			return RxSpecialEvents_UpdateClientLeaderboardData.fixedSize;
		}
		
		override public bool IsCompressed()
		{
			return false;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_object_array(__data, data, typeof(RxSpecialEvents_ClientLeaderboardData), __referenceDate);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			Read_object_array(__data, data, typeof(RxSpecialEvents_ClientLeaderboardData), __referenceDate);
		}
	}

}
