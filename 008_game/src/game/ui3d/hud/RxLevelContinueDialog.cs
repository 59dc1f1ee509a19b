/*
 * Shows a message that a revival was paid for, worded by who paid: the local player, another
 * friend, or no one known. It does not take mouse input and hides itself after the auto-hide
 * duration of 3. The skin-part callbacks read m_friend when they run rather than when they are
 * registered, so each one sees the friend stored by the constructor.
 */
using System;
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
using engine.math;
using engine.resource;
using engine.social;
using engine.tween;
using engine.tween.easing;
using game.actor;
using game.asset;
using game.localization;
using game.messages.simulation;

using game.core;


using game.ui3d.controls;
using game.ui3d.core;

using game.ui3d.dialogs;
using game.ui.events;

namespace game.ui3d.hud
{
/** 
* A self-hiding notice that a revival was paid for
*/
public class RxLevelContinueDialog : RxPanel
{
	/// <summary>
	/// The friend who paid. Null means the payer is anonymous, which selects the anonymous text and
	/// hides the party-member part.
	/// </summary>
	private RxFriend m_friend;
	
	public RxLevelContinueDialog(RxFriend friend)
	: base("globals", "revivedPartyMessage")
	{
		this.mouseEnabled = false;
		m_friend = friend;
		this.SetAutoHideDuration(3);
	}
	
	protected override void RegisterSkinParts()
	{
		// There are three cases. The local friend gets the "you" text. Another friend's UI label
		// is passed as the format argument, with HTML text turned on first. A null friend gets the
		// anonymous text.
		this.DefineSkinPart("reviveMsgLabel", true, (RxTextLabel element) => {
			if(m_friend != null) {
				if (m_friend.IsLocalFriend()) {
					element.SetLocaleId("quest_fail_continue_paid_you");
				} else {
					element.useHTMLText = true;
					element.SetLocaleId("quest_fail_continue_paid", new Array(m_friend.GetUILabel(true)));
				}
			} else {
				element.SetLocaleId("quest_fail_continue_paid_anon");
			}
		});
		
		this.DefineSkinPart("icon", true, (RxBitmap element) => { if(m_friend != null) element.SetUrlToFriendPortrait(m_friend); });
		this.DefineSkinPart("iconDisplay", true, (RxBitmap element) => { if(m_friend != null) element.SetUrlToFriendPortrait(m_friend); });

		// Hidden for an anonymous payer and for the local player, so it shows only when another
		// friend paid.
		this.DefineSkinPart("partyMember", true, (RxUI3DElement element) => {
			if (m_friend == null || m_friend.IsLocalFriend())
			    element.visible = false;
		});
	}
}
}
