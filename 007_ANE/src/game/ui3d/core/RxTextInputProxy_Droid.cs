/*
 * Backs the game's text input with a native Android EditText laid over the activity's content. The
 * constructor builds and styles the view and wires its focus, editor-action and text-change
 * events. The setters scale game units by RxUI.rootScaleFactor into pixels. Showing, focusing and
 * closing run on the UI thread through RunOnUiThread, and the view is added to the content view
 * the first time it is shown. A focus loss caused by hiding the view is deferred through
 * m_inSetVisible and m_lostFocus, so the focus-out callback runs only after the hide completes.
 */
using System;
using Object = System.Object;
using _root;
using PlayScript;

using engine.core;

using game.ui;
using game.ui.core;
using engine.mobile;

using Android.Widget;

namespace game.ui3d.core
{
	public class RxTextInputProxy_Droid : RxTextInputProxy
	{	
		/// <summary>
		/// Starts at -1 and is passed straight to the length filter.
		/// </summary>
		protected int m_maxChars = -1;	
		protected CustomEditText m_editText;
        protected bool m_clearOnEnter;
        protected bool m_selectOnFocus;
		protected bool m_isEditing;
		protected string m_restrict;
		protected string m_alignment;
		protected TextInputCallback m_enterCallback;	
		
		protected RxTextRestrictFilter m_restrictFilter;
		protected RxTextLengthFilter m_lengthFilter;
		protected RxTextChangeListener m_textChangeListener;
		
		// Text Area
		protected bool m_multiline;
		/// <summary>
		/// Stays zero until SetTextFormat runs, which keeps UpdateLineCount at a single line.
		/// </summary>
		protected uint m_fontSizePx;
		protected int m_width;
		protected int m_height;
			
		protected bool m_visible;
		/// <summary>
		/// m_inSetVisible is true only while the hide step runs. A focus loss seen then sets
		/// m_lostFocus instead of calling back immediately.
		/// </summary>
		private bool m_inSetVisible;
		private bool m_lostFocus;
		
		public RxTextInputProxy_Droid() {
			Console.WriteLine("RxTextInputProxy");
			m_restrictFilter = new RxTextRestrictFilter();
			m_lengthFilter = new RxTextLengthFilter();
			var activity = _root.NativeActivity.GetInstance() as Android.App.Activity;
			m_editText = new CustomEditText(activity);
			// Zero alpha makes the background fully transparent, so only the text shows over the
			// game.
			m_editText.SetBackgroundColor(Android.Graphics.Color.Argb(0, 255, 0, 0));
			m_editText.SetPadding (0, 0, 0, 0);
			// The NoExtractUi flag keeps Android from replacing the view with its full-screen
			// editor, for example in landscape.
			m_editText.ImeOptions = (Android.Views.InputMethods.ImeAction)Android.Views.InputMethods.ImeFlags.NoExtractUi;
			m_editText.InputType = Android.Text.InputTypes.TextFlagNoSuggestions;
			
			m_editText.FocusChange += OnFocusChange;
			m_editText.EditorAction += OnEditorAction;
			// Typed input passes the restrict filter first and the length filter second.
			m_editText.SetFilters(new Android.Text.IInputFilter[] { m_restrictFilter, m_lengthFilter });
            m_textChangeListener = new RxTextChangeListener();
			m_editText.AddTextChangedListener(m_textChangeListener);
			m_isEditing = false;
            m_clearOnEnter = false;
            m_selectOnFocus = false;
			m_inSetVisible = false;
			m_lostFocus = false;
		} // function constructor
        
        public static void Init()
        {
            s_instanceGenerator = () => {return new RxTextInputProxy_Droid();};
        } // func

		private void OnFocusChange(Object sender, Android.Views.View.FocusChangeEventArgs args)
		{
			if (args.HasFocus) {
				Console.WriteLine("GotFocus");
			}
			else {
				Console.WriteLine("Lost Focus");
				if (m_inSetVisible)
				{
					m_lostFocus = true;
					return;
				}
				this.ExecuteFocusOutCallback();
			} // else
		} // function
		
		private void OnEditorAction(Object sender, Android.Widget.TextView.EditorActionEventArgs args)
		{
			Console.WriteLine("OnEditorAction");
			// Only the Done action counts as Enter; other editor actions are ignored.
			if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
			{
				this.ExecuteEnterCallback();
			}
		}

		public override void SetTextChangedCallback(TextInputChangedCallback callback)
		{
			m_textChangeListener.callback = callback;
		} // function
		
		public override void SetEnterCallback(TextInputCallback callback)
		{
			m_enterCallback = callback;
		} // function
		
		public override void ExecuteEnterCallback()
		{
			if (m_enterCallback != null)
			{
				m_enterCallback();
			}
			// Clearing comes after the callback, so the callback can still read the entered text.
			if (m_clearOnEnter)
			{
				m_editText.Text = string.Empty;
			} // if
		} // function
		
		public override void SetTextFormat(uint pointSize, string face, bool bold)
		{
			var ratio = (float)RxUI.rootScaleFactor;
			var px = pointSize; // Pt of 100% scale android is 1Pt == 1px
			// Scales points by the UI factor and by 96/72. For example, 12 pt at ratio 1.5 gives
			// 12 × 1.5 × 1.333 = 24 px, and the uint cast drops any fraction.
			px = (uint)(px * ratio * 96.0 / 72.0);
			m_fontSizePx = px;
			m_editText.SetTextSize(Android.Util.ComplexUnitType.Px, m_fontSizePx);
		} // function
		
		public override void SetTextColor(float r, float g, float b, float a)
		{
			// Components arrive in the 0 to 1 range and are truncated to 0 to 255; for example,
			// 0.5 becomes 127.
			Android.Graphics.Color color = Android.Graphics.Color.Argb((int)(a*255), (int)(r*255), (int)(g*255), (int)(b*255));
			m_editText.SetTextColor(color);
		} // function
		
		public override void SetMultiline(bool multiline)
		{
			m_multiline = multiline;
			m_editText.SetSingleLine(!multiline);
			UpdateLineCount();
		} // function
		
		public override void Focus()
		{
			m_isEditing = true;
			// The focus request runs on the calling thread. Showing the view and the keyboard is
			// queued on the UI thread.
			m_editText.RequestFocus();
			var activity = _root.NativeActivity.GetInstance() as Android.App.Activity;
			activity.RunOnUiThread(() => {
				var display = activity.WindowManager.DefaultDisplay;
				var displaySize = new Android.Graphics.Point();
				display.GetSize(displaySize);
				m_editText.Visibility = Android.Views.ViewStates.Visible;
				var imm = (Android.Views.InputMethods.InputMethodManager)activity.GetSystemService(Android.Content.Context.InputMethodService);
				imm.ShowSoftInput(m_editText, 0);
                if (!m_selectOnFocus)
                {
                    // Without select-on-focus, the caret is moved to the end of the existing text.
                    m_editText.SetSelection(m_editText.Text.Length);
                }
				if (RxTextInputManager.instance != null) {
					// A fixed keyboard-height estimate is used, 384 or 450 on phones, rather than
					// a measured one.
					var keyboardHeight = 384;
					var isPhone = RxTarget.IsPhone();
					if (isPhone) keyboardHeight = 450;
					RxTextInputManager.instance.KeyboardWillChange(0.1, keyboardHeight);
				} // if
			});
		} // function
		
		public override void EndFocus()
		{
			StopEditing();
		} // function
		
		public override void StopEditing()
		{
			m_isEditing = false;
			// Only hides the view. The soft keyboard stays up until CloseKeyboard is called.
			visible = false;
		} // function
		
		public override void CloseKeyboard()
		{
			// The manager is told before the hide is queued, so its notice can come before the
			// view is actually gone.
			RxTextInputManager.instance.KeyboardWillClose(0.1);
			var activity = _root.NativeActivity.GetInstance() as Android.App.Activity;
			activity.RunOnUiThread(() => {
				m_editText.Visibility = Android.Views.ViewStates.Gone;
				var imm = (Android.Views.InputMethods.InputMethodManager)activity.GetSystemService(Android.Content.Context.InputMethodService);
				imm.HideSoftInputFromWindow(m_editText.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
			});
		} // function
		
		public override bool clearOnEnter
		{
			get{return m_clearOnEnter;}
			set{m_clearOnEnter = value;}
		} // property

        public override bool selectOnFocus
        {
            get{return m_selectOnFocus;}
            set
            {
                m_selectOnFocus = value;
                m_editText.SetSelectAllOnFocus(m_selectOnFocus);
            }
        } // property
		
		public override string text
		{
			get{return m_editText.Text;}
			set{m_editText.Text = value;}
		} // property
		
		public override bool visible
		{
			get
			{
				// Reports whether the view is attached, not m_visible. Hiding only sets it to Gone
				// and leaves it attached, so after the first show this returns true.
				var parent = m_editText.Parent;
				if (parent == null)
				{
					return false;
				}
				return true;
			}
			set
			{
				m_visible = value;
				var activity = _root.NativeActivity.GetInstance() as Android.App.Activity;
				activity.RunOnUiThread(() => {
					if (m_visible) {
						var parentView = m_editText.Parent as Android.Views.ViewGroup;
						if (parentView == null)
						{
							// Wrap-content layout in both directions; the size comes from the
							// width and height setters.
							activity.AddContentView(m_editText, new Android.Views.ViewGroup.LayoutParams(-2,-2));
						}
						m_editText.Visibility = Android.Views.ViewStates.Visible;
					}
					else
					{
						// Hiding can make the view lose focus inside this call. The flags let
						// OnFocusChange defer the focus-out callback until after the view is Gone.
						m_inSetVisible = true;
						m_editText.Visibility = Android.Views.ViewStates.Gone;
						m_inSetVisible = false;
						if (m_lostFocus) {
							m_lostFocus = false;
							this.ExecuteFocusOutCallback();
						}
					} // else
				});
			}
		} // property
		
		public override float x
		{
			get{ return m_editText.GetX(); }
			set
			{
				var ratio = (float)RxUI.rootScaleFactor;
				// Game units are multiplied by the scale factor and truncated to whole pixels; the
				// getter returns pixels, not game units.
				int x = (int)(value * ratio);
				m_editText.SetX(x);
			}
		} // property
		
		public override float y
		{
			get{ return m_editText.GetY(); }
			set
			{
				var ratio = (float)RxUI.rootScaleFactor;
				int y = (int)(value * ratio);
				m_editText.SetY(y);
			}
		} // property

		public override float width
		{
			get{ return m_width; }
			set
			{
				// float to px
				var ratio = (float)RxUI.rootScaleFactor;
				// For example, a width of 200 at ratio 1.5 stores and applies 300 px; the getter
				// then returns 300.
				var px = (int)(value * ratio);
				m_width = px;
				m_editText.SetWidth(px);
				m_editText.SetMinWidth(px); // min width fix to make Gravity center to work
			}
		} // property

		public override float height
		{
			get{ return m_height; }
			set
			{
				// float to px
				var ratio = (float)RxUI.rootScaleFactor;
				// The new height changes how many lines fit, so the line count is recomputed.
				m_height = (int)(value * ratio);
				m_editText.SetHeight(m_height);
				UpdateLineCount();
			}
		} // property
		
		public override int maxChars 
		{ 
			get { return m_maxChars; }
			set
			{
				// The value is kept here for the getter and pushed into the length filter, which
				// does the limiting.
				m_maxChars = value;
				m_lengthFilter.maxChars = value;
			}
		} // property
		
		public override string restrict 
		{ 
			get { return m_restrict;}
			set
			{
				m_restrict = value;
				m_restrictFilter.restrict = value;
			}
		} // property

		public override string alignment
		{ 
			get { return m_alignment;}
			set
			{
				m_alignment = value;
				if (m_alignment == "center")
				{
					m_editText.Gravity = Android.Views.GravityFlags.CenterHorizontal;
				}
				else if (m_alignment == "right")
				{
					m_editText.Gravity = Android.Views.GravityFlags.Right;
				}
				else if(m_alignment == "justify")
				{
					m_editText.Gravity = Android.Views.GravityFlags.FillHorizontal;
				}
				else
				{
					// Any other value, null included, falls back to left alignment.
					m_editText.Gravity = Android.Views.GravityFlags.Left;
				}
			}
		} // property

		private void UpdateLineCount()
		{
			var lines = 1;
			if (m_multiline && m_fontSizePx > 0)
			{
				// Number of lines that fit, e.g. height 100px with 24px text gives 4. Until a
				// font size is set, a single line is kept.
				lines = (int)(m_height / m_fontSizePx);
			} // if
			m_editText.SetLines(lines);
			m_editText.SetMaxLines(lines);
		} // function
		
	} // class
	
	/// <summary>
	/// Forwards text changes to the game; only AfterTextChanged does anything.
	/// </summary>
	public class RxTextChangeListener : Java.Lang.Object, Android.Text.ITextWatcher, Android.Text.INoCopySpan
	{
		public TextInputChangedCallback callback;

		public RxTextChangeListener() {}
		
		public void AfterTextChanged (Android.Text.IEditable s)
		{
			if (callback != null)
			{
				// The callback receives the whole current text, not just the change.
				callback(s.ToString());
			}
		}

		public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after) { }

		public void OnTextChanged (Java.Lang.ICharSequence s, int start, int before, int count) { }
		
	} // class
} // namespace
