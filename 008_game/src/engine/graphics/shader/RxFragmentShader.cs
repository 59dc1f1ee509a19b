using _root;
using away3d;
using flash.display3D;
using engine.core;

namespace engine.graphics.shader
{
	/// <summary>
	/// A fragment shader and its permutations, one compiled Shader3D each. The permutation used
	/// for a draw is chosen from the formats of the bound textures; a GLSL source samples every
	/// texture format with the same code, so it builds a single permutation.
	/// </summary>
	public class RxFragmentShader : RxShaderBase
	{
		private Vector<Shader3D> m_permutations;

		public RxFragmentShader()
		{
			m_permutations = null;
		}

		public override void Delete()
		{
			base.Delete();

			if (m_permutations != null)
			{
				for (int i = 0; i < m_permutations.length; ++i)
				{
					if (m_permutations[i] != null)
					{
						m_permutations[i].Delete();
					}
				}
				m_permutations = null;
			}
		}

		/// <summary>
		/// Replaces any earlier permutations with the one built from the source. Always returns
		/// true, as for vertex shaders.
		/// </summary>
		public override bool CompileGLSL(Stage3DProxy stage3DProxy, string code)
		{
			Shader3D shader = stage3DProxy.context3D.createShader(true);
			shader.FromGLSL(code);

			m_permutations = new Vector<Shader3D>(1, true);
			m_permutations[0] = shader;

			return true;
		}

		/// <summary>
		/// 0 until the shader is built.
		/// </summary>
		public virtual int GetNumPermutations()
		{
			return (m_permutations == null) ? 0 : (int)m_permutations.length;
		}

		/// <summary>
		/// The permutation for the given texture formats (one per sampler). Every format
		/// combination maps to the single GLSL permutation.
		/// </summary>
		public virtual uint GetPermutationIndex(Vector<uint> textureFormats)
		{
			return 0;
		}

		public virtual Shader3D GetMicrocodePermutation(int permutation = 0)
		{
			if (m_permutations == null || permutation >= m_permutations.length)
			{
				return null;
			}
			return m_permutations[permutation];
		}
	}
}
