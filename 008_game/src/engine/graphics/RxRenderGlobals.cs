/*
 * Keeps one static Stage3D proxy for the renderer; the profile and driver getters return null
 * until s_stage3DProxy is assigned.
 */
using System;

namespace engine.graphics
{
	public class RxRenderGlobals : _root.Object
	{
		public static away3d.Stage3DProxy s_stage3DProxy;
		public RxRenderGlobals()
		{}

		public static away3d.Stage3DProxy GetStage3DProxy()
		{
			return s_stage3DProxy;
		}

		public static string GetProfile()
		{
			if (s_stage3DProxy == null)
				return null;
			return s_stage3DProxy.GetProfile();
		}

		public static string GetDriver()
		{
			if (s_stage3DProxy == null)
				return null;
			return s_stage3DProxy.GetDriver();
		}
	}
}
