/*
 * Wraps one Stage3D vertex shader object and builds it from AGAL microcode or from GLSL source
 * through the proxy's context3D. Each build replaces the held shader. Delete releases it, and
 * GetMicrocode returns whichever was built last.
 */
using _root;
using System.Runtime.CompilerServices;

using away3d.containers;


using away3d;

using flash.geom;
using flash.display;
using flash.utils;
using flash.events;
using flash.display3D;

using engine.math;
using engine.core;
using engine.resource;

using engine.graphics.lighting;

namespace engine.graphics.shader
{
    public class RxVertexShader : RxShaderBase
    {
        private Shader3D m_shader = null;

        public RxVertexShader()
        {
        }

        /// <summary>
        /// Clears the reference after deleting, so a second call does nothing.
        /// </summary>
        public override void Delete()
        {
            base.Delete();

            if (m_shader != null)
            {
                m_shader.Delete();
                m_shader = null;
            }
        }

        void SetMicrocode(Stage3DProxy stage3DProxy, ByteArray microcode)
        {
            Shader3D shader = stage3DProxy.context3D.createShader(false);
            shader.FromAGAL(microcode);

            m_shader = shader;
        }

        /// <summary>
        /// Returns true whatever FromGLSL does, and replaces any shader already held.
        /// </summary>
        public override bool CompileGLSL(Stage3DProxy stage3DProxy, string code)
        {
            Shader3D shader = stage3DProxy.context3D.createShader(false);
            shader.FromGLSL(code);

            m_shader = shader;

            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual Shader3D GetMicrocode()
        {
            return m_shader;
        }
    }
}
