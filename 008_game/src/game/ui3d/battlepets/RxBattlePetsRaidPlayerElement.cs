/*
 * Shows one raid participant as a portrait, a name label and a raid medal count. Each part starts
 * hidden when the skin adds it and only appears once a setter or InitFromFriendData fills it, so
 * an owner can show any subset of the three.
 */
using PlayScript;
using PlayScript.Expando;
using PlayScript.DynamicRuntime;
namespace game.ui3d.battlepets
{
	using game.asset;
	using game.battlepets;
	using game.actor;
	using game.ui3d.core;
	using game.ui3d.events;
	using game.ui3d;
	using game.ui3d.controls;
	using game.ui3d.layouts;
	using engine.social;
	using engine.network;
using flash.display;
using flash.errors;
using flash.events;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.net.drm;
using flash.system;
using flash.text;
using flash.ui;
using flash.utils;

	
	public class RxBattlePetsRaidPlayerElement : RxXFLElement
	{
		protected RxBusyIndicator m_busyIndicator = null;
		protected RxTextLabel m_playerNameLabel = null;
		protected RxCurrencyDisplay m_currencyDisplay = null;
		protected RxBitmap m_portrait = null;
		protected RxUIElementContainer m_vgroup = null;
		
		public RxBattlePetsRaidPlayerElement(string xflFileName=null, string symbolName=null, bool preloadBitmaps=false, uint frame=0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			// Child parts take no mouse input of their own.
			mouseChildren = false;
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if(name == "playerNameLabel")
			{
				m_playerNameLabel = element as RxTextLabel;
				m_playerNameLabel.visible = false;
			}
			else if(name == "playerInfo")
			{
				m_vgroup = element as RxUIElementContainer;
				RxLayoutBase layout = m_vgroup.GetLayout();
				// The info group's layout is centred.
				layout.align = "center";
			}
			else if(name == "portrait")
			{
				m_portrait = element as RxBitmap;
				m_portrait.visible = false;
			}
			else if(name == "currencyDisplay")
			{
				m_currencyDisplay = element as RxCurrencyDisplay;
				// The currency display shows the "petRaidMedals" item and offers no purchase.
				m_currencyDisplay.SetCurrencyItemName("petRaidMedals");
				m_currencyDisplay.visible = false;
				m_currencyDisplay.SetCanPurchase(false);
			}
		}
		
		/// <summary>
		/// The setters use the skin fields without null checks, so they must only be called after
		/// the matching skin parts were added.
		/// </summary>
		public virtual void InitFromFriendData(RxFriend friend)
		{
			m_portrait.SetUrlToFriendPortrait(friend);
			m_portrait.visible = true;
			// The local user's own entry gets the "you" label instead of their display name.
			if(friend.GetRumKey() == RxUserCredentials.GetID())
			{
				m_playerNameLabel.SetLocaleId("party_label_you");
			}
			else
			{
				m_playerNameLabel.SetText(friend.GetUILabel(false));
			}
			m_playerNameLabel.visible = true;
		}
		
		public virtual void SetPortrait(string url)
		{
			m_portrait.SetUrl(url, true);
			m_portrait.visible = true;
		}
		
		public virtual void SetPlayerName(string name)
		{
			m_playerNameLabel.SetText(name);
			m_playerNameLabel.visible = true;
		}
		
		public virtual void SetHero(RxHero hero)
		{
			m_currencyDisplay.SetHero(hero);
			m_currencyDisplay.visible = true;
		}
		
		public virtual void SetRaidMedalCount(int count)
		{
			m_currencyDisplay.amount = count;
			m_currencyDisplay.visible = true;
		}
	}
	
}
