/*
 * Base account manager that defines the account, login and FB permission calls the game uses.
 * Almost every method here returns a neutral value or does nothing; subclasses such as
 * RxAccountManagerWeb override the ones a platform supports. The constructor does not set the
 * singleton; it is assigned through the instance setter. Init requests FB permissions, and
 * HasFBPublishPermissions later reads the list that request stores in m_fbPermissions.
 */
using PlayScript;
using _root;
using engine.core;
using PlayScript.DynamicRuntime;
using System;
using flash.display;
using flash.events;
using flash.geom;
using flash.net;
using flash.text;
using flash.utils;
using game.messages.store;
using game.messages.telemetry;
using game.store;
using game.asset;
using game.ui.core;
using game.ui3d.classpromotion;
using game.messages.simulation;
using game.messages.inventory;
using game.messages.abilities;
using game.ui;
using game.core;
using flash.system;
using flash.errors;
using flash.accessibility;
using flash.printing;
using game.network;
using game.actor;

namespace game.core
{
    public class RxAccountManager : _root.Object
	{
		protected static RxAccountManager s_instance;

        public static RxAccountManager instance
		{
			get
			{
				return s_instance;
			}
			set
			{
				s_instance = value;
			}
		}
		
		public const string ACCOUNT_TYPE_FACEBOOK = "facebook";
		
		public const string ACCOUNT_TYPE_RUMBLE = "rumble";

        public const string ACCOUNT_TYPE_101XP = "101xp";

        /// <summary>
        /// Starts empty, so publish checks return false until a subclass fills it.
        /// </summary>
        protected _root.Array m_fbPermissions = Array_fn.Array();
		
		public RxAccountManager() : base()
		{
		}
		
		public virtual object GetAccount(string accountType)
		{
			return null;
		}
		
		public virtual object GetAccountCredentialsForChannel(string channelId)
		{
			return null;
		}
		
		public virtual string GetFBAppId()
		{
			return string.Empty;
		}
		
        public virtual void Init(Delegate callback = null, bool reloadLaunchParams = true)
        {
			this.RequestFBPermissions();
		}
		
		/// <summary>
		/// By default only the web target counts as logged in.
		/// </summary>
		public virtual bool IsLoggedIn()
		{
			if (RxTarget.IsWeb())
			{
				return true;
			}
			return false;
		}
		
        public virtual void Login(Delegate callback = null, string accountType = "facebook", string email = null, string password = null)
        {
		}
		
        public virtual void Logout(bool reload = true)
        {
		}
		
        public virtual void ShowInviteFriendsDialog(Delegate callback = null)
        {
        }

        public virtual string GetCurrentAccountType()
		{
			return null;
		}
		
		protected virtual void SetAccount(string accountType, object data)
		{
		}
		
        public virtual void RequestFBPublishPermissions(Delegate callback)
        {
		}
		
		public virtual void RequestFBPermissions()
		{
		}
		
		/// <summary>
		/// Scans the stored permission names one by one for "publish_actions"; returns false for a
		/// null or empty list.
		/// </summary>
		public virtual bool HasFBPublishPermissions()
		{
			bool found = false;
			if (this.m_fbPermissions != null)
			{
				_root.Array.ArrayEnumeratorStruct permissions = _root.Array.GetValueEnumerator(this.m_fbPermissions);
				while (permissions.MoveNext())
				{
					string p = PSConverter.ToString(permissions.Current);
					if (p == "publish_actions")
					{
						found = true;
						break;
					}
				}
			}
			return found;
		}
		
		public virtual bool OnBackKeyPressed()
		{
            return false;
		}
		
	}
}
