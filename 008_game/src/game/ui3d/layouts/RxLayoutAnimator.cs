/*
 * Animates a layout change in up to three phases, run one after another on one timeline. Removed
 * elements fade out, the remaining elements slide to their new layout positions, and added
 * elements fade in. Target positions come from the layout given to SetLayout, which must be called
 * before Animate. When the timeline finishes, or at once when there is nothing to tween,
 * OnAnimationComplete restores mouse input on removed elements and calls the completion callback.
 */
using _root;
using engine.core;
using flash.display;
using flash.errors;
using flash.events;
using flash.geom;
using flash.system;
using flash.text;
using flash.ui;
using flash.utils;
using engine.tween;
using engine.tween.easing;
using game.ui3d.core;

namespace game.ui3d.layouts
{
	public class RxLayoutAnimator : Object
	{
		private RxLayoutBase m_layout;
		private Timeline m_timeline;
		private global::System.Delegate m_completeCallback;
		private Vector<RxUI3DElement> m_removedElements;
		public RxLayoutAnimator() : base ()
		{
		}
		virtual public void SetLayout(RxLayoutBase layout)
		{
			m_layout = layout;
		}
		virtual public void Animate(Vector<RxUI3DElement> addedElements, Vector<RxUI3DElement> removedElements, Vector<RxUI3DElement> allElements, global::System.Delegate completeCallback = null)
		{
			m_completeCallback = completeCallback;
			m_removedElements = removedElements;
			// Each phase's delay is the sum of the earlier phases that actually ran. Example: with
			// removals and moves, added elements start fading at 0.6 s; without moves, at 0.3 s.
			const double REMOVED_DURATION = 0.300;
			const double MOVE_DURATION = 0.300;
			const double ADDED_DURATION = 0.300;
			double postDelay = 0;
			RxUI3DElement element;
			Array tweens = Array_fn.Array();
			if (removedElements != null && removedElements.length > 0)
			{
				for (int i = 0; i < removedElements.length; i++)
				{
					element = removedElements[i];
					// Removed elements ignore the mouse while they fade.
					element.mouseChildren = false;
					element.mouseEnabled = false;
					tweens.push(Tween.to(element, REMOVED_DURATION, Object_fn.Object(new string[] {"alpha"}, new object[] {0})));
				}
				postDelay += REMOVED_DURATION;
			}
			if (addedElements != null)
			{
				for (int i = 0; i < addedElements.length; i++)
				{
					element = addedElements[i];
					// Added elements snap to their targets first, so the move pass finds them
					// already in place and they only fade in.
					LayoutElement(element);
				}
			}
			if (allElements != null)
			{
				bool elementMoved = false;
				for (int i = 0; i < allElements.length; i++)
				{
					element = allElements[i];
					if (removedElements == null || removedElements.indexOf(element) == -1)
					{
						Point newPos = m_layout.GetLayoutPositionForIndex(element.GetCellIndex());
						if (newPos != null)
						{
							if (element.x != newPos.x || element.y != newPos.y)
							{
								elementMoved = true;
								tweens.push(Tween.to(element, MOVE_DURATION, Object_fn.Object(new string[] {"delay", "x", "y", "ease"}, new object[] {postDelay, newPos.x, newPos.y, new global::System.Func<double, double, double, double, double>(Sine.easeOut)})));
							}
						}
					}
				}
				// The move phase delays the fade-in only if some element actually moved.
				if (elementMoved)
				{
					postDelay += MOVE_DURATION;
				}
			}
			if (addedElements != null)
			{
				for (int i = 0; i < addedElements.length; i++)
				{
					element = addedElements[i];
					// Alpha is set to 0 at once, so added elements stay hidden during the earlier
					// phases.
					element.alpha = 0;
					tweens.push(Tween.to(element, ADDED_DURATION, Object_fn.Object(new string[] {"delay", "alpha"}, new object[] {postDelay, 1})));
				}
			}
			if (tweens != null && tweens.length > 0)
			{
				// A timeline still running is reused. New tweens are inserted at time 0 and rely
				// on their own delays.
				if (m_timeline == null)
				{
					m_timeline = new Timeline(Object_fn.Object(new string[] {"onComplete"}, new object[] {new global::System.Action(OnAnimationComplete)}));
				}
				m_timeline.insertMultiple(tweens, 0, "normal", 0);
			}
			else
			{
				// With nothing to tween, completion runs synchronously.
				EndAnimation();
			}
		}
		virtual public void EndAnimation()
		{
			if (m_timeline != null)
			{
				// Completing a running timeline draws its end and calls OnAnimationComplete.
				m_timeline.complete();
			}
			else
			{
				OnAnimationComplete();
			}
		}
		private bool LayoutElement(RxUI3DElement element)
		{
			Point point = m_layout.GetLayoutPositionForIndex(element.GetCellIndex());
			if (point != null)
			{
				if (element.x != point.x || element.y != point.y)
				{
					element.x = point.x;
					element.y = point.y;
					return true;
				}
			}
			return false;
		}
		virtual protected void OnAnimationComplete()
		{
			// Re-enables mouse input on the faded-out elements.
			if (m_removedElements != null)
			{
				RxUI3DElement element;
				for (int i = 0; i < m_removedElements.length; i++)
				{
					element = m_removedElements[i];
					element.mouseEnabled = true;
					element.mouseChildren = true;
				}
				m_removedElements = null;
			}
			if (m_completeCallback != null)
			{
				dynamic func = m_completeCallback;
				func();
			}
			// Clears state so the next Animate starts a fresh timeline.
			m_timeline = null;
			m_completeCallback = null;
		}
	}
}
