/*
 * Draws the 3D UI tree from a single static root. Render requires an empty matrix stack and pushes
 * a view matrix that scales stage pixels by the reciprocal of the stage width and height. It then
 * renders the root, clears texture slot 0, pops the view matrix, and throws if the tree left the
 * stack unbalanced.
 */
using flash.events;

using engine.core;
using engine.math;

using away3d;

using PlayScript;
using PlayScript.DynamicRuntime;
using Dyn=PlayScript.DynamicRuntime;

using game.ui.core;



namespace engine.ui
{
    public class RxUI3D : _root.Object
    {
		public static RxUI3DObject stage { get { return m_stage; } }
		private static RxUI3DObject m_stage = new RxUI3DObject();
		/// <summary>
		/// This stack is shared with RxUI3DObject.RenderChildren, which pushes and pops each
		/// child's matrix around that child's render.
		/// </summary>
		internal static RxMatrixStack m_matStack = new RxMatrixStack();
		private static RxMatrix4x4 m_view = new RxMatrix4x4();

		static public void Render(Stage3DProxy stage3DProxy)
		{
			if (m_matStack.GetStackPointer() != 0)
			{
				throw new _root.Error("", 0);
			}
			m_view.m00 = (float)(1.0 / RxUI.stageWidth);
			m_view.m11 = (float)(1.0 / RxUI.stageHeight);
			m_matStack.Push(m_view);
			m_stage.Render3D(stage3DProxy);
			stage3DProxy.SetTexture(0, null);
			m_matStack.Pop();
			if (m_matStack.GetStackPointer() != 0)
			{
				throw new _root.Error("missing pop on matrix stack", 0);
			}
		} // Render()

    } // class RxUI3D
}
