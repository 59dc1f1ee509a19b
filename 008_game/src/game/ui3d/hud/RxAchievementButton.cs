/*
 * HUD button for achievements that shows a counter of collectable achievements and fades in a
 * "new" description label while new achievements exist. It can also play a fading, rotating flare
 * animation. Skin parts are captured by name in OnSkinPartAdded, and OnChildrenCreated sets up the
 * hidden description label. Refresh re-reads both counts from the mission manager.
 */
#pragma warning disable 109
namespace game.ui3d.hud { 
	public class RxAchievementButton : game.ui3d.controls.RxButton {
		private game.ui3d.core.RxUI3DElement m_flareContainer;
		
		private game.ui3d.controls.RxBitmap m_flare01;
		
		private game.ui3d.controls.RxBitmap m_flare02;
		
		private game.ui3d.controls.RxBitmap m_flare03;
		
		private RxNotificationText m_notificationText;
		
		public RxAchievementButton () : base(null, null, false, 0) {
			SetApplyDisabledFilters(true);
		}
		
		public override void SetEnabled (bool value, bool updateMouseEnabled = true) {
			base.SetEnabled(value, updateMouseEnabled);
		}
		
		protected override void OnSkinPartAdded (string name, game.ui3d.core.RxUI3DElement element) {
			base.OnSkinPartAdded(name, element);
			if (name == "flareContainer") {
				m_flareContainer = element;
				// The flare container starts hidden and is kept out of the button's bounds
				// calculation.
				m_flareContainer.visible = false;
				m_flareContainer.includeInBounds = false;
			}
			else if (name == "flare_01") {
				m_flare01 = element as game.ui3d.controls.RxBitmap;
			}
			else if (name == "flare_02") {
				m_flare02 = element as game.ui3d.controls.RxBitmap;
			}
			else if (name == "flare_03") {
				m_flare03 = element as game.ui3d.controls.RxBitmap;
			}
			else if (name == "notificationText") {
				m_notificationText = element as RxNotificationText;
				m_notificationText.visible = false;
			}
		}
		
		protected override void OnChildrenCreated (bool success) {
			base.OnChildrenCreated(success);
			// The description field carries the new_label text and stays hidden until ShowNewLabel
			// finds new achievements.
			SetDescriptionLocaleId("new_label", null);
			if (m_descriptionField != null) {
				m_descriptionField.visible = false;
			}
		}
		
		public virtual void HideNotificationLabel () {
			// Fades out over 0.5 s, only when the container is currently showing.
			if (m_flareContainer != null && m_flareContainer.visible) {
				engine.tween.Tween.to(m_flareContainer, 0.5, _root.Object_fn.Object (new string[]{"autoAlpha", "ease"}, new object[]{0, new System.Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)}));
			}
		}
		
		public virtual void ShowNotificationLabel (string localeId) {
			// Runs only when a notificationText part exists, though that part itself stays hidden.
			// The container is reset to alpha 0 so the fade-in starts from transparent.
			if (m_notificationText != null) {
				if (m_flareContainer != null) {
					m_flareContainer.visible = true;
					m_flareContainer.alpha = 0;
					engine.tween.Tween.to(m_flareContainer, 0.5, _root.Object_fn.Object (new string[]{"autoAlpha", "ease"}, new object[]{1, new System.Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)}));
					// Repeat -1 loops each flare forever, one full turn every 50, 30 and 40
					// seconds, with the third turning the other way.
					engine.tween.Tween.to(m_flare01, 50, _root.Object_fn.Object (new string[]{"repeat", "rotation", "ease"}, new object[]{-1, 360, new System.Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone)}));
					engine.tween.Tween.to(m_flare02, 30, _root.Object_fn.Object (new string[]{"repeat", "rotation", "ease"}, new object[]{-1, 360, new System.Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone)}));
					engine.tween.Tween.to(m_flare03, 40, _root.Object_fn.Object (new string[]{"repeat", "rotation", "ease"}, new object[]{-1, -360, new System.Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone)}));
				}
				if (m_descriptionField != null) {
					m_descriptionField.visible = false;
				}
			}
		}
		
		public virtual bool IsNotificationShowing () {
			return false;
		}
		
		private void ShowNewLabel () {
			// IsNotificationShowing always returns false here, so this branch only matters in
			// overriding classes, and it does not check m_descriptionField for null.
			if (IsNotificationShowing()) {
				m_descriptionField.visible = false;
			} else if (m_descriptionField != null) {
				// The fade-in plays only on a hidden-to-shown change: a count going from 0 to 2
				// fades in, 2 to 3 leaves it as it is, and 0 hides it at once.
				bool wasVisible = m_descriptionField.visible;
				int count = game.mission.RxMissionManager.instance.GetNumNewAchievements();
				m_descriptionField.visible = count > 0;
				if (wasVisible == false && m_descriptionField.visible) {
					m_descriptionField.alpha = 0;
					engine.tween.Tween.to(m_descriptionField, 0.5, _root.Object_fn.Object (new string[]{"autoAlpha", "ease"}, new object[]{1, new System.Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)}));
				}
			}
		}
		
		public virtual void Refresh () {
			// The new-label check runs first, then the counter is set to the
			// collectable-achievement count.
			ShowNewLabel();
			SetCounterValue(game.mission.RxMissionManager.instance.GetNumCollectAchievements(), true);
		}
	}
}
