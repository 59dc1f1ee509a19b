using _root;
using engine.core;
using game.arena;
using game.core;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.arena
{
	/// <summary>
	/// Pre-match screen of an arena match: the map title and the countdown to the start, counted
	/// from the server's ready time. The arena manager hides it when the match starts. The back key
	/// is disabled, so it closes only through Hide.
	/// </summary>
	public class RxArenaMatchReady : RxPanel
	{
		protected RxTextLabel m_titleField;
		protected RxTextLabel m_matchStartsField;
		protected RxTextLabel m_timeRemainingField;
		protected string m_questId;

		/// <summary>
		/// Read from the server vars once, when the panel is made.
		/// </summary>
		protected int m_timerLengthInSeconds = (int)RxServerVars.instance.GetServerVars().arenaMatchReadyTimer;

		public RxArenaMatchReady(string xflFileName = "arena_match_ready", string symbolName = null, bool preloadBitmaps = true) : base(xflFileName, symbolName, preloadBitmaps, 0u)
		{
			transformCenter = "center";
			SetBackKeyEnabled(false);
		}

		public virtual void SetQuestId(string questId)
		{
			m_questId = questId;
		}

		public virtual string GetQuestId()
		{
			return m_questId;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId(RxUI.GetMapDisplayNameStringId(RxMaster.GetMapName()));
			}
			else if (name == "matchStartsField")
			{
				m_matchStartsField = element as RxTextLabel;
				m_matchStartsField.SetLocaleId("label_pvp_match_starts_in");
				m_matchStartsField.visible = false;
			}
			else if (name == "timeRemainingField")
			{
				m_timeRemainingField = element as RxTextLabel;
				m_timeRemainingField.visible = false;
			}
			else if (name == "vsField")
			{
				(element as RxTextLabel).SetLocaleId("arena_vs_label");
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		/// <summary>
		/// The countdown shows once the server has sent the ready time (-1 before that), and stops
		/// at 0.
		/// </summary>
		public override void Update(double deltaTime)
		{
			base.Update(deltaTime);
			double timeSync = RxArenaManager.instance.GetReadyTimeSync();
			if (timeSync > -1)
			{
				double secondsRemaining = (timeSync + m_timerLengthInSeconds * 1000 - RxDate.Now(false)) / 1000;
				if (secondsRemaining < 0)
				{
					secondsRemaining = 0;
				}
				if (m_matchStartsField != null)
				{
					m_matchStartsField.visible = true;
				}
				if (m_timeRemainingField != null)
				{
					m_timeRemainingField.SetLocaleId("label_pvp_match_starts_in_value", Array_fn.Array(Math.ceil(secondsRemaining)));
					m_timeRemainingField.visible = true;
				}
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxUI.AddElementToUpdateQueue(this);
		}

		protected override void OnRemovedFromStage()
		{
			RxUI.RemoveElementFromUpdateQueue(this);
			base.OnRemovedFromStage();
		}
	}
}
