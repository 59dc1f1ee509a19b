using System;
using engine.mobile;

namespace engine.samsung
{
	/// <summary>
	/// The Samsung store. The app registers its implementation as the initializer; Init creates
	/// it, and it becomes the RxInAppPurchasing instance. Without one, Init does nothing.
	/// </summary>
	public class RxInAppPurchasing_Samsung : RxInAppPurchasing
	{
		protected static Action s_initializer = null;

		public static void Init()
		{
			if (s_initializer != null) s_initializer();
		}
	}
}
