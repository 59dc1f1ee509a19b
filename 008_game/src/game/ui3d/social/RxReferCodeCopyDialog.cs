/*
 * Shows a modal dialog with the referral code in a text field. The code passed to the constructor
 * is written into the field, the field's length is limited to it and the field is focused once the
 * skin is built.
 */
namespace game.ui3d.social
{
using game.ui3d.controls;
using game.ui3d.core;
using flash.utils;

public class RxReferCodeCopyDialog : RxPanel
{
	private RxTextLabel m_titleField;
	private RxTextLabel m_messageField;
	private RxTextInput m_codeField;
	private RxUI3DElement m_dialogBackground;

	private string m_referCode;

	/// <summary>
	/// Always loads the "refer_a_friend_2" skin with the "mc/copyReferCodeDialog" symbol, whatever
	/// skin arguments are passed.
	/// </summary>
	public RxReferCodeCopyDialog(string referID, string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0)
	 : base("refer_a_friend_2", "mc/copyReferCodeDialog")
	{
		m_referCode = referID;
	}

	override protected void OnSkinPartAdded( string name, RxUI3DElement element)
	{
		base.OnSkinPartAdded(name, element);

		if (name == "titleField")
		{
			m_messageField = element as RxTextLabel;
			m_messageField.SetLocaleId("label_copyCodeTitle");
		}
		else if (name == "messageField")
		{
			m_titleField = element as RxTextLabel;
			m_titleField.SetLocaleId("label_copyCodeMsg");
		}
		else if (name == "codeInput")
		{
			m_codeField = element as RxTextInput;
			// With selectOnFocus set, the Focus call in OnChildrenCreated starts the field with
			// its whole text selected.
			m_codeField.selectOnFocus = true;
		}
		else if (name == "dialogBackground")
		{
			m_dialogBackground	= element;
		}
	}
		
	override protected void OnChildrenCreated(bool success)
	{
		base.OnChildrenCreated(success);

		if (success && m_codeField != null)
		{
			// The character limit equals the code's length, so the field can hold no more than the
			// code itself.
			m_codeField.maxChars = m_referCode.Length;
			m_codeField.text = m_referCode;
			m_codeField.Focus();
		}
	}
}

}
