/*
 * Shows a dialog-style notification with a message, an optional icon and up to two buttons. Skin
 * parts are captured in RegisterSkinParts. SetNotificationData fills them, or queues itself with
 * AddInternalInitCallback when called before the children exist, while OnChildrenCreated
 * separately applies any m_pendingData through SetData. Either button runs its stored callback and
 * then hides the notification, and both callbacks are cleared when it leaves the stage.
 * LayoutChildren stretches the background to cover the taller of the icon and text blocks.
 */
using _root;
using engine.tween;
using flash.display;
using flash.events;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript;

using PlayScript.DynamicRuntime;
using System;

namespace game.ui3d.hud
{
	public class RxNotification : RxDialog
	{
		protected const int MIN_HEIGHT = (int)80;
		
		protected const int PADDING_BOTTOM = (int)20;
		
		protected const double DEFAULT_AUTO_HIDE_DURATION = (double)4;
		
		/// <summary>
		/// LayoutChildren sets this bitmap's height without a null check.
		/// </summary>
		protected RxBitmap m_background;
		
		protected RxButton m_acceptButton;
		
		/// <summary>
		/// Data held back until the children exist; OnChildrenCreated applies it once.
		/// </summary>
		protected object m_pendingData;

		public RxNotification(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{
		}
		
		protected RxButton m_declineButton;
		
		protected RxTextLabel m_messageField;
		
		protected RxUI3DElement m_textContainer;
		
		protected RxBitmap m_icon;
		
		protected RxUI3DElement m_iconContainer;
		
		protected RxUI3DElement m_buttonContainer;
		
		protected RxTextLabel m_levelLabel;
		
		/// <summary>
		/// Invoked dynamically with no arguments. When null, the button only hides the
		/// notification.
		/// </summary>
		protected Delegate m_acceptCallback;
		
		protected Delegate m_declineCallback;
		
		/// <summary>
		/// Only stored here and returned by GetQueueType.
		/// </summary>
		protected int m_queueType;
		
		protected override void RegisterSkinParts()
		{
			this.DefineSkinPart("background", (bool)true, new Action<RxBitmap>(delegate (RxBitmap element)
			{
				this.m_background = (RxBitmap)element;
				return;
			}));
			this.DefineSkinPart("acceptButton", (bool)false, new Action<RxButton>(delegate (RxButton element)
			{
				this.m_acceptButton = (RxButton)element;
				// The click handler is wired when the part is captured, so clicks reach
				// OnAcceptButtonClicked.
				this.m_acceptButton.SetCallback(new Action(this.OnAcceptButtonClicked), null);
				return;
			}));
			this.DefineSkinPart("declineButton", (bool)false, new Action<RxButton>(delegate (RxButton element)
			{
				this.m_declineButton = (RxButton)element;
				this.m_declineButton.SetCallback(new Action(this.OnDeclineButtonClicked), null);
				return;
			}));
			this.DefineSkinPart("messageField", (bool)true, new Action<RxTextLabel>(delegate (RxTextLabel element)
			{
				this.m_messageField = (RxTextLabel)element;
				// HTML text is enabled, so message strings may carry markup.
				this.m_messageField.useHTMLText = (bool)true;
				return;
			}));
			this.DefineSkinPart("textContainer", (bool)true, new Action<RxUI3DElement>(delegate (RxUI3DElement element)
			{
				this.m_textContainer = (RxUI3DElement)element;
				return;
			}));
			this.DefineSkinPart("icon", (bool)true, new Action<RxBitmap>(delegate (RxBitmap element)
			{
				this.m_icon = (RxBitmap)element;
				return;
			}));
			this.DefineSkinPart("iconContainer", (bool)true, new Action<RxUI3DElement>(delegate (RxUI3DElement element)
			{
				this.m_iconContainer = (RxUI3DElement)element;
				return;
			}));
			this.DefineSkinPart("buttonContainer", (bool)true, new Action<RxUI3DElement>(delegate (RxUI3DElement element)
			{
				this.m_buttonContainer = (RxUI3DElement)element;
				return;
			}));
			this.DefineSkinPart("levelLabel", (bool)true, new Action<RxTextLabel>(delegate (RxTextLabel element)
			{
				this.m_levelLabel = (RxTextLabel)element;
				// Starts hidden, and nothing in this class shows it.
				this.m_levelLabel.visible = (bool)false;
				return;
			}));
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated((bool)success);
			// Pending data is applied and cleared only when creation succeeded; on failure it is
			// kept.
			if (success && PSConverter.ToBoolean(this.m_pendingData))
			{
				this.SetData(this.m_pendingData);
				this.m_pendingData = null;
			}
		}
		
		/// <summary>
		/// buttonLabels is consumed with shift, so the caller's array is emptied: the first label
		/// goes to accept and the second to decline. For example, ["ok"] gives accept "ok" and
		/// leaves length 0, so decline is hidden, while ["ok","no"] shows both. Before the children
		/// exist, the arguments are packed and replayed later.
		/// </summary>
		public virtual void SetNotificationData(string message, string iconUrl = default(string), _root.Array buttonLabels = default(_root.Array), _root.Array localeParams = default(_root.Array))
		{
			_root.Array asVarArgs;
			asVarArgs = PlayScript.Support.CreateArgumentsArray((Delegate)new Action<string, string, _root.Array, _root.Array>(this.SetNotificationData), new object[]{message, iconUrl, buttonLabels, localeParams});
			if (this.m_childrenCreated)
			{
				if (this.m_iconContainer != null)
				{
					// The icon container is shown only when a URL is passed; null hides it.
					this.m_iconContainer.visible = iconUrl != null;
				}
				if (this.m_icon != null)
				{
					this.m_icon.SetUrl((string)iconUrl, (bool)false);
				}
				if (this.m_buttonContainer != null)
				{
					// The button container is visible only when at least one label is given.
					this.m_buttonContainer.visible = PSConverter.ToBoolean(buttonLabels != null ? (object)(buttonLabels.length != 0) : (object)buttonLabels);
				}
				if (this.m_acceptButton != null)
				{
					this.m_acceptButton.visible = buttonLabels != null && buttonLabels.length != 0;
					if ((bool)this.m_acceptButton.visible)
					{
						this.m_acceptButton.SetLocaleId(PSConverter.ToString((object)buttonLabels.shift()), null);
					}
				}
				if (this.m_declineButton != null)
				{
					this.m_declineButton.visible = buttonLabels != null && buttonLabels.length != 0;
					if ((bool)this.m_declineButton.visible)
					{
						this.m_declineButton.SetLocaleId(PSConverter.ToString((object)buttonLabels.shift()), null);
					}
				}
				if (this.m_messageField != null)
				{
					this.m_messageField.SetLocaleId((string)message, localeParams, (bool)false);
				}
			}
			else
			{
				this.AddInternalInitCallback(new Action<string, string, _root.Array, _root.Array>(this.SetNotificationData), asVarArgs);
			}
		}
		
		/// <summary>
		/// The callback runs before Hide, and Hide runs even when no callback is set.
		/// </summary>
		protected virtual void OnAcceptButtonClicked()
		{
			dynamic callback;
			callback = this.m_acceptCallback;
			if (callback != null)
			{
				callback();
			}
			this.Hide((bool)true);
		}
		
		protected virtual void OnDeclineButtonClicked()
		{
			dynamic callback;
			callback = this.m_declineCallback;
			if (callback != null)
			{
				callback();
			}
			this.Hide((bool)true);
		}
		
		protected override void LayoutChildren()
		{
			double iconHeight = default(double);
			double textHeight = default(double);
			// Each block's height is its bottom plus PADDING_BOTTOM. For example, an icon bottom
			// of 50 gives 70 and a text bottom of 90 gives 110, so the background becomes max(80,
			// 110) = 110. With both containers null it stays at MIN_HEIGHT, 80.
			iconHeight = PSConverter.ToNumber(this.m_iconContainer == null ? (object)0 : (object)(this.m_iconContainer.bottom + PADDING_BOTTOM));
			textHeight = PSConverter.ToNumber(this.m_textContainer == null ? (object)0 : (object)(this.m_textContainer.bottom + PADDING_BOTTOM));
			this.m_background.height = (double)_root.Math.max((double)MIN_HEIGHT, (double)_root.Math.max((double)iconHeight, (double)textHeight));
		}
		
		protected override void RunShowAnimation()
		{
			// Starts transparent, waits 0.25 s, fades to alpha 1 over 0.3 s, then calls
			// OnShowAnimationComplete.
			this.alpha = (double)0;
			Tween.to((object)this, (double)0.3, (object)Object_fn.Object(new string[]{"delay", "alpha", "onComplete"}, new object[]{(double)0.25, (double)1, (Action)this.OnShowAnimationComplete}));
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// Clearing the callbacks means a notification that returns to the stage runs no
			// earlier callback unless new ones are set.
			this.SetAcceptButtonCallback((Delegate)null);
			this.SetDeclineButtonCallback((Delegate)null);
		}
		
		public virtual void SetAcceptButtonCallback(Delegate callback)
		{
			this.m_acceptCallback = (Delegate)callback;
		}
		
		public virtual void SetDeclineButtonCallback(Delegate callback)
		{
			this.m_declineCallback = (Delegate)callback;
		}
		
		/// <summary>
		/// targetLayer and childIndex are ignored; only animate and the environment-click flag
		/// reach CommitShow.
		/// </summary>
		public override void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			this.CommitShow((bool)animate, (bool)checkForEnvironmentClicks);
		}
		
		public virtual void SetQueueType(int queue)
		{
			this.m_queueType = (int)queue;
		}
		
		public virtual int GetQueueType()
		{
			return (int)this.m_queueType;
		}
	}
}
