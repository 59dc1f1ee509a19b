/*
 * Loads and tracks per-item asset packages, and builds inventory image paths for items. Load
 * reuses a package already known by name or creates and registers a new one. RequestGameData then
 * builds an RxAssetGroup holding the item's base model and its icon sprites. When that group is
 * ready, OnAssetsLoaded builds a VFX asset of hover chains for each icon and fires the package
 * callbacks. The static URL helpers are pure string builders over the global item CSV and do not
 * use that loading state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using flash.utils;
using PlayScript;
using PlayScript.DynamicRuntime;
using engine.asset;
using game.asset;
namespace game.scene{
	public class RxItemPackageAsset:RxAsset
	{
		/// <summary>
		/// Shared registry of every live package, keyed by item name; enz enumerates it and may
		/// replace it, and Delete removes entries.
		/// </summary>
		private static object s_itemPackageAsset = _root.Object_fn.Object();
		private static PSSetIndex s_registerSite;
		private static PSSetIndex s_baseIconNameSite;
		private static PSSetIndex s_classIconNameSite;
		private string m_itemName;
		private RxAssetGroup m_assetGroup;
		private bool m_fetchingItem;
		private bool m_forceLoadBaseModel;
		/// <summary>
		/// Dynamic object used as a set: icon names are its keys and the values are null, so an
		/// icon listed in several CSV columns appears once.
		/// </summary>
		private object m_iconNames;
		private int m_priority;
		/// <summary>
		/// Sets both the URL and the item name to the name, then writes this instance into the
		/// shared registry under that name. A second package with the same name overwrites the
		/// earlier entry.
		/// </summary>
		public RxItemPackageAsset(string name, int priority, bool forceLoadBaseModel):base()
		{
			m_url = name;
			m_itemName = name;
			m_assetGroup = null;
			m_forceLoadBaseModel = forceLoadBaseModel;
			m_priority = priority;
			if( RxItemPackageAsset.s_registerSite == null )
			{
				RxItemPackageAsset.s_registerSite = new PSSetIndex();
			};
			RxItemPackageAsset.s_registerSite.SetIndexToReference<RxItemPackageAsset>(RxItemPackageAsset.s_itemPackageAsset, name, this);
		}
		/// <summary>
		/// Reuse path: an existing package only gains a reference, so its original priority and
		/// forceLoadBaseModel flag stay in effect even if this call passes different values.
		/// </summary>
		public static RxItemPackageAsset Load(string name, int priority = 3, bool forceLoadBaseModel = false)
		{;
			RxItemPackageAsset asset = RxItemPackageAsset.Lookup(name);
			if( (object)asset != null )
			{
				asset.AddReference();
			}
			else
			{
				asset = new RxItemPackageAsset( name, priority, forceLoadBaseModel );
				asset.AddToAssetDictionary();
			};
			return asset;
		}
		public static RxItemPackageAsset Lookup(string name)
		{;
			return RxAsset.LookupWithType(name, typeof(RxItemPackageAsset)) as RxItemPackageAsset;
		}
		/// <summary>
		/// Returns true as soon as any registered package reports IsLoading. The registry is
		/// replaced with an empty object only when none are loading.
		/// </summary>
		public static bool enz()
		{
			System.Collections.IEnumerator values = Dynamic.GetValueEnumerator( RxItemPackageAsset.s_itemPackageAsset );
			while( values.MoveNext() )
			{
				RxItemPackageAsset itemPackage = PSConverter.UntypedToObject( values.Current ) as RxItemPackageAsset;
				if( itemPackage.IsLoading() )
				{
					return true;
				}
			}
			RxItemPackageAsset.s_itemPackageAsset = _root.Object_fn.Object();
			return false;
		}
		/// <summary>
		/// Only gold, scalingGold and platinum map to a store currency icon; any other type returns
		/// null.
		/// </summary>
		public static string GetCurrencyImageUrl(string itemType, int quantity, bool large)
		{;
			string image = default(string);
			if( itemType == "gold" || itemType == "scalingGold" )
			{
				image = game.store.RxStore.GetIconUrlForCurrency(game.store.RxStore.CURRENCY_GOLD, false);
			}
			else if( itemType == "platinum" )
			{
				image = game.store.RxStore.GetIconUrlForCurrency(game.store.RxStore.CURRENCY_GEMS, false);
			}
			;
			return image;
		}
		/// <summary>
		/// Maps each known socket shape to a fixed enchanting icon folder. An unrecognised shape
		/// returns null.
		/// </summary>
		public static string GetImageForSocketShape(string shapeName)
		{;
			if( shapeName == game.inventory.RxSocketShape.SOCKET_SHAPE_CIRCLE )
			{
				return RxItemPackageAsset.GetInventoryImageUrlFromIconName("i_enchanting_circle001", false);
			}
			;
			if( shapeName == game.inventory.RxSocketShape.SOCKET_SHAPE_TRIANGLE )
			{
				return RxItemPackageAsset.GetInventoryImageUrlFromIconName("i_enchanting_triangle001", false);
			}
			;
			if( shapeName == game.inventory.RxSocketShape.SOCKET_SHAPE_SQUARE )
			{
				return RxItemPackageAsset.GetInventoryImageUrlFromIconName("i_enchanting_square001", false);
			}
			;
			if( shapeName == game.inventory.RxSocketShape.SOCKET_SHAPE_CRESCENT )
			{
				return RxItemPackageAsset.GetInventoryImageUrlFromIconName("i_enchanting_moon001", false);
			}
			;
			if( shapeName == game.inventory.RxSocketShape.SOCKET_SHAPE_STAR )
			{
				return RxItemPackageAsset.GetInventoryImageUrlFromIconName("i_enchanting_star007", false);
			}
			;
			return null;
		}
		public static string GetTokenImageForBountySubType(string subType)
		{;
			string tokenItem = "special_event_currency_entry";
			if( tokenItem != null && ( int )( tokenItem as string ).Length > 0 )
			{
				return RxItemPackageAsset.GetInventoryImageUrl(tokenItem, true, ( uint )3u, false);
			}
			;
			return null;
		}
		public static string GetCharacterPortraitImageUrl(string portraitId)
		{;
			return "portraits/" + Convert.ToString(portraitId) + ".jxr";
		}
		/// <summary>
		/// Resolution order: an empty name returns null; then a size-specific override URL from the
		/// CSV; then the currency icons; then the special item prefixes; then the class model
		/// column; then the model_base column. Example: an item whose chosen column holds "sword",
		/// with largeImage true, yields "items/sword/sword_inv_lg.jxr".
		/// </summary>
		public static string GetInventoryImageUrl(string itemName, bool largeImage = true, uint playerClass = ( uint )3u, bool useBaseIcon = false)
		{;
			if( itemName == null || (int)((itemName as string).Length) == 0 )
			{
				return null;
			}
			;
			RxAssetCSV csv = RxGlobalAssets.s_itemCSV;
			string imageUrl = null;
			if( csv.RowExists(itemName) )
			{
				// The override is only read when the CSV has a row for the item, so unknown items
				// fall through to the later checks.
				imageUrl = csv.GetMappedString((largeImage == false) ? "smallImageOverrideUrl" : "largeImageOverrideUrl", itemName);
			}
			;
			if( imageUrl != null && (int)((imageUrl as string).Length) > 0 )
			{
				return Convert.ToString(imageUrl);
			}
			;
			if( itemName == "gold" || itemName == "scalingGold" || itemName == "platinum" )
			{
				return RxItemPackageAsset.GetCurrencyImageUrl(itemName, 1, false);
			}
			;
			// An indexOf result of 0 means the name starts with that prefix.
			if( _root.String.indexOf(itemName, "special_randomItem", 0d) == 0 || _root.String.indexOf(itemName, "dynamic_randomItem_", 0d) == 0 || _root.String.indexOf(itemName, "special_craftingUpgrade_", 0d) == 0 )
			{
				return RxItemPackageAsset.GetImageForSpecialItem(itemName);
			}
			;
			string iconName = null;
			// A class value of 3 means no class was given here, so the local player's class is
			// used when a player exists. If none exists the class stays 3 and the class column
			// lookup is skipped.
			if( (uint)playerClass == 3u )
			{
				game.actor.RxHeroLocal player = game.actor.RxHeroLocal.FindPlayer();
				if( player != null )
				{
					playerClass = player.GetPlayerClass();
				}
			}
			;
			if( (uint)playerClass != 3u )
			{
				iconName = csv.GetMappedString(game.network.RxItemRecord.s_playerClassToModelColumnMap[playerClass], itemName);
			}
			;
			// useBaseIcon forces the model_base column even when a class-specific icon was found.
			if( iconName == null || (int)((iconName as string).Length) <= 0 || useBaseIcon )
			{
				iconName = csv.GetMappedString("model_base", itemName);
			}
			;
			imageUrl = RxItemPackageAsset.GetInventoryImageUrlFromIconName(iconName, largeImage);
			return imageUrl;
		}
		public static string GetItemModelUrl(string itemName)
		{;
			return "items/" + Convert.ToString(itemName) + "/" + Convert.ToString(itemName) + ".rum";
		}
		/// <summary>
		/// The anvil is checked first, so a craftingUpgrade name never reaches the chest cases.
		/// Both random-item prefixes share the same chest image, and any other name returns null.
		/// </summary>
		private static string GetImageForSpecialItem(string itemName)
		{;
			string url = default(string);
			if( _root.String.indexOf(itemName, "special_craftingUpgrade_", 0d) == 0 )
			{
				url = "forge/anvil.jxr";
			}
			else if( _root.String.indexOf(itemName, "special_randomItem", 0d) == 0 )
			{
				url = "items/i_item_chest001/i_item_chest001_brown_lg.jxr";
			}
			else if( _root.String.indexOf(itemName, "dynamic_randomItem_", 0d) == 0 )
			{
				url = "items/i_item_chest001/i_item_chest001_brown_lg.jxr";
			}
			;
			return url;
		}
		/// <summary>
		/// A null icon name returns null rather than a path containing "null".
		/// </summary>
		public static string GetInventoryImageUrlFromIconName(string iconName, bool largeImage = false)
		{;
			if( iconName != null )
			{
				if( largeImage )
				{
					return "items/" + Convert.ToString(iconName) + "/" + Convert.ToString(iconName) + "_inv_lg.jxr";
				}
				else
				{
					return "items/" + Convert.ToString(iconName) + "/" + Convert.ToString(iconName) + "_inv_sm.jxr";
				};
			};
			return null;
		}
		public override bool IsLoading()
		{;
			// Loading covers two phases: the fetch flag set by RequestGameData, and any assets
			// still pending in the group.
			return (bool)(this.m_fetchingItem || (this.m_assetGroup != null && ( int )this.m_assetGroup.GetNumPending( ) > 0));
		}
		/// <summary>
		/// Runs once per package, because an existing group makes later calls return at once.
		/// OnGameData is called directly with nulls, so the group is filled before this method
		/// returns.
		/// </summary>
		public virtual void RequestGameData()
		{;
			if( this.m_assetGroup != null )
			{
				return;
			}
			;
			this.m_assetGroup = new engine.asset.RxAssetGroup();
			this.m_fetchingItem = true;
			this.OnGameData(null, null);
		}
		public virtual string GetItemName()
		{;
			return this.m_itemName;
		}
		/// <summary>
		/// Removes the registry entry before clearing the name, because the name is the registry
		/// key. Unloading the group releases the model and sprite assets it gathered.
		/// </summary>
		protected override void Delete()
		{;
			Support.Delete( RxItemPackageAsset.s_itemPackageAsset, (object)this.m_itemName );
			this.m_itemName = null;
			if( this.m_assetGroup != null )
			{
				this.m_assetGroup.Unload();
				this.m_assetGroup = null;
			}
			;
			this.m_iconNames = null;
			base.Delete();
		}
		/// <summary>
		/// The OnReady handler is attached only after CreateAssetGroup has queued every asset. The
		/// fetch flag is cleared afterwards, so from then on IsLoading depends on the group's
		/// pending count alone.
		/// </summary>
		private void OnGameData(string nameSpace, string name)
		{;
			this.CreateAssetGroup();
			this.m_assetGroup.OnReady(new Action(this.OnAssetsLoaded));
			this.m_fetchingItem = false;
		}
		private void CreateAssetGroup()
		{;
			RxAssetCSV itemCsv = RxGlobalAssets.s_itemCSV;
			string iconName;
			// The base model is added only when forced. It loads through this asset's manager when
			// one is set, and through the global RxAssetModel.Load otherwise.
			if( this.m_forceLoadBaseModel )
			{
				iconName = itemCsv.GetMappedString("model_base", this.m_itemName);
				string modelUrl = RxItemPackageAsset.GetItemModelUrl(iconName);
				if( this.m_assetManager != null )
				{
					this.m_assetGroup.Add(this.m_assetManager.LoadAsset(typeof(game.asset.RxAssetModel), modelUrl, 3, new object[]{false, "worldobject"}));
				}
				else
				{
					this.m_assetGroup.Add(game.asset.RxAssetModel.Load(modelUrl, 3, false, "worldobject"));
				};
			}
			;
			// The integer lookup is called with 1 as its last argument. A value of 0 skips icon
			// collection, so m_iconNames stays null and OnAssetsLoaded builds no chains.
			int loadIcons = itemCsv.GetMappedInt("loadIcons", this.m_itemName, 1);
			if( loadIcons != 0 )
			{
				this.m_iconNames = _root.Object_fn.Object();
				iconName = itemCsv.GetMappedString("model_base", this.m_itemName);
				if( iconName != null && ( int )( iconName as string ).Length > 0 )
				{
					if( RxItemPackageAsset.s_baseIconNameSite == null )
					{
						RxItemPackageAsset.s_baseIconNameSite = new PSSetIndex();
					};
					RxItemPackageAsset.s_baseIconNameSite.SetIndexToObject(this.m_iconNames, iconName, (object)null);
				}
				;
				// Collects the icon from every class model column as well, so each class variant
				// gets a sprite.
				uint i = ( uint )0u;
				for( ; i < ( uint )game.network.RxItemRecord.s_playerClassToModelColumnMap.length; i++ )
				{
					iconName = itemCsv.GetMappedString(game.network.RxItemRecord.s_playerClassToModelColumnMap[i], this.m_itemName);
					if( iconName != null && ( int )( iconName as string ).Length > 0 )
					{
						if( RxItemPackageAsset.s_classIconNameSite == null )
						{
							RxItemPackageAsset.s_classIconNameSite = new PSSetIndex();
						};
						RxItemPackageAsset.s_classIconNameSite.SetIndexToObject(this.m_iconNames, iconName, (object)null);
					}
					;
				}
				;
				game.graphics.vfx.RxWorldFXManager vfxManager = game.graphics.vfx.RxWorldFXManager.instance;
				string spriteName;
				string imageUrl;
				string xmlStr;
				_root.XML spriteXml;
				engine.core.RxXMLNode spriteNode;
				System.Collections.IEnumerator icons = Dynamic.GetKeyEnumerator( this.m_iconNames );
				while( icons.MoveNext() )
				{
					iconName = PSConverter.ToString(icons.Current);
					spriteName = Convert.ToString(Convert.ToString(Convert.ToString(Convert.ToString(Convert.ToString("vfx_") + Convert.ToString(this.m_itemName)) + Convert.ToString(" ")) + Convert.ToString(iconName)) + Convert.ToString("Small"));
					// Skips icons whose sprite the VFX manager already holds, so shared icons are
					// not defined twice.
					if( vfxManager.IsSpriteLoaded(spriteName) != false )
					{
						continue;
					}
					;
					// The item's small override URL, when present, is used as the texture for
					// every icon of this item.
					imageUrl = itemCsv.GetMappedString("smallImageOverrideUrl", this.m_itemName);
					if( imageUrl == null || (int)((imageUrl as string).Length) == 0 )
					{
						imageUrl = RxItemPackageAsset.GetInventoryImageUrlFromIconName(iconName, false);
					}
					;
					// Builds a small VFX document with one image and one sprite using it. Parsing
					// it adds the texture load to this package's group at the package's priority.
					xmlStr = "<vfx>\n";
					xmlStr += "\t<image name=\"" + Convert.ToString(iconName) + "_sheet\" url=\"" + Convert.ToString(imageUrl) + "\"/>\n";
					xmlStr += "\t<sprite name=\"" + Convert.ToString(spriteName) + "\" texture=\"" + Convert.ToString(iconName) + "_sheet\" blendMode=\"AlphaBlend\"/>\n";
					xmlStr += "</vfx>\n";
					spriteXml = new _root.XML( (object)xmlStr );
					spriteNode = new engine.core.RxXMLNode( null );
					spriteNode.InitializeFromXML( spriteXml );
					vfxManager.ParseFromXML( spriteNode, this.m_assetGroup, string.Empty, this.m_assetManager, this.m_priority );
				};
			}
			;
			// Applied after all model and sprite loads have been added, so every managed asset in
			// the group gets its reference.
			this.m_assetGroup.AddReferenceToManagedAssets(this.m_assetManager);
		}
		private void OnAssetsLoaded()
		{;
			if( this.m_iconNames != null )
			{
				// Each icon gets three chains: _item at fixed size; _itemOver, which scales from
				// 1.0 up to the mouse-over scale within 0.1; and _itemOut, which scales from the
				// mouse-over scale back to 1.0.
				string chainXml = "<vfx>\n";
				// Sizes and scale come from launch parameters. Width and height are both set from
				// the width value.
				double itemTooltipPeak = engine.core.RxLaunchParameters.GetNumber("itemDropSpriteWidth");
				double itemTooltipPeak2Scale = engine.core.RxLaunchParameters.GetNumber("itemDropSpriteHeight");
				double itemTooltipPeak3Scale = engine.core.RxLaunchParameters.GetNumber("itemDropMouseOverScale");
				System.Collections.IEnumerator icons = Dynamic.GetKeyEnumerator( this.m_iconNames );
				while( icons.MoveNext() )
				{
					string __iconName = PSConverter.ToString(icons.Current);
					chainXml = Convert.ToString(chainXml) + "<chain name=\"" + Convert.ToString(__iconName) + "_item\">\n";
					chainXml = Convert.ToString(chainXml) + "<params type=\"Sprite\" name=\"" + Convert.ToString(__iconName) + "Small\" layer=\"3\" ";
					chainXml += "startTime=\"0.0\" endTime=\"-1.0\" offset=\"0.0, 0.0, 0.0\" rotation=\"0.0, 0.0, 0.0\" ";
					chainXml = Convert.ToString(chainXml) + "joint=\"root\" tracking=\"1\" width=\"" + PSConverter.ImplicitToString((object)itemTooltipPeak) + "\" height=\"" + PSConverter.ImplicitToString((object)itemTooltipPeak) + "\"/>\n";
					chainXml += "</chain>\n";
					chainXml = Convert.ToString(chainXml) + "<chain name=\"" + Convert.ToString(__iconName) + "_itemOver\">\n";
					chainXml = Convert.ToString(chainXml) + "<params type=\"Sprite\" name=\"" + Convert.ToString(__iconName) + "Small\" layer=\"3\" ";
					chainXml += "startTime=\"0.0\" endTime=\"-1.0\" offset=\"0.0, 0.0, 0.0\" rotation=\"0.0, 0.0, 0.0\" ";
					chainXml = Convert.ToString(chainXml) + "joint=\"root\" tracking=\"1\" width=\"" + PSConverter.ImplicitToString((object)itemTooltipPeak) + "\" height=\"" + PSConverter.ImplicitToString((object)itemTooltipPeak) + "\">\n";
					chainXml = Convert.ToString(chainXml) + "<animScale fadeInStart=\"0.0\" fadeInEnd=\"0.1\" fadeOutStart=\"-1.0\" fadeOutEnd=\"-1.0\" ";
					chainXml = Convert.ToString(chainXml) + "valueStart=\"1.0\" valueMid=\"" + PSConverter.ImplicitToString((object)itemTooltipPeak3Scale) + "\" valueEnd=\"" + PSConverter.ImplicitToString((object)itemTooltipPeak3Scale) + "\"/>";
					chainXml += "</params>\n";
					chainXml += "</chain>\n";
					chainXml = Convert.ToString(chainXml) + "<chain name=\"" + Convert.ToString(__iconName) + "_itemOut\">\n";
					chainXml = Convert.ToString(chainXml) + "<params type=\"Sprite\" name=\"" + Convert.ToString(__iconName) + "Small\" layer=\"3\" ";
					chainXml += "startTime=\"0.0\" endTime=\"-1.0\" offset=\"0.0, 0.0, 0.0\" rotation=\"0.0, 0.0, 0.0\" ";
					chainXml = Convert.ToString(chainXml) + "joint=\"root\" tracking=\"1\" width=\"" + PSConverter.ImplicitToString((object)itemTooltipPeak) + "\" height=\"" + PSConverter.ImplicitToString((object)itemTooltipPeak) + "\">\n";
					chainXml = Convert.ToString(chainXml) + "<animScale fadeInStart=\"0.0\" fadeInEnd=\"0.1\" fadeOutStart=\"-1.0\" fadeOutEnd=\"-1.0\" ";
					chainXml = Convert.ToString(chainXml) + "valueStart=\"" + PSConverter.ImplicitToString((object)itemTooltipPeak3Scale) + "\" valueMid=\"1.0\" valueEnd=\"1.0\"/>";
					chainXml += "</params>\n";
					chainXml += "</chain>\n";
				};
				chainXml += "</vfx>";
				// The VFX text is passed in as UTF-8 bytes. The position is rewound to 0 so the
				// read starts at the beginning, and the buffer is cleared once the asset has been
				// built.
				ByteArray byteArray = new ByteArray();
				byteArray.writeUTFBytes(chainXml);
				byteArray.position = ( uint )0u;
				game.asset.RxAssetVFX itemTooltip = new game.asset.RxAssetVFX();
				itemTooltip.ForceText( );
				itemTooltip.InitFromByteArray("vfx_" + Convert.ToString(this.m_itemName), byteArray, ( int )byteArray.length);
				byteArray.clear();
				byteArray = null;
			}
			;
			// Callbacks run only after the tooltip VFX, when there is one, has been created, so
			// listeners can use the vfx_ chains right away.
			this.ExecuteCallbacks(true);
		}
	}
}
