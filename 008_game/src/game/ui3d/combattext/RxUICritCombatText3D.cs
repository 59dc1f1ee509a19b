/*
 * Shows critical-hit combat text in 3D as two parts: a localized label, which is this object
 * itself, and a separate damage-number field placed at the same world position. ProcessItem routes
 * layout items so the damage field is set up apart from the label. SetData stores the value and
 * writes it into the damage field once that field has a font. Animate sets each part's starting
 * scale, builds one of two tween sets chosen by the type, runs them and registers the text with
 * the combat-text manager. Render3D draws the label through the base class, then the damage field.
 */
using System;
using engine.graphics;
using game.ui.combattext;
using game.graphics;
using engine.graphics.camera;
using PlayScript;
using engine.math;
using engine.tween;
using _root;
using engine.tween.easing;
using game.localization;
using Object = _root.Object;
using Array = _root.Array;
using Math = _root.Math;

namespace game.ui3d.combattext
{
	public class RxUICritCombatText3D : RxUICombatText3D
	{
		const uint SUPERCRIT_COLOR = 0xff4242;
		
		/// <summary>
		/// Assigned to this object in the constructor, so tweens on it move, scale and fade the
		/// whole base text.
		/// </summary>
		private RxUICombatTextField3D m_labelContainer;
		/// <summary>
		/// Created with the object and never handled by the base class, so this class positions and
		/// renders it itself.
		/// </summary>
		private RxUICombatTextField3D m_damageContainer = new RxUICombatTextField3D();

		/// <summary>
		/// The label shows localeId; type picks the crit or super crit animation.
		/// </summary>
		public RxUICritCombatText3D(uint type, string xflFileName, string symbol, string localeId, uint overrideColor = 0) : base(xflFileName, symbol, overrideColor)
		{
			// Only the value 2 selects the super crit animation; any other value plays the normal
			// crit animation.
			m_type = type;
			m_localeId = localeId;
			m_labelContainer = this;
		}
		
		protected override void ProcessItem(dynamic json, dynamic item)
		{	
			// Only the damage field is configured here. The two container entries just have their
			// symbols processed, and every other name goes to the base class.
			switch ((string) item.name)
			{
				case "damageField":
					SetupLabelField(m_damageContainer, item);
					break;
				
				case "damageContainer":
					ProcessSymbol(json, item.symbolName);
					break;
				
				case "labelContainer":
					ProcessSymbol(json, item.symbolName);
					break;
				
				default:
					base.ProcessItem((object)json, (object)item);
					break;
			}
		}
		
		public override void SetData(dynamic data, uint type, RxVector4 linkedWorldPos)
		{
			m_data = data;
			
			SetWorldPos(linkedWorldPos);
		
			// While the damage field has no font, its text is left unset. With data 1234, the
			// number is formatted with zero decimal places.
			if (m_damageContainer.font != null)
				m_damageContainer.text = RxLocalizationManager.FormatNumber(PlayScript.DynamicRuntime.PSConverter.ToNumber(m_data), 0, false);
		}
			
		public override void SetWorldPos(RxVector4 linkedWorldPos)
		{
			base.SetWorldPos(linkedWorldPos);
			
			// The damage field is kept at the same world point as the label, because the base
			// class does not move it.
			m_damageContainer.position = linkedWorldPos;
		}
		
		public override void Animate(bool removeAfterAnimation = true)
		{
			Array tweens;
			
			if (m_type == 2)
				tweens = GetTweensForSuperCritAnimation();
			else
				tweens = GetTweensForCritAnimation();
			
			ExecuteTweens(tweens, removeAfterAnimation);
			
			// The text is registered with the manager after its tweens have started.
			RxUICombatTextManager.AddItem(this);
		}
		
		private Array GetTweensForCritAnimation()
		{
			Array arr = Array_fn.Array();
			// Gives a random side and a distance from 20 to 35. For example, with -1 and 27, the
			// number drifts 27 units left and rises 27 units.
			int randomKnockbackDirection = Math.random() <= 0.5 ? -1 : 1;
			int randomDistance = RxRandomNumber.GetRandomIntegerInRange(20, 35);
			
			if (m_labelContainer != null)
			{
				// The label starts at zero scale and grows to full size over one second.
				m_labelContainer.scaleX = 0;
				m_labelContainer.scaleY = 0;
				m_labelContainer.y = -60;
				
				arr.push( 
					new Tween(m_labelContainer, 1.5,
						Object_fn.Object(new [] { "y", "ease" }, new object[] { "-40", (Func<double,double,double,double,double>)(Expo.easeOut) })
					),
					
					new Tween(m_labelContainer, 1,
						Object_fn.Object(new [] { "scaleX", "scaleY", "ease" }, new dynamic[] { 1, 1, (Func<double,double,double,double,double>)(Expo.easeOut)})
					),
					
					new Tween(m_labelContainer, 1,
						Object_fn.Object(new [] { "delay", "autoAlpha", "ease" }, new dynamic[] { 0.5, 0, (Func<double,double,double,double,double>)(Sine.easeOut)})
					)
				);
			}
			
			if (m_damageContainer != null)
			{
				// The number starts at six times its size and shrinks to normal in half a second.
				m_damageContainer.scaleX = 6;
				m_damageContainer.scaleY = 6;

				// Tween.from starts the field at doubled brightness and contrast, so it flashes,
				// and eases it back toward its current look.
				arr.push(
						Tween.from(m_damageContainer, 0.5,
							Object_fn.Object(new [] { "colorMatrixFilter", "ease", "immediateRender" }, new dynamic[] { 
								Object_fn.Object(new [] { "brightness", "contrast" }, new object[] { 2, 2 }),
								(Func<double,double,double,double,double>)(Expo.easeOut),
								false
							})
						),
						
						new Tween(m_damageContainer, 1,
							Object_fn.Object(new [] { "x" }, new object[] { m_damageContainer.x + randomDistance * randomKnockbackDirection })
						),
							
						new Tween(m_damageContainer, 0.5,
							Object_fn.Object(new [] { "scaleX", "scaleY", "y", "ease" }, new dynamic[] { 1, 1, m_damageContainer.y - randomDistance, (Func<double,double,double,double,double>)(Expo.easeOut)})
						),
						
						new Tween(m_damageContainer, 0.65,
							Object_fn.Object(new [] { "delay", "scaleX", "scaleY", "alpha", "y", "ease" }, new dynamic[] { 0.35, 0.7, 0.7, 0, "50", (Func<double,double,double,double,double>)(Sine.easeInOut)})
						)
				);
			}
			
			return arr;
		}
		
		private Array GetTweensForSuperCritAnimation()
		{
			Array arr = Array_fn.Array();
			int randomKnockbackDirection = Math.random() <= 0.5 ? -1 : 1;
			int randomDistance = RxRandomNumber.GetRandomIntegerInRange(20, 35);
			
			if (m_labelContainer != null)
			{
				// The super crit label starts at double size and settles faster than the normal
				// crit label, in half a second.
				m_labelContainer.scaleX = 2;
				m_labelContainer.scaleY = 2;
				m_labelContainer.y = -60;
				
				arr.push( 
					new Tween(m_labelContainer, 0.5,
						Object_fn.Object(new [] { "y", "ease" }, new object[] { "-40", (Func<double,double,double,double,double>)(Expo.easeOut) })
					),
					
					new Tween(m_labelContainer, 0.5,
						Object_fn.Object(new [] { "scaleX", "scaleY", "ease" }, new dynamic[] { 1, 1, (Func<double,double,double,double,double>)(Expo.easeOut)})
					),
					
					new Tween(m_labelContainer, 1,
						Object_fn.Object(new [] { "delay", "autoAlpha", "ease" }, new dynamic[] { 0.5, 0, (Func<double,double,double,double,double>)(Sine.easeOut)})
					)
				);
			}
			
			if (m_damageContainer != null)
			{
				// The number starts larger than in a normal crit and only rises, with no sideways
				// knockback tween.
				m_damageContainer.scaleX = 8;
				m_damageContainer.scaleY = 8;
			
				arr.push( 
				
					Tween.from(m_damageContainer, 0.5,
						Object_fn.Object(new [] { "colorMatrixFilter", "ease", "immediateRender" }, new dynamic[] { 
							Object_fn.Object(new [] { "brightness", "contrast" }, new object[] { 2, 2 }),
							(Func<double,double,double,double,double>)(Expo.easeOut),
							false
						})
					),
					
					new Tween(m_damageContainer, 0.5,
						Object_fn.Object(new [] { "scaleX", "scaleY", "y", "ease" }, new dynamic[] { 1, 1, m_damageContainer.y - randomDistance, (Func<double,double,double,double,double>)(Expo.easeOut)})
					),
					
					new Tween(m_damageContainer, 0.5,
						Object_fn.Object(new [] { "delay", "scaleX", "scaleY", "alpha" }, new dynamic[] { 0.5, 0.7, 0.7, 0})
					)
				);
			}
			
			return arr;
		}
		
		public override void Render3D(RxCamera3D camera, RxBitmapFontRenderer fontRenderer)
		{
			base.Render3D(camera, fontRenderer);
			// The damage field is drawn after the label because it is not part of the base
			// rendering.
			m_damageContainer.Render3D(camera, fontRenderer);
		}
	}
}
