/*
 * Builds the mode select screen from its skin parts. Each mode button found by name gets a locale
 * id and a click handler bound to its mode's RxEnchantingView state, and each matching label gets
 * its text id. InitializeView keeps the owning inventory panel and resets its inventory pod, and
 * waits to do so until the skin's children exist. The chosen state goes out through the delegate
 * set by SetModeSelectCallback.
 */
using System;
using game.actor;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;

namespace game.ui3d.enchanting
{
	/// <summary>
	/// First screen of the enchanting view: one button per enchanting mode. A press reports the
	/// mode's RxEnchantingView state to the mode select callback.
	/// </summary>
	public class RxEnchantingModeSelectView : RxXFLElement, RxIUIInventoryView
	{
		private RxButton m_socketModeButton;
		private RxButton m_retrofitModeButton;
		private RxButton m_fusionModeButton;
		private RxButton m_evolutionModeButton;
		/// <summary>
		/// This is called with one argument, the mode's state; while it is null, button presses do
		/// nothing.
		/// </summary>
		private Delegate m_modeSelectCallback;
		private RxInventoryPanel m_inventoryPanel;

		public RxEnchantingModeSelectView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Parts are matched by their exact skin name, and any other name is ignored.
			if (name == "socketModeButton")
			{
				m_socketModeButton = element as RxButton;
				// Each lambda fixes its own state constant, so the four buttons share
				// OnModeSelected and differ only in the value they pass.
				m_socketModeButton.SetCallback(new Action(() => OnModeSelected(RxEnchantingView.STATE_SOCKETING)));
				m_socketModeButton.SetLocaleId("enchanting_dialog_socket_mode_button");
			}
			else if (name == "socketModeLabel")
			{
				(element as RxTextLabel).SetLocaleId("enchanting_dialog_socket_mode_label");
			}
			else if (name == "retrofitModeButton")
			{
				m_retrofitModeButton = element as RxButton;
				m_retrofitModeButton.SetCallback(new Action(() => OnModeSelected(RxEnchantingView.STATE_RETROFIT)));
				m_retrofitModeButton.SetLocaleId("enchanting_dialog_retrofit_mode_button");
			}
			else if (name == "retrofitModeLabel")
			{
				(element as RxTextLabel).SetLocaleId("enchanting_dialog_retrofit_mode_label");
			}
			else if (name == "fusionModeButton")
			{
				m_fusionModeButton = element as RxButton;
				m_fusionModeButton.SetCallback(new Action(() => OnModeSelected(RxEnchantingView.STATE_FUSION)));
				m_fusionModeButton.SetLocaleId("enchanting_dialog_fusion_mode_button");
			}
			else if (name == "fusionModeLabel")
			{
				(element as RxTextLabel).SetLocaleId("enchanting_dialog_fusion_mode_label");
			}
			else if (name == "evolutionModeButton")
			{
				m_evolutionModeButton = element as RxButton;
				m_evolutionModeButton.SetCallback(new Action(() => OnModeSelected(RxEnchantingView.STATE_EVOLUTION)));
				m_evolutionModeButton.SetLocaleId("enchanting_dialog_evolution_mode_button");
			}
			else if (name == "evolutionModeLabel")
			{
				(element as RxTextLabel).SetLocaleId("enchanting_dialog_evolution_mode_label");
			}
		}

		public virtual void InitializeView(RxHero hero, RxInventoryPanel owner)
		{
			// The panel is stored before the deferral check, so it is set again when the replayed
			// call runs.
			m_inventoryPanel = owner;
			if (m_childrenCreated)
			{
				RefreshView();
			}
			else
			{
				// Replayed with the same arguments once the buttons exist.
				Action<RxHero, RxInventoryPanel> callback = new Action<RxHero, RxInventoryPanel>(InitializeView);
				AddInternalInitCallback(callback, PlayScript.Support.CreateArgumentsArray(callback, new object[] { hero, owner }));
			}
		}

		public virtual void CloseView()
		{
		}

		/// <summary>
		/// Lists the whole inventory again, since no mode has chosen a filter yet.
		/// </summary>
		protected virtual void RefreshView()
		{
			// Without an owning panel, nothing is reset.
			if (m_inventoryPanel != null)
			{
				RxInventoryPod inventoryPod = m_inventoryPanel.GetInventoryPod();
				if (inventoryPod != null)
				{
					// FilterItems is given no filter values here; then the pod is put in store
					// mode and the panel's sell button is turned off.
					inventoryPod.FilterItems(0, null, null, null, null, false, false, 0);
					inventoryPod.SetStoreModeEnabled(true);
				}
				m_inventoryPanel.SetSellButtonEnabled(false);
			}
		}

		public virtual void SetModeSelectCallback(Delegate callback)
		{
			m_modeSelectCallback = callback;
		}

		protected virtual void OnModeSelected(uint state)
		{
			if (m_modeSelectCallback != null)
			{
				// The state goes in as the only element of the argument array.
				_root.Function.apply(m_modeSelectCallback, null, _root.Array_fn.Array(state));
			}
		}
	}
}
