/*
 * Forms a tree of UI nodes, each holding a local matrix whose translation and scale entries back
 * x, y, scaleX and scaleY. Rendering walks the children in list order. Each visible child's matrix
 * is pushed on the shared stack in RxUI3D before the child renders and popped after, so every node
 * sees its ancestors' combined transform at the stack top. Transform maps two corner points
 * through that top matrix.
 */
using System;

using flash.events;

using engine.core;
using engine.math;

using away3d;

using PlayScript;
using PlayScript.DynamicRuntime;
using Dyn=PlayScript.DynamicRuntime;



namespace engine.ui
{
    public class RxUI3DObject : EventDispatcher
    {
		/// <summary>
		/// These static scratch vectors are reused by every Transform call, so a returned result is
		/// overwritten by the next call from any node.
		/// </summary>
		protected static RxVector4 m_in = new RxVector4(0, 0, 0, 0);
		protected static RxVector4 m_out = new RxVector4(0, 0, 0, 0);
		protected static RxVector4 m_transformed = new RxVector4(0, 0, 0, 0);

		private _root.Vector<RxUI3DObject> m_children;
		public string name;
		protected RxMatrix4x4 m_matrix = new RxMatrix4x4();
		private bool m_visible = true;

		/// <summary>
		/// The child list is created on the first addChild, so a node that has never had children
		/// reports zero.
		/// </summary>
		public virtual uint numChildren { get { return m_children == null ? 0 : m_children.length; } }
		public virtual bool visible { get { return m_visible; } set { m_visible = value; } }
		public virtual double x { get { return m_matrix.m30; } set { m_matrix.m30 = (float)value; } }
		public virtual double y { get { return m_matrix.m31; } set { m_matrix.m31 = (float)value; } }
		public virtual double scaleX { get { return m_matrix.m00; } set { m_matrix.m00 = (float)value; } }
		public virtual double scaleY { get { return m_matrix.m11; } set { m_matrix.m11 = (float)value; } }

		public RxUI3DObject()
		{
		}

		public virtual void Render3D(Stage3DProxy stage3DProxy)
		{
			RenderChildren(stage3DProxy);
		} // Render3D()

		public virtual void RenderChildren(Stage3DProxy stage3DProxy)
		{
			if (m_children != null)
			{
				for (var i = 0; i < m_children.length; ++i)
				{
					var child = m_children[i];
					// An invisible child is skipped together with its whole subtree, and nothing
					// is pushed for it.
					if (child.visible)
					{
						RxUI3D.m_matStack.Push(child.m_matrix);
						child.Render3D(stage3DProxy);
						RxUI3D.m_matStack.Pop();
					}
				}
			}
		} // RenderChildren()

		protected static RxVector4 Transform(double left, double top, double right, double bottom)
		{
			m_in.Set(left, top, 0, 1);
			// w is 1, so the matrix translation applies; the first corner lands in x,y of the
			// result and the second in z,w.
			RxVector4.MulMatrix4x3(m_out, m_in, RxUI3D.m_matStack.Top());
			m_transformed.x = m_out.x;
			m_transformed.y = m_out.y;
			m_in.Set(right, bottom, 0, 1);
			RxVector4.MulMatrix4x3(m_out, m_in, RxUI3D.m_matStack.Top());
			m_transformed.z = m_out.x;
			m_transformed.w = m_out.y;
			return m_transformed;
		} // (out) = Transform()

		public virtual RxUI3DObject getChildAt(int index)
		{
			// m_children stays null until a child is added, so this expects at least one prior
			// addChild.
			return m_children[index];
		}

		public virtual void addChild(RxUI3DObject child)
		{
			if (m_children == null)
			{
				m_children = new _root.Vector<RxUI3DObject>(0, false);
			}
			m_children.push(child);
		} // addChild()

		public virtual void addChildAt(RxUI3DObject child, int index)
		{
			if (m_children == null)
			{
				// On the first insert the index is ignored and the child is appended.
				addChild(child);
			}
			else
			{
				m_children.splice(index, 0, child);
			}
		} // addChildAt()

		public virtual void removeChild(RxUI3DObject child)
		{
			if (m_children != null)
			{
				for (var i = 0; i < m_children.length; ++i)
				{
					// Matches by reference and removes only the first occurrence; a child that is
					// absent leaves the list unchanged.
					if (m_children[i] == child)
					{
						m_children.splice(i, 1);
						break;
					}
				}
			}
		} // removeChild()

		public virtual RxUI3DObject getChildByName(String name)
		{
			if (m_children != null)
			{
				for (var i = 0; i < m_children.length; ++i)
				{
					// Searches direct children only and returns the first name match.
					if (m_children[i].name == name)
					{
						return m_children[i];
					}
				}
			}
			return null;
		} // getChildByName()

    } // class RxUI3DObject
}
