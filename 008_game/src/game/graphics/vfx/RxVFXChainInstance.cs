/*
 * Keeps a private instance of a world FX chain for a transform in the scene. The constructor
 * creates that instance from a template chain, and Delete releases it before running the base
 * transform's cleanup. As a debug aid, it can also show the chain's name as a label on screen,
 * placed at the transform's projected position.
 */
using engine.graphics;
using engine.graphics.camera;
using engine.graphics.vfx;
using engine.math;
using flash.display;
using flash.text;
using away3d;

namespace game.graphics.vfx
{
	public class RxVFXChainInstance : RxInstanceTransform
	{
		protected RxWorldFXChain m_vfxChain;
		
		
		public RxVFXChainInstance(RxWorldFXChain vfxChain)
		{
			// A null template leaves m_vfxChain null; Delete, GetVFXChain and the debug label all
			// accept that state.
			m_vfxChain = (vfxChain == null) ? null : vfxChain.CreateInstance();
		}
		
		override public void Delete()
		{
			if (m_vfxChain != null)
			{
				m_vfxChain.DeleteInstance();
				m_vfxChain = null;
			}
			
			base.Delete();
		}
		
		public virtual RxWorldFXChain GetVFXChain()
		{
			return m_vfxChain;
		}

		// DEBUG
		private TextField m_debugText;
		
		public virtual void UpdateDebugText(Sprite sprite, RxCamera3D camera, View3D view, RxVector4 pos0, RxVector4 pos1)
		{
			// The label is created once and added only to the sprite passed on that first call;
			// later calls reuse it even if another sprite is given.
			if (m_debugText == null)
			{
				m_debugText = new TextField();
				m_debugText.textColor = 0xFFFF00;
				m_debugText.scaleX = 1;
				m_debugText.scaleY = 1;
				m_debugText.background = true;
				m_debugText.backgroundColor = 0;
				m_debugText.alpha = 0.75;
				m_debugText.autoSize = TextFieldAutoSize.LEFT;
				sprite.addChild(m_debugText);
			}
			
			RxVector4 posCenter = new RxVector4(0, 0, 0, 0);
			GetMatrix().ExtractTranslation(posCenter);
			posCenter.w = 1;
			camera.TransformToViewport(pos0, posCenter, 0, 0, view.width, view.height);
			RxVector4.Add(pos1, posCenter, new RxVector4(100, 100, -100));
			camera.TransformToViewport(pos1, pos1, 0, 0, view.width, view.height);
			
			// x0 and x1 average back to pos0.x, so the label's left edge ends 50 pixels left of
			// the projected centre; for example, pos0.x 400 gives x 350.
			double halfW = (pos1.x - pos0.x) / 2;
			double x0 = (pos0.x - halfW);
			double x1 = (pos0.x + halfW);
			double y = pos0.y;
			
			m_debugText.mouseEnabled = false;
			m_debugText.x = (x0 + x1) / 2 - 50;
			m_debugText.y = y;
			m_debugText.text = (m_vfxChain == null) ? "(null VFX chain)\n" : (m_vfxChain.GetName() + "\n");
			m_debugText.visible = true;
		}
		
		public virtual void DisableDebugText()
		{
			if (m_debugText != null)
			{
				m_debugText.visible = false;
			}
		}
	} 
}
