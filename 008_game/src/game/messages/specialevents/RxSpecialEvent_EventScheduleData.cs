/*
 * Describes one scheduled special event: its id, start and end dates, recurrence counts, and
 * string keys for announcements, dialogs, FAQ text, currency, gating and toaster display. It has
 * no message id of its own and travels inside the arrays of RxSpecialEvents_EventScheduleUpdate.
 * Sizing sums the fields in declaration order, while ToBinary and FromBinary walk a fixed,
 * shuffled order that must match on both sides. Both dates are encoded against the __referenceDate
 * the caller passes in.
 */
using System;
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.specialevents
{
	public class RxSpecialEvent_EventScheduleData : RxNetMessageBase
	{
		
		public string eventId = default(string);

		/// <summary>
		/// Stays NaN until FromBinary assigns a date that has been read.
		/// </summary>
		public double startDate = Double.NaN;

		public double endDate = Double.NaN;

		/// <summary>
		/// numberOfRecurrences and recurInterval are the only fields that are neither strings nor
		/// dates, and each is written as an int32.
		/// </summary>
		public int numberOfRecurrences = (int)(0);

		public int recurInterval = (int)(0);

		public string announcement_id = default(string);

		public string eventTags = default(string);

		public string notificationGroup = default(string);

		public string announceheader_id = default(string);

		public string announcedetail_id = default(string);

		public string announceimage = default(string);

		public string announceaccept_id = default(string);

		public string announceclose_id = default(string);

		public string announcedialog_id = default(string);

		public string announcedialog_context = default(string);

		public string feature_dialog_bonusid = default(string);

		public string statusMessageId = default(string);

		public string gate_mission = default(string);

		public string eventCurrency = default(string);

		public string faqtitle = default(string);

		public string faqdescription = default(string);

		public string toasterIcon = default(string);

		public string toasterType = default(string);
		
		public const  bool fixedSize = false;

		public RxSpecialEvent_EventScheduleData() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// The trailing 8 covers the two int32 fields, at 4 bytes each. The date sizes take
			// __referenceDate, so pass the same reference here as to ToBinary or the total may not
			// match what gets written.
			return GetSize_String(eventId) + GetSize_RxDate(startDate, __referenceDate) + GetSize_RxDate(endDate, __referenceDate) + GetSize_String(announcement_id) + GetSize_String(eventTags) + GetSize_String(notificationGroup) + GetSize_String(announceheader_id) + GetSize_String(announcedetail_id) + GetSize_String(announceimage) + GetSize_String(announceaccept_id) + GetSize_String(announceclose_id) + GetSize_String(announcedialog_id) + GetSize_String(announcedialog_context) + GetSize_String(feature_dialog_bonusid) + GetSize_String(statusMessageId) + GetSize_String(gate_mission) + GetSize_String(eventCurrency) + GetSize_String(faqtitle) + GetSize_String(faqdescription) + GetSize_String(toasterIcon) + GetSize_String(toasterType) + 8;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The field order here does not follow declaration order. FromBinary reads in the same
			// sequence, so adding, removing or moving a field means changing this method,
			// FromBinary and GetBinarySize together.
			Write_String(__data, announceheader_id);
			Write_String(__data, eventId);
			Write_String(__data, announcedetail_id);
			Write_String(__data, notificationGroup);
			Write_int32(__data, recurInterval);
			Write_String(__data, faqtitle);
			Write_String(__data, toasterType);
			Write_int32(__data, numberOfRecurrences);
			Write_String(__data, toasterIcon);
			Write_String(__data, faqdescription);
			Write_RxDate(__data, startDate, __referenceDate);
			Write_String(__data, announceclose_id);
			Write_String(__data, announceaccept_id);
			Write_String(__data, gate_mission);
			Write_String(__data, announceimage);
			Write_String(__data, announcedialog_context);
			Write_String(__data, statusMessageId);
			Write_String(__data, feature_dialog_bonusid);
			Write_String(__data, eventTags);
			Write_RxDate(__data, endDate, __referenceDate);
			Write_String(__data, eventCurrency);
			Write_String(__data, announcement_id);
			Write_String(__data, announcedialog_id);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Mirrors ToBinary field for field. A single read out of step would shift every later
			// string and corrupt the counts and dates that follow.
			announceheader_id = Read_String(__data);
			eventId = Read_String(__data);
			announcedetail_id = Read_String(__data);
			notificationGroup = Read_String(__data);
			recurInterval = Read_int32(__data);
			faqtitle = Read_String(__data);
			toasterType = Read_String(__data);
			numberOfRecurrences = Read_int32(__data);
			toasterIcon = Read_String(__data);
			faqdescription = Read_String(__data);
			startDate = Read_RxDate(__data, __referenceDate);
			announceclose_id = Read_String(__data);
			announceaccept_id = Read_String(__data);
			gate_mission = Read_String(__data);
			announceimage = Read_String(__data);
			announcedialog_context = Read_String(__data);
			statusMessageId = Read_String(__data);
			feature_dialog_bonusid = Read_String(__data);
			eventTags = Read_String(__data);
			endDate = Read_RxDate(__data, __referenceDate);
			eventCurrency = Read_String(__data);
			announcement_id = Read_String(__data);
			announcedialog_id = Read_String(__data);
		}
	}

}
