/*
 * Keeps one process-wide table from names to shader families in a dynamic object, with static add
 * and lookup, so a family created once can be fetched by name anywhere.
 */
using System;
using _root;
using away3d;
using PlayScript.DynamicRuntime;

namespace engine.graphics.shader
{

	public class  RxShaderFamilyManager : _root.Object {
		
		private static object	s_shaderFamilyMap = (object)_root.Object_fn.Object();

		// singleton methods
		//

		public static void AddShaderFamily(string name, RxShaderFamilyBase shaderFamily)
		{
			// Stores the family under its name through a cached set-index site; adding under an
			// existing name replaces that entry.
			SetIndexSite.Site.SetIndexToReference<RxShaderFamilyBase>(s_shaderFamilyMap, name, shaderFamily);
		}

		[Inline]
		public static RxShaderFamilyBase GetShaderFamily(string name)
		{
			return GetIndexSite.Site.GetIndexToReference<RxShaderFamilyBase>(s_shaderFamilyMap, name);
		}
		
		public RxShaderFamilyManager()
		{
		}

		private static class SetIndexSite {
			public static PSSetIndex Site = new PSSetIndex();
		}

		private static class GetIndexSite {
			public static PSGetIndex Site = new PSGetIndex();
		}
	}
}
