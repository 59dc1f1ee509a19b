using _root;
using away3d;
using engine.math;

namespace engine.graphics.shader
{
	/// <summary>
	/// CPU copy of a bank of shader constant registers, four numbers per register. Setters write
	/// registers here; BindForVertexShader and BindForFragmentShader upload a range of them to the
	/// context. The whole bank is handed to the context once when it is created (GetConstants).
	/// </summary>
	public class RxConstantBuffer : _root.Object
	{
		private Vector<double> m_constants;
		private Vector<double> m_upload;
		private RxRotTrans m_rotTrans;

		public RxConstantBuffer(uint numRegisters)
		{
			m_constants = new Vector<double>(4 * numRegisters, true);
			m_upload = new Vector<double>(0, false);
			m_rotTrans = new RxRotTrans();
		}

		/// <summary>
		/// The register bank itself, not a copy: register r holds entries 4r to 4r+3.
		/// </summary>
		public virtual Vector<double> GetConstants()
		{
			return m_constants;
		}

		public virtual void SetFloat4(uint register, double x, double y, double z, double w)
		{
			uint i = register << 2;
			m_constants[i] = x;
			m_constants[i + 1] = y;
			m_constants[i + 2] = z;
			m_constants[i + 3] = w;
		}

		public virtual void SetVector4(uint register, RxVector4 v)
		{
			SetFloat4(register, v.x, v.y, v.z, v.w);
		}

		public virtual double GetX(uint register)
		{
			return m_constants[register << 2];
		}

		public virtual void SetX(uint register, double x)
		{
			m_constants[register << 2] = x;
		}

		public virtual void SetW(uint register, double w)
		{
			m_constants[(register << 2) + 3] = w;
		}

		/// <summary>
		/// Four registers holding the matrix rows as they are (for a matrix that is already
		/// transposed).
		/// </summary>
		public virtual void SetMatrix4x4(uint register, RxMatrix4x4 m)
		{
			SetFloat4(register, m.m00, m.m01, m.m02, m.m03);
			SetFloat4(register + 1, m.m10, m.m11, m.m12, m.m13);
			SetFloat4(register + 2, m.m20, m.m21, m.m22, m.m23);
			SetFloat4(register + 3, m.m30, m.m31, m.m32, m.m33);
		}

		/// <summary>
		/// The first three rows of a matrix that is already transposed.
		/// </summary>
		public virtual void SetMatrix3x4(uint register, RxMatrix4x4 m)
		{
			SetFloat4(register, m.m00, m.m01, m.m02, m.m03);
			SetFloat4(register + 1, m.m10, m.m11, m.m12, m.m13);
			SetFloat4(register + 2, m.m20, m.m21, m.m22, m.m23);
		}

		/// <summary>
		/// Four registers holding the matrix columns, so a row-vector matrix is applied in the
		/// shader with one dot product per register.
		/// </summary>
		public virtual void SetMatrix4x4Transposed(uint register, RxMatrix4x4 m)
		{
			SetFloat4(register, m.m00, m.m10, m.m20, m.m30);
			SetFloat4(register + 1, m.m01, m.m11, m.m21, m.m31);
			SetFloat4(register + 2, m.m02, m.m12, m.m22, m.m32);
			SetFloat4(register + 3, m.m03, m.m13, m.m23, m.m33);
		}

		/// <summary>
		/// The first three columns: an affine transform for x, y and z.
		/// </summary>
		public virtual void SetMatrix4x3Transposed(uint register, RxMatrix4x4 m)
		{
			SetFloat4(register, m.m00, m.m10, m.m20, m.m30);
			SetFloat4(register + 1, m.m01, m.m11, m.m21, m.m31);
			SetFloat4(register + 2, m.m02, m.m12, m.m22, m.m32);
		}

		/// <summary>
		/// The first two columns, e.g. a texture coordinate transform giving u and v.
		/// </summary>
		public virtual void SetMatrix4x2Transposed(uint register, RxMatrix4x4 m)
		{
			SetFloat4(register, m.m00, m.m10, m.m20, m.m30);
			SetFloat4(register + 1, m.m01, m.m11, m.m21, m.m31);
		}

		/// <summary>
		/// Copies numBones bone poses, starting at bone boneIndex, from a skeleton pose array in
		/// domain memory (20-byte RxRot6Trans12 records at address skeletonData). Each bone takes
		/// two registers: the rotation quaternion, then the translation with w = 1.
		/// </summary>
		public virtual void SetRotTransArrayPtr(uint register, uint skeletonData, uint boneIndex, uint numBones)
		{
			uint addr = skeletonData + boneIndex * RxRot6Trans12Ptr.SIZE;
			for (uint i = 0; i < numBones; ++i)
			{
				RxRot6Trans12Ptr.LoadRotTrans(addr, m_rotTrans);
				SetFloat4(register, m_rotTrans.rx, m_rotTrans.ry, m_rotTrans.rz, m_rotTrans.rw);
				SetFloat4(register + 1, m_rotTrans.tx, m_rotTrans.ty, m_rotTrans.tz, 1.0);
				register += 2;
				addr += RxRot6Trans12Ptr.SIZE;
			}
		}

		public virtual void BindForVertexShader(Stage3DProxy stage3DProxy, uint firstRegister, int numRegisters)
		{
			Upload(stage3DProxy, "vertex", firstRegister, numRegisters);
		}

		public virtual void BindForFragmentShader(Stage3DProxy stage3DProxy, uint firstRegister, int numRegisters)
		{
			Upload(stage3DProxy, "fragment", firstRegister, numRegisters);
		}

		private void Upload(Stage3DProxy stage3DProxy, string programType, uint firstRegister, int numRegisters)
		{
			if (numRegisters <= 0 || stage3DProxy.context3D == null)
			{
				return;
			}

			// The context reads from the start of the vector it is given, so the range is copied
			// out of the bank first.
			uint count = (uint)(4 * numRegisters);
			uint start = firstRegister << 2;
			m_upload.length = count;
			for (uint i = 0; i < count; ++i)
			{
				m_upload[i] = m_constants[start + i];
			}
			stage3DProxy.context3D.setProgramConstantsFromVector(programType, (int)firstRegister, m_upload, numRegisters);
		}
	}
}
