/*
 * Holds a region id and locale id given at construction, in fields that hide same-named base
 * members.
 */
using game.ui3d.core;
using PlayScript;
using _root;
using PlayScript.DynamicRuntime;


namespace _AS3_RxWelcomeScreen_1420
{
	public class RegionData : RxUI3DElement
	{
		public RegionData (string regionId, string localeId)
		{
			this.regionId = regionId;
			this.localeId = localeId;
		}

		new public string regionId;
		new public string localeId;
	}
}
