/*
 * Announces a hero level-up and then steps through the rewards it granted. When the dialog is
 * shown, it reads the local player's last level-up message, or the additional-skill level-up
 * message if there is none. It fills the gold, platinum, skill-point and item parts from that
 * message and builds one timeline. The dialog scales in first. Then each granted reward slides in
 * from the right as the previous one slides out, with each step delayed by 2. A final delay of 2
 * ends the timeline, and its completion hides the dialog. Reward parts start hidden at alpha 0,
 * and only these tweens reveal them.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.Expando;
using PlayScript.DynamicRuntime;
using Array = _root.Array;
using String = PlayScript.BuiltIn.String;
using flash.geom;
using flash.display;
using flash.errors;
using flash.events;
using flash.external;
using flash.net;
using flash.system;
using flash.ui;
using flash.utils;

using _root;

using engine.core;
using engine.tween;
using engine.tween.easing;
using game.actor;
using game.inventory;
using game.localization;
using game.messages.simulation;
using game.network;
using game.ui.data;
using game.ui3d.controls;

using game.ui3d.core;
using game.ui3d.events;

namespace game.ui3d.hud
{
/** 
* Dialog announcing whenever a hero levels up
*/
public class RxLevelUpDialog : RxDialog
{
	/// <summary>
	/// These parts are captured by the skin-part callbacks in RegisterSkinParts. Until those
	/// callbacks run, the fields are null.
	/// </summary>
	protected RxTextLabel m_messageField;
	private RxTextLabel m_receivedField;
	private RxUI3DElement m_goldContainer;
	private RxTextLabel m_goldLabel;
	private RxUI3DElement m_platinumContainer;
	private RxTextLabel m_platinumLabel;
	private RxUI3DElement m_skillsContainer;
	private RxTextLabel m_skillsLabel;
	private RxDataGrid m_otherRewards;
	
	public RxLevelUpDialog()
	: base("3d_hud", "mc/levelUpDialog")
	{
		mouseChildren = false;
		mouseEnabled = false;
	}

	protected override void RegisterSkinParts()
	{
		DefineSkinPart("messageField", true, (RxTextLabel element) => { m_messageField = element; });
		// Starts hidden. The first step of the show timeline swaps it in as the message field
		// slides out.
		DefineSkinPart("receivedField", true, (RxTextLabel element) => { m_receivedField = element; m_receivedField.SetLocaleId("label_you_have_received"); m_receivedField.alpha = 0; m_receivedField.visible = false; });
		DefineSkinPart("goldContainer", true, (RxUI3DElement element) => { m_goldContainer = element; m_goldContainer.alpha = 0; m_goldContainer.visible = false;});
		DefineSkinPart("goldLabel", true, (RxTextLabel element) => { m_goldLabel = element; });
		
		// Platinum support
		DefineSkinPart("platinumContainer", true, (RxUI3DElement element) => { m_platinumContainer = element; m_platinumContainer.alpha = 0; m_platinumContainer.visible = false;});
		DefineSkinPart("platinumLabel", true, (RxTextLabel element) => { m_platinumLabel = element;});
		
		DefineSkinPart("skillsContainer", true, (RxUI3DElement element) => { m_skillsContainer = element; m_skillsContainer.alpha = 0; m_skillsContainer.visible = false;});
		DefineSkinPart("skillsLabel", true, (RxTextLabel element) => { m_skillsLabel = element;});
		// Item-reward grid. The childAdded listener configures each equipment slot the grid
		// creates.
		DefineSkinPart("otherRewards", true, (RxDataGrid element) => {
			m_otherRewards = element;
			m_otherRewards.alpha = 0;
			m_otherRewards.visible = false;
			
			// decorate children as they are added to the grid
			m_otherRewards.addEventListener("childAdded", ConfigureEquipmentSlot);
		});
	}
	
	/// <summary>
	/// Returns the parts to reveal, in the order gold, platinum, skill points, items, keeping only
	/// the ones the message grants. It also fills their labels. For example, gold 50, platinum 0
	/// and skill points 2 give [gold, skills], and the skills label gets the plural text with
	/// argument 2.
	/// </summary>
	private Array CreateRewardFields(RxSimulation_PlayerLevelUpMessage msg)
	{
		// Animate reward fields from right to left according to which are set
		Array fields = new Array();
		
		if (msg.goldGranted > 0)
		{
			m_goldLabel.SetLabelToFormattedInt((int)msg.goldGranted);
			fields.push(m_goldContainer);
		}
		
		if (msg.platinumGranted > 0)
		{
			m_platinumLabel.SetLabelToFormattedInt((int)msg.platinumGranted);
			fields.push(m_platinumContainer);
		}
		
		if (msg.skillPointsGranted > 0)
		{
			// A count of 1 uses the singular text with no argument; any larger count uses the
			// plural text with the count.
			if (msg.skillPointsGranted > 1)
				m_skillsLabel.SetLocaleId("label_level_up_skill_points", new Array(msg.skillPointsGranted));
			else
				m_skillsLabel.SetLocaleId("label_level_up_skill_point");
				
			fields.push(m_skillsContainer);
		}
		
		Vector<RxItemRecord> rewards = null;
		// Only the first entry of itemsGranted is parsed. The grid is pushed whenever itemsGranted
		// is non-empty. If parsing yields no rewards, it is still pushed but its data provider is
		// left unchanged.
		if (m_otherRewards != null && msg.itemsGranted.length > 0) {
			string rewardData = msg.itemsGranted[0];
			if (rewardData != null && rewardData.Length > 0)
                rewards = RxInventoryUtils.ParseRewardString(rewardData);
			
			if (m_otherRewards != null && rewards != null)
			{
				m_otherRewards.SetDataProvider(new RxArrayCollection(rewards));
				m_otherRewards.visible = true;
			}

			fields.push(m_otherRewards);
		}

		
		return fields;
	}
	//Duplicate code from function above
	private Array CreateRewardFieldsForAdditionalSkillMessage(RxSimulation_PlayerAdditionalSkillLevelUpMessage msg )
	{
		// Animate reward fields from right to left according to which are set
		Array fields = new Array();
		
		// Follows CreateRewardFields but has no platinum step, so this message can add only gold,
		// skill points and items.
		if (msg.goldGranted > 0)
		{
			m_goldLabel.SetLabelToFormattedInt((int)msg.goldGranted);
			fields.push(m_goldContainer);
		}
		
		if (msg.skillPointsGranted > 0)
		{
			if (msg.skillPointsGranted > 1)
				m_skillsLabel.SetLocaleId("label_level_up_skill_points", new Array(msg.skillPointsGranted));
			else
				m_skillsLabel.SetLocaleId("label_level_up_skill_point");
				
			fields.push(m_skillsContainer);
		}
		
		Vector<RxItemRecord> rewards = null;
		if (m_otherRewards != null && msg.itemsGranted.length > 0) {
			string rewardData = msg.itemsGranted[0];
			if (rewardData != null && rewardData.Length > 0)
                rewards = RxInventoryUtils.ParseRewardString(rewardData);
			
			if (m_otherRewards != null && rewards != null)
			{
				m_otherRewards.SetDataProvider(new RxArrayCollection(rewards));
				m_otherRewards.visible = true;
			}

			fields.push(m_otherRewards);
		}

		
		return fields;
	}

	protected override void PositionDialog()
	{
		if (stage != null)
		{
			// Centred horizontally on the UI stage at a fixed y of 120. Nothing moves until the
			// dialog is on a stage.
			x = (int)(RxUI3DStage.instance.width * 0.5); // snap to a whole pixel
			y = 120;
		}
	}

	/** Reveal the dialog */
	protected override void RunShowAnimation()
	{
		// initialize reward fields
		// these are the rewards earned from the level up
		RxSimulation_PlayerLevelUpMessage lastLevelUpMessage = null;
		// The additional-skill message is read only when there is no regular level-up message.
		// With no player, both stay null, and only the intro and the final delay play.
		RxSimulation_PlayerAdditionalSkillLevelUpMessage lastAdditionalSkillLevelUpMessage = null;
		var player = RxHeroLocal.FindPlayer();
		if (player != null)
		{
			lastLevelUpMessage = player.GetLastLevelUpMessage();
			if (lastLevelUpMessage == null)
				lastAdditionalSkillLevelUpMessage = player.GetLastAdditionalSkillLevelUpMessage();
		}
		
		Timeline timeline = new Timeline(new {
			onComplete = new Action(OnShowAnimationComplete)
		});
		
		// Fades in and scales from 1.5 down to 1 over 0.25. The start values are set on the next
		// lines.
		timeline.append(new Tween(this, 0.25, new {alpha = 1, scaleX = 1, scaleY = 1, ease = new Func<double, double, double, double, double>(Expo.easeIn)}));
		alpha = 0;
		scaleX = 1.5;
		scaleY = 1.5;
		
		if (lastLevelUpMessage != null || lastAdditionalSkillLevelUpMessage != null)
		{
			// The level number is written only for a regular level-up. For an additional-skill
			// message, the field keeps whatever text it already has.
			if (m_messageField != null && lastLevelUpMessage != null)
				m_messageField.SetLocaleId("label_level_up_level_number", Array_fn.Array(new uint[] { lastLevelUpMessage.newLevel }));
			
			if (m_receivedField != null)
			{
				m_receivedField.alpha = 0;
				m_receivedField.visible = false;
			}
			
			Array displayedElements;
			if (lastLevelUpMessage != null)
				displayedElements = CreateRewardFields(lastLevelUpMessage);
			else
				displayedElements = CreateRewardFieldsForAdditionalSkillMessage(lastAdditionalSkillLevelUpMessage);
				
			// Each pass appends one group of simultaneous tweens at the end of the timeline. Step
			// 0 slides the message field out and the received label in. Step i slides element i-1
			// out. Every step slides element i in. With [gold, skills], the message gives way to
			// received plus gold, then gold gives way to skills. The last element never slides
			// out.
			for (int i = 0; i < displayedElements.length; i++)
			{
				var tweenData = new Array();
				
				if (i == 0)
				{
					if(m_messageField != null)
						tweenData.push(new Tween(m_messageField, 0.3, new {delay = 2, autoAlpha = 0, x = "-100", ease = new Func<double, double, double, double, double>(Sine.easeInOut)}));
					
					if (m_receivedField != null) {
						// Shifted 100 to the right so that the relative x of "-100" returns it to
						// its laid-out position. The same shift is applied to each reward element.
						m_receivedField.x += 100;
						tweenData.push(new Tween(m_receivedField, 0.3, new {delay = 2, autoAlpha = 1, x = "-100", ease = new Func<double, double, double, double, double>(Sine.easeInOut)}));
					}
				} else {
					var priorElem = (RxUI3DElement)displayedElements[i-1];
					tweenData.push(new Tween(priorElem, 0.25, new {delay = 2, autoAlpha = 0, x = "-100", ease = new Func<double, double, double, double, double>(Sine.easeInOut)}));
				}
				
				var element = (RxUI3DElement)displayedElements[i];
				element.x += 100;
				tweenData.push(new Tween(element, 0.25, new {delay = 2, autoAlpha = 1, x = "-100", ease = new Func<double, double, double, double, double>(Sine.easeInOut)}));
				
				timeline.appendMultiple(tweenData, 0, TweenAlign.NORMAL, 0);
			}
		}
		
		// A zero-length tween with a delay of 2 keeps the last reward on screen before onComplete
		// fires.
		timeline.append(new Tween(this, 0, new {delay = 2}));
		timeline.play();
	}
	
	/// <summary>
	/// Hides as soon as the show timeline completes, so the dialog goes away without any user
	/// input.
	/// </summary>
	protected override void OnShowAnimationComplete()
	{
		Hide(true);
	}

	private void ConfigureEquipmentSlot(Event e)
	{
		// Only children that are equipment slots are configured. Any other child is left as the
		// grid created it.
		RxDataGridEvent gridEvent = e as RxDataGridEvent;
		RxEquipmentSlot slot = gridEvent.child as RxEquipmentSlot;

		if (slot != null)
		{
			slot.ConfigureFlags(16933u);
		}
	}
}
}
