/*
 * Shows floating 3D combat text (damage numbers, pickups, status labels) whose font and color come
 * from a JSON symbol asset that loads asynchronously. The constructor starts the load, and the
 * ready callback walks the symbol's children to pick a bitmap font and color. SetData stores a
 * numeric type and its data, and UpdateLabelField turns them into a localization key and
 * parameters once a font exists. SetData may come before or after the load finishes, so both paths
 * call UpdateLabelField. Render3D rebuilds the text each frame, and Animate plays a type-specific
 * tween timeline and registers the text with the combat text manager.
 */
using System;
using System.Linq;

using playscript;



using _root;

using EaseFunction = System.Func<double, double, double, double, double>;

namespace game.ui3d.combattext
{
	/// <summary>
	/// RxUICombatText3D is a 3d versioned IDOL combat text.
	/// As this does not have a corresponding XFL, SetData will need to be called manually - it will not be called on it's own.
	/// so when creating the combat text in-world, call: text.SetData(data, type, linkedTransform.worldPosition);
	/// </summary>
	public class RxUICombatText3D : game.ui.combattext.RxUICombatTextField3D, RxUICombatText
	{
		/// <summary>
		/// Holds the value converted in SetData: an int for type 0, an item record for type 11,
		/// otherwise the raw object.
		/// </summary>
		protected object m_data;
		/// <summary>
		/// Chooses both the localization key in UpdateLabelField and the tween set in Animate.
		/// </summary>
		protected uint m_type;
		/// <summary>
		/// Stays null for types with no key (such as damage), so GetText falls back to showing
		/// m_data.
		/// </summary>
		protected string m_localeId;
		protected _root.Array m_localeParams;
		/// <summary>
		/// Always set to this; every tween and scale change targets it.
		/// </summary>
		protected RxUICombatText3D m_container;

		/// <summary>
		/// Zero means no override, and the symbol item's fillColor is used instead.
		/// </summary>
		private uint m_overrideColor;
		
		/// <summary>
		/// RxUICombatText3D is typically used as an overhead combat text. Formerly RxUIMonsterCombatText.
		/// </summary>
		public RxUICombatText3D(string xflFileName, string symbol, uint overrideColor = 0)
		{
			m_overrideColor = overrideColor;

			m_container = this;
			string url = game.ui3d.core.RxXFLElement.GetUrlForXFLFileName(xflFileName);

			engine.asset.RxAssetJSON asset = engine.asset.RxAssetJSON.Load(url);

			// The callback runs only once the asset is ready, so font can still be null when
			// SetData is first called.
			asset.OnReady(() => { 

				OnSymbolFileLoaded(asset, symbol);
			});
		}

		/// <summary>
		/// Hides the inherited visible with new: through this type the getter always returns false
		/// and the setter ignores its value.
		/// </summary>
		public new virtual bool visible {
			get { 
				return false;
			}
			set { 
			}
		}

		protected virtual void OnSymbolFileLoaded(engine.asset.RxAssetJSON asset, string symbol)
		{
			var json = asset.GetObject();
			if (json != null)
			{
				ProcessSymbol(json, symbol);
			}

			// Covers SetData having run before the font was loaded, when it could not set the
			// label.
			if (font != null)
			{
				UpdateLabelField();
			}
		}

		protected virtual void ProcessSymbol(object json, string symbolName)
		{
			// Expects json.library.symbols keyed by symbol name; only the first layer of the named
			// symbol is read.
			object symbols = ((dynamic)json)["library"]["symbols"];
			if (PlayScript.Dynamic.hasOwnProperty(symbols, symbolName))
				{
					object symbol = ((dynamic)symbols)[symbolName];
					object layer = ((dynamic)symbol)["layers"][0];
					_root.Array content = ((dynamic)layer)["children"] as _root.Array;
					// Falls back to the first frame's children when the layer has no children
					// array of its own.
					if (content == null && PlayScript.Dynamic.hasOwnProperty(layer, "frames"))
					{
						content = ((dynamic)layer)["frames"][0]["children"] as _root.Array;
					}

					if (content != null)
					{
						for (uint i = 0; i < content.length; i++)
						{
							object item = content [i];
							ProcessItem(json, item);
						}
					}
				}
			}


		protected virtual void ProcessItem(object json, object item)
		{
			string name = ((dynamic)item)["name"];
			switch (name)
			{
				// A container child names another symbol, which is processed recursively with the
				// same JSON.
				case "container":
					ProcessSymbol(json, (string)((dynamic)item)["symbolName"]);

					break;
				case "labelField":
					// The label settings are applied to this object itself rather than to a
					// separate child field.
					SetupLabelField(this, item);
					
					break;
				default:
					
					break;
			}
		}

		protected virtual void SetupLabelField(game.ui.combattext.RxUICombatTextField3D field, object item)
		{
			// The font is chosen only by locale: zh_tw and ru get their own fonts, and every other
			// locale gets "test".
			string locale = game.localization.RxLocalizationManager.GetLocale();

			string fontType = ((dynamic)item)["face"];
			if (locale == "zh_tw")
			{
				fontType = "combat_text_chinese_trad";
			}
			else if(locale == "ru"){
				fontType = "combat_text_russian";
			}
			else{
				fontType = "test";
			}
		
			field.font = engine.graphics.font.RxBitmapFont.Load("font/" + fontType + ".fnt");


			// With the default override of 0 the item's fillColor is converted and used; any
			// nonzero override replaces it.
			object color = m_overrideColor != 0 ? (object)m_overrideColor : (object)((dynamic)item)["fillColor"];
			uint overrideColor = PlayScript.DynamicRuntime.PSConverter.ToUInt(color);
			field.SetColor(overrideColor);
		}

		public virtual void SetWorldPos(engine.math.RxVector4 linkedWorldPos)
		{
			position = linkedWorldPos;
		}
		
		public virtual void SetData(object data, uint type, engine.math.RxVector4 linkedWorldPos)
		{
			m_type = type;

			//Some of the data needs converting early.
			if (m_type == 0) //Damage
			{
				// Damage data is converted to int here, so GetText formats it as a number.
				m_data = PlayScript.DynamicRuntime.PSConverter.ToInt(data);
			}
			else if (m_type == 11) //Consumable low
			{
				// Consumable-low data arrives as a string and is parsed into an item record, which
				// UpdateLabelField reads.
				m_data = game.inventory.RxInventoryUtils.CreateItemRecordFromString(data as string, null);
			}
			else{
				m_data = data;
			}
			
			// Positioning does not depend on the font, so it happens even before the symbol has
			// loaded.
			SetWorldPos(linkedWorldPos);
			
			// Without a loaded font the locale id is set once the symbol file has loaded
			// (OnSymbolFileLoaded).
			if (font != null)
			{
				UpdateLabelField();
			}
		}
		
		private void UpdateLabelField()
		{
			string assetUrlIcon;
			string itemName;
			string locName = null;
			_root.Array locParams = null;

			// Types 6 and 27–31 are currency or token pickups; GetItemNameForType maps them to
			// item names.
			switch (m_type)
			{
				case 6:
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
					//gold
					
					itemName = GetItemNameForType(m_type);
					assetUrlIcon = game.scene.RxItemPackageAsset.GetInventoryImageUrl(itemName, true, 3, false);
					locName = "combat_label_item_pickup";
					
					// The parameters are the amount and the item's display name, with m_data
					// converted to int as the count.
					locParams = _root.Array_fn.Array(new object[] { m_data, game.inventory.RxInventoryUtils.GetItemDisplayName(itemName, PlayScript.DynamicRuntime.PSConverter.ToInt(m_data), false) });

					break;
				case 33:
					locName = "combat_label_score";
					locParams = _root.Array_fn.Array(new object[] { m_data });

					break;
				case 34:
					locName = "combat_label_event_score_reward";
					locParams = _root.Array_fn.Array(new object[] { m_data });

					break;
				case 35:
					locName = "combat_label_tournament_score_reward";
					locParams = _root.Array_fn.Array(new object[] { m_data });

					break;
				case 36:
					locName = "combat_label_arena_score_reward";
					locParams = _root.Array_fn.Array(new object[] { m_data });

					break;
				case 37:
					locName = "combat_label_guild_score_reward";
					locParams = _root.Array_fn.Array(new object[] { m_data });

					break;
				case 21:
					locName = "combat_label_xp_reward";
					locParams = _root.Array_fn.Array(new object[] { m_data });

					break;
				case 38:
					locName = "combat_label_item_at_inv_cap";
					// Type 38 data is an item name, and its dispName from the item CSV becomes the
					// only parameter.
					string itemNameString = m_data as string;
					string itemDispNameCustom = game.asset.RxGlobalAssets.s_itemCSV.GetMappedString("dispName", itemNameString);
					locParams = _root.Array_fn.Array(new [] { itemDispNameCustom } );
					break;
				case 7:
					locName = "combat_label_inventory_full";
					
					break;
				case 12:
					locName = "combat_label_health_low";
					
					break;
				case 13:
					locName = "combat_label_health_very_low";
					
					break;
				case 14:
					locName = "combat_label_mana_low";
					
					break;
				case 11:
					//Low consumable
					
					//data should be a item record
					game.network.RxItemRecord item = m_data as game.network.RxItemRecord;
					// If m_data is not an item record, no key is set and GetText shows m_data as
					// it is.
					if (item != null)
					{
						string itemType = item.GetType();
						itemName = item.GetBaseDefinition();
						assetUrlIcon = game.scene.RxItemPackageAsset.GetInventoryImageUrl(itemName, true, 3, false);
						if (itemType == "food")
						{
							locName = "combat_label_consumable_low_food";
						}
						else if (itemType == "potion")
						{
							locName = "combat_label_consumable_low_potion";
						}
						else
						{
							locName = "combat_label_consumable_low_drink";
						}
					}
					
					break;
				case 3:
					locName = "combat_label_dodge";
					
					break;
				case 22:
					locName = "combat_label_avoid";
					
					break;
				case 4:
					locName = "combat_label_parry";
					
					break;
				case 5:
					locName = "combat_label_block";
					
					break;
				case 8:
					locName = "combat_label_knockback";
					
					break;
				case 9:
					locName = "combat_label_stun";
					
					break;
				case 10:
					locName = "combat_label_attack_speed";
					
					break;
				case 15:
					locName = "combat_label_knockdown_resisted";
					
					break;
				case 16:
					locName = "combat_label_knockdown_immune";
					
					break;
				case 17:
					locName = "combat_label_stun_resisted";
					
					break;
				case 18:
					locName = "combat_label_stun_immune";
					
					break;
				case 19:
					locName = "combat_label_fear_resisted";
					
					break;
				case 20:
					locName = "combat_label_fear_immune";
					
					break;
				case 23:
					locName = "combat_label_polymorph_resisted";
					
					break;
				case 24:
					locName = "combat_label_polymorph_immune";
					
					break;
				case 25:
					locName = "combat_label_poison_resisted";
					
					break;
				case 26:
					locName = "combat_label_poison_immune";
					
					break;
				case 32:
					locName = "combat_label_immune";
					
					break;
			}
			
			// A previous key is kept when the type has no case, so damage (type 0) never gets a
			// key while m_localeId starts null.
			if (locName != null)
			{
				m_localeId = locName;
				m_localeParams = locParams;
			}
		}
		
		//Should probably be left to each item
		private string GetText()
		{
			// A localized key takes priority; numeric data is formatted next; anything else is
			// converted to a string.
			if (m_localeId != null)
			{
				return game.localization.RxLocalizationManager.GetStringByName(m_localeId, m_localeParams);
			}
			else if (PlayScript.DynamicRuntime.PSConverter.IsInt(m_data) || PlayScript.DynamicRuntime.PSConverter.IsNumber(m_data))
			{
				return game.localization.RxLocalizationManager.FormatNumber(PlayScript.DynamicRuntime.PSConverter.ToNumber(m_data));
			}
			else
			{
				return PlayScript.DynamicRuntime.PSConverter.ToString(m_data); 
			}
		}

		public virtual void Animate(bool removeAfterAnimation = true)
		{
			_root.Array tweens;

			// Gold, event, tournament, arena, guild score and XP share the pop-up tween; types
			// 27–33 and 38 fall to the default case.
			switch (m_type)
			{
				case 6: //Gold
				case 34: //event score
				case 35: //tournament score
				case 36: //arena score
				case 37: //guild score
				case 21: //xp reward

					tweens = GetTweensForGoldTextAnimation();

					break;
				case 0:
					// Damage text
					tweens = GetTweensForDamageTextAnimation();
					
					break;
				case 12:
					// Health low
					tweens = GetTweensForHealthLowAnimation();
					
					break;
				case 11:
					//Consumable low
					tweens = GetTweensForBasicTextAnimation(0, 0, 0, 0);
					
					break;
				default:
					tweens = GetTweensForBasicTextAnimation(20, 60, 0, 15);
					
					break;
			}
			
			// The manager registration comes after the timeline starts; the matching removal only
			// happens through OnAnimationComplete.
			ExecuteTweens(tweens, removeAfterAnimation);
			
			game.ui.combattext.RxUICombatTextManager.AddItem(this);
		}
		
		public override void Render3D(engine.graphics.camera.RxCamera3D camera, game.graphics.RxBitmapFontRenderer fontRenderer)
		{

			// The text is rebuilt on every render, so a key or data set after the first frame is
			// still shown.
			text = GetText();
			base.Render3D(camera, fontRenderer);
		}

		//This would all be much simpler if the type enum was stored on the item somehow (item file?)
		
		//Should probably be left to each item
		private static string GetItemNameForType(uint type)
		{
			switch (type)
			{
				case 6:
					return "gold";

				case 27:
					return "special_bountyTokenNormal";

				case 28:
					return "special_bountyTokenHeroic";

				case 29:
					return "special_bountyTokenChampion";

				case 30:
					return "special_dungeonShard1";

				case 31:
					return "platinum";
			}
			
			// Types outside the six pickup cases give null.
			return null;
		}
		
		private _root.Array GetTweensForDamageTextAnimation()
		{
			// A ±1 sign and a 20–35 distance set the drift: for example -1 and 30 move x to -30
			// over 0.85 s while the text rises 30 units.
			int direction = _root.Math.random() <= 0.5 ? -1 : 1;
			
			int distance = engine.math.RxRandomNumber.GetRandomIntegerInRange(20, 35);
			
			// Starts at double size, shrinks to 1.2 in 0.25 s, then after that 0.25 s delay
			// shrinks to 0.7 and fades to alpha 0 over 0.6 s.
			m_container.scaleX = 2;
			m_container.scaleY = 2;
			
			
			var tweens = _root.Array_fn.Array(new engine.tween.Tween[] {
				new engine.tween.Tween(m_container, 0.85, _root.Object_fn.Object(new string[] { "x" }, new object[] { distance * direction })),

				new engine.tween.Tween(m_container, 0.25, _root.Object_fn.Object(
					new string[] { "scaleX", "scaleY", "y", "ease" },
					new object[] { 1.2, 1.2, -distance, new EaseFunction(engine.tween.easing.Sine.easeOut) })),

				new engine.tween.Tween(m_container, 0.6, _root.Object_fn.Object(
					new string[] { "delay", "scaleX", "scaleY", "alpha", "y", "ease" },
					new object[] {
						0.25,
						0.7,
						0.7,
						0,
						50,
						new EaseFunction(engine.tween.easing.Sine.easeInOut) }))
			});
			
			return tweens;
		}
		
		/// <summary>
		/// Animate calls this with no argument, so randomizePosition stays false and the starting x
		/// and y are left unchanged.
		/// </summary>
		private _root.Array GetTweensForGoldTextAnimation(bool randomizePosition = false)
		{
			// Starts at zero scale so the first tween pops it to full size in 0.25 s; the third
			// tween waits 0.5 s, then fades it out over 1 s.
			m_container.scaleX = 0;
			m_container.scaleY = 0;
			
			if (randomizePosition)
			{
				int xSign = _root.Math.random() <= 0.5 ? -1 : 1;
				int xDist = engine.math.RxRandomNumber.GetRandomIntegerInRange(0, 20);
				m_container.x = xDist * xSign;
				
				int yDist = engine.math.RxRandomNumber.GetRandomIntegerInRange(0, 20);
				int ySign = _root.Math.random() <= 0.5 ? -1 : 1;
				m_container.y = yDist * ySign;
			}
			
			var tweens = _root.Array_fn.Array(new engine.tween.Tween[] {
				new engine.tween.Tween(m_container, 0.25, _root.Object_fn.Object(
					new string[] { "scaleX", "scaleY", "ease" },
					new object[] { 1, 1, new EaseFunction(engine.tween.easing.Expo.easeOut) })),
				
				new engine.tween.Tween(m_container, 1.5, _root.Object_fn.Object(
					new string[] { "y", "ease" },
					new object[] { "-60", new EaseFunction(engine.tween.easing.Sine.easeOut) })),
				
				new engine.tween.Tween(m_container, 1, _root.Object_fn.Object(new string[] { "delay", "autoAlpha" }, new object[] { 0.5, 0 }))
			});
			
			return tweens;
		}
		
		private _root.Array GetTweensForHealthLowAnimation()
		{
			// Starts at double size and shrinks to 1 over 0.5 s, while a from-tween eases
			// brightness and contrast in from 2; after a 3 s delay it fades out.
			m_container.scaleX = 2;
			m_container.scaleY = 2;
			
			var tweens = _root.Array_fn.Array(new engine.tween.Tween[] {
				engine.tween.Tween.from(m_container, 0.5, _root.Object_fn.Object(
					new string[] { "colorMatrixFilter", "ease", "immediateRender" },
					new object[] {
						_root.Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 2, 2 }),
						new EaseFunction(engine.tween.easing.Expo.easeOut),
						false })),
				
				engine.tween.Tween.to(m_container, 0.5, _root.Object_fn.Object(
					new string[] { "scaleX", "scaleY", "ease" },
					new object[] { 1, 1, new EaseFunction(engine.tween.easing.Expo.easeOut) })),
				
				engine.tween.Tween.to(m_container, 1, _root.Object_fn.Object(new string[] { "delay", "autoAlpha" }, new object[] { 3, 0 }))
			});
			
			return tweens;
		}
		
		private _root.Array GetTweensForBasicTextAnimation(int xOffsetMin = 20, int xOffsetMax = 60, int yOffsetMin = 0, int yOffsetMax = 15)
		{
			int direction = _root.Math.random() <= 0.5 ? -1 : 1;
			
			// With the defaults, for example direction 1, distance 45 and yDist 10 start the text
			// at (45, 10) before it scales up from zero.
			int distance = engine.math.RxRandomNumber.GetRandomIntegerInRange(xOffsetMin, xOffsetMax);
			int yDist = engine.math.RxRandomNumber.GetRandomIntegerInRange(yOffsetMin, yOffsetMax);
			
			m_container.x = distance * direction;
			m_container.y = yDist;
			
			m_container.scaleX = 0;
			m_container.scaleY = 0;
			
			
			var tweens = _root.Array_fn.Array(new engine.tween.Tween[] {
				new engine.tween.Tween(m_container, 0.5, _root.Object_fn.Object(
					new string[] { "scaleX", "scaleY", "y", "ease" },
					new object[] { 1, 1, "-40", new EaseFunction(engine.tween.easing.Expo.easeOut) })),

				new engine.tween.Tween(m_container, 0.65,
					_root.Object_fn.Object(new string[] { "delay", "alpha", "y", "ease" },
						new object[] { 0.5, 0, "-40", new EaseFunction(engine.tween.easing.Sine.easeInOut) }))
			});
			
			return tweens;
		}
		
		protected virtual void ExecuteTweens(_root.Array tweens, bool removeAfterAnimation = true)
		{
			object timelineVars = null;
			
			// With null or empty tweens no timeline runs, so OnAnimationComplete is not called for
			// this text.
			if (tweens != null && tweens.length > 0)
			{
				// Without onComplete the text is left in the manager after its animation ends.
				if (removeAfterAnimation)
				{
					timelineVars = _root.Object_fn.Object(new string[] { "onComplete" }, new object[] { new System.Action(OnAnimationComplete) });
				}
				var timeline = new engine.tween.Timeline(timelineVars);
				timeline.appendMultiple(tweens, 0, "normal", 0);
				timeline.play();
			}
		}
		
		protected virtual void OnAnimationComplete()
		{
			// Takes the text out of the manager that Animate added it to.
			game.ui.combattext.RxUICombatTextManager.RemoveItem(this);
		}
	}
}
