/*
 * A refinery dialog with two modes chosen at construction. Disenchant mode shows the claw list
 * view; convert mode shows the input/output view and swaps the title. Both views start hidden in
 * OnSkinPartAdded, and OnChildrenCreated shows the one for the mode, passing it the shared message
 * field and the production time. The confirm button runs OnDisenchantButtonClicked. That method
 * calls the delegate set through SetConfirmButtonCallback, records the slot on the refinery and
 * hides the dialog.
 */
using System;
using PlayScript;

using PlayScript.DynamicRuntime;

using Math = System.Math;
using Number = System.Double;
using engine.core;
using engine.math;
using engine.tween;
using game.actor;
using game.asset;
using game.battlepets;
using game.building;
using game.core;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui.data;
using flash.events;
using engine.localization;
using _root;
using flash.utils;
namespace game.ui3d.building{
	public class RxBuildingRefineryDisenchantDialog : RxDialog
	{
		
		private RxTextLabel m_messageField;
		
		private RxTextLabel m_noclawmessageField;
		
		private RxTextLabel m_titleField;
		
		private RxBuildingRefineryDisenchantView m_disenchantView;
		
		private RxBuildingRefineryConvertView m_convertView;
		
		private RxUI3DElement m_dialogBackground;
		
		/// <summary>
		/// The click handler casts this to Action&lt;int, string, int&gt; (slot index, claw name,
		/// claw count), so it must be set with that signature before confirm is pressed.
		/// </summary>
		private Delegate m_confirmFunction;
		
		private bool m_isDisenchant;
		
		private int m_productionSlotIndex;
		
		private int m_productionTime;
		
		private string m_inputItem;
		
		private int m_inputAmt;
		
		private string m_outputItem;
		
		private int m_outputAmt;
		
		private RxRefineryBuilding m_refBuilding;
		
		
		public RxBuildingRefineryDisenchantDialog(RxRefineryBuilding refinery, int slotInd, bool isDisenchant, Number productionTime, string inputItem = "", int inputAmt = 0, string outputItem = "", int outputAmt = 0) : base(null, null, false, 0)
		{
			m_refBuilding = refinery;
			m_isDisenchant = isDisenchant;
			m_productionSlotIndex = slotInd;
			// The time is stored as an int via PSConverter.ToInt.
			m_productionTime = PSConverter.ToInt(productionTime);
			m_inputItem = inputItem;
			m_inputAmt = inputAmt;
			m_outputItem = outputItem;
			m_outputAmt = outputAmt;
			// The layout is made once the mode and items are set: a layout already loaded adds its parts at once.
			CreateFromXFL("building_dialog", "refinery_disenchant");
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if ((name == "confirmButton"))
			{
				RxButton okButton = (element as RxButton);
				okButton.SetLocaleId("button_label_okay");
				okButton.SetCallback(new Action(OnDisenchantButtonClicked));
			}
			else
			{
				if ((name == "titleField"))
				{
					m_titleField = (element as RxTextLabel);
					m_titleField.SetLocaleId("building_refinery_disenchant", null, false);
				}
				else
				{
					if ((name == "messageField"))
					{
						m_messageField = (element as RxTextLabel);
					}
					else
					{
						if ((name == "clawMessageField"))
						{
							m_noclawmessageField = (element as RxTextLabel);
							// Stays hidden until the disenchant view finds no claws to offer.
							m_noclawmessageField.SetLocaleId("building_refinery_disenchantNotPossible", null, false);
							m_noclawmessageField.visible = false;
						}
						else
						{
							if ((name == "disenchantView"))
							{
								m_disenchantView = (element as RxBuildingRefineryDisenchantView);
								m_disenchantView.visible = false;
							}
							else
							{
								if ((name == "convertView"))
								{
									m_convertView = (element as RxBuildingRefineryConvertView);
									m_convertView.visible = false;
								}
							}
						}
					}
				}
			}
		}
		
		override protected void OnChildrenCreated(bool success)
		{
			if (success)
			{
				if ((m_isDisenchant))
				{
					// The disenchant view receives both message labels and decides which one is
					// visible.
					m_disenchantView.SetClawData(m_messageField, m_noclawmessageField, m_productionTime);
					m_disenchantView.visible = true;
				}
				else
				{
					m_convertView.SetClawData(m_messageField, m_productionTime, m_inputItem, m_inputAmt, m_outputItem, m_outputAmt);
					m_convertView.visible = true;
					// In convert mode the title set in OnSkinPartAdded is replaced with the
					// convert title.
					m_titleField.SetLocaleId("building_refinery_convert", null, false);
				}
			}
		}
		
		virtual public void SetConfirmButtonCallback(Delegate func)
		{
			m_confirmFunction = func;
		}
		
		private void OnDisenchantButtonClicked()
		{
			// In disenchant mode with no claw selected, the dialog just closes without calling the
			// confirm delegate.
			if ((m_isDisenchant && m_disenchantView.GetSelectedClaw() == null))
			{
				Hide(true);
			}
			else
			{
				var maxClawDisenchant = RxServerVars.instance.GetServerVars().refineryMaxClawDisenchant;
				var clawName = m_disenchantView.GetSelectedClaw();
				// The count is capped by the server's refineryMaxClawDisenchant: with a cap of 10,
				// owning 25 claws sends 10 and owning 4 sends 4.
				var clawUsed = RxMath.MinInt(maxClawDisenchant, RxBattlePetsManager.instance.GetEvolutionResourceQuantity("battlepet_evolution_" + clawName));
				(m_confirmFunction as Action<int, string, int>)((int)(m_productionSlotIndex), clawName, (int)(clawUsed));
				// The slot is recorded only after the delegate returns.
				m_refBuilding.m_recentItemSlot = m_productionSlotIndex;
				Hide(true);
			}
		}
	}
}
