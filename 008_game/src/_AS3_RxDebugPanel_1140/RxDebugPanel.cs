/*
 * Supports a debug panel with a text-input row element and a jewel description record.
 * DebugTextInputRow captures its button, label and input skin parts as they are added. Its setters
 * act immediately once children exist; otherwise they pass their own delegate and arguments to
 * AddInternalInitCallback. JewelInfo keeps a label together with a lower-case copy that is
 * refreshed whenever the label is set.
 */
namespace _AS3_RxDebugPanel_1140
{
	public class DebugTextInputRow : game.ui3d.core.RxXFLElement
	{
		private game.ui3d.controls.RxButton m_button;
		private game.ui3d.controls.RxTextInput m_textInput;
		private game.ui3d.controls.RxTextLabel m_textLabel;
		private const string TEXT_INPUT_WITH_BUTTON_SYMBOL = "textInputWithButton";
		private const string TEXT_INPUT_WITH_BUTTON_SYMBOL_PHONE = "textInputWithButtonPhone";
		/// <summary>
		/// Matches part names exactly. The as casts leave a field null if a part has the right name
		/// but a different type, and other names are ignored.
		/// </summary>
		protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element) {
			if (name == "button") {
				this.m_button = element as game.ui3d.controls.RxButton;
			}
			else{
			if (name == "textLabel") {
				this.m_textLabel = element as game.ui3d.controls.RxTextLabel;
			}
			else{
			if (name == "textInput") {
				this.m_textInput = element as game.ui3d.controls.RxTextInput;
			}
			}
			}
		}

		public virtual void SetButtonLabel(string labelText) {
			// The arguments array is built before the branch but used only while children are not
			// yet created. Once they exist, a missing button makes the call do nothing.
			_root.Array argsForInitCallback = PlayScript.Support.CreateArgumentsArray(new System.Action<string>(SetButtonLabel), labelText); if (this.m_childrenCreated) {
				if (this.m_button != null) {
					this.m_button.SetLabel(labelText);
				}
			}
			else{
				AddInternalInitCallback(new System.Action<string>(SetButtonLabel), argsForInitCallback);
			}
		}

		public virtual void SetLabelText(string labelText) {
			_root.Array argsForInitCallback = PlayScript.Support.CreateArgumentsArray(new System.Action<string>(SetLabelText), labelText); if (this.m_childrenCreated) {
				if (this.m_textLabel != null) {
					this.m_textLabel.SetText(labelText);
				}
			}
			else{
				AddInternalInitCallback(new System.Action<string>(SetLabelText), argsForInitCallback);
			}
		}

		/// <summary>
		/// The delegate is handed to the button with null as the second argument.
		/// </summary>
		public virtual void SetButtonCallback(System.Delegate func) {
			_root.Array argsForInitCallback = PlayScript.Support.CreateArgumentsArray(new System.Action<System.Delegate>(SetButtonCallback), func); if (this.m_childrenCreated) {
				if (this.m_button != null) {
					this.m_button.SetCallback(func, null);
				}
			}
			else{
				AddInternalInitCallback(new System.Action<System.Delegate>(SetButtonCallback), argsForInitCallback);
			}
		}

		/// <summary>
		/// Returns null, not an empty string, when no input part has been attached.
		/// </summary>
		public virtual string GetValue() {
			if (this.m_textInput == null) {
				return null;
			}
			return this.m_textInput.text;
		}

		/// <summary>
		/// Unlike the three setters above, this is not deferred, so a value set before the input
		/// part exists is dropped.
		/// </summary>
		public virtual void SetText(string value) {
			if (this.m_textInput != null) {
				this.m_textInput.text = value;
			}
		}

	}


	public class JewelInfo : global::_root.Object
	{
		/// <summary>
		/// A null qualities argument becomes a new empty array, so the field is non-null after
		/// construction. numLevels defaults to 0.
		/// </summary>
		public    JewelInfo(string baseName, string shape, int numLevels = (int)(0), global::_root.Array qualities = null)
		{
			this.baseName = baseName;
			this.shape = shape;
			this.numLevels = numLevels;
			this.qualities = qualities != null ? qualities : _root.Array_fn.Array();
		}

		public virtual string label {
			get {return this.m_label;}
			// Setting the label also stores a locale-aware lower-case copy; assigning m_label
			// directly skips that update.
			set {this.m_label = value;this.m_lowerCaseLabel = _root.String.toLocaleLowerCase(value);}
		}

		public string baseName;
		public string shape;
		public int numLevels;
		public global::_root.Array qualities;
		public string m_label;
		public string m_lowerCaseLabel;
	}
}
