/*
 * Shows a spinning icon and an optional label while work is in progress, built from an XFL skin
 * symbol. Skin parts start hidden; Start and Stop toggle them, run or kill an endless rotation
 * tween and, when auto-hide is on, show or hide the whole control. Calls made before the skin's
 * children exist are kept: a pending Start is replayed once they are created, and a label id is
 * queued as an init callback.
 */
using engine.tween;
using engine.tween.easing;
using game.ui3d.core;
using PlayScript;
using System;
namespace game.ui3d.controls
{
	public class RxBusyIndicator : RxXFLElement
	{
		public RxBusyIndicator(string xflFileName = default(string), string symbolName = default(string), bool preloadBitmaps = default(bool), uint frame = 0) : base(default(string), default(string), false, 0)
		{
			m_defaultXFLFileName = "globals";
			m_defaultXFLSymbolName = "(game.ui3d.controls.RxBusyIndicator)busyIndicator";
		}
		/// <summary>
		/// Null until the skin part is registered, so every use is guarded.
		/// </summary>
		protected RxUI3DElement m_icon;
		protected RxTextLabel m_labelField;
		private bool m_autoHide = true;
		private bool m_running;
		protected override void RegisterSkinParts()
		{
			// Both parts begin hidden and only appear when Start runs.
			DefineSkinPart("icon", true, new Action<RxUI3DElement>((RxUI3DElement element) =>
			{
				m_icon = element;
				m_icon.visible = false;
			}));
			DefineSkinPart("labelField", true, new Action<RxTextLabel>((RxTextLabel element) =>
			{
				m_labelField = element;
				m_labelField.visible = false;
			}));
		}
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// Start may have run before the skin parts existed, setting the flag without starting
			// the tween. Clearing the flag lets the replayed Start get past its early return.
			if (success && m_running)
			{
				m_running = false;
				Start();
			}
		}
		public virtual void SetAutoHide(bool value)
		{
			m_autoHide = value;
			// The control stays visible while running, or always when auto-hide is off.
			visible = m_running || !value;
		}
		public virtual void SetIconSize(int w, int h)
		{
			if (m_icon != null)
			{
				m_icon.width = w;
				m_icon.height = h;
				// Offsets by half the size, so a 32 by 32 icon sits at 16, 16.
				m_icon.x = w * 0.5;
				m_icon.y = h * 0.5;
				InvalidateBounds(false);
			}
		}
		public virtual void Toggle(bool value)
		{
			if (value)
			{
				Start();
			}
			else
			{
				Stop();
			}
		}
		public virtual void Start()
		{
			// The guard keeps repeat calls from stacking a second rotation tween.
			if (m_running)
			{
				return;
			}
			m_running = true;
			if (m_icon != null)
			{
				m_icon.visible = true;
				// Resetting to 0 makes each one-unit cycle a full 360-degree turn, and linear
				// easing keeps the spin speed constant.
				m_icon.rotation = 0;
				Tween.to(m_icon, 1, (object)_root.Object_fn.Object(
					new string[] { "rotation", "repeat", "ease" },
					new object[] { 360, -1, new Func<double, double, double, double, double>(Linear.easeNone) }));
			}
			if (m_labelField != null)
			{
				m_labelField.visible = true;
			}
			if (m_autoHide)
			{
				visible = true;
			}
		}
		public virtual void Stop()
		{
			if (!m_running)
			{
				return;
			}
			m_running = false;
			if (m_icon != null)
			{
				m_icon.visible = false;
				// Kills the endless tween, which would otherwise keep animating the hidden icon.
				Tween.killTweensOf(m_icon, true);
			}
			if (m_labelField != null)
			{
				m_labelField.visible = false;
			}
			if (m_autoHide)
			{
				visible = false;
			}
		}
		public virtual bool IsRunning()
		{
			return m_running;
		}
		public virtual void SetLabelId(string localeId, _root.Array @params = default(_root.Array))
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<string, _root.Array>(SetLabelId), new object[] { localeId, @params });
			// Before the children exist the label field is null, so the call is queued with its
			// arguments and runs again later.
			if (m_childrenCreated)
			{
				if (m_labelField != null)
				{
					m_labelField.SetLocaleId(localeId, @params, false);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string, _root.Array>(SetLabelId), args);
			}
		}
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// Leaving the stage stops the spinner and its tween.
			Stop();
		}
	}
}
