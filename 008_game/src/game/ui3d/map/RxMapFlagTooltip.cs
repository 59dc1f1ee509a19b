/*
 * Shows a hover tooltip for a map group: its localized title, then either a locked label or a row
 * of up to five mastery icons, over a background sized to fit. Skin parts are bound by name in
 * RegisterSkinParts and OnSkinPartAdded. OnChildrenCreated then measures padding from where the
 * skin placed the title relative to the background. SetData and SetMapGroupIdentifier fill the
 * view from progression and scoreboard data, queuing themselves until the children exist.
 * LayoutChildren stacks and centers the parts and resizes the background.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using _root;
using Object=PlayScript.Expando.ObjectExpando;
using Array=_root.Array;
using XML=System.Xml.Linq.XElement;
using XMLList=PlayScript.RuntimeTypes.XMLList;
using engine.asset;
using engine.core;
using engine.math;
using game.ui3d.controls;
using engine.social;
using game.ui.utils;
using game.ui3d.core;
using game.ui3d.graphics.utils;
using game.ui3d.social;
using game.ui.core;
using game.asset;
using game.actor;
using game.constants;
using game.managers;
using game.ui.events;
using game.ui3d.events;
using game.specialevents;
using game.scoring;

namespace game.ui3d.map
{
	public class RxMapFlagTooltip : RxTooltipBase
	{
		protected RxBitmap m_background;

		protected RxTextLabel m_titleField;

		protected RxTextLabel m_lockedLabel;

		protected RxTextLabel m_masteryLabel;

		protected RxUIElementContainer m_masteryContainer;

		/// <summary>
		/// Fixed-length slots for five icons, filled by index from parts named masteryIcon0 to
		/// masteryIcon4; a slot stays null if the skin has no such part, and the loops skip it.
		/// </summary>
		protected Vector<RxBitmap> m_masteryIcons = new Vector<RxBitmap>(5u, true);

		private string m_mapGroupIdentifier;

		/// <summary>
		/// Offset of the title from the background as placed in the skin, applied on both sides in
		/// LayoutChildren; stays 0 if the background or title part is absent.
		/// </summary>
		private double m_horizontalPadding;

		private double m_verticalPadding;

		public RxMapFlagTooltip(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{
		}

		protected override void RegisterSkinParts()
		{
			this.DefineSkinPart("background", true, delegate(RxBitmap element)
			{
				this.m_background = element;
				this.m_background.mouseEnabled = true;
			});
			this.DefineSkinPart("masteryContainer", true, delegate(RxUIElementContainer element)
			{
				this.m_masteryContainer = element;
				// Puts a 5-unit gap between the mastery icons.
				this.m_masteryContainer.GetLayout().SetHorizontalGap(5);
			});
			this.DefineSkinPart("titleField", true, delegate(RxTextLabel element)
			{
				this.m_titleField = element;
				// Cleared so no placeholder text shows before a map group is set.
				this.m_titleField.text = (string)null;
			});
			this.DefineSkinPart("masteryLabel", true, delegate(RxTextLabel element)
			{
				this.m_masteryLabel = element;
				this.m_masteryLabel.SetLocaleId("label_mastery_level_with_colon", (Array)null, false);
			});
			this.DefineSkinPart("lockedLabel", true, delegate(RxTextLabel element)
			{
				this.m_lockedLabel = element;
				this.m_lockedLabel.SetLocaleId("label_locked", (Array)null, false);
			});
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Only names starting with masteryIcon match; the text after its 11 characters is
			// parsed as the slot index, so masteryIcon3 fills slot 3, and indexes outside 0 to 4
			// are dropped.
			if (_root.String.indexOf(name, "masteryIcon", 0) == 0)
			{
				int index = PSConverter.ToInt(_root.String.substr(name, 11, int.MaxValue));
				if (index >= 0 && index < this.m_masteryIcons.length)
				{
					this.m_masteryIcons[index] = element as RxBitmap;
				}
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success && this.m_background != (object)null && this.m_titleField != (object)null)
			{
				// For example, a title at x 12 over a background at x 0 gives 12 units of padding
				// on each side.
				this.m_horizontalPadding = this.m_titleField.x - this.m_background.x;
				this.m_verticalPadding = this.m_titleField.y - this.m_background.y;
			}
		}

		public override void SetData(object data)
		{
			// Data that is not a string arrives as null, which clears the stored identifier and
			// leaves the display as it was.
			this.SetMapGroupIdentifier(data as string);
		}

		public virtual void SetMapGroupIdentifier(string groupIdentifier)
		{
			// Captures the argument so the deferred branch can replay this exact call.
			Array args = Support.CreateArgumentsArray(new Action<string>(this.SetMapGroupIdentifier), groupIdentifier);
			this.m_mapGroupIdentifier = groupIdentifier;
			// A null group returns early, leaving the previous title, label and icons in place.
			if (this.m_mapGroupIdentifier == null)
			{
				return;
			}
			if (this.m_childrenCreated)
			{
				// Always reads the difficulty 0 row of the group, so lock state, title and mastery
				// all describe that row.
				int csvRowForMapWithGroupIdentifier = RxProgressionManager.GetCSVRowForMapWithGroupIdentifier(this.m_mapGroupIdentifier, (int)0);
				bool unlocked = RxProgressionManager.instance.IsMapCSVRowUnlocked(csvRowForMapWithGroupIdentifier, false);
				string mapIdentifierWithCSVRow = RxProgressionManager.GetMapIdentifierWithCSVRow(csvRowForMapWithGroupIdentifier);
				if (this.m_titleField != (object)null)
				{
					this.m_titleField.SetLocaleId(RxUI.GetMapDisplayNameStringId(mapIdentifierWithCSVRow), (Array)null, false);
				}
				if (this.m_lockedLabel != (object)null)
				{
					// The locked label and the mastery container are shown exclusively, so only
					// one of them occupies the row under the title.
					this.m_lockedLabel.visible = !unlocked;
				}
				if (this.m_masteryContainer != (object)null)
				{
					int masteryLevel = RxSimulationScoreboard.GetMasteryLevel(mapIdentifierWithCSVRow);
					this.m_masteryContainer.visible = unlocked;
					if (unlocked)
					{
						for (int i = 0; i < this.m_masteryIcons.length; i++)
						{
							RxBitmap masteryIcon = this.m_masteryIcons[i];
							if (masteryIcon != (object)null)
							{
								// Mastery level 3 leaves icons 0 to 2 in colour and greys out
								// icons 3 and 4; level 0 greys out all five.
								if (masteryLevel > i)
								{
									masteryIcon.RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
								}
								else
								{
									masteryIcon.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
								}
							}
						}
					}
				}
			}
			else
			{
				// Before the skin's children exist, the call is queued and replayed once they are
				// created.
				this.AddInternalInitCallback(new Action<string>(this.SetMapGroupIdentifier), args);
			}
		}

		protected override void LayoutChildren()
		{
			double width = 0;
			double height = 0;
			double contentTop = 0;
			if (this.m_titleField != (object)null)
			{
				width = this.m_titleField.width;
				contentTop = this.m_titleField.bottom;
			}
			if (this.m_masteryContainer != (object)null)
			{
				// The mastery container and locked label are both placed right under the title,
				// sharing one row, since only one is visible.
				this.m_masteryContainer.y = contentTop;
				width = RxMath.MaxNumber(width, this.m_masteryContainer.width);
				height = this.m_masteryContainer.bottom;
			}
			if (this.m_lockedLabel != (object)null)
			{
				this.m_lockedLabel.y = contentTop;
				width = RxMath.MaxNumber(width, this.m_lockedLabel.width);
				height = RxMath.MaxNumber(height, this.m_lockedLabel.bottom);
			}
			// Padding is added on both sides, e.g. content width 120 with padding 10 gives a width
			// of 140.
			width += this.m_horizontalPadding * (double)2;
			height += this.m_verticalPadding * (double)2;
			// Children are re-centred and the background resized only when the size changes by
			// more than 0.0001; otherwise their positions are left untouched.
			if (!RxUtilities.IsEqual(this.width, width, 0.0001) || !RxUtilities.IsEqual(this.height, height, 0.0001))
			{
				this.width = width;
				this.height = height;
				if (this.m_titleField != (object)null)
				{
					// With a width of 140 and a title 120 wide, the title lands at x 10.
					this.m_titleField.x = ((double)width - this.m_titleField.width) * 0.5;
				}
				if (this.m_masteryContainer != (object)null)
				{
					this.m_masteryContainer.x = ((double)width - this.m_masteryContainer.width) * 0.5;
				}
				if (this.m_lockedLabel != (object)null)
				{
					this.m_lockedLabel.x = ((double)width - this.m_lockedLabel.width) * 0.5;
				}
				if (this.m_background != (object)null)
				{
					this.m_background.x = (double)0;
					this.m_background.y = (double)0;
					// Width is rounded up to a whole unit, while height is used as computed.
					this.m_background.width = _root.Math.ceil(width);
					this.m_background.height = (double)height;
				}
			}
		}
	}
}
