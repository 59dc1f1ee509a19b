/*
 * A tab-bar button whose data is an inbox item type string. It shows that type's label, with the
 * message count added through "inbox_tab_label" when there are messages.
 */
using _root;
using engine.social;
using game.ui.utils;
using game.ui3d.controls;

namespace game.ui3d.social
{
	public class RxMessageCenterTab : RxButton
	{
		private const int BUTTON_PADDING = 20;

		public RxMessageCenterTab()
		      : base()
		{
		}

		public override void SetData(object data)
		{
			base.SetData(data);

			if (m_childrenCreated && PlayScript.DynamicRuntime.PSConverter.ToBoolean(_data))
			{
				int messageCount = RxInboxManager.instance.GetNumMessages(_data as string);
				string localeId = RxStringUtils.GetStringIdForInboxItemType(_data as string);
				if (messageCount > 0)
				{
					SetLocaleId("inbox_tab_label", Array_fn.Array((object)new object[] { localeId, messageCount }));
				}
				else
				{
					SetLocaleId(localeId);
				}
				InvalidateBounds();
			}
		}

		/// <summary>
		/// The background tracks the label, e.g. an 80-wide label gives a 100-wide background.
		/// </summary>
		public override bool UpdateBounds()
		{
			m_background.width = m_labelField.width + BUTTON_PADDING;
			return base.UpdateBounds();
		}
	}
}
