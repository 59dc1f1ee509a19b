/*
 * Draws a top-down debug view of a navigation mesh onto a 2D display sprite and lets a developer
 * zoom and pan it from the keyboard. The constructor sets the RxEntity debug conversion scale and
 * offset from the mesh, then records where the world origin lands on screen. The first time
 * DebugRender is turned on, it bakes every node into one sprite. After that it only moves and
 * scales that sprite as the shared conversion changes, while a picker follows the node under the
 * mouse. Update changes that shared conversion while Tab is held.
 */
using System;

using PlayScript;
using PlayScript.Expando;

using _root;

using engine.core;
using engine.math;
using engine.resource;

using away3d;


using away3d.containers;








using game.core;

using flash.display;
using flash.errors;
using flash.events;
using flash.geom;
using flash.media;
using flash.net;
using flash.text;
using flash.utils;

namespace game.pathfinding
{
	/* @class RxNavDebug
	 * @public
	 * @constructor
	 **/
	public class RxNavDebug : RxEntity
	{
		// Init

		/** @private **/
		private RxNavMesh m_nav;
		
		/// <summary>
		/// Marker at the hovered node; the label and border are its children, so they are created
		/// and removed with it.
		/// </summary>
		private Sprite m_debugPicker;
		private Sprite m_debugMouse;
		private TextField m_debugText;
		private Sprite m_debugBorder;
		private View3D m_view;

		private RxVector4 m_debugSpriteOffset;
		/// <summary>
		/// Screen position of the world origin under the conversion set in the constructor.
		/// </summary>
		private RxVector4 m_debugOriginOffset;
		/// <summary>
		/// World origin (0,0,0,1), converted each frame to find where the baked drawing must move.
		/// </summary>
		private RxVector4 m_debugOrigin;
		/// <summary>
		/// Screen center, the fixed point for zooming.
		/// </summary>
		private RxVector4 m_debugScaleCenter;
		/// <summary>
		/// Conversion scale at the time the node sprite was baked; it is 1 before that. Update also
		/// divides pan speed by it.
		/// </summary>
		private double m_debugSpriteScale = 1d;
		
		public RxNavDebug(View3D view, RxNavMesh navmesh) : base(RxEntityPhase.ENTITY_PHASE_NAV, RxEntityType.ENTITY_TYPE_NAV, null, 0x808080)
		{
			m_debugSprite = null;
			m_debugPicker = null;
			m_debugMouse = null;
			m_debugText = null;
			m_view = view;
			m_nav = navmesh;

			// Both calls set the conversion used by DebugConvert, so they must run before the
			// origin is converted below.
			SetDebugConvertScale(m_nav.GetScale(GetDebugScreenWidth(), GetDebugScreenHeight()));
			SetDebugConvertOffset(m_nav.GetOffset(GetDebugScreenWidth(), GetDebugScreenHeight()));

			m_debugOrigin = RxVector4.PoolAlloc();
			m_debugOrigin.Set(0, 0, 0, 1);		
			m_debugOriginOffset = RxVector4.PoolAlloc();
			RxEntity.DebugConvert(m_debugOriginOffset, m_debugOrigin);

			m_debugScaleCenter = RxVector4.PoolAlloc();
			m_debugScaleCenter.Set(0.5f * GetDebugScreenWidth(), 0.5f * GetDebugScreenHeight(), 0, 1);
		}

		
		protected override void Delete()
		{
			m_nav = null;

			RxVector4.PoolFree(m_debugOriginOffset);
			m_debugOriginOffset = null;
			RxVector4.PoolFree(m_debugOrigin);
			m_debugOrigin = null;
			RxVector4.PoolFree(m_debugScaleCenter);
			m_debugScaleCenter = null;
		}
		
		public override bool DebugShouldRender()
		{
			return true;
		}
		
		/// <summary>
		/// An on value of 1 builds or refreshes the overlay; any other value removes it.
		/// </summary>
		public override void DebugRender(Sprite sprite, int on)
		{

			RxVector4 temp = RxVector4.PoolAlloc();
			if (1  ==  on) {
				if (null ==  m_debugSprite) 
				{
					// With an empty mesh nothing is baked, so the build is tried again on the next
					// call.
					if ( m_nav.GetNumNodes() > 0)
					{
						m_debugParent = sprite;
						m_debugSprite = new Sprite();
						m_debugSpriteOffset = RxVector4.PoolAlloc();
						m_debugSpriteOffset.Copy(RxEntity.GetDebugConvertOffset());
						m_debugSpriteScale = RxEntity.GetDebugConvertScale();
						for (int navIndex = 0; navIndex < m_nav.GetNumNodes(); navIndex++)
						{
							// The conversion maps world x to screen x and world z to screen y,
							// which is why temp.z serves as the vertical coordinate here and
							// below.
							DebugConvert(temp, m_nav.GetNodePos(navIndex));
							// Edge nodes are drawn yellow and the others red. The radius of 15 is
							// multiplied by the bake scale so the circles match the drawing.
							if (m_nav.GetNodeEdge(navIndex)) 
							{
								m_debugSprite.graphics.beginFill(0xFFFF00, 1.0);
							}
							else 
							{
								m_debugSprite.graphics.beginFill(0xFF0000, 1.0);
							}
							m_debugSprite.graphics.drawCircle(temp.x, temp.z, 15.0 * m_debugSpriteScale);
							m_debugSprite.graphics.endFill();
						}
						m_debugSprite.x = 0;
						m_debugSprite.y = 0;
						m_debugSprite.scaleX = 1.0;
						m_debugSprite.scaleY = 1.0;
						
						sprite.addChild(m_debugSprite);
						// Index 0 puts the node layer behind every other child of the parent
						// sprite.
						sprite.setChildIndex(m_debugSprite, 0);
					}
				}
				else
				{
					// Ratio of the current conversion scale to the bake scale; e.g. baked at 0.5
					// and now at 1.0 gives 2, doubling the sprite.
					double scaleUpDifference = RxEntity.GetDebugConvertScale()/m_debugSpriteScale;

					RxVector4 offset = RxVector4.PoolAlloc();
					RxVector4.MulScalar(offset, m_debugOriginOffset, scaleUpDifference);

					RxVector4 origin = RxVector4.PoolAlloc();
					RxEntity.DebugConvert(origin, m_debugOrigin);

					// The sprite goes to the origin's current screen point minus its stored offset
					// stretched by the ratio. This keeps the scaled drawing lined up with current
					// conversions without redrawing it.
					RxVector4.Sub(origin, origin, offset);

					m_debugSprite.x = origin.x;
					m_debugSprite.y = origin.z;
					m_debugSprite.scaleX = scaleUpDifference;
					m_debugSprite.scaleY = scaleUpDifference;

					RxVector4.PoolFree(offset);
					offset = null;

					RxVector4.PoolFree(origin);
					origin = null;
				}
				
				RxVector4 screenPos = RxVector4.PoolAlloc();
				DebugBackConvert(screenPos, RxMouse.x, RxMouse.y);

				// Returns -1 when no node is found under the mouse. The picker then stays where it
				// was and the label keeps its old text.
				int index = RxNavMesh.GetNodeIndex(m_view, m_nav, RxMouse.x, RxMouse.y);

				RxVector4 mouseLoc = RxVector4.PoolAlloc();
				RxNavMesh.Get3DFrom2D(mouseLoc, m_view, m_nav, RxMouse.x, RxMouse.y);
				RxVector4.PoolFree(screenPos);
				screenPos = null;

				// The marker, mouse dot, label and screen border are built once, on the first
				// frame the overlay is on.
				if (null ==  m_debugPicker) 
				{
					// DEBUG- Item picker
					m_debugPicker = new Sprite();
					m_debugPicker.graphics.beginFill(0x00FF, 1.0);
					m_debugPicker.graphics.drawCircle(0,0,5);
					m_debugPicker.graphics.endFill();
					sprite.addChild(m_debugPicker);

					m_debugMouse = new Sprite();
					m_debugMouse.graphics.beginFill(0xA0BF, 1.0);
					m_debugMouse.graphics.drawCircle(0,0,5);
					m_debugMouse.graphics.endFill();
					sprite.addChild(m_debugMouse);

					m_debugText = new TextField(); 
					m_debugText.textColor = 0xFF;
					m_debugText.scaleX = 1;
					m_debugText.scaleY = 1;
					m_debugText.background = true;
					m_debugText.backgroundColor = 0xFFFFFF;
					m_debugText.width = 80;
					m_debugText.height = 60;
					m_debugText.x = 0;
					m_debugText.y = 0;
					// The label and border are children of the picker, so the x and y given to
					// them below are relative to the picker.
					m_debugPicker.addChild(m_debugText);

					m_debugBorder = new Sprite();
					m_debugBorder.graphics.beginFill(0xFFFFFF, 1.0);
					// Outlines the full debug screen rectangle, one side per moveTo and lineTo
					// pair.
					m_debugBorder.graphics.lineStyle(1, 0xFFFFFF, 0.5, false, "normal", null, null, 3);
					m_debugBorder.graphics.moveTo(0, 0);
					m_debugBorder.graphics.lineTo(GetDebugScreenWidth(), 0);
					m_debugBorder.graphics.moveTo(GetDebugScreenWidth(), 0);
					m_debugBorder.graphics.lineTo(GetDebugScreenWidth(), GetDebugScreenHeight());
					m_debugBorder.graphics.moveTo(GetDebugScreenWidth(), GetDebugScreenHeight());
					m_debugBorder.graphics.lineTo(0, GetDebugScreenHeight());
					m_debugBorder.graphics.moveTo(0, GetDebugScreenHeight());
					m_debugBorder.graphics.lineTo(0, 0);
					m_debugBorder.graphics.endFill();
					m_debugPicker.addChild(m_debugBorder);
				}
				if (index !=  -1) 
				{
					// The label shows the node index, its world x and z, and its section number.
					m_debugText.text = "node "+index+"\n"+"("+m_nav.GetNodePos(index).x+","+m_nav.GetNodePos(index).z+")\nsection "+m_nav.GetNodeSection(index);
					
					DebugConvert(temp, m_nav.GetNodePos(index));
					m_debugPicker.x = temp.x;
					m_debugPicker.y = temp.z;
					
					DebugConvert(temp, mouseLoc);
					m_debugMouse.x = temp.x;
					m_debugMouse.y = temp.z;

					// At this point temp holds the mouse's screen point, and the label and border
					// positions are computed from it in the picker's local space.
					m_debugText.x = GetDebugScreenWidth()/2 - temp.x;
					m_debugText.y = 2 - temp.z;

					m_debugBorder.x = -(temp.x - GetDebugScreenOffset().x);
					m_debugBorder.y = -(temp.z - GetDebugScreenOffset().y);
				}

				RxVector4.PoolFree(mouseLoc);
				mouseLoc = null;
			}
			else
			{
				// Removing the picker also removes its child label and border. The references are
				// dropped so the next enable rebuilds everything.
				if (null !=  m_debugSprite) 
				{
					sprite.removeChild(m_debugSprite);
					m_debugSprite = null;
				}
				if (null !=  m_debugPicker) 
				{
					sprite.removeChild(m_debugPicker);
					sprite.removeChild(m_debugMouse);
					m_debugPicker = null;
					m_debugMouse = null;
					m_debugText = null;
					m_debugBorder = null;
				}
			}
			RxVector4.PoolFree(temp);
			temp = null;
		}

		protected override void Update(double deltaTime)
		{
			// Pan step for this update: deltaTime 0.02 at bake scale 1 gives 10.
			double debugMoveSpeed = 500.0*deltaTime/m_debugSpriteScale;

			// The controls work only when the keyboardMove launch parameter is 0 or the
			// layoutEditor flag is set, and only while Tab is held.
			if ( RxLaunchParameters.GetInt("keyboardMove") == 0 || RxLaunchParameters.GetBoolean("layoutEditor") )
			{
				if (RxKeyboard.IsDown((int)RxKeyboard.KEY_TAB)) 
				{
					double scale = RxEntity.GetDebugConvertScale();
					double multiplier = 1.0;
					if (RxKeyboard.IsDown((int)RxKeyboard.KEY_EQUAL)) 
					{
						// The multiplier is 2^(5·dt). At dt 0.1 it is about 1.41, so holding the
						// key doubles the zoom every 0.2 seconds. If both keys are held the minus
						// key wins, because it is checked last.
						multiplier = _root.Math.pow(2,5.0*deltaTime);
					}
					if (RxKeyboard.IsDown((int)RxKeyboard.KEY_SUBTRACT)) 
					{
						multiplier = _root.Math.pow(2,-5.0*deltaTime);
					}
					scale *= multiplier;
					
					RxEntity.SetDebugConvertScale(scale);
					
					RxVector4 difference = RxVector4.PoolAlloc();
					// Zooms the screen offset around the screen center as (old − center) ×
					// multiplier + center; e.g. old 0, center 400 and multiplier 2 give −400.
					RxVector4.Sub(difference, RxEntity.GetDebugScreenOffset(), m_debugScaleCenter);
					RxVector4.MulScalarAdd(difference, difference, multiplier, m_debugScaleCenter);
					RxEntity.SetDebugScreenOffset(difference);
					RxVector4.PoolFree(difference);
					difference = null;
					
					RxVector4 offset = RxVector4.PoolAlloc();
					offset.Copy(RxEntity.GetDebugConvertOffset());
					// Left and right move along world z, and up and down along world x, matching
					// the screen axes DebugConvert uses.
					if (RxKeyboard.IsDown((int)RxKeyboard.KEY_ARROW_LEFT)) 
					{
						RxVector4.MulScalarAdd(offset, new RxVector4(0,0,1,0), -debugMoveSpeed, offset);
					}
					if (RxKeyboard.IsDown((int)RxKeyboard.KEY_ARROW_RIGHT)) 
					{
						RxVector4.MulScalarAdd(offset, new RxVector4(0,0,1,0), debugMoveSpeed, offset);
					}
					if (RxKeyboard.IsDown((int)RxKeyboard.KEY_ARROW_DOWN)) 
					{
						RxVector4.MulScalarAdd(offset, new RxVector4(1,0,0,0), debugMoveSpeed, offset);
					}
					if (RxKeyboard.IsDown((int)RxKeyboard.KEY_ARROW_UP)) 
					{
						RxVector4.MulScalarAdd(offset, new RxVector4(1,0,0,0), -debugMoveSpeed, offset);
					}
					
					// Shifts the conversion offset by half the zoom's size change: with multiplier
					// 2 and width 800, z drops by 400. At multiplier 1 nothing changes.
					double newScreenOffsetMultiplier = (1 - multiplier) * 0.5;
					offset.z += (float)(newScreenOffsetMultiplier * GetDebugScreenWidth());
					offset.x += (float)(newScreenOffsetMultiplier * GetDebugScreenHeight());
					
					RxEntity.SetDebugConvertOffset(offset);
				}
			}
		}
	}
}
