/*
 * Wraps a Stage3D index buffer as a tracked GPU resource. Create allocates the buffer through
 * CreateResource, and UploadFromVector or UploadFromByteArray fill it, retrying up to three times
 * and keeping the data as the source. Recreate disposes and rebuilds the buffer with the stored
 * index count, then uploads whichever source was stored last. GetIndexBuffer hands out the buffer
 * only after an upload has succeeded, which m_ready tracks. Delete releases both the GPU buffer
 * and the kept source.
 */
using System;
using away3d;
using flash.display3D;
using flash.utils;
using PlayScript;
using engine.core;
using _root;

namespace engine.graphics.resources
{
	public class RxGPUIndexBuffer : RxGPUResource	{
		public RxGPUIndexBuffer() : base()
		{}

		public override int GetResourceTypeIdentifier()
		{
			return 3;
		}

		public virtual bool Create(Stage3DProxy stage3DProxy, int numIndices)
		{
			CreateResource(stage3DProxy, numIndices);
            // If a buffer already exists, CreateResource keeps it with its old index count, so
            // this still returns true.
            return (m_indexBuffer == null) ? false : true;
		}

		public override bool Recreate(Stage3DProxy stage3DProxy)
		{
			DeleteResource();
			// Uses the index count from the earlier create, and returns true even if the new
			// buffer could not be made.
			CreateResource(stage3DProxy, m_numIndices);
			if (m_srcByteArray != null) {
				UploadFromByteArray(m_srcByteArray);
			}
			else {
			    if (m_srcIndexArray != null) {
				    UploadFromVector(m_srcIndexArray);
			    }
			}
			return true;
		}

		public virtual void UploadFromVector(Vector<uint> data)
		{
			if (m_indexBuffer != null) {
				m_ready = false;
				// The vector must match the count exactly; on a mismatch the method returns before
				// storing the data as the source.
				if (data.length != m_numIndices) {
					RxLog.Error("RxGPUIndexBuffer: Data size mismatch",
					  Object_fn.Object(new string []{"dataIndices", "numIndices"}, new object[]{data.length, m_numIndices}));
					return;
				}
				int tryCounter;
				// tryCounter counts down from 3, so success on the second attempt leaves 2 and
				// triggers the retry warning. If all attempts fail, the error is logged on the
				// last one, and m_ready stays false.
				for (tryCounter = 3; tryCounter > 0; tryCounter--) {
					try {
						m_indexBuffer.uploadFromVector(data, 0, m_numIndices);
						m_ready = true;
						break;
					}
					catch (Exception ex) {
						Error error = PlayScript.Support.ConvertException(ex);
						if (tryCounter == 1) {
							RxLog.Error("RxGPUIndexBuffer: Upload failed",
							  Object_fn.Object(new string[]{"dataLength", "numIndices", "errorMessage" }, new object[]{data.length, m_numIndices, error.message}));
						}
					}
				}
				if (m_ready) {
				 	if (tryCounter < 3) {
				 		RxLog.Warning("RxGPUIndexBuffer: upload retry occurred", null);
				 	}
				}
			}

			// The data is kept as the source, so Recreate can upload it again after a device loss.
			m_srcByteArray = null;
			m_srcIndexArray = data;
		}

		public virtual void UploadFromByteArray(ByteArray data)
		{
			if (m_indexBuffer != null) {
				m_ready = false;
				// Stage3D indices are 16-bit, so 300 indices need at least 600 bytes. Longer
				// arrays pass, and only the first 600 bytes from offset 0 are read.
				int dataSize = 2 * m_numIndices;
				if (data.length < dataSize) {
					RxLog.Error("RxGPUIndexBuffer: Insufficient data",
					  Object_fn.Object(new string[]{"dataLength", "numIndices" }, new object[]{data.length, m_numIndices}));
					return;
				}
				int tryCounter;
				for (tryCounter = 3; tryCounter > 0; tryCounter--) {
					try {
						m_indexBuffer.uploadFromByteArray(data, 0, 0, m_numIndices);
						m_ready = true;
						break;
					}
					catch (Exception ex) {
						Error error = PlayScript.Support.ConvertException(ex);
						if (tryCounter == 1) {
							RxLog.Error("RxGPUIndexBuffer: Upload failed",
							  Object_fn.Object(new string[]{"dataLength", "numIndices", "errorMessage" }, new object[]{data.length, m_numIndices, error.message}));
						}
					}
				}
				if (m_ready) {
				 	if (tryCounter < 3) {
				 		RxLog.Warning("RxGPUIndexBuffer: upload retry occurred", null);
				 	}
				}
			}

			// Only one source is kept, so storing the byte array drops any stored vector.
			m_srcByteArray = data;
			m_srcIndexArray = null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual IndexBuffer3D GetIndexBuffer()
		{
			// A buffer that was created but never filled reads as null, as does one whose last
			// upload failed.
			return (m_ready == false) ? null : m_indexBuffer;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual int GetNumIndices()
		{
			return m_numIndices;
		}

		protected override void Delete()
		{
			DeleteResource();
			if (m_srcByteArray != null) {
				m_srcByteArray.clear();
				m_srcByteArray = null;
			}
			m_srcIndexArray = null;
			base.Delete();
		}

		private void CreateResource(Stage3DProxy stage3DProxy, int numIndices)
		{
			// Returns without updating m_numIndices or m_size.
			if (m_indexBuffer != null) {
				RxLog.Warning("RxGPUIndexBuffer: Overwriting existing resource", null);
				return;
			}

			m_ready = false;
			// With no ready device or at the resource limit, m_indexBuffer stays null.
			if (stage3DProxy.IsDeviceReady()
			  && !IsResourceLimitReached())
			{
				int tryCounter;
				for (tryCounter = 3; tryCounter > 0; tryCounter--) {
					try {
						m_indexBuffer = stage3DProxy.context3D.createIndexBuffer(numIndices, Context3DBufferUsage.STATIC_DRAW);
						break;
					}
					catch (Exception ex) {
						Error error = PlayScript.Support.ConvertException(ex);
						if (tryCounter == 1) {
							RxLog.Error("RxGPUIndexBuffer: Failed to create index buffer",
							  Object_fn.Object(new string[]{"numIndices", "errorMessage" }, new object[]{numIndices, error.message}));
							// Returning here skips AddResource and leaves m_numIndices and m_size
							// unchanged.
							return;
						}
					}
				}
				if (tryCounter < 3) {
					RxLog.Warning("RxGPUIndexBuffer: create retry occurred", null);
				}

				m_numIndices = numIndices;
				m_size = (uint)(2 * numIndices);
				AddResource();
			}
		}

		private void DeleteResource()
		{
			if (m_indexBuffer != null) {
				// Runs only when a buffer exists, which matches the single AddResource call made
				// at creation.
				RemoveResource();
				m_indexBuffer.dispose();
				m_indexBuffer = null;
				m_size = 0;
			}
			// Cleared even when there was no buffer, so GetIndexBuffer returns null until the next
			// upload succeeds.
			m_ready = false;
		}

		protected override string ToString()
		{
			return "numIndices: " + m_numIndices;
		}

        private IndexBuffer3D m_indexBuffer;
        private int m_numIndices;
        private ByteArray m_srcByteArray;
        private Vector<uint> m_srcIndexArray;
	}
}
