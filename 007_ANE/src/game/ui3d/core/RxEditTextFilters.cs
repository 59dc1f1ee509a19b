/*
 * Two input filters limit what an EditText accepts: one drops an insertion with any character
 * outside a character class built from restrict, the other drops an edit that would exceed
 * maxChars. Returning an empty string cancels the edit and null keeps it. The custom EditText
 * clears the active text input when Back reaches it before the keyboard.
 */
using System;
using System.Text.RegularExpressions;

using Android.Content;
using Android.Text;
using Android.Util;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;

using game.ui3d.controls;
using playscript.android;

namespace game.ui3d.core
{
	public class RxTextRestrictFilter : Java.Lang.Object, Android.Text.IInputFilter
	{
		private string m_restrict;
		
		public RxTextRestrictFilter() : base()
		{
		}
		
		public string restrict
		{
			get
			{
				return m_restrict;
			}
			
			set
			{
				m_restrict = value;
			}
		}
		
		public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence src, int start, int end, Android.Text.ISpanned dest, int dstart, int dend)
		{
			string v_src = src.SubSequence( start, end );
			
			if (m_restrict != null && v_src != string.Empty)
			{
				// The pattern matches allowed characters from the start only, so "12a" with
				// restrict "0-9" matches "12" and is rejected.
				string v_expression = "[" + m_restrict + "]*";
				
				Regex v_regexTest = new Regex(v_expression);
				System.Text.RegularExpressions.Match v_match = v_regexTest.Match(v_src);
				
				if (v_match.Value != v_src)
				{
					return new Java.Lang.String(string.Empty);
				}
			}
			
			// allow
			return null; 
		}
		
	}
	
	public class RxTextLengthFilter : Java.Lang.Object, Android.Text.IInputFilter
	{
		private int m_maxChars;
		
		public RxTextLengthFilter() : base()
		{
		}

		public int maxChars
		{
			get
			{
				return m_maxChars;
			}
			
			set
			{
				m_maxChars = value;
			}
		}
		
		public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence src, int start, int end, Android.Text.ISpanned dest, int dstart, int dend)
		{
			// A limit of zero or less disables the check.
			if (m_maxChars > 0)
			{
				// Length after the edit is 10 - 2 + 3 = 11 when 3 characters replace 2 of 10.
				int v_resultLen = dest.Length() - (dend - dstart) + (end - start);
				
				if (v_resultLen > m_maxChars)
				{
					return new Java.Lang.String(string.Empty);
				}
			}
			
			// allow
			return null; 
		}
	}

	public class CustomEditText : EditText
	{
		public CustomEditText (Context context) : base (context) { }

		public override bool OnKeyPreIme (Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Back)
			{
				// allow back
				PlayScriptActivity.s_swallowBackButtonPress = true;
				RxTextInputManager.instance.SetTextInput(null, null, null, null);
				// Returning false lets Back propagate further.
				return false;
			}
			
			return base.OnKeyPreIme (keyCode, e);
		}
	}
}

