/*
 * Describes one spawn request. It names the parameter object, optional tracked and targeted
 * models, an optional offset, matrix and target offset, a depth bias, a time scale, a time offset
 * and whether to use a pool. GetInstance clones a request through Copy. The clone shares the
 * parameter object and adds a reference to it, shares the models, and gets new copies of the
 * vectors and matrix. Delete calls Release on the parameter object once, which balances the
 * AddReference made in Copy.
 */
#region

using System;
using engine.core;
using engine.math;

#endregion

namespace engine.graphics.vfx
{
    public class RxWorldFXSpawnParamsBase : _root.Object
    {
        public bool m_usePool;
        public double m_depthBias = double.NaN;
        public double m_timeScale = double.NaN;
        public double m_timeOffset = double.NaN;
        public RxWorldFXParamsBase m_params;
        public RxModelBase m_trackedObject;
        public RxModelBase m_targetedObject;
        public RxVector4 m_offset;
        public RxMatrix4x4 m_matrix;
        public RxVector4 m_targetOffset;

        public RxWorldFXSpawnParamsBase()
        {
            m_usePool = true;
            m_params = null;
            m_trackedObject = null;
            m_targetedObject = null;
            m_offset = null;
            m_matrix = null;
            m_targetOffset = null;
            m_depthBias = 0;
            m_timeScale = 1.0f;
            m_timeOffset = 0;
        }

        public virtual void Delete()
        {
            // Release balances the AddReference taken in Copy. Nulling the field afterwards means
            // a second Delete call does not release again.
            if (m_params != null)
            {
                m_params.Release();
                m_params = null;
            }
            m_trackedObject = null;
            m_targetedObject = null;
            m_offset = null;
            m_matrix = null;
            m_targetOffset = null;
        }

        /// <summary>
        /// This overwrites m_params without releasing the old value. GetInstance calls it only on a
        /// newly constructed object, whose m_params is still null.
        /// </summary>
        protected virtual void Copy(RxWorldFXSpawnParamsBase srcSpawnerParams)
        {
            m_usePool = srcSpawnerParams.m_usePool;
            m_params = srcSpawnerParams.m_params;
            if (m_params != null)
                m_params.AddReference();
            m_trackedObject = srcSpawnerParams.m_trackedObject;
            m_targetedObject = srcSpawnerParams.m_targetedObject;
            // Null source vectors and matrices stay null here rather than being replaced with zero
            // values, so later users can still tell that no override was given.
            if (srcSpawnerParams.m_offset != null)
            {
                m_offset = new RxVector4(0, 0, 0, 0);
                m_offset.Copy(srcSpawnerParams.m_offset);
            }
            if (srcSpawnerParams.m_matrix != null)
            {
                m_matrix = new RxMatrix4x4();
                m_matrix.Copy(srcSpawnerParams.m_matrix);
            }
            if (srcSpawnerParams.m_targetOffset != null)
            {
                m_targetOffset = new RxVector4(0, 0, 0, 0);
                m_targetOffset.Copy(srcSpawnerParams.m_targetOffset);
            }
            m_depthBias = srcSpawnerParams.m_depthBias;
            m_timeScale = srcSpawnerParams.m_timeScale;
            m_timeOffset = srcSpawnerParams.m_timeOffset;
        }

        public virtual RxWorldFXSpawnParamsBase GetInstance()
        {
            RxWorldFXSpawnParamsBase newInstance;

            newInstance = new RxWorldFXSpawnParamsBase();
            newInstance.Copy(this);
            return newInstance;
        }
    }
}
