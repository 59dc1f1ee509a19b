/*
 * Shows an item's display name in a single label, colored by the item's quality. If SetData runs
 * before the skin parts exist, it queues itself as an init callback with the same data, so the
 * label is filled once they are created.
 */
using game.network;
using game.ui3d.core;
using System;
using flash.display;
using game.ui3d.controls;
using game.inventory;
using game.localization;
using PlayScript;
namespace game.ui3d.inventory
{	
	public class RxItemNameDisplay:RxXFLElement
	{
		protected RxTextLabel m_labelField;
		public RxItemNameDisplay(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame){
		}
		
		protected override void RegisterSkinParts() { DefineSkinPart("labelField", true, new Action<RxTextLabel>(( RxTextLabel element)=> { m_labelField = element;}));
		}
		
		public override void SetData(object data)
		{
			base._data = data;
			if (m_childrenCreated)
			{
				if (m_labelField != null)
				{
					// If no record can be built from the data, the label keeps whatever text it
					// had.
					var _item = RxItemRecord.CreateFromObject(data);
					if (_item != null)
					{
						// A quantity of 1 is passed, so the name comes back in its single-item
						// form.
						var _itemName = RxInventoryUtils.GetItemDisplayName(_item.GetBaseDefinition(), 1);
						// When no display name is found, a localized fallback string is used
						// instead.
						if (_itemName == null)
						{
							_itemName = RxLocalizationManager.GetStringByName("unknown_item_name");
						}
						m_labelField.SetText(_itemName);
						m_labelField.StyleForItemQuality(_item.GetQuality());
					}
				}
			}
			else
			{
				AddInternalInitCallback(new Action<object>(SetData), _root.Array_fn.Array(new object[] { data }));
			}
		}
		
	}
	
}
