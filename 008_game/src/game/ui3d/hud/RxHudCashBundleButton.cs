/*
 * Shows a HUD button advertising a promotional cash bundle, with a countdown label. While on stage
 * it sits in the update queue, and each Update decides visibility: it shows only in the hub, when
 * the dialog manager allows the promotion and the bundle's end time is still ahead.
 */
using _root;
using engine.core;
using engine.localization;
using game.messages.inAppPurchasing;
using game.store;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.hud
{
	public class RxHudCashBundleButton : RxButton
	{
		private RxCashBundle m_bundle;
		private RxTextLabel m_timeRemainingLabel;
		private bool m_debugShow;

		public RxHudCashBundleButton() : base()
		{
		}
		
		protected override void RegisterSkinParts()
		{
			base.RegisterSkinParts();
			
			DefineSkinPart("timeRemainingLabel", true, (RxTextLabel element) =>
			{
				m_timeRemainingLabel = element;
				m_timeRemainingLabel.visible = false;
			});
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			AddToUpdateQueue();
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();

			RemoveFromUpdateQueue();
		}
		
		public override void Update(double deltaTime)
		{
			if (RxMain.InHub())
			{
				if (Rx3DDialogManager.instance.ShouldShowCashBundlePromotionButton())
				{
					m_bundle = RxCashBundleManager.instance.GetPromotionalCashBundle();
					double now = RxDate.Now(true);
					if (m_bundle.endDate > now)
					{
						if (m_timeRemainingLabel != null)
						{
							// Times are in milliseconds and rounded up to whole seconds; 1500 ms
							// left gives 2, so the label does not read 0 while the bundle is
							// active.
							int seconds = (int)Math.ceil((m_bundle.endDate - now) / 1000.0);
							m_timeRemainingLabel.text = RxLocalizedDate.SecondsFormattedWithPreset(seconds, RxLocalizedDate.DateTime_FormatPreset.SIMPLE_COUNTDOWN);
							m_timeRemainingLabel.visible = true;
						}
						visible = true;
					}
					else
					{
						visible = false;
					}
				}
				else if (m_debugShow)
				{
					visible = true;
				}
				else
				{
					visible = false;
				}
			}
			else
			{
				visible = false;
			}
		}

		public virtual void ShowDebug(bool value)
		{
		}
	}
}
