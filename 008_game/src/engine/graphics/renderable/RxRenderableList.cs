using _root;

namespace engine.graphics.renderable
{
	/// <summary>
	/// The renderables queued for one shader permutation and pass. Clearing keeps the storage, so
	/// a list reaches its working size once and is reused every frame; only the first
	/// GetNumRenderables() entries of GetRenderables() are valid.
	/// </summary>
	public class RxRenderableList : _root.Object
	{
		private Vector<RxIRenderable> m_renderables;
		private uint m_numRenderables;

		public RxRenderableList(uint initialCapacity)
		{
			m_renderables = new Vector<RxIRenderable>(initialCapacity, false);
			m_numRenderables = 0;
		}

		public virtual void AddRenderable(RxIRenderable renderable)
		{
			if (m_numRenderables < m_renderables.length)
			{
				m_renderables[m_numRenderables] = renderable;
			}
			else
			{
				m_renderables.push(renderable);
			}
			++m_numRenderables;
		}

		/// <summary>
		/// Empties the list; the slots are cleared so the list holds no renderable alive.
		/// </summary>
		public virtual void ClearRenderables()
		{
			for (uint i = 0; i < m_numRenderables; ++i)
			{
				m_renderables[i] = null;
			}
			m_numRenderables = 0;
		}

		public virtual uint GetNumRenderables()
		{
			return m_numRenderables;
		}

		public virtual Vector<RxIRenderable> GetRenderables()
		{
			return m_renderables;
		}
	}
}
