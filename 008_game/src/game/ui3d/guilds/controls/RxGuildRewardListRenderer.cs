/*
 * Reward row that shows its data, a locale key, in a one-line label, and hides itself when the
 * data is not a string. While it holds a key it listens for guild updates and redraws on each one.
 * It stops listening when its data is cleared or it leaves the stage. A guild can be given through
 * SetGuild; otherwise the player's own guild is looked up.
 */
namespace game.ui3d.guilds.controls
{
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.data;
	using engine.social;
	using _root;
	using flash.events;
	
	public class RxGuildRewardListRenderer : RxGuildBaseListRenderer
	{
		public RxGuildRewardListRenderer() : base()
		{
			m_guild = null;
		}
		
		private RxTextLabel m_rewardLabel;
		private RxTextLabel m_levelLabel;
		private RxTextLabel m_progressLabel;
		private RxProgressBar m_progress;
		private RxGuildData m_guild;
		protected RxMenu m_menu;
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			
			if (name == "rewardLabel") {
				m_rewardLabel = element as RxTextLabel;
			}
			
			// The bg1 part is made fully transparent instead of hidden.
			if (name == "bg1") { 
				element.alpha = 0;
			}
		}

		public override void SetCellIndex(int value)
		{
			base.SetCellIndex(value);
		}
		
		public virtual void SetGuild(RxGuildData guild)
		{
			m_guild = guild;
			this.UpdateFromData();
		}
		
		/// <summary>
		/// The signature matches the Action&lt;Event, bool&gt; delegate used for the listener. The
		/// label is only set once the rewardLabel part is bound.
		/// </summary>
		private void UpdateFromData(Event e = null, bool createMenu = false)
		{
			string rewardKey = GetData() as string;
			var guild = (m_guild==null)? RxGuildManager.instance.GetMyGuild() : m_guild;
			if (rewardKey != null && m_rewardLabel != null) {
				m_rewardLabel.SetLocaleId(rewardKey);
				m_rewardLabel.SetMaxLines(1, true);
			}
		}
		
		/// <summary>
		/// Data is stored as a string, so non-string data becomes null and the row hides.
		/// </summary>
		override public void SetData(object value)
		{
			_data = value as string;
			string rewardKey = value as string;
			if (rewardKey == null) {
				this.visible = false;
				RxGuildManager.instance.removeEventListener("onGuildUpdate", new System.Action<Event, bool>(UpdateFromData));
			} else {
				this.visible = true;
				this.UpdateFromData();
				RxGuildManager.instance.addEventListener("onGuildUpdate", new System.Action<Event, bool>(UpdateFromData));
			}
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxGuildManager.instance.removeEventListener("onGuildUpdate", new System.Action<Event, bool>(UpdateFromData));
		}
	}
}
