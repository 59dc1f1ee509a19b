/*
 * Describes the client's device, platform, browser, social network, screen size and measured CDN
 * bandwidth, and serializes all of it as fourteen strings and six 32-bit integers. The wire order
 * is not the declaration order: ToBinary and FromBinary follow one shared sequence that starts
 * with flashVersion and ends with flashType, so any field added or moved must go at the same point
 * in both. GetBinarySize is an order-free sum, so it only needs one string term per string plus
 * the fixed integer bytes. Instances travel inside the login player message's clientInfo array.
 */
using engine.network;
using flash.utils;

namespace game.messages.login
{
	public class RxLogin_ClientInfo : RxNetMessageBase
	{
		public string device;
		
		public string os;
		
		public string target;
		
		/// <summary>
		/// HTML navigator locale
		/// </summary>
		public string systemLanguage;
		
		public string browserName;
		
		public string browserVersion;
		
		public string socialNetwork;
		
		public string socialNetworkUserId;
		
		public string graphicsDriverType;
		
		public string flashVersion;
		
		/// <summary>
		/// Specify 'Flash.windowed' or 'Flash.fullscreen' or 'Flash.fullscreen-interactive'
		/// </summary>
		public string flashType;
		
		/// <summary>
		/// Screen size is sent as two signed 32-bit values, with height written before width.
		/// </summary>
		public int screenWidth;
		
		public int screenHeight;
		
		public string landingUrl;
		
		/// <summary>
		/// pipe separated list of ids
		/// </summary>
		public string testGroups;
		
		/// <summary>
		/// The sample count and the three bandwidth figures are sent as independent int32 values,
		/// scattered through the ToBinary sequence rather than grouped.
		/// </summary>
		public int cdnBandwidthNumSamples;
		
		public int cdnBandwidthMinKbps;
		
		public int cdnBandwidthAvgKbps;
		
		public int cdnBandwidthMaxKbps;
		
		/// <summary>
		/// Tracks the distribution channel for web, desktop, or app store package channels
		/// </summary>
		public string packageChannel;
		
		public const bool fixedSize = false;
		
		public RxLogin_ClientInfo()
		{
		}
		
		public override int GetBinarySize(double __referenceDate)
		{
			// 24 is the six int32 fields at 4 bytes each: screenWidth, screenHeight and the four
			// CDN bandwidth values. The fourteen strings are sized one by one.
			return RxNetMessageBase.GetSize_String(this.device) + RxNetMessageBase.GetSize_String(this.os) + RxNetMessageBase.GetSize_String(this.target) + RxNetMessageBase.GetSize_String(this.systemLanguage) + RxNetMessageBase.GetSize_String(this.browserName) + RxNetMessageBase.GetSize_String(this.browserVersion) + RxNetMessageBase.GetSize_String(this.socialNetwork) + RxNetMessageBase.GetSize_String(this.socialNetworkUserId) + RxNetMessageBase.GetSize_String(this.graphicsDriverType) + RxNetMessageBase.GetSize_String(this.flashVersion) + RxNetMessageBase.GetSize_String(this.flashType) + RxNetMessageBase.GetSize_String(this.landingUrl) + RxNetMessageBase.GetSize_String(this.testGroups) + RxNetMessageBase.GetSize_String(this.packageChannel) + 24;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// Strings and integers are interleaved; this exact sequence is the wire format.
			RxNetMessageBase.Write_String(__data, this.flashVersion);
			RxNetMessageBase.Write_String(__data, this.systemLanguage);
			RxNetMessageBase.Write_int32(__data, this.cdnBandwidthMaxKbps);
			RxNetMessageBase.Write_int32(__data, this.cdnBandwidthMinKbps);
			RxNetMessageBase.Write_String(__data, this.device);
			RxNetMessageBase.Write_String(__data, this.browserVersion);
			RxNetMessageBase.Write_String(__data, this.browserName);
			RxNetMessageBase.Write_int32(__data, this.screenHeight);
			RxNetMessageBase.Write_int32(__data, this.screenWidth);
			RxNetMessageBase.Write_String(__data, this.target);
			RxNetMessageBase.Write_String(__data, this.graphicsDriverType);
			RxNetMessageBase.Write_String(__data, this.packageChannel);
			RxNetMessageBase.Write_String(__data, this.landingUrl);
			RxNetMessageBase.Write_int32(__data, this.cdnBandwidthAvgKbps);
			RxNetMessageBase.Write_String(__data, this.os);
			RxNetMessageBase.Write_String(__data, this.socialNetwork);
			RxNetMessageBase.Write_int32(__data, this.cdnBandwidthNumSamples);
			RxNetMessageBase.Write_String(__data, this.socialNetworkUserId);
			RxNetMessageBase.Write_String(__data, this.testGroups);
			RxNetMessageBase.Write_String(__data, this.flashType);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Must read in exactly the ToBinary sequence; swapping two string reads would hand one
			// field's text to another, and swapping a string with an int32 would throw off every
			// later read.
			this.flashVersion = RxNetMessageBase.Read_String(__data);
			this.systemLanguage = RxNetMessageBase.Read_String(__data);
			this.cdnBandwidthMaxKbps = RxNetMessageBase.Read_int32(__data);
			this.cdnBandwidthMinKbps = RxNetMessageBase.Read_int32(__data);
			this.device = RxNetMessageBase.Read_String(__data);
			this.browserVersion = RxNetMessageBase.Read_String(__data);
			this.browserName = RxNetMessageBase.Read_String(__data);
			this.screenHeight = RxNetMessageBase.Read_int32(__data);
			this.screenWidth = RxNetMessageBase.Read_int32(__data);
			this.target = RxNetMessageBase.Read_String(__data);
			this.graphicsDriverType = RxNetMessageBase.Read_String(__data);
			this.packageChannel = RxNetMessageBase.Read_String(__data);
			this.landingUrl = RxNetMessageBase.Read_String(__data);
			this.cdnBandwidthAvgKbps = RxNetMessageBase.Read_int32(__data);
			this.os = RxNetMessageBase.Read_String(__data);
			this.socialNetwork = RxNetMessageBase.Read_String(__data);
			this.cdnBandwidthNumSamples = RxNetMessageBase.Read_int32(__data);
			this.socialNetworkUserId = RxNetMessageBase.Read_String(__data);
			this.testGroups = RxNetMessageBase.Read_String(__data);
			this.flashType = RxNetMessageBase.Read_String(__data);
		}
	}
}
