/*
 * Shows the result of hatching one pet: its name and portrait from the battle pets CSV row of the
 * given pet state, an info text, a spinning flare and a done button that hides the panel. Skin
 * parts are filled in as the layout adds them. The flare starts turning once the panel is on stage
 * and initialized. Leaving the stage reopens the pets list and stops the flare's tweens.
 */
using System;


using engine.core;
using engine.asset;
using game.actor;
using game.battlepets;
using game.asset;
using game.messages.battlepets;
using game.ui3d.controls;
using game.ui3d.core;
using engine.tween;
using engine.tween.easing;

namespace game.ui3d.battlepets
{
	public class RxBattlePetsHatchResultPanel : RxPanel
	{
		/// <summary>
		/// Its csvRow feeds the name and portrait lookups.
		/// </summary>
		protected RxBattlePets_PetState m_petState;
		
		private RxUI3DElement m_flare01;

		public RxBattlePetsHatchResultPanel(RxBattlePets_PetState petState) : base()
		{
			m_petState = petState;
			// The layout is made once the pet is set: its skin parts read it, and a layout already loaded adds them at once.
			CreateFromXFL("battlepet_pet_info", "hatch_result");
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			var assetsCSV = RxGlobalAssets.s_battlePetsCSV;
			
			if (name == "nameLabel")
			{
				RxTextLabel nameLabel = element as RxTextLabel;
				
				nameLabel.SetLocaleId(assetsCSV.GetColString("displayName", m_petState.csvRow));
			}
			else
			if (name == "infoLabel")
			{
				RxTextLabel infoLabel = element as RxTextLabel;
				
				infoLabel.SetLocaleId("battlepet_evolution_hatch_result_info");
			}
			else
			if (name == "portrait")
			{
				RxBitmap portrait = element as RxBitmap;
				
				var url = assetsCSV.GetColString("portrait", m_petState.csvRow);
				portrait.SetUrl(url);
			}
			else
			if (name == "doneButton")
			{
				RxButton doneButton = element as RxButton;
				
				doneButton.SetLocaleId("battlepet_evolution_hatch_result_done");
				doneButton.SetCallback(OnDoneButtonClicked);
			}
			else
			if (name == "flare_01")
			{
				m_flare01 = element;
				
				m_flare01.includeInBounds = false;
			}
			else
			{
				// Only names not matched above reach the base handler here.
				base.OnSkinPartAdded(name, element);
			}
		}
		
		private void StartFlareAnim()
		{
			if (m_flare01 != null)
			{
				// Rotation is reset to 0 so each start tweens from 0 to 360 with linear easing,
				// giving a constant-speed turn, with repeat set to -1.
				m_flare01.rotation = 0;
				Tween.to(m_flare01, 50, new {repeat=-1, rotation=360, ease=new Func<double, double, double, double, double>(Linear.easeNone)});
			}
		}
		
		// event handlers
		
		override protected void OnAddedToStageAndInitialized()
		{
			base.OnAddedToStageAndInitialized();
			
			StartFlareAnim();
		}
		
		override protected void OnRemovedFromStage()
		{
			// resume the pets list
			Rx3DDialogManager.instance.ShowGamePanel("battlepets_list");
			
			base.OnRemovedFromStage();
			
			if (m_flare01 != null)
			{
				// Killing the flare's tweens stops the repeating rotation from running after the
				// panel is gone.
				Tween.killTweensOf(m_flare01);
			}
		}
		
		private void OnShowAnimationComplete()
		{
			Hide(true);
		}
		
		virtual protected void OnDoneButtonClicked()
		{
			Hide(true);
		}
	}

}
