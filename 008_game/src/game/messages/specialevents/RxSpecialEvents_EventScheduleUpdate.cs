/*
 * Bundles current events, upcoming events and leaderboards into one message with id 50916, the
 * only message in these files that reports itself compressed. Each vector holds records that
 * serialize themselves. The vectors are driven through the base class's object-array helpers, with
 * the element type passed alongside each one.
 */
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.specialevents
{
	public class RxSpecialEvents_EventScheduleUpdate : RxNetMessageBase
	{
		
		/// <summary>
		/// The vectors start empty (length 0, not fixed) and are filled in place by FromBinary
		/// rather than replaced.
		/// </summary>
		public  Vector<RxSpecialEvent_EventScheduleData> events = new Vector<RxSpecialEvent_EventScheduleData>(0, false);
				
		public  Vector<RxSpecialEvent_EventScheduleData> upcomingEvents = new Vector<RxSpecialEvent_EventScheduleData>(0, false);
				
		public  Vector<RxSpecialEvent_LeaderboardData> leaderboards = new Vector<RxSpecialEvent_LeaderboardData>(0, false);

		public const  int messageId = 50916;

		public const  bool fixedSize = false;

		public RxSpecialEvents_EventScheduleUpdate() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			return GetSize_object_array(this.events, typeof(RxSpecialEvent_EventScheduleData), __referenceDate) + GetSize_object_array(this.upcomingEvents, typeof(RxSpecialEvent_EventScheduleData), __referenceDate) + GetSize_object_array(this.leaderboards, typeof(RxSpecialEvent_LeaderboardData), __referenceDate);
		}
		
		override public int GetId()
		{
			return messageId;
		}

		override public bool IsFixedSize()
		{
			return RxSpecialEvents_EventScheduleUpdate.fixedSize;
		}
		
		override public bool IsCompressed()
		{
			// Returns true, unlike every other message here. No compression is performed inside
			// this class itself.
			return true;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The order is upcomingEvents, then leaderboards, then events, which differs from both
			// the field order and GetBinarySize. FromBinary must read the three arrays in exactly
			// this sequence.
			Write_object_array(__data, this.upcomingEvents, typeof(RxSpecialEvent_EventScheduleData), __referenceDate);
			Write_object_array(__data, this.leaderboards, typeof(RxSpecialEvent_LeaderboardData), __referenceDate);
			Write_object_array(__data, this.events, typeof(RxSpecialEvent_EventScheduleData), __referenceDate);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			Read_object_array(__data, this.upcomingEvents, typeof(RxSpecialEvent_EventScheduleData), __referenceDate);
			Read_object_array(__data, this.leaderboards, typeof(RxSpecialEvent_LeaderboardData), __referenceDate);
			Read_object_array(__data, this.events, typeof(RxSpecialEvent_EventScheduleData), __referenceDate);
		}
	}

}
