using System;
using game.ui3d.core;
using _root;
using game.network;
using game.mission;
using engine.social;
using game.ui.core;
using Array = _root.Array;

namespace game.ui3d.controls
{
	public class RxTournamentDifficultyGroup : RxXFLElement 
	{
		protected RxButton m_playButton;

		protected RxTextLabel m_difficultyLabel;
		protected RxBitmap m_lock;
		protected RxEquipmentSlot m_lockboxReward;
		protected Delegate m_clickCallback;
		protected string m_tooltipIdUnlocked;
		protected string m_tooltipIdLocked;

		public RxTournamentDifficultyGroup(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{ }



		/// <summary>
		/// skin parts are the named children of the XFL used as the skin of the element
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if(name == "difficultyLabel")
			{
				m_difficultyLabel = element as RxTextLabel;
				m_difficultyLabel.visible = false;
			}
			else if(name == "playButton")
			{
				m_playButton = element as RxButton;
				m_playButton.SetAutoLayoutLabel(false, false);
			}
			else if(name == "lock")
			{
				m_lock = element as RxBitmap;
				m_lock.visible = false;
			}
			else if(name == "lockboxReward")
			{
				m_lockboxReward = element as RxEquipmentSlot;
				m_lockboxReward.ConfigureFlags(16933u);
				m_lockboxReward.SetAutoLayout(true);
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
		}

		
		public virtual void SetButtonCallback(Delegate callback , Array callbackParams  = null )
		{
			m_playButton.SetCallback(callback, callbackParams);
		}
		public virtual void SetButtonLocaleId(string localeId , Array localeParams  = null )
		{
			m_playButton.SetLocaleId(localeId, localeParams);
		}
		
		/// <summary>
		/// Sets the label .localeId.
		/// </summary>
		public virtual void SetLabelLocaleId(string localeId , Array localeParams  = null  , bool force = false)
		{
			m_difficultyLabel.SetLocaleId(localeId, localeParams, force);
			m_difficultyLabel.visible = true;
		}
		
		/// <summary>
		/// Sets the lockbox reward.
		/// </summary>
		public virtual void SetLockboxReward(RxItemRecord rewardItem )
		{
			m_lockboxReward.SetHasPreviewInfo(false);
			m_lockboxReward.SetData(rewardItem);
			m_lockboxReward.SetTooltip(null, "right");
			m_lockboxReward.SetTryToUsePreviewItemForTooltip(true);
			m_lockboxReward.visible = true;
		}
		
		/// <summary>
		/// Sets the tooltip ids.
		/// </summary>
		public virtual void SetTooltipIds(string unlockedId, string lockedId)
		{
			m_tooltipIdUnlocked = unlockedId;
			m_tooltipIdLocked = lockedId;
		}

		/// <summary>
		/// Sets the enabled.  Handles enabling and disabling the lock icon, play button, and tooltips.
		/// If we are enabled we check to see if we can currently change maps and if our mission is available.  If not we 
		/// set the play button to disabled and show a specific tooltip.
		/// </summary>
		public virtual void SetEnabled(bool enabled)
		{
			if(m_lock != null)
			{
				m_lock.visible = !enabled;
			}
			if(m_playButton != null)
			{
				m_playButton.enabled = enabled;
				dynamic data = Object_fn.Object();
				data.useHtmlText = true;
				data.localeId = enabled ? m_tooltipIdUnlocked : m_tooltipIdLocked;
				if(enabled)
				{
					bool hasParty = RxPartyManager.instance.IsPartyLoaded();
					bool enablePlayButton = RxUI.CanUIChangeMap() && hasParty;
					m_playButton.enabled = enablePlayButton;
					if(!enablePlayButton) {
						data.localeId = "tournament_play_button_cant_play_tooltip";
					}
				}
				m_playButton.SetTooltip((object)data, "top", null, null, null, null, 8);
			}
		}
	}
}
