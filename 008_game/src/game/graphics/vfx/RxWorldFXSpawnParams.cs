using _root;
using engine.core;
using engine.math;
using engine.graphics.camera;
using engine.graphics.vfx;
using engine.asset;


namespace game.graphics.vfx
{
	/// <summary>
	/// Class that implements spawn parameters for world visual effects
	/// </summary>
    public class RxWorldFXSpawnParams : RxWorldFXSpawnParamsBase
    {
		#region PUBLIC MEMBERS
		#pragma warning disable 1591

		/// <summary>
		/// Extra spawn data that RxWorldMaterialFX reads: the actor that gets the material effect
		/// and the material slot type.
		/// </summary>
		public string m_ownerType;
		public game.actor.RxActor m_actor;
		public int m_priority;
		public int m_materialType;

		#pragma warning restore 1591
		#endregion

		#region INIT/DEINIT

        /// <summary>
        /// Constructor
        /// </summary>
        public RxWorldFXSpawnParams() : base()
        {
			m_ownerType = null;
			m_actor = null;
			// -1 marks priority and material type as not set.
			m_priority = -1;
			m_materialType = -1;
        }

		/// <summary>
		/// Copy spawn params from another instance.
		/// </summary>
		/// <param name="srcSpawnerParams"> Source spawn parameters </param>
		protected override void Copy(engine.graphics.vfx.RxWorldFXSpawnParamsBase srcSpawnerParams)
		{
			base.Copy(srcSpawnerParams);
			// Extra fields are copied only when the source is also an RxWorldFXSpawnParams;
			// otherwise only the base fields are copied.
			var src = srcSpawnerParams as RxWorldFXSpawnParams;
			if(src != null)
			{
				m_ownerType = src.m_ownerType;
				m_actor = src.m_actor;
				m_priority = src.m_priority;
				m_materialType = src.m_materialType;
			}//if(src!=null)
		} // Copy()

		#endregion

		#region MAIN METHODS
		#endregion
		#region STATIC METHODS
		#endregion
		#region METHODS
		
		/// <summary>
		/// Get an instance of this class
		/// </summary>
		public override engine.graphics.vfx.RxWorldFXSpawnParamsBase GetInstance()
		{
			// Returns a new copy. The actor reference is shared with this instance, not
			// duplicated.
			var sp = new RxWorldFXSpawnParams();
			sp.Copy(this);
			return sp;
		}

		/// <summary>
		/// Deallocate this class instance
		/// </summary>
		public override void Delete()
		{
			base.Delete();
			// Priority and material type are left as they are; only the references are released.
			m_ownerType = null;
			m_actor = null;
		}

		#endregion
		
    } // RxWorldFXSpawnParams

}
