/*
 * Shows a timer view for the local hero while the promotion request is pending. The timer stays
 * hidden until ShowAnimation initializes it. ShowAnimation runs from whichever of
 * OnChildrenCreated or OnAddedToStage finds both the children and the stage ready. Removal from
 * the stage closes the view.
 */
using game.actor;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using engine.core;

namespace game.ui3d.classpromotion
{
	// we use this while sending off the simulaiton request
	public class RxPromotionCalculationPanel : RxPanel
	{
		protected RxPromotionTimerView m_timerView;

		/// <summary>
		/// The constructor ignores its parameters and always loads the calculationView symbol from
		/// the class_promotion file.
		/// </summary>
		public RxPromotionCalculationPanel(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base("class_promotion", "calculationView", true, 0u)
		{
			transformCenter = "center";
		}

		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "timerView")
			{
				m_timerView = element as RxPromotionTimerView;
				m_timerView.visible = false;
			}
		}

		override protected void OnChildrenCreated(bool success)
		{
			if (success && stage != null)
			{
				ShowAnimation();
			}
		}

		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			if (m_childrenCreated)
			{
				ShowAnimation();
			}
		}

		private void ShowAnimation()
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			m_timerView.InitializeView(hero, null);
			m_timerView.visible = true;
		}

		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			((RxIUIInventoryView)m_timerView).CloseView();
		}
	}
}
