/*
 * Carries a region id and a locale id; it is an RxUI3DElement but adds only these two strings.
 */
using PlayScript;
using game.asset;
using game.core;
using game.data;
using game.ui3d;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript.DynamicRuntime;

namespace _AS3_RxWelcomeScreen_1380
{
	public class RegionData : RxUI3DElement
	{
		public string regionId;

		public string localeId;

		public RegionData(string regionId, string localeId) : base()
		{
			this.regionId = regionId;
			this.localeId = localeId;
		}
	}
}
