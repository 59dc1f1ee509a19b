/*
 * Pairs a header button with a view that the header shows and hides. Clicking the header flips
 * m_open through Open or Close. Those set the view's visibility, copy the state into an existing
 * "open" property of the data, and dispatch "open" or "close" to listeners. SetData drives the
 * same path: it feeds the header from headerData or from label and icon, applies the data's open
 * flag, and hands viewData to the view when it is an RxDataGrid. Setters called before the skin
 * exists are queued as init callbacks, and OnChildrenCreated reapplies the stored open state.
 */
using System;

namespace game.ui3d.controls
{
	public class RxCollapsibleView : game.ui3d.core.RxXFLElement
	{
		/// <summary>
		/// Dynamic member accessors are created lazily on first use and shared by all instances.
		/// </summary>
		private static PlayScript.DynamicRuntime.PSSetMember s_openSetterOnOpen;

		private static PlayScript.DynamicRuntime.PSSetMember s_openSetterOnClose;

		private static PlayScript.DynamicRuntime.PSGetMember s_headerDataGetter;

		private static PlayScript.DynamicRuntime.PSGetMember s_labelGetter;

		private static PlayScript.DynamicRuntime.PSGetMember s_iconGetter;

		private static PlayScript.DynamicRuntime.PSGetMember s_openGetter;

		private static PlayScript.DynamicRuntime.PSGetMember s_viewDataGetter;

		/// <summary>
		/// Desired open state. It is kept even before the view exists and applied by
		/// OnChildrenCreated.
		/// </summary>
		protected bool m_open;

		protected game.ui3d.core.RxUI3DElement m_view;

		protected RxButton m_headerButton;

		public RxCollapsibleView(string xflFileName = null, string symbolName = null) : base(xflFileName, symbolName, false, 0u)
		{
		}

		protected override void RegisterSkinParts()
		{
			// Wiring the header's callback here is what makes clicks toggle the view.
			this.DefineSkinPart("headerButton", true, new Action<RxButton>(delegate(RxButton element)
			{
				this.m_headerButton = element;
				this.m_headerButton.SetCallback(new Action(this.OnHeaderClicked), null);
			}));
			this.DefineSkinPart("view", true, new Action<game.ui3d.core.RxUI3DElement>(delegate(game.ui3d.core.RxUI3DElement element)
			{
				this.m_view = element;
			}));
		}

		public virtual game.ui3d.core.RxUI3DElement GetView()
		{
			return this.m_view;
		}

		public virtual void Open()
		{
			this.m_open = true;
			if (this.m_view != null)
			{
				this.m_view.visible = true;
			}
			// Only an existing "open" property on truthy data is written. This keeps the data in
			// step with the view without adding new members.
			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(this._data) && PlayScript.Dynamic.hasOwnProperty(this._data, "open"))
			{
				if (RxCollapsibleView.s_openSetterOnOpen == null)
				{
					RxCollapsibleView.s_openSetterOnOpen = new PlayScript.DynamicRuntime.PSSetMember("open");
				}
				RxCollapsibleView.s_openSetterOnOpen.SetMemberToBoolean(this._data, true);
			}
			// The event is only built when something listens for it.
			if (this.hasEventListener("open"))
			{
				this.dispatchEvent(new flash.events.Event("open", false, false));
			}
		}

		public virtual void Close()
		{
			this.m_open = false;
			if (this.m_view != null)
			{
				this.m_view.visible = false;
			}
			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(this._data) && PlayScript.Dynamic.hasOwnProperty(this._data, "open"))
			{
				if (RxCollapsibleView.s_openSetterOnClose == null)
				{
					RxCollapsibleView.s_openSetterOnClose = new PlayScript.DynamicRuntime.PSSetMember("open");
				}
				RxCollapsibleView.s_openSetterOnClose.SetMemberToBoolean(this._data, false);
			}
			if (this.hasEventListener("close"))
			{
				this.dispatchEvent(new flash.events.Event("close", false, false));
			}
		}

		public virtual void SetHeaderButtonClickable(bool value)
		{
			// The arguments are packed first so that, if the skin is not built yet,
			// AddInternalInitCallback can replay the same call with them later.
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<bool>(this.SetHeaderButtonClickable), new object[]
			{
				value
			});
			if (this.m_childrenCreated)
			{
				if (this.m_headerButton != null)
				{
					this.m_headerButton.mouseEnabled = value;
				}
			}
			else
			{
				this.AddInternalInitCallback(new Action<bool>(this.SetHeaderButtonClickable), args);
			}
		}

		public virtual void SetButtonText(string text)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<string>(this.SetButtonText), new object[]
			{
				text
			});
			if (this.m_childrenCreated)
			{
				if (this.m_headerButton != null)
				{
					this.m_headerButton.GetTextLabel().SetText(text);
				}
			}
			else
			{
				this.AddInternalInitCallback(new Action<string>(this.SetButtonText), args);
			}
		}

		public virtual void SetButtonLocaleId(string localeId, _root.Array @params = null)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<string, _root.Array>(this.SetButtonLocaleId), new object[]
			{
				localeId,
				@params
			});
			if (this.m_childrenCreated)
			{
				if (this.m_headerButton != null)
				{
					this.m_headerButton.SetLocaleId(localeId, @params);
				}
			}
			else
			{
				this.AddInternalInitCallback(new Action<string, _root.Array>(this.SetButtonLocaleId), args);
			}
		}

		public override void SetData(object value)
		{
			this._data = value;
			// Before the skin is built, or with null data, only _data is stored.
			if (this.m_childrenCreated && this._data != null)
			{
				if (this.m_headerButton != null)
				{
					// headerData takes priority. Otherwise a new two-member object is built from
					// the data's label and icon.
					if (PlayScript.Dynamic.hasOwnProperty(value, "headerData"))
					{
						if (RxCollapsibleView.s_headerDataGetter == null)
						{
							RxCollapsibleView.s_headerDataGetter = new PlayScript.DynamicRuntime.PSGetMember("headerData");
						}
						this.m_headerButton.SetData(RxCollapsibleView.s_headerDataGetter.GetMemberToObject(value));
					}
					else
					{
						string[] names = new string[]
						{
							"label",
							"icon"
						};
						object[] values = new object[2];
						if (RxCollapsibleView.s_labelGetter == null)
						{
							RxCollapsibleView.s_labelGetter = new PlayScript.DynamicRuntime.PSGetMember("label");
						}
						values[0] = RxCollapsibleView.s_labelGetter.GetMemberToUntyped(value);
						if (RxCollapsibleView.s_iconGetter == null)
						{
							RxCollapsibleView.s_iconGetter = new PlayScript.DynamicRuntime.PSGetMember("icon");
						}
						values[1] = RxCollapsibleView.s_iconGetter.GetMemberToUntyped(value);
						this.m_headerButton.SetData(_root.Object_fn.Object(names, values));
					}
				}
				if (PlayScript.Dynamic.hasOwnProperty(value, "open"))
				{
					if (RxCollapsibleView.s_openGetter == null)
					{
						RxCollapsibleView.s_openGetter = new PlayScript.DynamicRuntime.PSGetMember("open");
					}
					// Only a value that compares equal to true opens the view. Any other value,
					// including false, closes it.
					if (PlayScript.DynamicRuntime.PSBinaryOperation.EqualityObjBool(RxCollapsibleView.s_openGetter.GetMemberToUntyped(value), true))
					{
						this.Open();
					}
					else
					{
						this.Close();
					}
				}
				// viewData is read only when the view is an RxDataGrid.
				if (this.m_view != null && this.m_view is RxDataGrid)
				{
					RxDataGrid dataGrid = this.m_view as RxDataGrid;
					if (RxCollapsibleView.s_viewDataGetter == null)
					{
						RxCollapsibleView.s_viewDataGetter = new PlayScript.DynamicRuntime.PSGetMember("viewData");
					}
					dataGrid.SetDataProvider(RxCollapsibleView.s_viewDataGetter.GetMemberToReference<game.ui.data.RxIDataCollection>(value), null, null);
				}
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// After a successful build, Open or Close syncs the view's visibility with m_open.
			// This also writes the state back to the data and raises the event.
			if (success)
			{
				if (this.m_open)
				{
					this.Open();
				}
				else
				{
					this.Close();
				}
			}
		}

		private void OnHeaderClicked()
		{
			// Clicks are ignored until the view part exists, so m_open cannot flip without a view
			// to show.
			if (this.m_view != null)
			{
				if (this.m_open)
				{
					this.Close();
				}
				else
				{
					this.Open();
				}
			}
		}
	}
}
