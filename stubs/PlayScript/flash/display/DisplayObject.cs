// Stands in for the PlayScript runtime (flash API): flash.display DisplayObject,
// InteractiveObject and DisplayObjectContainer - the display list. Objects keep their position,
// scale, rotation, alpha and visibility; sizes come from what their Graphics, bitmaps and
// children cover; adding to and removing from a container that is on the Stage sends
// addedToStage/removedFromStage through the subtree, events bubble up through parents, and
// broadcast events (enterFrame, activate, deactivate) reach every object that listens for them.
using System;
using System.Collections.Generic;
using flash.events;
using flash.geom;

namespace flash.display
{
	public interface IBitmapDrawable
	{
	}

	public class DisplayObject : EventDispatcher, IBitmapDrawable
	{
		private static int s_instanceCount;

		internal DisplayObjectContainer m_parent;
		private string m_name;
		private double m_x;
		private double m_y;
		private double m_scaleX = 1;
		private double m_scaleY = 1;
		private double m_rotation;
		private double m_alpha = 1;
		private bool m_visible = true;
		private Transform m_transform;
		private _root.Array m_filters;
		internal LoaderInfo m_loaderInfo;

		public DisplayObject()
		{
			m_name = "instance" + (++s_instanceCount);
		}

		public string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public DisplayObjectContainer parent
		{
			get { return m_parent; }
		}

		/// <summary>The Stage this object is on, or null when it is not on the display list.</summary>
		public Stage stage
		{
			get
			{
				DisplayObject d = this;
				while (d.m_parent != null) d = d.m_parent;
				return d as Stage;
			}
		}

		/// <summary>The top-most object below the Stage (the main class instance for objects on the display list).</summary>
		public DisplayObject root
		{
			get
			{
				if (this is Stage) return this;
				DisplayObject d = this;
				while (d.m_parent != null && !(d.m_parent is Stage)) d = d.m_parent;
				return d.m_parent is Stage || d.m_loaderInfo != null ? d : null;
			}
		}

		public LoaderInfo loaderInfo
		{
			get
			{
				if (m_loaderInfo != null) return m_loaderInfo;
				DisplayObject r = root;
				return r != null && r != this ? r.m_loaderInfo : null;
			}
		}

		public virtual double x
		{
			get { return m_x; }
			set { m_x = value; }
		}

		public virtual double y
		{
			get { return m_y; }
			set { m_y = value; }
		}

		public virtual double scaleX
		{
			get { return m_scaleX; }
			set { m_scaleX = value; }
		}

		public virtual double scaleY
		{
			get { return m_scaleY; }
			set { m_scaleY = value; }
		}

		/// <summary>Degrees, kept within -180..180.</summary>
		public virtual double rotation
		{
			get { return m_rotation; }
			set
			{
				double r = value % 360;
				if (r > 180) r -= 360;
				else if (r < -180) r += 360;
				m_rotation = r;
			}
		}

		public virtual double alpha
		{
			get { return m_alpha; }
			set { m_alpha = value; }
		}

		public virtual bool visible
		{
			get { return m_visible; }
			set { m_visible = value; }
		}

		public virtual string blendMode { get; set; } = "normal";

		public virtual _root.Array filters
		{
			get { return m_filters ?? new _root.Array(); }
			set { m_filters = value; }
		}

		public virtual Transform transform
		{
			get
			{
				if (m_transform == null) m_transform = new Transform(this);
				return m_transform;
			}
			set
			{
				if (value == null) throw new _root.TypeError("Parameter transform must be non-null.");
				SetLocalMatrix(value.matrix);
				transform.colorTransform = value.colorTransform;
			}
		}

		/// <summary>Width in the parent's coordinates; setting it scales the object.</summary>
		public virtual double width
		{
			get { return GetBounds(GetLocalMatrix()).width; }
			set
			{
				Rectangle content = GetContentBounds();
				if (content.width > 0) m_scaleX = value / content.width;
			}
		}

		public virtual double height
		{
			get { return GetBounds(GetLocalMatrix()).height; }
			set
			{
				Rectangle content = GetContentBounds();
				if (content.height > 0) m_scaleY = value / content.height;
			}
		}

		public virtual double mouseX
		{
			get
			{
				Stage s = stage;
				return s == null ? 0 : globalToLocal(new Point(s.m_mouseX, s.m_mouseY)).x;
			}
		}

		public virtual double mouseY
		{
			get
			{
				Stage s = stage;
				return s == null ? 0 : globalToLocal(new Point(s.m_mouseX, s.m_mouseY)).y;
			}
		}

		public Point localToGlobal(Point point)
		{
			return GetConcatenatedMatrix().transformPoint(point);
		}

		public Point globalToLocal(Point point)
		{
			Matrix m = GetConcatenatedMatrix();
			m.invert();
			return m.transformPoint(point);
		}

		/// <summary>The area this object covers, in the coordinates of targetCoordinateSpace (its own when null).</summary>
		public Rectangle getBounds(DisplayObject targetCoordinateSpace)
		{
			Matrix m = GetConcatenatedMatrix();
			if (targetCoordinateSpace != null && targetCoordinateSpace != this)
			{
				Matrix inverse = targetCoordinateSpace.GetConcatenatedMatrix();
				inverse.invert();
				m.concat(inverse);
			}
			else if (targetCoordinateSpace == this)
			{
				m = new Matrix();
			}
			return GetBounds(m);
		}

		// --- geometry -----------------------------------------------------------------------------

		/// <summary>The area covered by this object's own content, in its own coordinates.</summary>
		internal virtual Rectangle GetContentBounds()
		{
			return new Rectangle();
		}

		/// <summary>The content's bounds taken through a matrix.</summary>
		internal Rectangle GetBounds(Matrix m)
		{
			Rectangle r = GetContentBounds();
			if (r.width == 0 && r.height == 0 && r.x == 0 && r.y == 0) return new Rectangle(m.tx, m.ty, 0, 0);
			return TransformRect(r, m);
		}

		internal static Rectangle TransformRect(Rectangle r, Matrix m)
		{
			Point p1 = m.transformPoint(new Point(r.x, r.y));
			Point p2 = m.transformPoint(new Point(r.right, r.y));
			Point p3 = m.transformPoint(new Point(r.x, r.bottom));
			Point p4 = m.transformPoint(new Point(r.right, r.bottom));
			double l = Math.Min(Math.Min(p1.x, p2.x), Math.Min(p3.x, p4.x));
			double t = Math.Min(Math.Min(p1.y, p2.y), Math.Min(p3.y, p4.y));
			double rr = Math.Max(Math.Max(p1.x, p2.x), Math.Max(p3.x, p4.x));
			double b = Math.Max(Math.Max(p1.y, p2.y), Math.Max(p3.y, p4.y));
			return new Rectangle(l, t, rr - l, b - t);
		}

		internal Matrix GetLocalMatrix()
		{
			double rad = m_rotation * Math.PI / 180;
			double cos = Math.Cos(rad), sin = Math.Sin(rad);
			return new Matrix(cos * m_scaleX, sin * m_scaleX, -sin * m_scaleY, cos * m_scaleY, m_x, m_y);
		}

		internal void SetLocalMatrix(Matrix m)
		{
			m_x = m.tx;
			m_y = m.ty;
			m_scaleX = Math.Sqrt(m.a * m.a + m.b * m.b);
			m_scaleY = Math.Sqrt(m.c * m.c + m.d * m.d);
			if (m.a * m.d - m.b * m.c < 0) m_scaleY = -m_scaleY;
			m_rotation = Math.Atan2(m.b, m.a) * 180 / Math.PI;
		}

		internal Matrix GetConcatenatedMatrix()
		{
			Matrix m = GetLocalMatrix();
			for (DisplayObject p = m_parent; p != null; p = p.m_parent)
			{
				m.concat(p.GetLocalMatrix());
			}
			return m;
		}

		// --- events -------------------------------------------------------------------------------

		internal override EventDispatcher GetEventParent()
		{
			return m_parent;
		}

		private static readonly HashSet<string> s_broadcastTypes = new HashSet<string> { Event.ENTER_FRAME, Event.ACTIVATE, Event.DEACTIVATE };
		private static readonly Dictionary<string, List<WeakReference<DisplayObject>>> s_broadcastListeners = new Dictionary<string, List<WeakReference<DisplayObject>>>();

		internal override void OnListenerAdded(string type)
		{
			if (!s_broadcastTypes.Contains(type)) return;
			lock (s_broadcastListeners)
			{
				List<WeakReference<DisplayObject>> list;
				if (!s_broadcastListeners.TryGetValue(type, out list))
				{
					list = new List<WeakReference<DisplayObject>>();
					s_broadcastListeners[type] = list;
				}
				DisplayObject existing;
				foreach (var w in list)
				{
					if (w.TryGetTarget(out existing) && existing == this) return;
				}
				list.Add(new WeakReference<DisplayObject>(this));
			}
		}

		internal override void OnListenersRemoved(string type)
		{
			if (!s_broadcastTypes.Contains(type)) return;
			lock (s_broadcastListeners)
			{
				List<WeakReference<DisplayObject>> list;
				if (!s_broadcastListeners.TryGetValue(type, out list)) return;
				DisplayObject existing;
				list.RemoveAll(w => !w.TryGetTarget(out existing) || existing == this);
			}
		}

		/// <summary>
		/// Sends a broadcast event (enterFrame, activate or deactivate) to every display object
		/// listening for it; an error of one object's listeners goes to onError when one is given.
		/// </summary>
		public static void Broadcast(string type, Action<Exception> onError = null)
		{
			var targets = new List<DisplayObject>();
			lock (s_broadcastListeners)
			{
				List<WeakReference<DisplayObject>> list;
				if (!s_broadcastListeners.TryGetValue(type, out list)) return;
				DisplayObject d;
				list.RemoveAll(w => !w.TryGetTarget(out d));
				foreach (var w in list)
				{
					if (w.TryGetTarget(out d)) targets.Add(d);
				}
			}
			foreach (DisplayObject d in targets)
			{
				if (!d.hasEventListener(type)) continue;
				if (onError == null)
				{
					d.dispatchEvent(new Event(type));
				}
				else
				{
					try { d.dispatchEvent(new Event(type)); }
					catch (Exception e) { onError(e); }
				}
			}
		}

		public override string toString()
		{
			return "[object " + GetType().Name + "]";
		}
	}

	public class InteractiveObject : DisplayObject
	{
		public virtual bool mouseEnabled { get; set; } = true;

		public virtual object focusRect { get; set; }
	}

	public class DisplayObjectContainer : InteractiveObject
	{
		internal readonly List<DisplayObject> m_children = new List<DisplayObject>();

		public virtual bool mouseChildren { get; set; } = true;

		public int numChildren
		{
			get { return m_children.Count; }
		}

		public virtual DisplayObject addChild(DisplayObject child)
		{
			return addChildAt(child, child != null && child.m_parent == this ? m_children.Count - 1 : m_children.Count);
		}

		public virtual DisplayObject addChildAt(DisplayObject child, int index)
		{
			if (child == null) throw new _root.TypeError("Error #2007: Parameter child must be non-null.", 2007);
			if (child == this) throw new _root.ArgumentError("Error #2024: An object cannot be added as a child of itself.", 2024);
			for (DisplayObject p = m_parent; p != null; p = p.m_parent)
			{
				if (p == child) throw new _root.ArgumentError("Error #2150: An object cannot be added as a child to one of it's children (or children's children, etc.).", 2150);
			}
			if (child.m_parent == this)
			{
				if (index < 0 || index >= m_children.Count) throw new _root.RangeError("Error #2006: The supplied index is out of bounds.", 2006);
				m_children.Remove(child);
				m_children.Insert(index, child);
				return child;
			}
			if (index < 0 || index > m_children.Count) throw new _root.RangeError("Error #2006: The supplied index is out of bounds.", 2006);
			if (child.m_parent != null) child.m_parent.removeChild(child);
			m_children.Insert(index, child);
			child.m_parent = this;
			if (stage != null) SendStageEvent(child, Event.ADDED_TO_STAGE);
			return child;
		}

		public virtual DisplayObject removeChild(DisplayObject child)
		{
			if (child == null) throw new _root.TypeError("Error #2007: Parameter child must be non-null.", 2007);
			int index = m_children.IndexOf(child);
			if (index < 0) throw new _root.ArgumentError("Error #2025: The supplied DisplayObject must be a child of the caller.", 2025);
			return removeChildAt(index);
		}

		public virtual DisplayObject removeChildAt(int index)
		{
			if (index < 0 || index >= m_children.Count) throw new _root.RangeError("Error #2006: The supplied index is out of bounds.", 2006);
			DisplayObject child = m_children[index];
			if (stage != null) SendStageEvent(child, Event.REMOVED_FROM_STAGE);
			// Listeners may have moved the child already.
			index = m_children.IndexOf(child);
			if (index >= 0)
			{
				m_children.RemoveAt(index);
				child.m_parent = null;
			}
			return child;
		}

		public DisplayObject getChildAt(int index)
		{
			if (index < 0 || index >= m_children.Count) throw new _root.RangeError("Error #2006: The supplied index is out of bounds.", 2006);
			return m_children[index];
		}

		public int getChildIndex(DisplayObject child)
		{
			int index = m_children.IndexOf(child);
			if (index < 0) throw new _root.ArgumentError("Error #2025: The supplied DisplayObject must be a child of the caller.", 2025);
			return index;
		}

		public void setChildIndex(DisplayObject child, int index)
		{
			int current = getChildIndex(child);
			if (index < 0 || index >= m_children.Count) throw new _root.RangeError("Error #2006: The supplied index is out of bounds.", 2006);
			if (current == index) return;
			m_children.RemoveAt(current);
			m_children.Insert(index, child);
		}

		internal override Rectangle GetContentBounds()
		{
			Rectangle own = GetOwnContentBounds();
			foreach (DisplayObject child in m_children)
			{
				Rectangle r = child.GetBounds(child.GetLocalMatrix());
				if (r.width == 0 && r.height == 0) continue;
				own = own.isEmpty() && own.x == 0 && own.y == 0 ? r : own.union(r);
			}
			return own;
		}

		/// <summary>What the container draws itself (a Sprite's Graphics), without its children.</summary>
		internal virtual Rectangle GetOwnContentBounds()
		{
			return new Rectangle();
		}

		/// <summary>Sends addedToStage/removedFromStage to an object and then to everything below it.</summary>
		internal static void SendStageEvent(DisplayObject d, string type)
		{
			d.dispatchEvent(new Event(type));
			var container = d as DisplayObjectContainer;
			if (container == null) return;
			foreach (DisplayObject child in container.m_children.ToArray())
			{
				SendStageEvent(child, type);
			}
		}
	}
}
