/*
 * Helpers for a debug panel: a row with a label, a text input and a button built from skin parts,
 * plus records describing jewels and pet groups. DebugTextInputRow receives its parts by name.
 * Setters called before the children exist are passed to AddInternalInitCallback with their
 * arguments. PetInfo collects qualities and per-quality level ranges from rows of the battle pets
 * CSV.
 */
using System;
using PlayScript;
using game.asset;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript.DynamicRuntime;

namespace _AS3_RxDebugPanel_1222
{
	public class DebugTextInputRow : RxXFLElement
	{
		const string TEXT_INPUT_WITH_BUTTON_SYMBOL = "textInputWithButton";
		const string TEXT_INPUT_WITH_BUTTON_SYMBOL_PHONE = "textInputWithButtonPhone";

		private RxTextLabel m_textLabel;
		private RxTextInput m_textInput;
		private RxButton m_button;

		/// <summary>
		/// Parts are matched by exact name. An element of the wrong type leaves its field null
		/// through the as cast.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "button")
			{
				m_button = element as RxButton;
			}
			else if (name == "textLabel")
			{
				m_textLabel = element as RxTextLabel;
			}
			else if (name == "textInput")
			{
				m_textInput = element as RxTextInput;
			}
		}

		public virtual void SetButtonLabel(string labelText)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<string>(SetButtonLabel), new object[] { labelText });
			if (m_childrenCreated)
			{
				if (m_button != null)
				{
					m_button.SetLabel(labelText);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string>(SetButtonLabel), args);
			}
		}

		public virtual void SetLabelText(string labelText)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<string>(SetLabelText), new object[] { labelText });
			if (m_childrenCreated)
			{
				if (m_textLabel != null)
				{
					m_textLabel.SetText(labelText);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<string>(SetLabelText), args);
			}
		}

		public virtual void SetButtonCallback(Delegate func)
		{
			_root.Array args = PlayScript.Support.CreateArgumentsArray(new Action<Delegate>(SetButtonCallback), new object[] { func });
			if (m_childrenCreated)
			{
				if (m_button != null)
				{
					m_button.SetCallback(func, null);
				}
			}
			else
			{
				AddInternalInitCallback(new Action<Delegate>(SetButtonCallback), args);
			}
		}

		/// <summary>
		/// Returns null when no text input part has been added.
		/// </summary>
		public virtual string GetValue()
		{
			return m_textInput == null ? (string)null : m_textInput.text;
		}

		/// <summary>
		/// Unlike the other setters, SetText is not deferred, so a value set before the input
		/// exists is lost.
		/// </summary>
		public virtual void SetText(string value)
		{
			if (m_textInput != null)
			{
				m_textInput.text = value;
			}
		}
	}

	public class JewelInfo : _root.Object
	{
		public string baseName;

		public string shape;

		public int numLevels;

		public _root.Array qualities;

		public string m_label;

		public string m_lowerCaseLabel;

		/// <summary>
		/// Setting label also stores a locale-aware lower-case copy in m_lowerCaseLabel. Writing
		/// m_label directly skips that copy.
		/// </summary>
		public virtual string label
		{
			get
			{
				return m_label;
			}
			set
			{
				m_label = value;
				m_lowerCaseLabel = _root.String.toLocaleLowerCase(value);
			}
		}

		public JewelInfo(string baseName, string shape, int numLevels = (int)0, _root.Array qualities = null) : base()
		{
			this.baseName = baseName;
			this.shape = shape;
			this.numLevels = numLevels;
			// A missing qualities array is replaced with an empty one, so qualities is never null
			// after construction.
			this.qualities = qualities != null ? qualities : _root.Array_fn.Array();
		}
	}

	public class PetInfo : _root.Object
	{
		public string petGroup;

		public string petPrefix;

		public _root.Vector<string> qualities;

		/// <summary>
		/// Dynamic object that maps each quality name to an RxIntegerRange of the levels seen for
		/// it.
		/// </summary>
		public object levelRanges;

		public PetInfo(string petGroup) : base()
		{
			this.petGroup = petGroup;
			qualities = new _root.Vector<string>(0u, false);
			levelRanges = _root.Object_fn.Object();
		}

		/// <summary>
		/// Splits the row id on underscores. Parts 0 and 1 form petPrefix with a trailing
		/// underscore, part 2 is the quality, and part 4, if present, is the level. For example,
		/// "a_b_rare_x_7" gives prefix "a_b_", quality "rare" and level 7. Ids with fewer than
		/// three parts are ignored, and each row overwrites petPrefix.
		/// </summary>
		public virtual void ParseRow(int row)
		{
			string id = RxGlobalAssets.s_battlePetsCSV.GetColString("id", row);
			_root.Array parts = _root.String.split(id, "_");
			if (parts.length >= 3u)
			{
				petPrefix = PSConverter.ImplicitToString((object)parts[0u]) + "_" + PSConverter.ImplicitToString((object)parts[1u]) + "_";
				string quality = PSConverter.ImplicitToString((object)parts[2u]);
				if (qualities.indexOf(quality) == -1)
				{
					qualities.push(quality);
				}
				if (parts.length >= 5u)
				{
					int level = PSConverter.ToInt((object)parts[4u]);
					dynamic ranges = levelRanges;
					// A new range starts inverted, with start at int.MaxValue and end at 0, so the
					// first level sets both ends.
					if (PSUnaryOperation.UntypedEqualsNull((object)ranges[quality]))
					{
						engine.math.RxIntegerRange range = new engine.math.RxIntegerRange();
						range.start = int.MaxValue;
						range.end = 0;
						ranges[quality] = range;
					}
					engine.math.RxIntegerRange levelRange = (engine.math.RxIntegerRange)ranges[quality];
					// Widens the range. Levels 5, then 2, then 9 give start 2 and end 9.
					if (level < levelRange.start)
					{
						levelRange.start = level;
					}
					if (level > levelRange.end)
					{
						levelRange.end = level;
					}
				}
			}
		}
	}
}
