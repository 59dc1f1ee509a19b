/*
 * Implements a node of a GPU-drawn UI tree that keeps its own transform, color, clip rect,
 * children and tooltip, and records pending changes as bits in one invalidation mask instead of
 * applying them at once. Render walks the tree depth first through RenderChildren, which pushes a
 * render state for each child. There it rebuilds concatenated matrices where bounds were
 * invalidated and picks the mouse target. ValidateGPUVars then pushes alpha, visibility, color
 * matrix and clip rect into each child's GPU sprite info, and after the child renders its bounds
 * are recomputed and growth is passed up. Attaching to a stage flows down through _SetStage, which
 * also inherits render groups and queues or unqueues GPU sprites. Frames of a loaded JSON timeline
 * asset can be applied to named children directly (LoadFrame) or turned into tweens
 * (RunAnimation), and tooltips are created, anchored and hidden from the mouse callbacks.
 */
using flash.display;
using flash.events;
using flash.filters;
using flash.geom;
using _root;
using PlayScript.DynamicRuntime;
using engine.asset;
using engine.core;
using engine.math;
using engine.sound;
using engine.tween;
using engine.tween.easing;
using engine.tween.plugins;
using game.ui.core;
using game.ui.events;
using game.ui.utils;
using game.ui3d.graphics;
using game.ui3d.graphics.utils;
using game.ui3d.controls;
using game.ui3d.util;

namespace game.ui3d.core
{
	/// <summary>
	/// Base node of the UI tree; extends EventDispatcher so listeners attach to elements directly,
	/// and implements RxIUpdatableElement.
	/// </summary>
	public class RxUI3DElement : EventDispatcher, RxIUpdatableElement 
	{
		/// <summary>
		/// Converts timeline frame indices to seconds in RunAnimation: a frame 30 past the
		/// animation start gets a delay of 30 / 60 = 0.5 s.
		/// </summary>
		private const int DEFAULT_ANIMATION_FPS = 60;
		/// <summary>
		/// Base size that a Bitmap frame's matrix is pre-scaled by in ParseFrameProperties, so the
		/// element's width and height come from the frame matrix scale applied to this 50 by 50
		/// base.
		/// </summary>
		private const int XFL_BITMAP_WIDTH = 50;
		private const int XFL_BITMAP_HEIGHT = 50;
		
		/// <summary>
		/// showType value that moves tooltips from hover to click or long press, and makes
		/// ShowTooltip listen for stage presses outside the tooltip to close it.
		/// </summary>
		private const uint TOOLTIP_SHOW_ON_PRESS = 1;
		/// <summary>
		/// Layer tooltips use when a spotlight is visible, or when the tooltip info leaves uiLayer
		/// at -1.
		/// </summary>
		private const int TOOLTIP_UI_LAYER = 11;
		
		/// <summary>
		/// One bit per kind of pending change, OR-ed into m_invalidatedStates by InvalidateState
		/// and cleared by ValidateState; each must stay a distinct power of two, because
		/// IsStateInvalidated tests with a bitwise AND.
		/// </summary>
		public const uint INVALIDATE_DISPLAY_STATE 	= 1 << 0;
		public const uint INVALIDATE_BOUNDS 		= 1 << 1;
		public const uint INVALIDATE_XFL_LOAD		= 1 << 2;
		public const uint INVALIDATE_MATRIX   		= 1 << 3;
		public const uint INVALIDATE_ALPHA   		= 1 << 4;
		public const uint INVALIDATE_COLOR_MATRIX   = 1 << 5;
		public const uint INVALIDATE_VISIBILITY   	= 1 << 6;
		public const uint INVALIDATE_CLIP_RECT   	= 1 << 7;
		public const uint INVALIDATE_RENDER_ORDER  	= 1 << 8;
		public const uint INVALIDATE_SIZE			= 1 << 9;
		public const uint INVALIDATE_RENDER_LAYER	= 1 << 10;

		/// <summary>
		/// Scratch objects shared by every instance, used by the static ParseFrameProperties and by
		/// UpdateBounds and SetClipRect to avoid allocation; their contents hold only until the
		/// next call that writes them, so no reference to them may be kept.
		/// </summary>
		private static RxMatrix2D s_tmpMatrix = new RxMatrix2D();
		private static Rectangle s_tmpRect = new Rectangle(0, 0, 0, 0);
		
		
		/// <summary>
		/// Changed only through SetInitialized, which runs the init callbacks on each false-to-true
		/// change.
		/// </summary>
		private bool m_initialized = false;
		
		/// <summary>
		/// Allocated lazily, and null means no children, so every traversal checks it. Slots can be
		/// null after SetChildrenVectorSize grows the vector and before _SetChildToIndexInternal
		/// fills them.
		/// </summary>
		protected Vector<RxUI3DElement> m_children;
		
		/// <summary>
		/// Non-null only while attached through _SetStage; it decides whether
		/// AddOrRemoveFromGPUQueue queues or unqueues this element.
		/// </summary>
		private RxUI3DStage m_stage;

		/// <summary>
		/// Cache of the local transform, rebuilt by the matrix getter whenever INVALIDATE_MATRIX is
		/// set.
		/// </summary>
		private RxMatrix2D m_matrix = new RxMatrix2D();
		/// <summary>
		/// Local-to-global transform, written by the parent's RenderChildren, so it is current only
		/// after a render pass that updated it.
		/// </summary>
		private RxMatrix2D m_concatenatedMatrix = new RxMatrix2D();

		private string m_name;
		private bool m_mouseEnabled;
		private bool m_mouseChildren = true;
		private bool m_visible = true;
		private RxUI3DElement m_parent;
		/// <summary>
		/// Distance from the root, -1 while detached; setting it cascades to all descendants.
		/// </summary>
		private int m_depth = -1;
		/// <summary>
		/// When false, the parent's CalculateBoundsOfChildren skips this element and its bounds
		/// changes do not invalidate the parent.
		/// </summary>
		private bool m_includeInBounds = true;
		
		/// <summary>
		/// RGBA channels in 0..1; w doubles as the alpha property.
		/// </summary>
		private RxVector4 m_color = new RxVector4(1.0, 1.0, 1.0, 1.0);

		protected double m_scaleX = 1;
		protected double m_scaleY = 1;

		// Width and height, if not specifically defined like a component or whatever, will default to bounds.width and height
		protected double m_width = double.NaN;
		protected double m_height = double.NaN;
		/// <summary>
		/// When not NaN, these replace the width or height computed from children in
		/// CalculateBoundsOfChildren; when both are set, the children are not scanned at all.
		/// </summary>
		protected double m_measuredWidth = double.NaN;
		protected double m_measuredHeight = double.NaN;
		/// <summary>
		/// Bounds in global space: children's rectangles are combined directly, the fallback uses
		/// parent.localToGlobal, and IsPointInBounds tests them against stage mouse coordinates.
		/// </summary>
		protected Rectangle m_bounds = new Rectangle(0, 0, 0, 0);
		
		/// <summary>
		/// Bit mask of the INVALIDATE_* flags still pending for this element.
		/// </summary>
		private uint m_invalidatedStates;
		/// <summary>
		/// Position in the parent's children, kept in step by OnChildAdded and OnChildRemoved.
		/// </summary>
		private int m_childIndex = -1;
		
		/// <summary>
		/// Counts registrations with the update queue; the element leaves the queue only when this
		/// drops back to zero.
		/// </summary>
		private int m_updateQueueCount;
		
		
		/// <summary>
		/// When true, PreRenderUpdate runs on every render instead of only when the display state
		/// is invalidated.
		/// </summary>
		protected bool m_enablePreRenderUpdate = false;
		
		/// <summary>
		/// Key of the JSON asset that RunAnimation and LoadFrame look up.
		/// </summary>
		private string m_xflUrl;
		private string m_xflFileName;
		/// <summary>
		/// When set, RunAnimation reads tweens from this library symbol rather than from the asset
		/// root.
		/// </summary>
		private string m_xflSymbolName;
		private uint m_xflLoadedFrame;
		
		/// <summary>
		/// When true, the local clip rect is moved and scaled by the concatenated matrix; when
		/// false it is used as given.
		/// </summary>
		protected bool m_applyTransformClipRect = true;
		/// <summary>
		/// Null means this element has no clip of its own and inherits its parent's clip rect.
		/// </summary>
		private Rectangle m_localClipRect;
		
		/// <summary>
		/// The live tooltip, null while hidden; HideTooltip drops it so the next ShowTooltip builds
		/// a fresh one.
		/// </summary>
		protected RxTooltipBase m_tooltip;
		/// <summary>
		/// Tooltip settings; ShowTooltip does nothing until this exists with non-null data.
		/// </summary>
		protected RxTooltipElementInfo m_tooltipInfo;
		/// <summary>
		/// Controls whether leaving the stage hides the tooltip, checked in _SetStage and
		/// OnRemovedFromStage.
		/// </summary>
		protected bool m_autoHideTooltipOnRemoval = true;

		/// <summary>
		/// Priority passed to RxUICursor.SetState both when setting and when clearing the roll-over
		/// cursor.
		/// </summary>
		protected int m_cursorPriority = 1;
		/// <summary>
		/// Sound name played from the "ui" sound table on roll-over; null or empty turns it off.
		/// </summary>
		protected string m_rollOverSound = "uiButtonRollOver";
		/// <summary>
		/// Null leaves the cursor untouched on roll-over and roll-out.
		/// </summary>
		protected string m_rollOverCursor;
		
		// Color and Filter members...
		private RxColorMatrix m_colorMatrix;
		/// <summary>
		/// The single matrix owned by SetColorTransform, kept so a new transform replaces the old
		/// one in m_colorFilters instead of stacking on it.
		/// </summary>
		private RxColorMatrix m_colorTransformMatrix;
		/// <summary>
		/// Ordered list that RecalculateColorMatrix concatenates into m_colorMatrix.
		/// </summary>
		private Vector<RxColorMatrix> m_colorFilters;
		
		// CellGrid members...
		protected dynamic _data;
		/// <summary>
		/// Grid cell state read and written by the cell grid accessors further down.
		/// </summary>
		protected int m_gridCellIndex;
		protected object m_dataContext;
		protected bool _selected;
		
		/// <summary>
		/// Passing a null target makes the element itself the target of the events it dispatches;
		/// the GPU sprite info is created up front because all the validation methods write into
		/// it.
		/// </summary>
		public RxUI3DElement() : base((IEventDispatcher)null)
		{
			m_gpuVars = new RxUIGPUSpriteInfo( this, true );
		}
		
		////////////////////////
		// Layout Properties
		////////////////////////
		public virtual string xflUrl { get { return m_xflUrl; } set { m_xflUrl = value; } }
		
		public virtual string xflFileName { get { return m_xflFileName; } set { m_xflFileName = value; } }
		
		public virtual string xflSymbolName { get { return m_xflSymbolName; } set { m_xflSymbolName = value; } }
		
		public virtual uint xflLoadedFrame { get { return m_xflLoadedFrame; } set { m_xflLoadedFrame = value; } }
		
		////////////////////////
		// Parenting Functions
		////////////////////////
		
		public virtual RxUI3DElement parent { get { return m_parent; } set { m_parent = value; } }
		
		/// <summary>
		/// Counts every slot, including null slots left by SetChildrenVectorSize.
		/// </summary>
		public virtual uint numChildren { get { return (uint)(m_children == null ? 0 : m_children.length); } }
		
		public virtual string name { get { return m_name; } set { m_name = value; } }
		
		public virtual bool mouseEnabled { get { return m_mouseEnabled; } set { m_mouseEnabled = value; } }
		
		public virtual bool mouseChildren { get { return m_mouseChildren; } set { m_mouseChildren = value; } }
		
		public virtual bool visible
		{
			get { return m_visible; }
			set
			{
				// Showing or hiding changes the parent's bounds, since hidden children are skipped
				// in CalculateBoundsOfChildren, so a counted element invalidates its parent.
				if (m_visible != value)
				{
					m_visible = value;
					
					if (includeInBounds && m_parent != null)
					{
						m_parent.InvalidateBounds(false); 
					}
					if ( hasEventListener("RxVisibilityChanged") ) {
						dispatchEvent( new RxUIEvent("RxVisibilityChanged") );
					}

					// Showing invalidates all GPU states so alpha, color and clip are pushed
					// again; hiding only marks visibility and closes any tooltip.
					if (m_visible)
					{
						InvalidateAllGPUStates();
					}
					else
					{
						HideTooltip();
						InvalidateState(INVALIDATE_VISIBILITY);
					}
				}
			}
		}
		
		public virtual bool includeInBounds { get { return m_includeInBounds; } set { m_includeInBounds = value; } }
		
		public virtual double alpha
		{
			get { return m_color.w; }
			set
			{
				// Clamped only from above: 1.5 becomes 1, while -0.2 is stored as is.
				m_color.w = (float)RxMath.MinNumber(value, 1.0);
				
				InvalidateState(INVALIDATE_ALPHA);
			}
		}
		
		public virtual RxVector4 color
		{
			get { return m_color; }
			set {
				// Copies into the existing vector so the caller's object is not shared; any
				// channel change is marked with the alpha flag.
				m_color.Copy(value);
				InvalidateState(INVALIDATE_ALPHA);
			}
		}
		
		/// <summary>
		/// Product of all color filters built by RecalculateColorMatrix; null when there are none.
		/// </summary>
		public virtual RxColorMatrix colorMatrix { get { return m_colorMatrix; } }
		
		////////////////////////
		// Position Functions
		////////////////////////
		protected double m_x = 0;
		/// <summary>
		/// Position, scale, pivot and rotation setters only mark matrix and bounds through
		/// InvalidateBounds; the matrix getter rebuilds the transform on its next read.
		/// </summary>
		public virtual double x
		{
			get { return m_x; }
			set
			{
				if (m_x != value)
				{
					m_x = value;
					InvalidateBounds(false);
				}
			}
		}
		
		// Convenience: The vertical placement of the object relative to the local origin
		protected double m_y = 0;
		public virtual double y
		{
			get { return m_y; }
			set
			{
				if (m_y != value)
				{
					m_y = value;
					InvalidateBounds(false);
				}
			}
		}

		/// <summary>
		/// Uses width and height, which fall back to the bounds size when no explicit size is set.
		/// </summary>
		public virtual double right { get { return x + width; } }
		public virtual double bottom { get { return y + height; } }
		
		/// <summary>
		/// Forwards to _scaleX so that overrides of either property go through the same change
		/// check.
		/// </summary>
		public virtual double scaleX { get { return _scaleX; } set { _scaleX = value; } }
		
		public virtual double scaleY { get { return _scaleY; } set { _scaleY = value; } }
		
		/// <summary>
		/// Pivot in local coordinates that scale and rotation turn around; write-only, also set by
		/// CommitTransformCenter.
		/// </summary>
		protected double m_pivotX = 0;
		public virtual double transformCenterX
		{
			set
			{
				if (m_pivotX != value)
				{
					m_pivotX = value;
					InvalidateBounds(false);
				}
			}
		}
		
		protected double m_pivotY = 0;
		public virtual double transformCenterY
		{
			set
			{
				if (m_pivotY != value)
				{
					m_pivotY = value;
					InvalidateBounds(false);
				}
			}
		}
		
		protected string m_transformCenter;
		/// <summary>
		/// Stores a named anchor such as "center"; CommitTransformCenter turns it into pivot values
		/// when the bounds change size.
		/// </summary>
		public virtual string transformCenter
		{
			set
			{
				m_transformCenter = value;
				InvalidateBounds(false);	
			}
		}
		
		public virtual double _scaleX
		{
			get { return m_scaleX; }
			set
			{
				if (m_scaleX != value)
				{
					m_scaleX = value;
					InvalidateBounds(false);	
				}
			}
		}

		public virtual double _scaleY
		{
			get { return m_scaleY; }
			set
			{
				if (m_scaleY != value)
				{
					m_scaleY = value;
					InvalidateBounds(false);	
				}
			}
		}

		protected double m_rotation = 0;       // Degrees
		protected double m_rotRad = 0;         // Radians
		/// <summary>
		/// Keeps radians cached next to the degrees so the matrix getter needs no conversion.
		/// </summary>
		public virtual double rotation
		{
			get { return m_rotation; }
			set
			{
				if (m_rotation != value)
				{
					m_rotation = value;
					m_rotRad = RxMath.DegreesToRadians(value);
					InvalidateBounds(false);
				}
			}
		}
		
		protected double m_rotationDegrees = 0;       // Degrees

		/// <summary>
		/// Rebuilds the local matrix only when flagged: scale, then rotation, around the pivot,
		/// then translation.
		/// </summary>
		public virtual RxMatrix2D matrix
		{
			get
			{
				if (IsStateInvalidated(INVALIDATE_MATRIX))
				{
					double a;
					double b;
					double c;
					double d;
					double tx;
					double ty;
					// The unrotated path avoids trigonometry.
					if (m_rotRad == 0)
					{
						a = m_scaleX;                    b = 0;
						c = 0;                           d = m_scaleY;

						// Translation is position plus pivot minus the scaled pivot, so the pivot
						// lands at (x + pivotX, y + pivotY); with scale 2, pivot (10, 0) and x 5,
						// tx = -20 + 5 + 10 = -5, and the pivot maps to 2 * 10 - 5 = 15.
						tx = (((-m_pivotX * a) - m_pivotY * c) + m_x) + m_pivotX;

						ty = ((-m_pivotX * b - m_pivotY * d) + m_y) + m_pivotY;
					}
					else
					{
						double cosAngle = Math.cos(m_rotRad);
						double sinAngle = Math.sin(m_rotRad);

						a = m_scaleX * cosAngle;    b = m_scaleX * sinAngle;
						c = m_scaleY * -sinAngle;   d = m_scaleY * cosAngle;

						tx = (((-m_pivotX * a) - (m_pivotY * c)) + m_x) + m_pivotX;
						ty = ((-m_pivotX * b - m_pivotY * d) + m_y) + m_pivotY;
					}

					m_matrix.SetTo(a, b, c, d, tx, ty);
					
					ValidateState(INVALIDATE_MATRIX);
				}
				
				return m_matrix;
			}
			// Breaks the matrix down into position, scale and rotation, with the pivot reset
			// because the incoming matrix already carries the whole translation.
			set
			{
				if( m_matrix == null )
				{
					RxLog.Warning("RxUI3DElement.matrix is null", null);
					m_matrix = new RxMatrix2D();
				}
				
				m_matrix.Copy(value);
				m_x = value.x;
				m_y = value.y;
				
				m_pivotX = 0;
				m_pivotY = 0;
				
				// Scale is the length of each column and rotation the angle of the first column: a
				// 0, b 2, c -3, d 0 gives scaleX 2, scaleY 3 and rotation atan2(1, 0) = 90
				// degrees.
				m_scaleX = Math.sqrt(value.a * value.a + value.b * value.b);
				m_scaleY = Math.sqrt(value.c * value.c + value.d * value.d);
				
				m_rotRad = Math.atan2(value.b / m_scaleX, value.a / m_scaleX);
				m_rotation = RxMath.RadiansToDegrees(m_rotRad);

				// This sets INVALIDATE_MATRIX again, so the next getter read rebuilds m_matrix
				// from the decomposed values rather than keeping the copied one.
				InvalidateBounds(false);
			}
		}

		/// <summary>
		/// The setter copies into the element's own instance; RenderChildren writes it from the
		/// state manager's current matrix.
		/// </summary>
		public virtual RxMatrix2D concatenatedMatrix
		{
			get { return m_concatenatedMatrix; }
			set
			{
				m_concatenatedMatrix.Copy(value);
			}
		}

		public virtual double width
		{
			get
			{
				// An explicit size wins, then the bounds size, and 0 when neither is set.
				if (!double.IsNaN(m_width))
				{
					return m_width;
				}
				else if (m_bounds != null)
				{
					return m_bounds.width;
				}

				return 0;
			}
			set
			{
				// Negative sizes are logged and replaced with 1; changes smaller than 0.0001 are
				// ignored; a real change marks size, bounds and display state.
				if (value < 0)
				{
					RxLog.Error("Element width set to a value less than zero", Object_fn.Object(new string[] { "name", "value" }, new object[] { name, value }));
					value = 1;
				}
				
				if (!RxUtilities.IsEqual(m_width, value, 0.0001))
				{
					m_width = value;
					InvalidateState(INVALIDATE_SIZE);
					InvalidateBounds(false);
					InvalidateDisplayState();
				}
			}
		}
		
		/// <summary>
		/// NaN while no explicit width has been set.
		/// </summary>
		public virtual double explicitWidth { get { return m_width; } }
		
		public virtual double height
		{
			get
			{
				if (!double.IsNaN(m_height))
				{
					return m_height;
				}
				else if (m_bounds != null)
				{
					return m_bounds.height;
				}

				return 0;
			}
			set
			{
				if (value < 0)
				{
					RxLog.Error("Element height set to a value less than zero", Object_fn.Object(new string[] { "name", "value" }, new object[] { name, value }));
					value = 1;
				}

				if (!RxUtilities.IsEqual(m_height, value, 0.0001))
				{
					m_height = value;
					InvalidateState(INVALIDATE_SIZE);
					InvalidateBounds(false);
					InvalidateDisplayState();
				}
			}
		}
		
		public virtual double explicitHeight { get { return m_height; } }

		/// <summary>
		/// Setting depth cascades depth + 1 to every descendant, and -1 stays -1 all the way down.
		/// </summary>
		public virtual int depth
		{
			get { return m_depth; }
			set
			{
				m_depth = value;
				
				if (m_children != null)
				{
					for (int i = 0; i < m_children.length; ++i) 
					{
						m_children[i].depth = m_depth != -1 ? m_depth + 1 : -1;
					}
				}
			}
		}
		
		//////////////////
		// Grab Staff
		//////////////////
		[Inline]
		protected virtual RxUIRenderStateManager stateManager { get { return RxUI3DStage.instance.stateManager; } }
		
		/// <summary>
		/// Non-null only while attached, as set by _SetStage.
		/// </summary>
		[Inline]
		public virtual RxUI3DStage stage { get { return m_stage; } }
		
		/// <summary>
		/// Grows or shrinks the vector directly; new slots stay null until _SetChildToIndexInternal
		/// fills them.
		/// </summary>
		internal virtual void SetChildrenVectorSize(uint size)
		{
			if (m_children == null)
			{
				m_children = new Vector<RxUI3DElement>(0, false);
			}
			
			m_children.length = size;
		}
		
		/// <summary>
		/// Fills a pre-sized slot without detaching the child from its previous parent, unlike
		/// addChildAt; indices out of range are ignored.
		/// </summary>
		internal virtual void _SetChildToIndexInternal(RxUI3DElement child, int index)
		{
			if (index >= 0 && index < m_children.length)
			{
				m_children[index] = child;
				OnChildAdded(child, index);
			}
		}
		
		/// <summary>
		/// Does no range check of its own.
		/// </summary>
		public virtual RxUI3DElement getChildAt(int index)
		{
			return m_children[index];
		}
		
		public virtual void addChild(RxUI3DElement child)
		{
			addChildAt(child, (int)numChildren);
		}

		/// <summary>
		/// A negative index appends. The child is first detached from its current parent, this one
		/// included, so the index counts after that removal: with [A, B, C], addChildAt(A, 2)
		/// removes A to get [B, C] and then inserts at 2, giving [B, C, A].
		/// </summary>
		public virtual void addChildAt(RxUI3DElement child, int index)
		{
			if (index < 0)
			{
				index = (int)numChildren;
			}

			if (child.parent != null)
			{
				child.parent.removeChild(child);
			}
			
			if (m_children == null)
			{
				m_children = new Vector<RxUI3DElement>(0, false);
			}
			
			m_children.splice(index, 0, child);
			
			OnChildAdded(child, index);
		}
		
		/// <summary>
		/// The parent is set before _SetStage because _SetStage reads parent to inherit the render
		/// group and GPU visibility.
		/// </summary>
		protected virtual void OnChildAdded(RxUI3DElement child, int index)
		{
			InvalidateBounds(false);

			child.parent = this;
			// A detached parent at depth -1 gives its child depth 0.
			child.depth = depth + 1;
			
			child.SetChildIndex(index);
			// When this parent is itself off stage, a fresh child's stage is already null and the
			// call does nothing.
			child._SetStage(stage, true);

			// Siblings after the insert point shift right by one, so their stored indices are
			// refreshed; null slots are skipped.
			for (int i = index + 1; i < m_children.length; ++i)
			{
				child = m_children[i];
				if (child != null)
				{
					child.SetChildIndex(i);
				}
			}
		}
		
		/// <summary>
		/// Linear scan by reference; -1 when the element is not a direct child.
		/// </summary>
		public virtual int getChildIndex(RxUI3DElement child)
		{
			if (m_children != null)
			{
				for (int i = 0; i < m_children.length; ++i)
				{
					if (m_children[i] == child)
					{
						return i;
					}
					
				}
			}
			
			return -1;
		}

		public virtual RxUI3DElement removeChild(RxUI3DElement child)
		{
			int index = getChildIndex(child);
			if (index != -1)
			{
				return removeChildAt(index);
			}
			
			return null;
		}
		

		/// <summary>
		/// The range check makes invalid indices return null; splice returns the removed entry,
		/// which OnChildRemoved then detaches.
		/// </summary>
		public virtual RxUI3DElement removeChildAt(int index)
		{
			if (m_children != null && index >= 0 && index < numChildren)
			{
				RxUI3DElement child = m_children.splice(index, 1)[0];
				if (child != null)
				{
					OnChildRemoved(child, index);
				}
				
				return child;
			}
			
			return null;
		}

		/// <summary>
		/// Parent and depth are cleared before _SetStage(null, false); updateRenderGroup is false
		/// because that step reads parent, which is already null here.
		/// </summary>
		protected virtual void OnChildRemoved(RxUI3DElement child, int index)
		{
			if (child == null)
				return;
			
			child.parent = null;
			child.depth = -1;

			child._SetStage(null, false);
			
			if (m_children != null)
			{
				// Siblings from the removed index onward shifted left by one and get their new
				// indices.
				for (int i = index; i < m_children.length; ++i)
				{
					child = m_children[i];
					child.SetChildIndex(i);
				}
			}
			
			InvalidateBounds(false);
		}
		
		/// <summary>
		/// Removes from the end so no remaining sibling needs re-indexing.
		/// </summary>
		public virtual void removeAllChildren() {
			while( numChildren > 0 ) {
				removeChildAt( (int)numChildren - 1 );
			}
		}
		
		public virtual void removeFromParent()
		{
			if (parent != null)
			{
				parent.removeChild(this);
			}
		}
		
		/// <summary>
		/// Returns the first direct child with a matching name, without searching deeper; LoadFrame
		/// and RunAnimation bind frame entries to children this way.
		/// </summary>
		public virtual RxUI3DElement getChildByName(string name)
		{
			if (m_children != null)
			{
				for (int i = 0; i < m_children.length; ++i)
				{
					if (m_children[i].name == name)
					{
						return m_children[i];
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Recursive depth-first search of descendants only; the element itself is not counted as
		/// contained.
		/// </summary>
		public virtual bool contains( RxUI3DElement element ) {
			if (m_children != null)
			{
				RxUI3DElement current;
				for (int i = 0; i < m_children.length; ++i)
				{
					current = m_children[i];
					
					if (current == element || current.contains(element)) {
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// concat with no arguments returns a copy, so callers can change the result without
		/// touching the tree; null when there are no children.
		/// </summary>
		public virtual Vector<RxUI3DElement> GetChildren()
		{
			if (m_children != null)
			{
				return m_children.concat();
			}
			
			return null;
		}
		
		
		//////////////////////
		// Color/GPU Functions
		//////////////////////
		public virtual void SetColorTransform( ColorTransform colorTransform ) {
			// The previous transform matrix comes out first so the transform fills one slot;
			// passing null removes it. The reused matrix is pushed again at the end, so it moves
			// last in the concatenation order.
			if( m_colorTransformMatrix != null ) {
				RemoveColorMatrix( m_colorTransformMatrix );
			}
			
			if( colorTransform != null ) {
				if( m_colorTransformMatrix == null ) {
					m_colorTransformMatrix = new RxColorMatrix();
				}
				
				m_colorTransformMatrix.SetToColorTransform( colorTransform );
				AddColorMatrix( m_colorTransformMatrix );
			}
			else {
				m_colorTransformMatrix = null;
			}
		}
		
		public virtual RxColorMatrix GetColorTransform() {
			return m_colorTransformMatrix;
		}
		
		/// <summary>
		/// Duplicates by reference are not added again; filters are concatenated in the order they
		/// were added. The state is invalidated even for a duplicate.
		/// </summary>
		public virtual void AddColorMatrix( RxColorMatrix value ) {
			if( m_colorFilters == null ) {
				m_colorFilters = new Vector<RxColorMatrix>(0, false);
			}
			if (m_colorFilters.indexOf( value ) == -1 ) {
				m_colorFilters.push( value );
				RecalculateColorMatrix();
			}
			InvalidateState(INVALIDATE_COLOR_MATRIX);
		}
		
		/// <summary>
		/// Recalculates even when the matrix was not in the list.
		/// </summary>
		public virtual void RemoveColorMatrix( RxColorMatrix value ) {
			if( m_colorFilters != null ) {
				int index = m_colorFilters.indexOf( value );
				if( index != -1 ) {
					m_colorFilters.splice( index, 1 );
				}
				RecalculateColorMatrix();
			}
			InvalidateState(INVALIDATE_COLOR_MATRIX);
		}
		
		/// <summary>
		/// Empties the tween filter array in place, then assigns it back through the setter so the
		/// combined matrix is rebuilt and invalidated; matrices in m_colorFilters stay.
		/// </summary>
		public virtual void RemoveTweenColorMatrices() {
			if(m_filters != null)
				m_filters.length = 0;
			
			filters = m_filters;
		}
		
		/// <summary>
		/// Clears only the matrices added through AddColorMatrix; ColorMatrixFilter entries in
		/// m_filters still feed the combined matrix.
		/// </summary>
		public virtual void RemoveAllColorMatrices() {
			if( m_colorFilters != null ) {
				m_colorFilters.length = 0;
			}
			RecalculateColorMatrix();
			InvalidateState(INVALIDATE_COLOR_MATRIX);
		}
		
		// Recalculate color matrices
		private void RecalculateColorMatrix() {
			// Combined matrix = identity, then each color filter in order, then each
			// ColorMatrixFilter in m_filters; other filter types are skipped. With both lists
			// empty it becomes null so ValidateColorMatrix passes the parent's matrix through.
			if( (m_colorFilters != null && m_colorFilters.length > 0) || (m_filters != null && m_filters.length > 0) ) {
				if( m_colorMatrix == null ) {
					m_colorMatrix = new RxColorMatrix();
				}
				
				m_colorMatrix.Identity();
				
				int i;
				if (m_colorFilters != null) {
					for( i = 0; i < (m_colorFilters.length); ++i ) {
						m_colorMatrix.Concat( m_colorFilters[i] );
					}
				}
				
				if (m_filters != null) {
					for( i = 0; i < m_filters.length; ++i ) {
						BitmapFilter filter = (BitmapFilter)m_filters[i];
						if (filter is ColorMatrixFilter) {
							m_colorMatrix.ConcatArray((filter as ColorMatrixFilter).matrix);
						}
					}
				}
			}
			else {
				m_colorMatrix = null;
			}
		}
		
		/// <summary>
		/// Walks up to the ancestor that sits directly under the stage singleton; an element that
		/// is itself a stage child returns itself, and an element off stage or without a parent
		/// returns null.
		/// </summary>
		public virtual RxUI3DElement GetRootLayer() {
			if (stage != null && parent != null) {
				if (parent == RxUI3DStage.instance) {
					return this;
				}
				return parent.GetRootLayer();
			} 
			return null;
		}
		
		/// <summary>
		/// Index of that root layer among the stage's children, or -1 when not attached.
		/// </summary>
		public virtual int GetIndexOfRootLayer() {
			RxUI3DElement rootLayer = GetRootLayer();
			if (rootLayer != null) {
				return RxUI3DStage.instance.getChildIndex(rootLayer);
			}
			return -1;
		}
		
		public virtual void SetRollOverSound( string value ) {
			m_rollOverSound = value;
		}
		
		public virtual void SetRollOverCursor( string value ) {
			m_rollOverCursor = value;
		}
		
		//////////////////
		// Color Functions
		//////////////////
		public virtual void SetColor( double r, double g, double b, double a ) {
			m_color.x = (float)r;
			m_color.y = (float)g;
			m_color.z = (float)b;
			m_color.w = (float)a;
		}
		
		public virtual void SetColorVec4( RxVector4 col ) {
			SetColor( col.x, col.y, col.z, col.w );
		}
		
		public virtual void SetColorFromBGRA( uint colorUInt ) {
			m_color.UnpackBGRA(colorUInt);
		}
		
		public virtual void SetColorFromRGB( uint colorUInt ) {
			m_color.UnpackBGR(colorUInt);
		}
		
		/// <summary>
		/// Packs RGB as 0xRRGGBB, truncating and dropping alpha: (1, 0.5, 0) gives 255 &lt;&lt; 16
		/// | 127 &lt;&lt; 8 = 0xFF7F00.
		/// </summary>
		public virtual uint GetUIntColor() {
			return (
				((uint)(m_color.x * 255) << 16) | 
				((uint)(m_color.y * 255) << 8) | 
				(uint)(m_color.z * 255)
			);
		}
		
		/// <summary>
		/// Maps the anchor name to a pivot from the current width and height; "center" on a 200 by
		/// 100 element gives (100, 50). Null or unknown names fall to topLeft, (0, 0).
		/// </summary>
		protected virtual void CommitTransformCenter()
		{
			switch(m_transformCenter)
			{
				case "top":
					transformCenterX = width *0.5;
					transformCenterY = 0.0;
					break;
				case "topRight":
					transformCenterX = width;
					transformCenterY = 0;
					break;
				case "middleLeft":
					transformCenterX = 0;
					transformCenterY = height * 0.5;
					break;
				case "center":
					transformCenterX = width * 0.5;
					transformCenterY = height * 0.5;
					break;
				case "middleRight":
					transformCenterX = width;
					transformCenterY = height * 0.5;
					break;
				case "bottomLeft":
					transformCenterX = 0;
					transformCenterY = height;
					break;
				case "bottom":
					transformCenterX = width * 0.5;
					transformCenterY = height;
					break;
				case "bottomRight":
					transformCenterX = width;
					transformCenterY = height;
					break;
				case "topLeft":
				default:
					transformCenterX = 0;
					transformCenterY = 0;
					break;
			}
		}

		
		internal virtual void SetChildIndex(int index) { m_childIndex = index; }

		/// <summary>
		/// Returns the live rectangle, not a copy, so a caller's changes alter the element's
		/// bounds.
		/// </summary>
		public virtual Rectangle GetBounds()
		{
			if( m_bounds == null )
			{
				m_bounds = new Rectangle(0, 0, 0, 0);
			}

			return m_bounds;
		}
		
		
		////////////////////////
		// Position Functions
		////////////////////////
		public virtual RxVector4 globalToLocal( double x, double y ) {
			// Inverts the concatenated matrix on every call, so the result is only as current as
			// the last render pass that updated it.
			RxMatrix2D inverseMatrix = concatenatedMatrix.Invert();
			
			return inverseMatrix.Transform2DPoint( x, y );
		}
		
		/// <summary>
		/// With no arguments, gives the global position of the local origin.
		/// </summary>
		public virtual RxVector4 localToGlobal( double x = 0, double y = 0 ) {
			return concatenatedMatrix.Transform2DPoint( x, y );
		}
		
		/// <summary>
		/// With a null targetSpace the global point is returned unchanged.
		/// </summary>
		public virtual RxVector4 localToCoordinateSpace( double x, double y, RxUI3DElement targetSpace ) {
			RxVector4 result = localToGlobal(x, y);

			if ( targetSpace != null ) {
				result = targetSpace.globalToLocal(result.x, result.y);
			}
			
			return result;
		}
		
		////////////////////////
		// Stage Functions
		////////////////////////
		public virtual void _SetStage(RxUI3DStage value, bool updateRenderGroup = false)
		{
			// Acts only on a real change. On attach, m_stage is set before OnAddedToStage so
			// overrides can see the stage.
			if (m_stage != value)
			{
				if (value != null)
				{
					m_stage = value;
					OnAddedToStage();
					if (hasEventListener("addedToStage"))
					{
						dispatchEvent(new Event("addedToStage", false, false));
					}
				}
				else
				{
					// On detach, OnRemovedFromStage runs while the stage is still set, then the
					// tooltip is hidden and the stage cleared before the event goes out.
					OnRemovedFromStage();
					if (m_autoHideTooltipOnRemoval)
					{
						HideTooltip();
					}
					m_stage = null;
					if (hasEventListener("removedFromStage"))
					{
						dispatchEvent(new Event("removedFromStage", false, false));
					}
				}
				
				// The render group is inherited from the parent; callers pass true only when
				// parent is set.
				if (updateRenderGroup)
				{
					SetRenderGroup(parent.GetRenderGroup(), false);
				}
				
				if (parent != null)
				{
					// Re-derives GPU visibility from the parent's, which can fire
					// RxLocalOrParentVisibilityChanged.
					_ValidateVisibility(parent.gpuVars.visible);
				}
				
				// The new stage passes to the whole subtree, each child inheriting this element's
				// render group.
				if (m_children != null)
				{
					for (int i = 0; i < m_children.length; ++i)
					{
						RxUI3DElement child = m_children[i];
						child._SetStage(value, true);
					}
				}
				
				// Cleanup runs after the children have been detached.
				if (value == null)
				{
					_CleanUp();
				}
				
				// Every GPU value is marked for the next render so the sprite is rebuilt against
				// its new context.
				InvalidateAllGPUStates();
				
				// A detached element is unqueued at once; an attached one is queued here only when
				// its parent is GPU-visible, otherwise the render pass handles it.
				if (m_stage == null || (parent != null && parent.gpuVars.visible))
				{
					AddOrRemoveFromGPUQueue();
				}
			}
		}
		
		/// <summary>
		/// Hook for subclasses, called after the whole subtree has been detached.
		/// </summary>
		protected virtual void _CleanUp()
		{
		}
		
		/////////////////////////////
		// Timeline animation support
		/////////////////////////////
		public virtual Timeline RunAnimation( string animId, System.Delegate onComplete = null, Array onCompleteParams = null ) {
			
			// Builds a tween timeline for the animation with the given id from the loaded JSON
			// asset; returns null when the asset is not loaded, the id is missing, or no frame
			// entry matches a child.
			Timeline timeline = null;
			
			RxAssetJSON assetJSON = RxAssetJSON.Lookup(this.m_xflUrl);
			if (assetJSON != null && assetJSON.IsLoaded()) {
				
				Array tweens;
				dynamic data = assetJSON.GetObject();
				int i;
				
				// A named symbol supplies its own tweens list; otherwise the asset root's tweens
				// are used.
				if (!string.IsNullOrEmpty(m_xflSymbolName)) {
					tweens = data.library.symbols[m_xflSymbolName].tweens;
				} else {
					tweens = data.tweens;
				}
				
				dynamic animData = null;
				if (tweens != null) {
					// Linear search by id; running off the end leaves i equal to the length, which
					// is the not-found check below.
					for (i = 0; i < tweens.length; ++i) {
						animData = tweens[i];
						
						if( animData.id == animId )
							break;
					}
					
					if( i == tweens.length ) {
						RxLog.Error("Couldn't find specified animation on RxUIComponent", Object_fn.Object(new string[] { "name", "id" }, new object[] { name, animId }));
						return null;
					}
				} else {
					RxLog.Error("RxUIComponent doesn't have any tweens to run.", Object_fn.Object(new string[] { "name", "id" }, new object[] { name, animId }));
					return null;
				}
				
				if ((object)animData != null) {
					
					// Every trigger except onComplete is copied into the timeline options, and a
					// callback passed by the caller sets onComplete and its params.
					dynamic onCompleteObj = null;
					dynamic triggers = animData.triggers;
					if (PSConverter.ToBoolean((object)triggers)) {
						onCompleteObj	= Object_fn.Object();
						System.Collections.IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator((object)triggers);
						while (keys.MoveNext())
						{
							string prop = PSConverter.ToString(keys.Current);
							if (prop == "onComplete")
								continue;
							
							onCompleteObj[prop] = triggers[prop];
						}
					}

					if(onComplete != null)
					{
						if ((object)onCompleteObj == null) {
							onCompleteObj = Object_fn.Object();
						}
						onCompleteObj.onComplete = onComplete;
						onCompleteObj.onCompleteParams = onCompleteParams;
					}
						
					
					// Set up for the 0 frame
					LoadFrame((int)animData.start);					
					
					// Every layer is walked, and each layer's frames become tweens on the children
					// named in them.
					Array layers = data.layers;
					if (layers != null) {

						int layerCount = (int)layers.length;
						for( i = 0; i < layerCount; ++i ) {
							dynamic layer = layers[i];
							
							Array frames = layer.frames;
							if (frames != null)  {

								dynamic prevFrame = null;
								dynamic frameMap = Object_fn.Object();
								
								int j;
								for( j= 0; j < frames.length; ++j ) {
									dynamic frame = frames[j];
									frameMap[frame.index] = frame;
								}
								
								// Frames are walked in array order and the loop stops at the first
								// index past the end, so frames are taken to be in ascending index
								// order.
								for( j= 0; j < frames.length; ++j ) {
									dynamic startFrame = frames[j];
									
									if (startFrame.index > animData.end) {
										break;
									}
									
									if (startFrame.index >= animData.start) {
										Array startChildren = startFrame.children;
										
										double animDelay, animDuration;
										// A keyframe after a motion frame tweens from the previous
										// frame's time over its duration; otherwise it is set
										// instantly at its own time. With start 10, a motion frame
										// at 10 with duration 30 gives delay 0 and duration 0.5 s;
										// a plain frame at 40 gives delay 0.5 s and duration 0.
										if ((object)prevFrame != null && prevFrame.tweenType == "motion") {
											animDelay = (double)(prevFrame.index - animData.start) / DEFAULT_ANIMATION_FPS;
											animDuration = (double)prevFrame.duration / DEFAULT_ANIMATION_FPS;
										} else {
											animDelay = (double)(startFrame.index - animData.start) / DEFAULT_ANIMATION_FPS;
											animDuration = 0;
										}

										for( int k = 0; k < startChildren.length; ++k ) {
											dynamic startChild = startChildren[k];
											
											string childName = startChild.name;
											if (childName != null) {
												RxUI3DElement child = getChildByName(childName);
												if (child != null) {
													
													// The timeline is created on the first matched
													// child, so an animation that matches no child
													// returns null and its onComplete is not called.
													if (timeline == null) {
														timeline = new Timeline((object)onCompleteObj);
													}
													
													// Tween targets are the frame's matrix and alpha,
													// eased linearly; each is inserted at time 0 and
													// starts through its own delay, so all timings are
													// measured from the animation start.
													dynamic tweenChild = ParseFrameProperties( null, startChild, true);
													tweenChild.delay = animDelay;
													tweenChild.ease = new System.Func<double, double, double, double, double>(Linear.easeNone);
													
													
													timeline.insert( Tween.to(child, animDuration, (object)tweenChild), 0 );
												}
											}
										}
										
										prevFrame = startFrame;
									}
								}
							} else {
								// A layer without frames ends the walk over the remaining layers.
								break;
							}
						}
					}
				}
			}
			return timeline;
		}
		
		public virtual void LoadFrame( int frameIndex ) {
			// Applies one frame of the JSON timeline to named children; an empty url does nothing.
			if (!string.IsNullOrEmpty(m_xflUrl)) {
				RxAssetJSON assetJSON = RxAssetJSON.Lookup(this.m_xflUrl);
				if (assetJSON != null && assetJSON.IsLoaded()) {
					dynamic data = assetJSON.GetObject();
					Array layers = data.layers;
					
					if (layers != null) {

						for (int i = 0, iLen = (int)layers.length; i < iLen; i++) {
							dynamic layer = layers[i];
							Array frames;
							dynamic frame = null;
							int j;
							
							// Each layer contributes the frame whose index matches; layers without
							// that frame are skipped, and a layer without a frames property ends
							// the loop.
							if (PlayScript.Dynamic.hasOwnProperty((object)layer, "frames")) {
								frames = layer.frames;
							
								for (j = 0; j < frames.length; ++j)
								{
									frame = frames[j];
									if (frame.index == frameIndex)
										break;
								}

								if (j == frames.length)
									continue;
							} else {
								break;
							}
							
							Array children = frame.children;
							for (int k = 0; k < children.length; ++k) {
								dynamic child = children[k];
								// Entries are bound to direct children by name; unnamed or
								// unmatched entries are ignored.
								if ((object)child.name != null) {
									RxUI3DElement element = getChildByName((string)child.name);
									
									if (element != null) {
										ParseFrameProperties( element, child );
									}
								}
							}
						}
					}
				} else {
					// Logged when the url is set but the asset is missing or not loaded yet.
					RxLog.Error("Attempting to load a frame when the asset hasn't been loaded.");
				}
			}
		}
		
		
		/// <summary>
		/// Works in two modes: with an element target it applies matrix, color, size and alpha
		/// directly; with isTweenData it fills a plain object with transformMatrix and alpha for a
		/// tween. A null target starts a new plain object. Being static, it uses the shared scratch
		/// matrix.
		/// </summary>
		protected static object ParseFrameProperties(dynamic target, dynamic frameData, bool isTweenData = false) {
			ColorTransform colorTransform2 = null;
			if ((object)target == null) {
				target = Object_fn.Object();
			}
			
			RxUI3DElement element = target as RxUI3DElement;
			// The name is copied only outside tween mode.
			if (!isTweenData && PlayScript.Dynamic.hasOwnProperty((object)frameData, "name")) {
				if (element != null) {
					element.name = frameData.name;
				} else {
					target.name = frameData.name;
				}
			}
			
			s_tmpMatrix.Identity();
			// Missing components default to the identity matrix, so a frame with only tx and ty is
			// a pure translation.
			s_tmpMatrix.x = PlayScript.Dynamic.hasOwnProperty((object)frameData, "tx") ? PSConverter.ToNumber((object)frameData.tx) : 0;
			s_tmpMatrix.y = PlayScript.Dynamic.hasOwnProperty((object)frameData, "ty") ? PSConverter.ToNumber((object)frameData.ty) : 0;
			s_tmpMatrix.a = PlayScript.Dynamic.hasOwnProperty((object)frameData, "a") ? PSConverter.ToNumber((object)frameData.a) : 1;
			s_tmpMatrix.b = PlayScript.Dynamic.hasOwnProperty((object)frameData, "b") ? PSConverter.ToNumber((object)frameData.b) : 0;
			s_tmpMatrix.c = PlayScript.Dynamic.hasOwnProperty((object)frameData, "c") ? PSConverter.ToNumber((object)frameData.c) : 0;
			s_tmpMatrix.d = PlayScript.Dynamic.hasOwnProperty((object)frameData, "d") ? PSConverter.ToNumber((object)frameData.d) : 1;
			
			double alpha = 1;
			if (PlayScript.Dynamic.hasOwnProperty((object)frameData, "colorTransform"))
			{
				// Eight entries: RGBA multipliers at 0 to 3, then RGBA offsets at 4 to 7. An
				// alpha-only transform becomes a single alpha: multiplier 0.5 with offset 51 gives
				// 0.5 + 51 / 255 = 0.7. Any other transform becomes a ColorTransform applied
				// later, leaving alpha at 1.
				Array colorTransform = frameData.colorTransform as Array;
				if (colorTransform != null && colorTransform.length == 8)
				{
					if (IsAlphaOnlyColorTransform(colorTransform)) {
						alpha = PSConverter.ToNumber((object)colorTransform[3]) + PSConverter.ToNumber((object)colorTransform[7]) / 255.0;
					} else {
						colorTransform2 = new ColorTransform(
							PSConverter.ToNumber((object)colorTransform[0]),
							PSConverter.ToNumber((object)colorTransform[1]),
							PSConverter.ToNumber((object)colorTransform[2]),
							PSConverter.ToNumber((object)colorTransform[3]),
							PSConverter.ToNumber((object)colorTransform[4]),
							PSConverter.ToNumber((object)colorTransform[5]),
							PSConverter.ToNumber((object)colorTransform[6]),
							PSConverter.ToNumber((object)colorTransform[7])
						);
					}
				}
			}
			
			// Only AdjustColorFilter entries count, and only their hue; they are added as color
			// matrices when the target is an element, in either mode.
			if (PlayScript.Dynamic.hasOwnProperty((object)frameData, "filters")) {
				Array filters = frameData.filters;
				for (int i = 0; i < filters.length; ++i) {
					dynamic filter = filters[i];
					if ((object)filter != null) {
						if (filter.type != "AdjustColorFilter") {
							continue;
						}
					} else {
						continue;
					}
					
					Array colorMatrix = RxUIColorUtils.IDENTITY_ARRAY.concat();
					if (element != null) {
						element.AddColorMatrix(RxColorMatrix.CreateFromMatrixArray(ColorMatrixFilterPlugin.setHue(colorMatrix, PSConverter.ToNumber((object)filter.hue))));
					}
				}
			}
			
			if (isTweenData)
			{
				// Matrix components go in as plain fields under transformMatrix for the tween.
				dynamic transformData = Object_fn.Object();
				transformData.tx = s_tmpMatrix.x;
				transformData.ty = s_tmpMatrix.y;
				transformData.a = s_tmpMatrix.a;
				transformData.b = s_tmpMatrix.b;
				transformData.c = s_tmpMatrix.c;
				transformData.d = s_tmpMatrix.d;
				target.transformMatrix = transformData;
			} else {
				string transformCenter = null;
				if( element != null) {
					// The matrix setter breaks the matrix down and resets the pivot.
					element.matrix = s_tmpMatrix;
					if( colorTransform2 != null) {
						RxColorMatrix colorMat = new RxColorMatrix();
						colorMat.SetToColorTransform(colorTransform2);
						element.AddColorMatrix(colorMat);
					}
					// Shapes take their explicit size from the frame, and a frame alpha multiplies
					// the color-transform alpha only when it converts to true.
					if( frameData.type == "shape" || frameData.type3d == "shape" ) {
						element.width = PSConverter.ToNumber((object)frameData.width);
						element.height = PSConverter.ToNumber((object)frameData.height);
						if( PSConverter.ToBoolean((object)frameData.alpha) )
							alpha *= PSConverter.ToNumber((object)frameData.alpha);
					} else if( frameData.componentClass == "Bitmap") {
						// Bitmaps get their size from the frame matrix scaled by the base bitmap
						// size, then the frame's named transform center.
						s_tmpMatrix.PreScale(XFL_BITMAP_WIDTH, XFL_BITMAP_HEIGHT);

						element.width = s_tmpMatrix.scaleX;
						element.height = s_tmpMatrix.scaleY;
						transformCenter = frameData.transformCenter;
						element.transformCenter = transformCenter;
					}
				}
			}
			
			// Alpha is set last; on an element the setter clamps it at 1.
			if (element != null) {
				element.alpha = alpha;
			} else {
				target.alpha = alpha;
			}
			
			return target;
		}
		
		/// <summary>
		/// True when the red, green and blue multipliers are 1 and their offsets 0; the alpha
		/// entries 3 and 7 may hold anything.
		/// </summary>
		private static bool IsAlphaOnlyColorTransform( Array transform ) {
			return (PSConverter.ToNumber((object)transform[0]) == 1 &&
				PSConverter.ToNumber((object)transform[1]) == 1 &&
				PSConverter.ToNumber((object)transform[2]) == 1 &&
				PSConverter.ToNumber((object)transform[4]) == 0 &&
				PSConverter.ToNumber((object)transform[5]) == 0 &&
				PSConverter.ToNumber((object)transform[6]) == 0);
		}
						
		// the newer, more functional type of tooltip
		public virtual void SetTooltip(object tooltipData = null, string tooltipPlacement = "top", Point tooltipAnchorPoint = null, System.Type tooltipClass = null, string xflFileName = null, string xflSymbolName = null, int tooltipLayer = -1, double tooltipDelay = 0.0, uint showType = 0) {
			// The info is created on first use; the tooltip class defaults to RxTooltip and a
			// layer of -1 means the default layer.
			if (m_tooltipInfo == null) {
				m_tooltipInfo = new RxTooltipElementInfo();
			}

			m_tooltipInfo.data = tooltipData;
			m_tooltipInfo.showDelay = tooltipDelay;
			m_tooltipInfo.uiLayer = tooltipLayer;
			m_tooltipInfo.placement = tooltipPlacement;
			m_tooltipInfo.anchorPoint = tooltipAnchorPoint;
			m_tooltipInfo.tooltipClass = (tooltipClass != null) ? tooltipClass : typeof(RxTooltip);
			m_tooltipInfo.xflFileName = xflFileName;
			m_tooltipInfo.xflSymbolName = xflSymbolName;
			m_tooltipInfo.showType = showType;
			
			// did we ask for a tooltip to be shown while the mouse is still over this item?
			if( m_tooltip != null && m_tooltip.stage != null ) {
				// Re-showing pushes the new data and placement into the tooltip already displayed.
				ShowTooltip();
			}
		}
		
		// changes the rules for displaying the tooltip
		public virtual void SetTooltipPlacement(string placement) {
			if (m_tooltipInfo == null) {
				m_tooltipInfo = new RxTooltipElementInfo();
			}
			
			m_tooltipInfo.placement = placement;
		}
		
		public virtual void SetTooltipUILayer(int layer) {
			if (m_tooltipInfo == null) {
				m_tooltipInfo = new RxTooltipElementInfo();
			}
			
			m_tooltipInfo.uiLayer = layer;
		}
		
		public virtual RxTooltipBase GetTooltip() {
			return m_tooltip;
		}
		
		public virtual void SetTooltipInfo( RxTooltipElementInfo info ) {
			m_tooltipInfo = info;
		}
		
		public virtual RxTooltipElementInfo GetTooltipInfo() {
			return m_tooltipInfo;
		}
		
		public virtual object GetTooltipData() {
			return m_tooltipInfo == null ? null : m_tooltipInfo.data;
		}
		
		public virtual bool IsTooltipVisible() {
			return m_tooltip != null && (m_tooltip.stage != null || m_tooltip.parent != null);
		}
		
		public virtual void ShowTooltip() {			
			// Needs tooltip info with non-null data; the tooltip instance is built on first show
			// and named after the element, or "tooltip" when the element has no name.
			if( m_tooltipInfo != null && m_tooltipInfo.data != null ) {
				if (m_tooltip == null) {
					m_tooltip = CreateTooltip();
					if (m_tooltip != null && m_tooltip.name == null) {
						m_tooltip.name = name == null ? "tooltip" : name + "_tooltip";
					}		
				}
				
				if( m_tooltip != null ) {
					// Data, offset and anchor are refreshed on every call, so repeated calls
					// update a tooltip already shown.
					m_tooltip.SetData(m_tooltipInfo.data);
					if(m_tooltip != null) {
						m_tooltip.SetPositionOffset(m_tooltipInfo.offset);
						m_tooltip.AnchorToUIElement(this, m_tooltipInfo.placement, m_tooltipInfo.anchorPoint, m_tooltipInfo.autoFlipTooltip);
						
						// In press mode a weak stage mouseDown listener lets a press outside the
						// tooltip close it.
						if (m_tooltipInfo != null && m_tooltipInfo.showType == TOOLTIP_SHOW_ON_PRESS) {
							RxUI3DStage.instance.addEventListener("mouseDown", new System.Action<Event>(OnStageMouseDownWhileTooltipVisible), false, 0, true);
						}
						
						// Shown only when not already parented. A visible spotlight forces
						// TOOLTIP_UI_LAYER; otherwise the info's layer is used, or
						// TOOLTIP_UI_LAYER when that is -1.
						if( m_tooltip.parent == null ) {
							
							int layer = -1;
							if(RxUI3DStage.IsSpotlightVisible()) {
								layer = TOOLTIP_UI_LAYER;	
							} else {
								layer = m_tooltipInfo.uiLayer != -1 ? m_tooltipInfo.uiLayer : TOOLTIP_UI_LAYER;
							}
							int uiLayer = !RxUI3DStage.IsSpotlightVisible() ? layer : TOOLTIP_UI_LAYER;	
							
							m_tooltip.Show( true, uiLayer, false, -1 );
						}
						
						if ( hasEventListener("tooltipShow") ) {
							dispatchEvent( new RxUIEvent("tooltipShow", false, false, m_tooltip) );
						}
					}
				} else {
					// Reached when CreateTooltip returned null, for example when the class does
					// not derive from RxTooltipBase.
					RxLog.Error("Failed to create tooltip for element.");
				}
			}
		}
		
		public virtual void HideTooltip()
		{
			// Hides and drops the instance so the next show builds a new one, and removes the
			// outside-press listener added in press mode.
			if (m_tooltip != null)
			{
				m_tooltip.Hide(true);
				m_tooltip = null;
				RxUI3DStage.instance.removeEventListener("mouseDown", new System.Action<Event>(OnStageMouseDownWhileTooltipVisible), false );
			}
		}
		
		/// <summary>
		/// Events that are not RxMouseEvent are ignored; a press whose related object is not inside
		/// the displayed tooltip closes it.
		/// </summary>
		private void OnStageMouseDownWhileTooltipVisible(Event e) {
			RxMouseEvent inputEvent = e as RxMouseEvent;
			if( inputEvent == null) {
				return;
			}
			
			if (m_tooltip != null && m_tooltip.stage != null) {
				if (m_tooltip.contains(inputEvent.relatedObject as RxUI3DElement) == false) {
					HideTooltip();
				}
			}
		}
			
		protected virtual RxTooltipBase CreateTooltip() {
			RxTooltipBase retVal = null;
			if (m_tooltipInfo != null) {
				System.Type cls = m_tooltipInfo.tooltipClass;
				// ActionScript's new cls() takes the constructor's default arguments.
				System.Reflection.ConstructorInfo ctor = cls.GetConstructors()[0];
				// Takes the first public constructor, and the cast via as turns a class not
				// deriving from RxTooltipBase into null.
				object[] args = new object[ctor.GetParameters().Length];
				System.Array.Fill(args, System.Type.Missing);
				retVal = ctor.Invoke(args) as RxTooltipBase;
				
				// A layout is built from the XFL file only when a file name was given.
				if (retVal != null && !string.IsNullOrEmpty(m_tooltipInfo.xflFileName)) {
					retVal.CreateFromXFL(m_tooltipInfo.xflFileName, m_tooltipInfo.xflSymbolName);
				}
			}
			
			return retVal;
		}
		
		/// <summary>
		/// Drops both references without calling Hide, unlike HideTooltip.
		/// </summary>
		public virtual void DeleteTooltip() {
			if (m_tooltip != null) {
				m_tooltip = null;
			}
			
			if (m_tooltipInfo != null) {
				m_tooltipInfo = null;
			}
		}

		////////////////////////
		// RxIUpdatableElement
		///////////////////////
		public virtual bool IsMouseOver() { return RxUI3DStage.instance.mouseOverTarget == this; }
		/// <summary>
		/// Both checks compare against the targets the stage tracks, which RenderChildren sets
		/// through SetMouseTarget.
		/// </summary>
		public virtual bool IsMouseDown() { return RxUI3DStage.instance.mouseDownTarget == this; }
		/// <summary>
		/// While something is being dragged, roll-over does nothing, including cursor and sound;
		/// otherwise hover-mode tooltips open.
		/// </summary>
		public virtual void OnMouseRollOver(RxUI3DElement lastObject)
		{
			// Let RxUI3DDragManager have control over what the mouse does while we are dragging stuff around and let drop targets accept drops informing them if this is a good or bad drop.
			if( Rx3DDragManager.IsDragging() ) {
				return;
			}
			
			if (m_tooltipInfo != null && m_tooltipInfo.showType != TOOLTIP_SHOW_ON_PRESS) {
				ShowTooltip();
			}
			
			SetMouseOver(true);
		}
		
		/// <summary>
		/// Hides the tooltip unless press mode is set; with no tooltip info, HideTooltip still
		/// runs.
		/// </summary>
		public virtual void OnMouseRollOut(RxUI3DElement newTarget)
		{
			if (m_tooltipInfo == null || m_tooltipInfo.showType != TOOLTIP_SHOW_ON_PRESS) {
				HideTooltip();
			}
			SetMouseOver(false);
		}

		/// <summary>
		/// Toggles a global flag in RxUI on every press.
		/// </summary>
		public virtual void OnMouseDown() {
			RxUI.ToggleUIClickedFlag();
		}
		
		public virtual void OnMouseUp() {
		}
		
		/// <summary>
		/// Click opens press-mode tooltips; long click does the same, but only on mobile targets.
		/// </summary>
		public virtual void OnMouseClick() {
			if (m_tooltipInfo != null && m_tooltipInfo.showType == TOOLTIP_SHOW_ON_PRESS) {
				ShowTooltip();
			}
		}
		
		public virtual void OnLongClick() {
			if ( RxTarget.IsMobile() && m_tooltipInfo != null && m_tooltipInfo.showType == TOOLTIP_SHOW_ON_PRESS) {
				ShowTooltip();
			}
		}
		
		public virtual void OnMouseWheel( double delta ) {
		}
		
		/// <summary>
		/// Hooks for subclasses; OnAddedToStageAndInitialized is called only from SetInitialized.
		/// </summary>
		protected virtual void OnAddedToStage()
		{
		}
		
		protected virtual void OnAddedToStageAndInitialized()
		{
		}
		
		/// <summary>
		/// Runs from _SetStage while the stage is still set: removes the outside-press listener and
		/// hides a visible press-mode tooltip.
		/// </summary>
		protected virtual void OnRemovedFromStage()
		{
			RxUI3DStage.instance.removeEventListener("mouseDown", new System.Action<Event>(OnStageMouseDownWhileTooltipVisible), false );
			
			// Hide any existing tooltips
			if (IsTooltipVisible() && m_autoHideTooltipOnRemoval && m_tooltipInfo != null && m_tooltipInfo.showType == TOOLTIP_SHOW_ON_PRESS) {
				HideTooltip();
			}
		}
		
		/// <summary>
		/// Roll-over sets the cursor and plays the sound; roll-out only clears the cursor, at the
		/// same priority.
		/// </summary>
		protected virtual void SetMouseOver(bool value)
		{
			if (value) {
				if (m_rollOverCursor != null) {
					RxUICursor.SetState(m_rollOverCursor, m_cursorPriority);
				}
				if (!string.IsNullOrEmpty(m_rollOverSound)) {
					RxSoundTable.Play( "ui", m_rollOverSound );
				}
			} else {
				if (m_rollOverCursor != null) {
					RxUICursor.SetState(null, m_cursorPriority);
				}
			}
		}
		
		/////////////////////////
		// Cell grid functions!
		///////////
		public virtual int GetCellIndex() {
			// Cell grid accessors storing the cell index, data, data context and selection for
			// grid use.
			return m_gridCellIndex;
		}
		
		public virtual void SetCellIndex(int index) {
			m_gridCellIndex = index;
		}
		
		public virtual void SetData(object data) {
			this._data = data;
		}
		
		public virtual object GetData() {
			return this._data;
		}
		
		public virtual void SetDataContext(object data) {
			m_dataContext = data;
		}
		
		public virtual void ResetData() {
			this._data = null;
		}
		
		public virtual bool IsSelected() {
			return this._selected;
		}
		
		/// <summary>
		/// Marks the display state so UpdateDisplayState runs on the next render.
		/// </summary>
		public virtual void SetSelected( bool value, bool initialSelect = false ) {
			this._selected = value;
			InvalidateDisplayState();
		}
		
		/// <summary>
		/// Default hooks: every element may be selected, and no tutorial event counts as complete.
		/// </summary>
		public virtual bool CanSelect() {
			return true;
		}

		////////////////////
		// Action Tutorial function - checks a layout to see if the required action has been complete
		////////////////////
		public virtual bool IsTutorialEventIsComplete( string eventName ) {
			return false;
		}
		
		///////////////////////
		// Graphics Functions
		////////////////////
		public virtual RxUIGPUSpriteInfo gpuVars { get { return m_gpuVars; } }
		
		///////////////////////
		// Transform Functions
		////////////////////
		private RxTransformProxy m_transform;
		/// <summary>
		/// Proxy created on first access and bound to this element.
		/// </summary>
		public virtual RxTransformProxy transform {
			get {
				if (m_transform == null) {
					m_transform = new RxTransformProxy(this);
				}
				
				return m_transform;
			}
		}
		
		// Stores the actual filters on this object so it can be (de)serialized for tweening
		private Array m_filters;
		/// <summary>
		/// The getter creates an empty array so callers can push filters, but pushed filters reach
		/// the color matrix only when the array is assigned back through the setter.
		/// </summary>
		public virtual Array filters {
			get {
				if(m_filters == null)
					m_filters = Array_fn.Array();
				
				return m_filters;
			}
			set {
				m_filters = value;
				RecalculateColorMatrix();
				InvalidateState(INVALIDATE_COLOR_MATRIX);
			}
		}
		
		protected RxUIGPUSpriteInfo m_gpuVars;
		
		/// <summary>
		/// Per-frame hook with no behavior here.
		/// </summary>
		public virtual void Update(double deltaTime) {
		}
		
		/// <summary>
		/// Listeners added through this override are weak by default.
		/// </summary>
		public override void addEventListener(string type, System.Delegate listener, bool useCapture = false, int priority = 0, bool useWeakReference = true)
		{
			base.addEventListener(type, listener, useCapture, priority, useWeakReference);
		}
		
		///////////////////
		// Drag and Drop
		//////////////////
		public virtual bool AcceptDrop(string type, object dragData, RxMouseEvent @event)
		{
			return true;
		}
		
		public virtual void OnDragBegin(string type, RxUI3DElement dragTarget, object dragData)
		{
		}
		
		public virtual void OnDragEnd(string type)
		{
		}
		
		/// <summary>
		/// Recurses through the subtree, stopping at text labels, whose own children are not
		/// visited.
		/// </summary>
		public virtual void RefreshAllTextChildren()
		{
			if (m_children != null)
			{
				for (int i = 0; i < m_children.length; ++i)
				{
					RxUI3DElement child = m_children[i];
					if (child is RxTextLabelPrimitive)
					{
						(child as RxTextLabelPrimitive).RefreshSmoothing();
					}
					else
					{
						child.RefreshAllTextChildren();
					}
				}
			}
		}
		
		///////////////////
		// Rendering
		//////////////////
		public virtual void Render(RxUIRenderState renderState, bool layoutOnly)
		{
			// PreRenderUpdate runs before the children render so it can change them first;
			// UpdateDisplayState runs after, and the display flag is cleared only then.
			if (IsStateInvalidated(INVALIDATE_DISPLAY_STATE) || m_enablePreRenderUpdate)
			{
				// give a chance to do stuff that has to be done before the render pass begins
				PreRenderUpdate();
			}
			
			RenderChildren(renderState, layoutOnly);
			
			if (IsStateInvalidated(INVALIDATE_DISPLAY_STATE))
			{
				UpdateDisplayState();
				ValidateState(INVALIDATE_DISPLAY_STATE);
			}
		}
		
		protected virtual void RenderChildren(RxUIRenderState renderState, bool layoutOnly) {
			if (m_children != null)
			{
				// The state on top of the stack here is this element's own, captured before any
				// child state is pushed.
				RxUIRenderState ancestorState = stateManager.GetCurrentState();

				for (int i = 0; i < m_children.length; i++)
				{
					RxUI3DElement child = m_children[i];
					if (child == null)
						continue;

					// A hidden child is skipped unless an inherited matrix or visibility update is
					// pending or its own visibility flag is set; it still has to be visited once
					// so its GPU visibility turns false.
					if (!child.visible && !ancestorState.updateMatrix && !ancestorState.updateVisibility && !child.IsStateInvalidated(INVALIDATE_VISIBILITY))
					{
						continue;
					}
					
					bool updateMatrix = false;

					// When this element's matrix was not updated this pass, its cached
					// concatenated matrix seeds the stack so changed children compose against it.
					if (!renderState.updateMatrix)
					{
						stateManager.SetMatrix(concatenatedMatrix);
					}

					// Each child gets its own state, popped after the child finishes.
					RxUIRenderState state = stateManager.Push();

					// A child's matrix is recomputed when an ancestor's changed or its own bounds
					// are invalidated; reading child.matrix rebuilds the local transform if
					// needed.
					updateMatrix = ancestorState.updateMatrix || child.IsStateInvalidated(INVALIDATE_BOUNDS);
					if (updateMatrix)
					{
						stateManager.ApplyMatrix(child.matrix);
						
						child.concatenatedMatrix = stateManager.GetCurrentMatrix();
						
						// A clip rect depends on the concatenated matrix, so it is revalidated
						// too.
						if( child.HasClipRect() ) {
							child.InvalidateState(INVALIDATE_CLIP_RECT);
						}
					}

					if (!layoutOnly) {
						// Every hit child is offered as the mouse target, so children visited
						// later and deeper are offered after earlier ones. The clip test uses the
						// native stage mouse position, matching the rootScaleFactor applied to
						// clip rects, and the bounds test uses the UI stage position.
						if (mouseChildren && child.visible && ancestorState.checkMouse && 
							child.mouseEnabled && stage.CanUIElementAcceptMouseEvents(child) && 
							child.IsPointInClipRect( ((DisplayObject)engine.core.RxStage.stage).mouseX, ((DisplayObject)engine.core.RxStage.stage).mouseY, child.GetClipRect() ) &&
							child.IsPointInBounds(RxUI3DStage.instance.mouseX, RxUI3DStage.instance.mouseY)
						) {
							RxUI3DStage.instance.SetMouseTarget(child);
						}
						// This element's GPU color matrix becomes the parent value the child
						// concatenates onto.
						state.colorMatrix = m_gpuVars.colorMatrix;
					}
					
					
					state.updateMatrix = updateMatrix;
					
					if (!layoutOnly) {
						// Mouse checks continue down only while every ancestor is visible and lets
						// its children take the mouse.
						state.checkMouse = ancestorState.checkMouse && (mouseChildren && child.visible);
						state.updateVisibility = ancestorState.updateVisibility || child.IsStateInvalidated(INVALIDATE_VISIBILITY);
						state.clipRect = m_gpuVars.clipRect;
						
						if (child.IsStateInvalidated(INVALIDATE_ALPHA))
						{
							// Seeding with this element's GPU alpha lets ValidateAlpha multiply
							// down the tree: 0.5 here and a child alpha of 0.4 give 0.2.
							state.totalAlpha = m_gpuVars.alpha;
							state.updateChildAlpha = true;
						}
						
						if (child.IsStateInvalidated(INVALIDATE_VISIBILITY))
						{
							state.visible = m_gpuVars.visible;
						}
						
						// True means visibility flipped, the color matrix or the render layer
						// changed, so the sprite's queue membership is refreshed.
						if (child.ValidateGPUVars(state))
						{
							child.AddOrRemoveFromGPUQueue();
						}
					}
					
					child.Render(state, layoutOnly);
					
					if (updateMatrix == false)
					{
						// 1 << 1 is INVALIDATE_BOUNDS; the child may have invalidated its bounds
						// during its own render as grandchildren grew.
						updateMatrix = child.IsStateInvalidated(1 << 1);
					}
					
					if (updateMatrix)
					{
						child.ValidateState(INVALIDATE_BOUNDS);
						// UpdateBounds returns whether the bounds changed; a counted child then
						// invalidates this element, whose own parent sees the flag right after
						// this call and updates it in the same pass.
						if (child.UpdateBounds() && child.includeInBounds)
						{
							InvalidateBounds(false);
						}
					}
					
					child.PostRender(layoutOnly);
					stateManager.Pop();
				}
			}
		}
		
		/// <summary>
		/// Each section runs when its update is inherited or its own flag is set, and sets the
		/// update on renderState so this element's children recompute it as well. Returns true when
		/// the sprite needs requeueing.
		/// </summary>
		public virtual bool ValidateGPUVars(RxUIRenderState renderState)
		{
			bool retVal = false;
			
			if (renderState.updateChildAlpha || IsStateInvalidated(INVALIDATE_ALPHA))
			{
				if (IsStateInvalidated(INVALIDATE_ALPHA)) {
					ValidateState(INVALIDATE_ALPHA);
				}
				renderState.updateChildAlpha = true;
				ValidateAlpha(renderState.totalAlpha);
				renderState.totalAlpha = m_gpuVars.alpha;
			}
			
			if (renderState.updateVisibility || IsStateInvalidated(INVALIDATE_VISIBILITY))
			{
				if (IsStateInvalidated(INVALIDATE_VISIBILITY)) {
					ValidateState(INVALIDATE_VISIBILITY);
				}
				renderState.updateVisibility = true;
				// Effective visibility is the parent's AND the element's own; the result is
				// compared before _ValidateVisibility stores it so a flip is reported.
				renderState.visible = renderState.visible && visible;
				retVal = !(m_gpuVars.visible == renderState.visible);
				_ValidateVisibility(renderState.visible);
			}
			
			if (IsStateInvalidated(INVALIDATE_RENDER_ORDER))
			{
				// Only tells the state manager; ValidateRenderOrder does the numbering.
				stateManager.InvalidateRenderOrder();
				ValidateState(INVALIDATE_RENDER_ORDER);
			}

			if( renderState.updateColorMatrix || IsStateInvalidated( INVALIDATE_COLOR_MATRIX ) )
			{
				renderState.updateColorMatrix = true;
				retVal = true;

				ValidateColorMatrix( renderState.colorMatrix );
				renderState.colorMatrix = m_gpuVars.colorMatrix;
				
				ValidateState(INVALIDATE_COLOR_MATRIX);
			}
			
			// ValidateClipRect clears the clip flag itself.
			if (renderState.updateClipRect || IsStateInvalidated(INVALIDATE_CLIP_RECT))
			{
				renderState.updateClipRect = true;
				ValidateClipRect(renderState.clipRect);
				renderState.clipRect = m_gpuVars.clipRect;
			}
			
			if( IsStateInvalidated(INVALIDATE_RENDER_LAYER) ) {
				ValidateState(INVALIDATE_RENDER_LAYER);
				retVal = true;
			}
			
			return retVal;
		}

		/// <summary>
		/// Parent's effective alpha times this element's own.
		/// </summary>
		protected virtual void ValidateAlpha(double parentAlpha)
		{
			m_gpuVars.alpha = parentAlpha * alpha;
		}
		
		protected virtual void ValidateColorMatrix(RxColorMatrix parentMatrix) {
			// Starts from the parent's combined matrix; with no own matrix, or an identity one,
			// the parent's passes straight through, and with no parent matrix the element's own
			// object is used.
			m_gpuVars.colorMatrix = parentMatrix;
			
			// The sprite info stores a copy of the parent's matrix, so the element's own matrix is
			// concatenated into that copy and the parent's GPU matrix stays as it is.
			if( colorMatrix != null && !colorMatrix.IsIdentity() ) {
				if( m_gpuVars.colorMatrix != null ) {
					m_gpuVars.colorMatrix.Concat(colorMatrix);
				} else {
					m_gpuVars.colorMatrix = colorMatrix;
				}
			}
		}
		
		/// <summary>
		/// Moves the local clip by the concatenated translation and scales its size, ignoring
		/// rotation: translation (100, 50), scale 2 and local (10, 10, 40, 20) give (110, 60, 80,
		/// 40).
		/// </summary>
		protected virtual void ApplyTransformToClipRect() {
			m_gpuVars.clipRect.setTo(
				concatenatedMatrix.x + m_localClipRect.x,
				concatenatedMatrix.y + m_localClipRect.y,
				m_localClipRect.width * concatenatedMatrix.scaleX,
				m_localClipRect.height * concatenatedMatrix.scaleY
			);
		}
		
		protected virtual void ValidateClipRect(Rectangle parentRect)
		{
			// Without its own clip an element shares its parent's rectangle by reference, or null.
			if (parentRect == null && m_localClipRect == null)
			{
				m_gpuVars.clipRect = null;
			}
			else if (m_localClipRect == null)
			{
				if (parentRect != null)
				{
					m_gpuVars.clipRect = parentRect;
				}
				else 
				{
					m_gpuVars.clipRect = null;
				}
			}
			else 
			{
				// An own clip needs its own rectangle; one still shared with the parent is
				// replaced so writes below do not change the parent's clip.
				if (m_gpuVars.clipRect == null || m_gpuVars.clipRect == parentRect)
				{
					m_gpuVars.clipRect = new Rectangle(0, 0, 0, 0);
				}

				if (m_applyTransformClipRect)
				{
					ApplyTransformToClipRect();
				}
				else
				{
					m_gpuVars.clipRect.copyFrom(m_localClipRect);
				}
				
				// All four values are scaled by the root scale: a factor of 2 turns (110, 60, 80,
				// 40) into (220, 120, 160, 80).
				if (RxUI.rootScaleFactor != 1.0)
				{
					double rootScale = RxUI.rootScaleFactor;
					m_gpuVars.clipRect.width *= rootScale;
					m_gpuVars.clipRect.height *= rootScale;
					m_gpuVars.clipRect.x *= rootScale;
					m_gpuVars.clipRect.y *= rootScale;
				}
				
				// The clip is cut down to the parent's when both overlap; when they do not, the
				// parent's rectangle is taken over by reference.
				if (parentRect != null && RxUIUtils.IsClipRectValid(parentRect)) {
					if (parentRect.intersects(m_gpuVars.clipRect))
					{
						m_gpuVars.clipRect.copyFrom(parentRect.intersection(m_gpuVars.clipRect));
					}
					else 
					{
						m_gpuVars.clipRect = parentRect;
					}
				}
			}
			
			ValidateState(INVALIDATE_CLIP_RECT);
		}
		
		/// <summary>
		/// Fires RxLocalOrParentVisibilityChanged only when the GPU visibility actually changes; it
		/// reads parent.gpuVars, so callers invoke it only with a parent set.
		/// </summary>
		private void _ValidateVisibility(bool parentVisible) { 
			bool startedVisible = gpuVars.visible;
			
			ValidateVisibility(parent.gpuVars.visible);
			
			if (startedVisible != gpuVars.visible && hasEventListener("RxLocalOrParentVisibilityChanged")) {
				dispatchEvent(new RxUIEvent("RxLocalOrParentVisibilityChanged"));
			}
		}
		
		/// <summary>
		/// Effective visibility is the parent's AND the element's own.
		/// </summary>
		protected virtual void ValidateVisibility(bool parentVisible)
		{
			m_gpuVars.visible = parentVisible && visible;
		}
		
		/// <summary>
		/// Post-order: children are numbered before their parent, so parent P with children A and B
		/// gives A, B, P consecutive indices.
		/// </summary>
		protected virtual void ValidateRenderOrder()
		{
			if (m_children != null)
			{
				for (int i = 0; i < m_children.length; ++i)
				{
					RxUI3DElement child = m_children[i];
					if (child != null)
					{
						child.ValidateRenderOrder();
					}
				}
			}
			
			AssignDepthIndex();
		}
		
		/// <summary>
		/// Only renderable sprites use up a render index.
		/// </summary>
		protected virtual void AssignDepthIndex()
		{
			if (m_gpuVars.IsRenderable())
			{
				stateManager.IncrementRenderIndex();
				m_gpuVars.depthIndex = stateManager.GetCurrentRenderIndex();
			}
		}
		
		/// <summary>
		/// Each add must be paired with a RemoveFromUpdateQueue; removal from RxUI happens only
		/// when the count returns to zero, and it is clamped at zero so extra removals do not go
		/// negative.
		/// </summary>
		protected virtual void AddToUpdateQueue()
		{
			++m_updateQueueCount;
			RxUI.AddElementToUpdateQueue(this);
		}
		
		protected virtual void RemoveFromUpdateQueue()
		{
			--m_updateQueueCount;
			if (m_updateQueueCount <= 0)
			{
				RxUI.RemoveElementFromUpdateQueue(this);
				m_updateQueueCount = 0;
			}
		}
		
		/// <summary>
		/// The rectangle is in local coordinates when autoTransform is true and used as given
		/// otherwise; the bounds are invalidated so the clip is rebuilt with the matrix.
		/// </summary>
		public virtual void SetClipRect(double x, double y, double w, double h, bool autoTransform = true)
		{
			if (m_localClipRect == null)
			{
				m_localClipRect = new Rectangle(0, 0, 0, 0);
			}
			s_tmpRect.setTo(x, y, w, h); 
			m_localClipRect.setTo(x, y, w, h);
			
			m_applyTransformClipRect = autoTransform;
			
			InvalidateBounds(false);
			InvalidateState(INVALIDATE_CLIP_RECT);
		}
		
		public virtual bool HasClipRect() { return m_localClipRect != null; }
		
		/// <summary>
		/// The next validation then shares the parent's clip rect.
		/// </summary>
		public virtual void ClearClipRect()
		{
			m_localClipRect = null;
			
			InvalidateState(INVALIDATE_CLIP_RECT);
		}
		
		/// <summary>
		/// Returns the GPU clip, in scaled global space, not the local one.
		/// </summary>
		public virtual Rectangle GetClipRect() { return m_gpuVars.clipRect; }

		protected virtual Rectangle localClipRect { get { return m_localClipRect; } }

		protected virtual void PreRenderUpdate()
		{
		}
		
		protected virtual void PostRender(bool layoutOnly)
		{
		}
		
		protected virtual void UpdateDisplayState()
		{
		}
		
		// Invalidation/Validation Functions
		[Inline]
		public virtual void InvalidateState(uint flag = INVALIDATE_DISPLAY_STATE) { m_invalidatedStates |= flag; }

		/// <summary>
		/// Marks matrix and bounds, plus the clip when the element has its own, since the clip
		/// follows the matrix; the parent is invalidated only on request, and otherwise
		/// RenderChildren passes changes up through UpdateBounds.
		/// </summary>
		public virtual void InvalidateBounds(bool invalidateParent = false)
		{
			InvalidateState(INVALIDATE_MATRIX);
			InvalidateState(INVALIDATE_BOUNDS);
			
			if (m_localClipRect != null) {
				InvalidateState(INVALIDATE_CLIP_RECT);
			}
			
			if (parent != null) {
				if (invalidateParent)
				{
					parent.InvalidateBounds(false);
				}
			}
		}
		
		public virtual void InvalidateDisplayState() { InvalidateState(INVALIDATE_DISPLAY_STATE); }
		
		/// <summary>
		/// Render layer is not included; SetRenderGroup and SetZSortLayer mark that themselves.
		/// </summary>
		public virtual void InvalidateAllGPUStates()
		{
			InvalidateState(INVALIDATE_ALPHA);
			InvalidateState(INVALIDATE_VISIBILITY);
			InvalidateState(INVALIDATE_RENDER_ORDER);
			InvalidateState(INVALIDATE_COLOR_MATRIX);
			InvalidateState(INVALIDATE_CLIP_RECT);
		}
		
		[Inline]
		public virtual void ValidateState(uint flag = INVALIDATE_DISPLAY_STATE) { m_invalidatedStates &= ~flag; }

		[Inline]
		public virtual bool IsStateInvalidated(uint flag = INVALIDATE_DISPLAY_STATE) { return (m_invalidatedStates & flag) != 0; }
		
		/// <summary>
		/// Checks the same five flags InvalidateAllGPUStates sets.
		/// </summary>
		public virtual bool IsGPUStateInvalidated()
		{
			return IsStateInvalidated(INVALIDATE_ALPHA) ||
				IsStateInvalidated(INVALIDATE_VISIBILITY) ||
				IsStateInvalidated(INVALIDATE_COLOR_MATRIX) ||
				IsStateInvalidated(INVALIDATE_RENDER_ORDER) ||
				IsStateInvalidated(INVALIDATE_CLIP_RECT);
		}
		
		public virtual bool IsRenderable()
		{
			return m_gpuVars.IsRenderable();
		}
		
		///////////////////
		// Events
		/////////////////
		protected virtual void DispatchResized()
		{
			// Events are built only when someone is listening.
			if (hasEventListener("resize"))
			{
				dispatchEvent(new RxUIEvent("resize"));
			}
		}
		
		protected virtual void DispatchBoundsUpdate()
		{
			if (hasEventListener("RxBoundsUpdate"))
			{
				dispatchEvent(new RxUIEvent("RxBoundsUpdate"));
			}
		}
		
		public virtual bool IsInitialized()
		{
			return m_initialized;
		}
		
		/// <summary>
		/// Acts only on a change: on true it runs OnInitialized, then OnAddedToStageAndInitialized
		/// when already on stage, then dispatches RxInitialized; both directions re-evaluate GPU
		/// queueing.
		/// </summary>
		protected virtual void SetInitialized(bool value)
		{
			if (m_initialized != value)
			{
				m_initialized = value;
				
				if (m_initialized)
				{
					OnInitialized();
					if (stage != null)
					{
						OnAddedToStageAndInitialized();
					}
					
					DispatchInitialized();
				}
				
				AddOrRemoveFromGPUQueue();
			}
		}
		
		protected virtual void DispatchInitialized()
		{
			if (hasEventListener("RxInitialized"))
			{
				dispatchEvent(new RxUIEvent("RxInitialized"));
			}
		}
		
		protected virtual void OnInitialized()
		{
		}
		
		////////////////////////
		// Render Queue Functions
		////////////////////////
		protected RxUIRenderGroup m_renderGroup;
		/// <summary>
		/// Capped at 2 by SetZSortLayer and passed to the render group when queuing.
		/// </summary>
		protected int m_zSortLayer = 0;
		
		/// <summary>
		/// Does nothing without a render group or for a sprite that is not renderable; otherwise
		/// attached elements are queued and detached ones unqueued.
		/// </summary>
		protected virtual void AddOrRemoveFromGPUQueue()
		{
			if (m_renderGroup != null && m_gpuVars.IsRenderable())
			{
				if (stage != null)
				{
					QueueForRender();
				}
				else
				{
					UnqueueForRender();
				}
			}
		}
		
		protected virtual void QueueForRender()
		{
			m_renderGroup.QueueForRender(m_gpuVars, m_zSortLayer);
		}
		
		protected virtual void UnqueueForRender()
		{
			m_renderGroup.UnqueueForRender(m_gpuVars);
		}
		
		public virtual RxUIRenderGroup GetRenderGroup() { return m_renderGroup; }
		
		/// <summary>
		/// Leaves the old group at once but does not queue into the new one; the render layer flag
		/// makes ValidateGPUVars return true so RenderChildren queues it on the next pass.
		/// Recursion stops at descendants already in the group.
		/// </summary>
		public virtual void SetRenderGroup(RxUIRenderGroup group, bool recurse)
		{
			if (m_renderGroup != group)
			{
				// Make sure to remove itself from the previous queue
				if (m_renderGroup != null)
				{
					m_renderGroup.UnqueueForRender(m_gpuVars);
				}

				m_renderGroup = group;
				InvalidateState(INVALIDATE_RENDER_LAYER);					
				
				if (recurse && m_children != null)
				{
					for (int i = 0; i < numChildren; ++i)
					{
						m_children[i].SetRenderGroup(group, /*recurse*/ true);
					}
				}
			}
		}
		
		// Sets the Z-Sort Layer and invalidates the layer check
		public virtual void SetZSortLayer( int value ) {
			// Values above 2 become 2, for example 5 to 2; negative values pass unchanged.
			m_zSortLayer = RxMath.MinInt(value, 2);
			InvalidateState(INVALIDATE_RENDER_LAYER);
		}

		/// <summary>
		/// An invalid or missing clip rect puts no limit on the point.
		/// </summary>
		public virtual bool IsPointInClipRect(double x, double y, Rectangle currentClipRect) {
			return !RxUIUtils.IsClipRectValid(currentClipRect) || currentClipRect.contains(x, y);
		}
		
		/// <summary>
		/// False when no bounds exist; otherwise tests against the global bounds rectangle.
		/// </summary>
		public virtual bool IsPointInBounds(double x, double y)
		{
			Rectangle calculatedBounds = m_bounds;
			return calculatedBounds != null && (m_bounds.contains(x, y));
		}
		
		////////////////////////
		// Bounds Functions
		////////////////////////
		public virtual bool UpdateBounds() {
			// Computes into the shared scratch rectangle and commits it; the result says whether
			// m_bounds changed.
			bool changedBounds = CalculateBoundsOfChildren(s_tmpRect);
			return CommitNewBounds(s_tmpRect);
		}

		/// <summary>
		/// Union of the bounds of visible, counted children, which are already global: (0, 0, 10,
		/// 10) and (20, 5, 10, 10) give (0, 0, 30, 15). With both measured sizes set, no child is
		/// scanned.
		/// </summary>
		protected virtual bool CalculateBoundsOfChildren(Rectangle dstRect)
		{
			bool hasBounds = false;
			
			// Gross-calculation of bounds using children bounds
			if (double.IsNaN(m_measuredWidth) || double.IsNaN(m_measuredHeight))
			{
				double minX = 0;
				double maxX = 0;
				double minY = 0;
				double maxY = 0;
				
				if (m_children != null && m_children.length > 0)
				{
					for (int i = 0; i < m_children.length; ++i)
					{
						RxUI3DElement child = m_children[i];
						if (child == null || !child.visible || !child.includeInBounds)
						{
							continue;
						}
						
						Rectangle childBounds = child.GetBounds();
						
						if (!hasBounds)
						{
							minX = childBounds.left;
							maxX = childBounds.right;
							minY = childBounds.top;
							maxY = childBounds.bottom;
							hasBounds = true;
						}
						else
						{
							if (childBounds.x < minX)
							{
								minX = childBounds.left;
							}
							
							if (childBounds.right > maxX)
							{
								maxX = childBounds.right;
							}
							
							if (childBounds.y < minY)
							{
								minY = childBounds.top;
							}
							
							if (childBounds.bottom > maxY)
							{
								maxY = childBounds.bottom;
							}
						}
					}
				}
				dstRect.setTo(minX, minY, maxX - minX, maxY - minY);
			}
			
			// With no counted child, or both measured sizes set, the element becomes a zero-size
			// rectangle at its own position in global space; this path reads parent.
			if (hasBounds == false)
			{
				// Just set our bounds to the same position as our parent.
				RxVector4 point = parent.localToGlobal(x, y);
				dstRect.setTo(point.x, point.y, 0, 0);
			}
			
			// Measured sizes replace the computed width or height after the position has been set.
			if (!double.IsNaN(m_measuredWidth))
			{
				dstRect.width = m_measuredWidth;
			}
			
			if (!double.IsNaN(m_measuredHeight))
			{
				dstRect.height = m_measuredHeight;
			}
			
			return hasBounds;
		}
		
		protected virtual bool CommitNewBounds(Rectangle newBounds)
		{
			bool retVal = false;
			bool resizedForCallback = false;
			
			// Changes under 0.0001 are ignored. A pure move counts as a bounds change but not a
			// resize, so it dispatches RxBoundsUpdate without resize.
			if (!RxUtilities.IsRectEqual(m_bounds, newBounds, 0.0001))
			{
				retVal = true;
				resizedForCallback = !RxUtilities.IsEqual(newBounds.width, m_bounds.width, 0.0001) || 
					!RxUtilities.IsEqual(newBounds.height, m_bounds.height, 0.0001);
				
				m_bounds.copyFrom(newBounds);
			}

			// The bounds flag is cleared whether or not anything changed.
			ValidateState(INVALIDATE_BOUNDS);
			
			if (resizedForCallback)
			{
				// After a resize the named transform center is turned into a pivot again from the
				// new size, before listeners hear of the resize.
				CommitTransformCenter();
				DispatchResized();
			}
			
			if (retVal)
			{
				DispatchBoundsUpdate();
			}
			
			return retVal;
		}
	}
}
