/*
 * Grid item renderer for one wing, a button showing the wing's inventory icon. It is disabled when
 * the wing cannot be purchased, hidden for the placeholder entry, and enlarged while selected.
 * While on stage it listens to the local hero's "RxWingUpdate" so its enabled state follows wing
 * changes.
 */
using flash.display;
using flash.events;
using flash.geom;
using game.ui3d.controls;
using game.actor;
using game.scene;
using game.ui3d.core;
using _root;

using engine.core;
using engine.tween;
using game.ui;
using game.ui.core;
using game.ui3d.layouts;
using PlayScript;
using game.events;
using flash.system;
using engine.asset;
using game.wings;

namespace game.ui3d.wings
{
    public class RxWingListRenderer : RxButton
    {
        private string m_wingId;
        private RxAssetCSV m_wingSkinsTable;
        private RxHeroLocal m_hero;

        public RxWingListRenderer ()
		{
            mouseEnabled = true;
			SetApplyDisabledFilters(true);
        }

        /// <summary>
        /// Ignores repeated assignment of the same value. Data is expected to be a wing id string,
        /// since the id is searched with indexOf right away.
        /// </summary>
        public override void SetData (object value)
		{
			if (_data == value)
				return;

            _data = value;

            m_wingId = _data as string;
            // Ids containing "dummy" get no icon, because UpdateDisplay hides them.
            if(m_wingId.indexOf("dummy") == -1)
            {
                SetIconUrl(RxItemPackageAsset.GetInventoryImageUrl(_data as string, true, 3), false);
            }

            m_hero = RxHeroLocal.FindPlayer();

            UpdateDisplay();
        }

        /// <summary>
        /// Hides placeholder entries and enables real ones only while CanPurchaseWing allows them.
        /// </summary>
        public virtual void UpdateDisplay()
        {
            if(_data != null)
            {
                // Hide the dummy wing
                if(m_wingId.indexOf("dummy") != -1)
                {
                    visible = false;
                }
                else
                {
                    visible = true;
                    SetEnabled(RxWingManager.instance.CanPurchaseWing(m_wingId), true);
                }
            }
        }

        /// <summary>
        /// Re-applies visibility and enabled state after each base state refresh.
        /// </summary>
        protected override void UpdateDisplayState()
        {
            base.UpdateDisplayState();
            UpdateDisplay();
        }

		private void UpdateWings (RxHeroEvent @event)
		{
			UpdateDisplay();
		}

		public override void SetSelected (bool value, bool initialSelect = false)
		{
			base.SetSelected (value, initialSelect);

			// Running tweens are stopped first, so an older tween cannot override the new scale.
			KillTweens ();

			if (value)
			{
				// A zero-length tween sets the icon to 1.5 scale when selected and back to 1
				// otherwise, with full alpha in both cases.
				if(m_icon != null)
					Tween.to (m_icon, 0.0, new { autoAlpha = 1, scaleX = 1.5, scaleY = 1.5 });
			}
			else
			{
                if (m_icon != null)
                    Tween.to (m_icon, 0.0, new { autoAlpha = 1, scaleX = 1, scaleY = 1 });
			}
		}

		private void KillTweens ()
		{
			if (m_icon != null)
				Tween.killTweensOf (m_icon,true);
		}

		protected override void OnAddedToStage ()
		{
			base.OnAddedToStage ();

			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero != null)
				hero.addEventListener("RxWingUpdate", UpdateWings);
		}

		/// <summary>
		/// Removes the hero listener added in OnAddedToStage and stops icon tweens before the base
		/// removal runs.
		/// </summary>
		protected override void OnRemovedFromStage ()
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero != null)
				hero.removeEventListener("RxWingUpdate", UpdateWings);

			KillTweens ();

			base.OnRemovedFromStage ();
		}
	}
}
