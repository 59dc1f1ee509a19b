/*
 * Read-only preview of a reward row. It shows the same one-line localized reward label, but has no
 * rollover cursor and no guild-update listener. The level label and bg1 are hidden.
 */
namespace game.ui3d.guilds.controls
{
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.data;
	using engine.social;
	using _root;
	using flash.events;
	
	public class RxGuildRewardPreviewListRenderer : RxGuildBaseListRenderer
	{
		public RxGuildRewardPreviewListRenderer() : base()
		{
			this.SetRollOverCursor(null);
		}
		private RxTextLabel m_rewardLabel;
		private RxTextLabel m_levelLabel;
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			
			if (name == "rewardLabel") {
				m_rewardLabel = element as RxTextLabel;
			}
			// The level label is hidden as soon as it is bound, since previews show only the
			// reward.
			if (name == "levelLabel") { 
				m_levelLabel = element as RxTextLabel;
				m_levelLabel.visible = false;
			}
			if (name == "bg1") { 
				element.visible = false;
			}
		}

		private void UpdateFromData(Event e = null, bool createMenu = false)
		{
			string rewardKey = GetData() as string;
			if (rewardKey != null && m_rewardLabel != null) {
				m_rewardLabel.SetLocaleId(rewardKey);
				m_rewardLabel.SetMaxLines(1, true);
			}
		}
		
		/// <summary>
		/// Non-string data is stored as null and hides the row. A string key is shown at once if
		/// the label part is already bound.
		/// </summary>
		override public void SetData(object value)
		{
			_data = value as string;
			string rewardKey = value as string;
			if (rewardKey == null) {
				this.visible = false;
			} else {
				this.visible = true;
				this.UpdateFromData();
			}
		}
	}
}
