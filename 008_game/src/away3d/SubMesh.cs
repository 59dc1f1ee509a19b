/*
 * Ties one SubGeometry to its parent Mesh as an IRenderable. The transform and animation state
 * come from the parent, and the material also comes from the parent unless this sub-mesh has its
 * own. A render-side RxRenderableSubMesh is created on first request. The sub-mesh holds a
 * reference on the SubGeometry from construction until Delete.
 */
using System;
using _root;
using engine.graphics;
using engine.graphics.animation;
using engine.graphics.material;
using engine.graphics.renderable;
using engine.math;

namespace away3d
{
	public class SubMesh : _root.Object, IRenderable
	{
        private RxMaterial _material;
		private Mesh _parentMesh;
		private SubGeometry _subGeometry;

        private RxRenderableSubMesh m_renderableSubMesh;
        private uint m_id;

		public SubMesh(SubGeometry subGeometry, Mesh parentMesh)
		{
			this._material = null;
			this._parentMesh = parentMesh;
			this._subGeometry = subGeometry;
				
			// Paired with the Release in Delete.
			if (_subGeometry != null) _subGeometry.AddReference();

            m_id = 0;
		}
		
		// --- from IRenderable
		public virtual SubGeometry subGeometry
		{
			get{ return _subGeometry; }
		}

		public virtual RxMaterial material
		{
			get{ RxMaterial v = _material; return (v == null)? _parentMesh.material : v; }
			set {
                    // Assigning the parent's material clears the own material, so the
                    // fallback in the getter applies.
                    if (value == _material) return;

                    // It's safe to delete previous material (which may have been internal)
                    if (_material != null) _material.Delete();
				    _material = (value == _parentMesh.material) ? null : value;
                }
		}
		
		public virtual RxMatrix4x4 sceneTransform
		{
			get{ return _parentMesh.sceneTransform; }
		}
		
		public virtual RxMesh mesh
		{
			get{ return _subGeometry.mesh; }
		}
		
		public virtual RxSkeletonAnimationState animationState
		{
			get{ return _parentMesh.animationState; }
		}
		

		public virtual Mesh parentMesh
		{
			get{ return _parentMesh; }
		}
		
		// --- IRenderable methods
		public virtual void Delete()
        {
			// Only the sub-mesh's own material is deleted; a material inherited from the parent is
			// left alone.
			if (_material != null)
			{
				_material.Delete();
				_material = null;
			}

			_parentMesh = null;
			
			if (_subGeometry != null)
			{
                _subGeometry.Release();
				_subGeometry = null;
			}

            if(m_renderableSubMesh != null)
            {
                m_renderableSubMesh.Delete();
                m_renderableSubMesh = null;
            }
		}
		
		public virtual RxRenderableSubMesh GetRenderable()
        {
            // Created lazily once and then reused; Delete disposes it, so a later call would build
            // a new one.
            if(m_renderableSubMesh == null)
            {
                m_renderableSubMesh = new RxRenderableSubMesh();
                m_renderableSubMesh.SetSubMesh(this);
            }

            return m_renderableSubMesh;
        }

        /// <summary>
        /// The id is only stored here and returned by GetID; it starts at 0.
        /// </summary>
        public virtual void SetID(uint id)
        {
            this.m_id = id;
        }

        public virtual uint GetID()
        {
            return m_id;
        }
	}
}
