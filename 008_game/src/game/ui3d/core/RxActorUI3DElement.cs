/*
 * Binds a 3D UI element to an actor so that it follows that actor on screen. The constructor
 * stores the element, an offset and a placement string. SetActor uses them to build an anchor
 * tying the element to the new actor, then calls UpdateDisplay so subclasses can refresh their
 * content. Show and Hide add or remove the element on the shared UI3D stage, separately from any
 * actor binding.
 */
using System;
namespace game.ui3d.core
{
	public class RxActorUI3DElement : _root.Object
	{
#pragma warning disable 0109
		protected RxUI3DElement m_ui3dElement;

		public const int TOOLTIP_Y_OFFSET = 0;

		protected game.actor.RxActorState m_actor;

		private RxUIAnchor m_anchor;

		private flash.geom.Point m_offsetPoint;

		private string m_placementString;
#pragma warning restore 0109

		public RxActorUI3DElement (RxUI3DElement ui3dElement, flash.geom.Point offsetPoint = default(flash.geom.Point), string placement = "top")
		{
			m_actor = null;
			m_ui3dElement = ui3dElement;
			// A null offset becomes (0, 0), so the anchor always gets a point.
			m_offsetPoint = offsetPoint != null ? offsetPoint : new flash.geom.Point((double)0, (double)0);
			m_placementString = placement;
		}

		public virtual void SetActor (game.actor.RxActorState actor)
		{
			if (m_actor != null) {
				if (m_anchor != null) {};
				// Rebinding drops the old anchor first; passing a null actor leaves the element
				// with no anchor.
				m_anchor = null;
			}
			m_actor = actor;
			if (m_actor != null) {
				var view =engine.core.RxStage.stage;
				var dw =ui3d.core.RxUI3DStage.instance.width;
				var dh =ui3d.core.RxUI3DStage.instance.height;
				m_anchor = new RxUIAnchor(m_ui3dElement);
				m_anchor.SetPositionOffset(m_offsetPoint);
				m_anchor.AnchorToActor(m_actor, false);
				m_anchor.SetPlacement(m_placementString, true);
				this.UpdateDisplay();
			};
		}

		public virtual void UpdateDisplay ()
		{
		}

		public virtual void Show ()
		{
			ui3d.core.RxUI3DStage.instance.AddElementToLayer(m_ui3dElement, 0, -1);
		}

		public virtual void Hide ()
		{
			ui3d.core.RxUI3DStage.instance.RemoveElementFromLayer(m_ui3dElement);
		}
	}
}
