using System;
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace engine.social
{	
	///
	/// Cross-platform NUI Interfaces communication channels.
	/// 

	public class RxSocialChannels : _root.Object
	{
		/// <summary>
		/// Channel code for the Facebook social network, compared as a plain string.
		/// </summary>
		public const string SOCIAL_CHANNEL_FACEBOOK    = "fb";
		
		/** Game network social channel */
		public const string SOCIAL_CHANNEL_RUMBLE_GAMES = "rg";
		
	}
}
