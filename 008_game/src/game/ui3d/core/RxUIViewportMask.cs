/*
 * A shape whose render queueing and unqueueing go through the UI stage's mask queue, using its GPU
 * variables.
 */
using PlayScript;
using flash.display;
using game.ui3d.graphics;
namespace game.ui3d.core{
	public class RxUIViewportMask : RxShape {
		
		public RxUIViewportMask() {
		}
		
		protected override void QueueForRender() {
			RxUI3DStage.instance.QueueUIMaskForRender(m_gpuVars);
		}
		
		protected override void UnqueueForRender() {
			RxUI3DStage.instance.UnqueueUIMaskForRender(m_gpuVars);
		}
	}
}
