/*
 * Keeps a single RxGameKit in a static field, and the constructor throws if one already exists.
 * The base class reports unavailable, returns no player id and does nothing on Initialize or
 * OnReady; these virtual members are meant to be overridden.
 */
using System;
using engine.core;
using PlayScript;

namespace engine
{
	public class RxGameKit : _root.Object, RxISignal
	{
		public RxGameKit()
		{
			if (s_instance != null)
			{
				throw new _root.Error();
			}
			s_instance = this;
		}

		public static RxGameKit instance
		{
			get { return s_instance; }
		}

		public virtual int GetAvailability()
		{
			return RxGameKit.kAvailability_Unavailable;
		}

		public virtual string GetPlayerId()
		{
			return null;
		}

		public virtual void Initialize() { }

		public virtual void OnReady(Delegate callback) { }

		private static RxGameKit s_instance;

		public const int kAvailability_Unavailable = 0;
		public const int kAvailability_Unknown     = 1;
		public const int kAvailability_InitFailed  = 2;
		public const int kAvailability_Available   = 3;
	}
}
