/*
 * Shows one mission slot in a dialog: its title, a description or objectives list, task progress,
 * icon, rewards, difficulty frame and a done button whose label depends on the slot state.
 * RegisterSkinParts binds each skin element through a callback and sets its starting state.
 * SetMissionIndex stores the index even before the skin exists, and OnChildrenCreated replays it
 * with a forced update once it does. A completed slot (state 3) in the hub plays the flare
 * animation and may show a share toggle, which adds ".shared" to the done button's telemetry id.
 * Clicking done sets the confirmed flag and hides the dialog.
 */
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
namespace game.ui3d.hud{
	using game.asset;
	using game.core;
	using game.mission;
	using game.network;
	using game.ui;
	using game.ui.core;
	using game.ui.data;
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.ui3d.events;
	using game.ui3d.layouts;
	using game.managers;
	using engine.core;
	using engine.tween;
	using engine.tween.easing;
	using engine.social;
	using flash.events;
	public class RxMissionInfoDialog : RxPanel {
		/// <summary>
		/// -1 means no slot has been assigned yet; OnChildrenCreated and OnAddedToStage skip their
		/// work while it holds.
		/// </summary>
		private int m_missionIndex = -1;
		/// <summary>
		/// Set to true only in OnDoneButtonClicked and read through WasConfirmed.
		/// </summary>
		private bool m_confirmed;
		private RxBitmap m_background;
		private RxTextLabel m_titleField;
		private RxTextLabel m_descriptionField;
		private RxButton m_doneButton;
		private RxDataGrid m_rewardList;
		private RxUIElementContainer m_topLayer;
		private RxUI3DElement m_flare;
		private RxTextLabel m_taskCountField;
		private RxTextLabel m_questCompleteLabel;
		private RxUI3DElement m_bgLayer;
		private RxToggleButton m_shareButton;
		private RxTextLabel m_returnToTownLabel;
		private RxUIElementContainer m_infoPod;
		private RxBitmap m_missionIcon;
		private RxUI3DElement m_rewardContainer;
		private RxBitmap m_rewardBg;
		private RxTextLabel m_rewardTitle;
		private RxDataGrid m_objectivesList;
		private RxBitmap m_heroicFrame;
		private RxBitmap m_championFrame;
		/// <summary>
		/// Created on first use in PlayQuestCompleteAnimation and then shared by every instance,
		/// since the field is static.
		/// </summary>
		private static Func<double,double,double,double,double> s_easeInOut;
		
		public RxMissionInfoDialog(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame){
			m_mouseShieldShowDuration = 0.3;
			m_mouseShieldHideDuration = 0.5;
			m_centerAligned = true;
			// Turning on m_layoutChildren is what lets the LayoutChildren override position the
			// skin parts.
			m_layoutChildren = true;
		}
		
		protected override void RegisterSkinParts(){
			DefineSkinPart("doneButton", true, new Action<RxButton>((RxButton element) => {
				this.m_doneButton = element;
				this.m_doneButton.SetCallback(new Action(this.OnDoneButtonClicked), null);
			}));
			DefineSkinPart("background", true, new Action<RxBitmap>((RxBitmap element) => {
				this.m_background = element;
			}));
			DefineSkinPart("titleField", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_titleField = element;
			}));
			DefineSkinPart("descriptionField", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_descriptionField = element;
			}));
			DefineSkinPart("topLayer", true, new Action<RxUIElementContainer>((RxUIElementContainer element) => {
				this.m_topLayer = element;
				this.m_topLayer.GetLayout().SetVerticalGap(3);
			}));
			DefineSkinPart("flare", true, new Action<RxUI3DElement>((RxUI3DElement element) => {
				this.m_flare = element;
				this.m_flare.visible = false;
			}));
			DefineSkinPart("questCompleteLabel", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_questCompleteLabel = element;
				this.m_questCompleteLabel.SetLocaleId("label_quest_complete", null, false);
				this.m_questCompleteLabel.visible = false;
			}));
			DefineSkinPart("bgLayer", true, new Action<RxUI3DElement>((RxUI3DElement element) => {
				this.m_bgLayer = element;
			}));
			DefineSkinPart("shareButton", true, new Action<RxToggleButton>((RxToggleButton element) => {
				this.m_shareButton = element;
				// The share toggle starts toggled on but hidden; SetMissionIndex decides whether
				// it is shown for a completed mission.
				this.m_shareButton.SetToggled(true);
				this.m_shareButton.visible = false;
				this.m_shareButton.SetHideIconWhenUnselected(true);
				this.m_shareButton.SetLocaleId("label_share_with_friends", null);
				this.m_shareButton.SetCallback(new Action(this.OnShareButtonClicked), null);
			}));
			DefineSkinPart("taskCountField", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_taskCountField = element;
			}));
			DefineSkinPart("returnToTownLabel", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_returnToTownLabel = element;
				this.m_returnToTownLabel.SetLocaleId("label_collect_reward_in_town", null, false);
			}));
			DefineSkinPart("rewardList", true, new Action<RxDataGrid>((RxDataGrid element) => {
				this.m_rewardList = element;
				this.m_rewardList.SetClippingEnabled(false);
				// The last argument to addEventListener asks for a weak reference, so this
				// listener does not keep the dialog alive.
				this.m_rewardList.addEventListener("childAdded", new Action<Event>(this.ConfigureEquipmentSlot), false, 0, true);
			}));
			DefineSkinPart("infoPod", true, new Action<RxUIElementContainer>((RxUIElementContainer element) => {
				this.m_infoPod = element;
			}));
			DefineSkinPart("missionIcon", true, new Action<RxBitmap>((RxBitmap element) => {
				this.m_missionIcon = element;
			}));
			DefineSkinPart("rewardContainer", true, new Action<RxUI3DElement>((RxUI3DElement element) => {
				this.m_rewardContainer = element;
			}));
			DefineSkinPart("rewardBg", true, new Action<RxBitmap>((RxBitmap element) => {
				this.m_rewardBg = element;
			}));
			DefineSkinPart("objectivesList", true, new Action<RxDataGrid>((RxDataGrid element) => {
				this.m_objectivesList = element;
				this.m_objectivesList.mouseEnabled = false;
				this.m_objectivesList.mouseChildren = false;
				// Every objective renderer gets a strikethrough in OnObjectiveRendererAdded. The
				// list ignores mouse input and sizes itself to its content.
				this.m_objectivesList.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnObjectiveRendererAdded), false, 0, true);
				this.m_objectivesList.GetLayout().SetSizeToContent(true);
				RxLinearLayout rxLinearLayout = this.m_objectivesList.GetLayout() as RxLinearLayout;
				if (rxLinearLayout != null) {
					rxLinearLayout.ClearItemSizes();
				}
			}));
			DefineSkinPart("rewardTitle", true, new Action<RxTextLabel>((RxTextLabel element) => {
				this.m_rewardTitle = element;
				this.m_rewardTitle.SetLocaleId("mission_reward_title", null, false);
			}));
			DefineSkinPart("heroicFrame", true, new Action<RxBitmap>((RxBitmap element) => {
				this.m_heroicFrame = element;
				this.m_heroicFrame.visible = false;
			}));
			DefineSkinPart("championFrame", true, new Action<RxBitmap>((RxBitmap element) => {
				this.m_championFrame = element;
				this.m_championFrame.visible = false;
			}));
		}
		
		protected override void OnChildrenCreated(bool success){
			base.OnChildrenCreated(success);
			if (success) {
				// The forced update rebuilds the rewards even though the stored index is
				// unchanged; SetMissionIndex returned early before the skin existed.
				if (this.m_missionIndex != -1) {
					this.SetMissionIndex(this.m_missionIndex, true);
				}
			}
			else {
				this.Hide(false);
			}
		}
		
		/// <summary>
		/// Only RxEquipmentSlot children of the reward list are configured; any other child type is
		/// ignored.
		/// </summary>
		private void ConfigureEquipmentSlot(Event e){
			RxDataGridEvent rxDataGridEvent = e as RxDataGridEvent;
			RxEquipmentSlot rxEquipmentSlot = rxDataGridEvent.child as RxEquipmentSlot;
			if (rxEquipmentSlot != null) {
				rxEquipmentSlot.ConfigureFlags(17189);
			}
		}
		
		public virtual bool IsShareButtonToggled(){
			if (this.m_shareButton == null) {
				return false;
			}
			// A toggle that is on but hidden counts as not shared.
			return this.m_shareButton.visible && this.m_shareButton.IsToggled();
		}
		
		public virtual void SetMissionIndex(int index, bool forceUpdate = false){
			string slotMissionId = RxMissionManager.instance.GetSlotMissionId(index);
			if (slotMissionId == null) {
				return;
			}
			uint slotState = RxMissionManager.instance.GetSlotState(index);
			// This must be worked out before m_missionIndex is overwritten. For example, calling
			// with 2 and then 2 again skips the reward rebuild unless forceUpdate is true.
			bool needsRewardUpdate = index != this.m_missionIndex || forceUpdate;
			bool isBounty = RxMissionManager.instance.IsMissionBountyType(slotMissionId);
			this.m_missionIndex = index;
			// Before the skin parts exist, only the index is recorded.
			if (!this.m_childrenCreated) {
				return;
			}
			// Both are reset on every call, so showing a different slot does not leave them
			// visible from an earlier completed state.
			this.m_returnToTownLabel.visible = false;
			if (this.m_shareButton != null) {
				this.m_shareButton.visible = false;
			}
			// For a completed slot in the hub, the animation plays only while on stage and not
			// already animating. Outside the hub the return-to-town hint is shown instead.
			if (slotState == 3) {
				if (RxMain.InHub()) {
					if (this.stage != null && !this.m_animating) {
						this.PlayQuestCompleteAnimation();
					}
					RxFriend localFriend = RxSocial.instance.GetLocalFriend();
					// The outer check already needs a "fb" network profile. The toggle is then
					// shown only when the mission is shareable and the account has publish
					// permissions.
					if (localFriend != null && localFriend.HasNetworkProfile("fb") && this.m_shareButton != null) {
						bool shareable = RxMissionManager.IsMissionShareable(slotMissionId);
						this.m_shareButton.visible = shareable
							&& (RxTarget.IsMobile() || (localFriend != null && localFriend.HasNetworkProfile("fb")))
							&& RxAccountManager.instance.HasFBPublishPermissions();
					}
					// This runs after the share visibility is settled, because
					// IsShareButtonToggled reads that visibility to decide on the ".shared"
					// suffix.
					this.UpdateTelemetryIdForDoneButton();
				}
				else {
					this.m_returnToTownLabel.visible = true;
				}
			}
			this.m_titleField.SetLocaleId(RxGlobalAssets.s_missionCSV.GetMappedString("uiTitle", slotMissionId), null, false);
			// Bounty missions show the objectives list and the task counter; other missions show
			// the description text instead.
			if (isBounty) {
				if (this.m_objectivesList != null) {
					_root.Array objectives = RxMissionManager.instance.GetObjectivesArrayForMission(slotMissionId);
					this.m_objectivesList.SetDataProvider(new RxArrayCollection(objectives), null, null);
				}
			}
			else {
				this.m_descriptionField.SetLocaleId(RxGlobalAssets.s_missionCSV.GetMappedString("uiDescription", slotMissionId), null, false);
			}
			if (this.m_objectivesList != null) {
				this.m_objectivesList.visible = isBounty;
			}
			this.m_descriptionField.visible = !isBounty;
			int taskCountTarget = RxMissionManager.instance.GetMissionTaskCountTarget(this.m_missionIndex);
			// The counter text is filled only when the target is above 1. For example, a target of
			// 5 and a count of 2 with a task label give the detailed string with the label, 2 and
			// 5. A target of 1 clears the text.
			if (taskCountTarget > 1) {
				int taskCount = RxMissionManager.instance.GetMissionTaskCount(this.m_missionIndex);
				string taskLabel = RxGlobalAssets.s_missionCSV.GetMappedString("uiTaskLabel", slotMissionId);
				if (taskLabel != null) {
					this.m_taskCountField.SetLocaleId("mission_task_progress_label_detailed", Array_fn.Array((object)new object[] { taskLabel, taskCount, taskCountTarget }), false);
				}
				else {
					this.m_taskCountField.SetLocaleId("mission_task_progress_label", Array_fn.Array((object)new int[] { taskCount, taskCountTarget }), false);
				}
			}
			else {
				this.m_taskCountField.SetLocaleId(null, null, false);
			}
			// Visibility follows the bounty flag, not whether any text was set.
			this.m_taskCountField.visible = isBounty;
			string mappedString = RxGlobalAssets.s_missionCSV.GetMappedString("uiIcon", slotMissionId);
			this.m_missionIcon.SetUrl(mappedString, false);
			if (needsRewardUpdate) {
				string slotScheduleId = RxMissionManager.instance.GetSlotScheduleId(index);
				Vector<RxItemRecord> rewardsForMission = RxMissionManager.GetRewardsForMission(slotMissionId, slotScheduleId);
				// When the rewards are null, the grid keeps its previous data provider.
				if (rewardsForMission != null) {
					RxArrayCollection data = new RxArrayCollection(rewardsForMission);
					this.m_rewardList.SetDataProvider(data, slotMissionId, null);
				}
			}
			// A difficulty of 1 shows the heroic frame and 2 shows the champion frame; any other
			// value hides both.
			int difficultyForMission = RxProgressionManager.GetDifficultyForMission(slotMissionId);
			if (this.m_heroicFrame != null) {
				this.m_heroicFrame.visible = (difficultyForMission == 1);
			}
			if (this.m_championFrame != null) {
				this.m_championFrame.visible = (difficultyForMission == 2);
			}
			this.m_doneButton.SetLocaleId(this.GetButtonLabelForState(slotState), null);
		}
		
		public virtual uint GetMissionIndex(){
			// While unset, the -1 wraps to 4294967295 in the uint cast.
			return (uint)this.m_missionIndex;
		}
		
		public virtual bool WasConfirmed(){
			return this.m_confirmed;
		}
		
		protected virtual void OnObjectiveRendererAdded(RxDataGridEvent @event){
			RxButton rxButton = @event.child as RxButton;
			if (!object.ReferenceEquals(rxButton.GetTextLabel(), null)) {
				rxButton.GetTextLabel().ToggleStrikethrough(true, 4531721, 2);
			}
		}
		
		private void UpdateTelemetryIdForDoneButton(){
			string slotMissionId = RxMissionManager.instance.GetSlotMissionId(this.m_missionIndex);
			// For a mission id M with sharing toggled, this gives
			// "missioninfodialog.doneButton-M.shared".
			string telemetryId = "missioninfodialog.doneButton-" + slotMissionId;
			if (this.IsShareButtonToggled()) {
				telemetryId += ".shared";
			}
			if (this.m_doneButton != null) {
				this.m_doneButton.SetTelemetryId(telemetryId);
			}
		}
		
		/// <summary>
		/// State 1 offers accept. State 3 offers complete only in the hub. Every other case falls
		/// through to close.
		/// </summary>
		private string GetButtonLabelForState(uint state){
			if (state == 1) {
				return "label_accept";
			}
			if (state == 3) {
				if (RxMain.InHub()) {
					return "label_complete";
				}
			}
			return "LABEL_CLOSE";
		}
		
		private void OnShareButtonClicked(){
			// Changing the share toggle changes the telemetry suffix, so the done button's id is
			// rebuilt right away.
			this.UpdateTelemetryIdForDoneButton();
		}
		
		private void PlayQuestCompleteAnimation(){
			this.m_questCompleteLabel.visible = true;
			if (this.m_flare != null) {
				this.m_flare.visible = false;
				// The flare starts at scale 0 and tweens over 0.6 seconds to autoAlpha 1 and full
				// scale, using a sine ease in-out.
				this.m_flare.scaleX = 0;
				this.m_flare.scaleY = 0;
				string[] keys = new string[] { "autoAlpha", "scaleX", "scaleY", "ease" };
				object[] values = new object[4];
				values[0] = 1;
				values[1] = 1;
				values[2] = 1;
				if (RxMissionInfoDialog.s_easeInOut == null) {
					RxMissionInfoDialog.s_easeInOut = new Func<double, double, double, double, double>(Sine.easeInOut);
				}
				values[3] = RxMissionInfoDialog.s_easeInOut;
				Tween.to(this.m_flare, 0.6, Object_fn.Object(keys, values));
			}
			// The description is struck through with the same colour and width as the objective
			// rows.
			this.m_descriptionField.ToggleStrikethrough(true, 4531721, 2);
		}
		
		private void OnDoneButtonClicked(){
			this.m_confirmed = true;
			this.Hide(true);
		}
		
		protected override void LayoutChildren(){
			// Spacing is 15 on phones and 5 otherwise. The layout stacks the title, then the info
			// pod, then the top layer.
			double spacing = (!RxTarget.IsPhone()) ? 5.0 : 15.0;
			this.m_infoPod.y = this.m_titleField.bottom + spacing;
			this.m_taskCountField.y = this.m_descriptionField.bottom;
			this.m_topLayer.y = PSConverter.ToInt(this.m_infoPod.bottom) + spacing;
			// The reward list is centred in its container. For example, a container 300 wide and a
			// list 200 wide give x = 50.
			this.m_rewardList.x = PSConverter.ToInt((this.m_rewardContainer.width - this.m_rewardList.width) * 0.5);
			this.m_returnToTownLabel.y = this.m_rewardList.bottom;
			// The reward background and the main background are stretched to reach the return
			// label and the bottom of the top layer.
			this.m_rewardBg.height = this.m_returnToTownLabel.bottom;
			this.m_background.height = this.m_topLayer.bottom - this.m_background.y;
		}
		
		protected override void PrepareForAnimation(){
			// The top layer and info pod vertical layouts are off while animating and come back on
			// in CleanUpAnimation.
			this.ToggleVGroupLayout(false);
		}
		
		protected override void CleanUpAnimation(){
			this.ToggleVGroupLayout(true);
		}
		
		/// <summary>
		/// The key is always reported as handled, even when the done button is hidden, disabled or
		/// missing.
		/// </summary>
		protected override bool OnBackKeyPressed(){
			if (!object.ReferenceEquals(this.m_doneButton, null) && this.m_doneButton.visible && this.m_doneButton.IsEnabled()) {
				this.m_doneButton.DoClick();
			}
			return true;
		}
		
		/// <summary>
		/// If the dialog is added to the stage again while its slot is complete, the completion
		/// animation plays again. This covers the case where SetMissionIndex ran while off stage.
		/// </summary>
		protected override void OnAddedToStage(){
			base.OnAddedToStage();
			if (this.m_childrenCreated && !this.m_animating && this.m_missionIndex != -1) {
				uint slotState = RxMissionManager.instance.GetSlotState(this.m_missionIndex);
				if (slotState == 3) {
					this.PlayQuestCompleteAnimation();
				}
			}
		}
		
		private void ToggleVGroupLayout(bool enabled){
			if (this.m_topLayer != null) {
				this.m_topLayer.SetLayoutEnabled(enabled);
			}
			if (this.m_infoPod != null) {
				this.m_infoPod.SetLayoutEnabled(enabled);
			}
		}
		
		public override bool HandleKey(uint keyCode){
			// Both shortcuts act as the done button only once the skin exists, but they are
			// consumed either way.
			if (keyCode == RxKeyboardShortcuts.SHORTCUT_DIALOG_ENTER || keyCode == RxKeyboardShortcuts.SHORTCUT_CLOSE_ALL_WINDOWS) {
				if (this.m_childrenCreated) {
					this.OnDoneButtonClicked();
				}
				return true;
			}
			return false;
		}

	}
}
