/*
 * Wraps Stage3D cube textures and vertex buffers as tracked GPU resources that can be rebuilt
 * after the device context is lost. Each Create path validates its input and allocates the GPU
 * object through a private CreateResource. That method tries up to three times and registers the
 * resource size with the base class, after which data goes through upload methods that also try
 * three times. The source data (face bitmaps, compressed texture file, number Vector or ByteArray)
 * is kept so Recreate can free the old GPU object, allocate a new one with the stored dimensions
 * and upload the same data again. m_ready gates use of the result, and compressed cube uploads
 * leave it false for the textureReady handler.
 */
using System;
using System.Runtime.CompilerServices;

using engine.core;

using away3d;
using flash.display;
using flash.events;
using flash.geom;
using flash.utils;
using flash.display3D;
using flash.display3D.textures;

using _root;
using PlayScript.DynamicRuntime;

namespace engine.graphics.resources
{
    /// <summary>
    /// Holds one six-face cube texture whose faces are all square and the same size.
    /// </summary>
    public class RxGPUTextureCube: RxGPUTextureBase
    {
        /// <summary>
        /// Face indices, used to index m_srcFaceBitmaps and passed as the face argument of uploads;
        /// the cube-cross split fills them in this order.
        /// </summary>
        public const uint CUBE_FACE_POSX = 0;
        public const uint CUBE_FACE_NEGX = 1;
        public const uint CUBE_FACE_POSY = 2;
        public const uint CUBE_FACE_NEGY = 3;
        public const uint CUBE_FACE_POSZ = 4;
        public const uint CUBE_FACE_NEGZ = 5;

        /// <summary>
        /// Edge length in pixels of every face. Zero means no GPU texture was recorded, which
        /// Recreate checks before doing anything.
        /// </summary>
        private uint m_width;
        /// <summary>
        /// Mip level count: 1 for plain creation, otherwise the GenerateMipmaps result or the
        /// texture file's count. Recreate regenerates mips only when it is above 1.
        /// </summary>
        private uint m_mipmaps;
        private bool m_isRenderTarget;
        /// <summary>
        /// Six face bitmaps kept for Recreate. Once stored, this object owns them and Delete
        /// disposes them.
        /// </summary>
        private Vector<flash.display.BitmapData> m_srcFaceBitmaps;

        public RxGPUTextureCube()
        {
            m_width = 0;
            m_mipmaps = 0;
            m_srcFaceBitmaps = null;
        }

        public override int GetResourceTypeIdentifier()
        {
            return 1;
        }

        /// <summary>
        /// Allocates an empty cube texture with no source data, so a later Recreate fills it with
        /// transparent black. Fails if a texture already exists, if there is no context, or if
        /// allocation yields nothing. Only render targets are marked ready at once.
        /// </summary>
        public virtual bool Create(Stage3DProxy stage3DProxy, uint width, uint format, bool isRenderTarget)
        {
            if (m_texture != null)
                return false;

            if (stage3DProxy.context3D == null)
                return false;

            CreateResource(stage3DProxy, width, format, isRenderTarget);
            if (m_texture == null)
                return false;

            m_mipmaps = 1;
            m_srcFaceBitmaps = null;
            m_srcTextureFile = null;
            m_url = null;
            m_ready = isRenderTarget;
            return true;
        }

        /// <summary>
        /// Rebuilds the GPU texture with the stored width, format and render-target flag, then
        /// restores content from the kept source: face bitmaps first, then the texture file,
        /// otherwise a blank fill. Returns true when nothing had been created or when reallocation
        /// yields no texture; in that case m_ready stays false.
        /// </summary>
        public override bool Recreate(Stage3DProxy stage3DProxy)
        {
            m_ready = false;
            if (m_texture == null || m_width == 0)
                return true;

            DeleteResource();
            CreateResource(stage3DProxy, m_width, m_format, m_isRenderTarget);
            if (m_texture == null)
                return true;

            // A URL-loaded texture has its file reference dropped by OnTextureUploaded, so the
            // fresh texture is left unfilled and false is reported.
            if (m_url != null)
                return false;

            if (m_srcFaceBitmaps != null)
            {
                bool success = true;
                for (uint face = 0; face < 6; face++)
                {
                    // All six level-0 faces are uploaded even after one fails; the texture is
                    // ready only if every upload succeeded.
                    if (!UploadFromBitmapData(m_srcFaceBitmaps[face], face, 0))
                        success = false;
                }
                // Rebuilds levels 1 and up from the kept bitmaps. The returned count is not needed
                // because m_mipmaps already holds it.
                if (m_mipmaps > 1)
                    GenerateMipmaps(m_srcFaceBitmaps);
                m_ready = success;
            }
            else if (m_srcTextureFile != null)
            {
                UploadFromTextureFile(m_srcTextureFile);
            }
            else
            {
                // A width x width transparent black bitmap gives every face defined content. The
                // temporary bitmap is disposed right after the six uploads.
                flash.display.BitmapData blank = null;
                try {
                    blank = new flash.display.BitmapData((int) m_width, (int) m_width, true, 0);
                }
                catch (Exception __e) {
                    Error error = PlayScript.Support.ConvertException(__e);
                    RxLog.Error("RxGPUTextureCube: Failed to recreate", Object_fn.Object(
                        new string[] { "width", "errorMessage" },
                        new object[] { m_width, error.message }));
                    return false;
                }
                if (blank != null)
                {
                    for (uint face = 0; face < 6; face++)
                        UploadFromBitmapData(blank, face, 0);
                    blank.dispose();
                    blank = null;
                }
                // Empty textures count as ready only when used as render targets, matching Create.
                m_ready = m_isRenderTarget;
            }
            return true;
        }

        /// <summary>
        /// Builds a cube texture from exactly six square bitmaps of equal size; bitmaps[0]'s width
        /// sets the texture size. On success the Vector is stored, and Delete later disposes its
        /// bitmaps, so callers must not dispose them. When mipmaps are requested they are generated
        /// and uploaded before level 0.
        /// </summary>
        public virtual bool CreateFromCubeFaceBitmapData(Stage3DProxy stage3DProxy, Vector<flash.display.BitmapData> bitmaps, uint format, bool genMipmaps)
        {
            if (bitmaps == null || bitmaps.length != 6)
                return false;

            if (m_texture != null)
                return false;

            if (stage3DProxy.context3D == null)
                return false;

            uint width;
            // Reading a bitmap's size may throw. Any exception is logged and treated as invalid
            // input rather than propagated.
            try {
                width = (uint) bitmaps[0].width;
                for (uint face = 0; face < 6; face++)
                {
                    // Every face must be non-null and width x width. A set of 128x128 faces
                    // passes; one 128x64 face returns false before any GPU allocation.
                    if (bitmaps[face] == null || bitmaps[face].width != width || bitmaps[face].height != width)
                        return false;
                }
            }
            catch (Exception __e) {
                Error error = PlayScript.Support.ConvertException(__e);
                RxLog.Error("RxGPUTextureCube: Invalid BitmapData", Object_fn.Object(
                    new string[] { "errorMessage" },
                    new object[] { error.message }));
                return false;
            }

            // Cube textures built from bitmaps are never render targets.
            CreateResource(stage3DProxy, width, format, false);
            if (m_texture == null)
                return false;

            m_mipmaps = 1;
            if (genMipmaps)
                m_mipmaps = GenerateMipmaps(bitmaps);

            bool success = true;
            for (uint face = 0; face < 6; face++)
            {
                if (!UploadFromBitmapData(bitmaps[face], face, 0))
                    success = false;
            }

            // The bitmaps are stored even when an upload failed, so a later Recreate uploads them
            // again.
            m_srcFaceBitmaps = bitmaps;
            m_ready = success;
            return success;
        }

        /// <summary>
        /// Creates the texture from a compressed cubemap file, sized and formatted by the file. The
        /// file gains a reference, which OnTextureUploaded releases when a URL was given; without a
        /// URL the file is kept for Recreate. The return value reflects only whether the upload
        /// call went through, since m_ready is left false.
        /// </summary>
        public virtual bool CreateFromTextureFile(Stage3DProxy stage3DProxy, engine.graphics.texture.RxGPUTextureFileData textureFile, string url)
        {
            if (m_texture != null)
                return false;

            if (textureFile == null || !textureFile.IsCubemap())
                return false;

            if (stage3DProxy.context3D == null)
                return false;

            CreateResource(stage3DProxy, textureFile.GetWidth(), textureFile.GetFormatGPU(), false);
            if (m_texture == null)
                return false;

            // The level count comes from the file, because compressed data carries its own mips.
            m_mipmaps = textureFile.GetNumMipmaps();

            bool success = true;
            if (!UploadFromTextureFile(textureFile))
                success = false;

            // Set after the upload call. OnTextureUploaded checks m_url to decide whether to
            // release the file.
            m_url = url;
            m_srcTextureFile = textureFile;
            if (m_srcTextureFile != null)
                m_srcTextureFile.AddReference();

            return success;
        }

        /// <summary>
        /// Splits a vertical cross image, three faces wide and four tall, into six faces and
        /// forwards them to CreateFromCubeFaceBitmapData. Cells by (column, row): +Y (1,0); -X
        /// (0,1), +Z (1,1), +X (2,1); -Y (1,2); -Z (1,3).
        /// </summary>
        public virtual bool CreateFromVerticalCubeCrossBitmapData(Stage3DProxy stage3DProxy, flash.display.BitmapData cubeCross, uint format, bool genMipmaps)
        {
            if (cubeCross == null)
                return false;

            // Example: 384x512 passes because 4*384 == 3*512, giving 128-pixel faces; 512x512 is
            // rejected.
            if (4 * cubeCross.width != 3 * cubeCross.height)
                return false;

            double faceSize = cubeCross.width / 3.0;
            if (faceSize != System.Math.Floor(faceSize))
                return false;

            Vector<flash.display.BitmapData> faces = new Vector<flash.display.BitmapData>(6, true);
            for (uint face = 0; face < 6; face++)
                faces[face] = new flash.display.BitmapData((int) faceSize, (int) faceSize, cubeCross.transparent, 0);

            // Each draw shifts the cross so the wanted cell lands at the face bitmap's origin;
            // only the top-left faceSize square is kept.
            Matrix matrix = new Matrix(1, 0, 0, 1, 0, 0);

            // +X is column 2, row 1. For 128-pixel faces that gives tx = -256 and ty = -128.
            matrix.tx = -faceSize * 2;
            matrix.ty = -faceSize * 1;
            faces[CUBE_FACE_POSX].draw(cubeCross, matrix);

            matrix.tx = -faceSize * 0;
            matrix.ty = -faceSize * 1;
            faces[CUBE_FACE_NEGX].draw(cubeCross, matrix);

            matrix.tx = -faceSize * 1;
            matrix.ty = -faceSize * 0;
            faces[CUBE_FACE_POSY].draw(cubeCross, matrix);

            matrix.tx = -faceSize * 1;
            matrix.ty = -faceSize * 2;
            faces[CUBE_FACE_NEGY].draw(cubeCross, matrix);

            matrix.tx = -faceSize * 1;
            matrix.ty = -faceSize * 1;
            faces[CUBE_FACE_POSZ].draw(cubeCross, matrix);

            // -Z is the bottom cell (column 1, row 3) and is stored upside down. Negating both
            // axes turns it 180 degrees, and tx = 2f, ty = 4f map x in [f,2f] and y in [3f,4f]
            // onto [0,f].
            matrix.a = -1;
            matrix.d = -1;
            matrix.tx = faceSize * 2;
            matrix.ty = faceSize * 4;
            faces[CUBE_FACE_NEGZ].draw(cubeCross, matrix);

            // Dropping the local reference is enough on success, because the texture then holds
            // the bitmaps through m_srcFaceBitmaps.
            bool success = CreateFromCubeFaceBitmapData(stage3DProxy, faces, format, genMipmaps);
            faces = null;
            return success;
        }

        /// <summary>
        /// Uploads one face at one mip level, with up to three attempts. A failure is logged, with
        /// the bitmap's size and opacity, and returned as false only after the third attempt
        /// throws. Success on any attempt breaks out and returns true.
        /// </summary>
        public virtual bool UploadFromBitmapData(flash.display.BitmapData bitmap, uint face, uint mipLevel)
        {
            if (m_texture == null)
            {
                RxLog.Warning("RxGPUTextureCube: The cube texture to upload to is null!");
                return false;
            }

            bool success = true;
            // retries counts 3, 2, 1. An exception continues to the next attempt, while a clean
            // upload reaches the break.
            for (int retries = 3; retries > 0; retries--)
            {
                try
                {    ((CubeTexture) m_texture).uploadFromBitmapData(  bitmap,   face,   mipLevel,   false);
                }
                catch (Exception __e) {
                    Error error = PlayScript.Support.ConvertException(__e);
                    if (retries <= 1)
                    {
                        string bitmapInfo = "null";
                        if (bitmap != null)
                        {
                            // Describing the bitmap may itself throw. In that case "???" is logged
                            // instead, so the upload error is still reported.
                            try {
                                bitmapInfo = Convert.ToString(bitmap.width) + "x" + Convert.ToString(bitmap.height);
                                bitmapInfo = bitmapInfo + ((bitmap.transparent == false ? " opaque" : " transparent"));
                            }
                            catch (Exception __inner) {
                                Error e = PlayScript.Support.ConvertException(__inner);
                                bitmapInfo = "???";
                                RxLog.Info("bitmap.width/height: " + e.message);
                            }
                        }                        

                        RxLog.Error("RxGPUTextureCube: Texture upload failed", Object_fn.Object(
                            new string[] { "textureType", "width", "format", "bitmap", "face", "mipLevel", "message" },
                            new object[] { "Cubemap BitmapData", m_width, GetFormatStringStage3D(m_format), bitmapInfo, face, mipLevel, error.message }));
                        success = false;
                    }
                    continue;
                }
                break;
            }

            return success;
        }

        /// <summary>
        /// Same three-attempt pattern as UploadFromBitmapData, for raw face data read from offset.
        /// The logged data size is the ByteArray length.
        /// </summary>
        public virtual bool UploadFromByteArray(ByteArray data, uint offset, uint face, uint mipLevel)
        {
            if (m_texture == null)
            {
                RxLog.Warning("RxGPUTextureCube: The cube texture to upload to is null!");
                return false;
            }

            bool success = true;
            for (int retries = 3; retries > 0; retries--)
            {
                try
                {    ((CubeTexture) m_texture).uploadFromByteArray(  data,   offset,   face,   mipLevel);
                }
                catch (Exception __e) {
                    Error error = PlayScript.Support.ConvertException(__e);
                    if (retries <= 1)
                    {
                        string byteArrayInfo = "null";
                        if (data != null)
                        {
                            try {
                                byteArrayInfo = Convert.ToString(data.length);
                            }
                            catch (Exception __inner) {
                                Error e = PlayScript.Support.ConvertException(__inner);
                                byteArrayInfo = "???";
                                RxLog.Info("data.length: " + e.message);
                            }
                        }                        
                        
                        RxLog.Error("RxGPUTextureCube: Texture upload failed", Object_fn.Object(
                            new string[] { "textureType", "width", "format", "data", "offset", "face", "mipLevel", "message" },
                            new object[] { "Cubemap ByteArray", m_width, GetFormatStringStage3D(m_format), byteArrayInfo, offset, face, mipLevel, error.message }));
                        success = false;
                    }
                    continue;
                }
                break;
            }

            return success;
        }
    
        /// <summary>
        /// Starts a compressed upload of all faces and mips from the file's data, with up to three
        /// attempts. The textureReady and error listeners are added only when none of that type is
        /// registered, so repeated uploads, such as from Recreate, don't stack handlers. m_ready is
        /// cleared whatever the outcome, so readiness is left to the textureReady handler.
        /// </summary>
        public virtual bool UploadFromTextureFile(engine.graphics.texture.RxGPUTextureFileData textureFile)
		{
            if (m_texture == null)
            {
                RxLog.Warning("RxGPUTextureCube: The texture to upload to is null!");
                return false;
            }

            if (textureFile == null)
            {
                RxLog.Warning("RxGPUTextureCube: The RxGPUTextureFile to upload from is null!");
                return false;
            }

            if (textureFile.IsCubemap() == false)
            {
                RxLog.Warning("RxGPUTextureCube: The RxGPUTextureFile to upload from is not a cubemap!");
                return false;
            }

            ByteArray data = textureFile.GetData();
            if (data == null)
            {
                RxLog.Warning("RxGPUTextureCube: The RxGPUTextureFile data to upload from is null!");
                return false;
            }

			bool success = true;
            for (int retries = 3; retries > 0; retries--)
			{
				try
				{	if (((EventDispatcher) m_texture).hasEventListener("textureReady") == false) {
						((EventDispatcher) m_texture).addEventListener("textureReady", new Action<Event>(OnTextureUploaded));
					}
					if (((EventDispatcher) m_texture).hasEventListener("error") == false) {
						((EventDispatcher) m_texture).addEventListener("error", new Action<ErrorEvent>(OnTextureUploadError));
					}
					
                    ((CubeTexture) m_texture).uploadCompressedTextureFromByteArray(  data,  (uint) 0,  true);

					m_mipFilter = (uint) (m_texture.mipLevels <= 1 ? 0 : 16);
				}
				catch (Exception __e) {
					Error error = PlayScript.Support.ConvertException(__e);
					if (retries <= 1)
					{
                        string byteArrayInfo = "null";
                        if (byteArrayInfo != null)
                        {
                            try {
                                byteArrayInfo = Convert.ToString(data.length);
                            }
                            catch (Exception __inner) {
                                Error e = PlayScript.Support.ConvertException(__inner);
                                byteArrayInfo = "???";
                                RxLog.Info("data.length: " + e.message);
                            }
                        }

						RxLog.Error("RxGPUTextureCube: Texture upload failed", Object_fn.Object(
							new string[] { "textureType", "width", "format", "data", "message" },
							new object[] { "Cubemap Compressed", m_width, GetFormatStringStage3D(m_format), byteArrayInfo, error.message }));
						success = false;
					}
					continue;
				}
				break;
			}
			
			m_ready = false;

			return success;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Inline]
        public virtual uint GetWidth()
        {
            return m_width;
        }

        /// <summary>
        /// Replaces one stored face without disposing the previous bitmap. Nothing happens for
        /// textures that keep no face set, such as file-based or empty ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Inline]
        public virtual void SetSrcFaceBitmap(uint face, flash.display.BitmapData bitmap)
        {
            if (m_srcFaceBitmaps != null)
                m_srcFaceBitmaps[face] = bitmap;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Inline]
        public virtual flash.display.BitmapData GetSrcFaceBitmap(uint face)
        {
            // Returns null for textures not built from face bitmaps.
            return m_srcFaceBitmaps == null ? null : m_srcFaceBitmaps[face];
        }

        /// <summary>
        /// Disposes the owned face bitmaps and zeroes the width before the base cleanup. The zero
        /// width makes a later Recreate return early.
        /// </summary>
        protected override void Delete()
        {
            m_width = 0;
            if (m_srcFaceBitmaps != null)
            {
                for (uint face = 0; face < 6; face++)
                {
                    if (m_srcFaceBitmaps[face] != null)
                    {
                        m_srcFaceBitmaps[face].dispose();
                        m_srcFaceBitmaps[face] = null;
                    }
                }
                m_srcFaceBitmaps = null;
            }
            base.Delete();
        }

        /// <summary>
        /// Drops the file reference taken in CreateFromTextureFile once the upload finishes, but
        /// only for URL-loaded textures. Files given without a URL stay referenced, so Recreate can
        /// upload them again.
        /// </summary>
        protected override void OnTextureUploaded(Event @event)
        {
            base.OnTextureUploaded(@event);
            if (m_url != null && m_srcTextureFile != null)
            {
                m_srcTextureFile.Release();
                m_srcTextureFile = null;
            }
        }

        /// <summary>
        /// Builds levels 1 and up by drawing each face scaled down from the full-size source,
        /// halving scale and size each round until size reaches zero. Returns the total level count
        /// including level 0: a width of 256 uploads sizes 128 down to 1 as levels 1 to 8 and
        /// returns 9. It reads m_width, so CreateResource must run first.
        /// </summary>
        private uint GenerateMipmaps(Vector<flash.display.BitmapData> bitmaps)
        {
            Matrix scale = new Matrix(0.5, 0, 0, 0.5, 0, 0);
            uint size = m_width >> 1;
            uint mipLevel = 1;
            while (size != 0)
            {
                // One scratch bitmap per level is shared by all six faces, with transparency taken
                // from face 0.
                flash.display.BitmapData mip = new flash.display.BitmapData((int) size, (int) size, bitmaps[0].transparent, 0);
                for (uint face = 0; face < 6; face++)
                {
                    mip.draw(bitmaps[face], scale);
                    UploadFromBitmapData(mip, face, mipLevel);
                }
                mip.dispose();
                // The scale is relative to the full-size face, so it goes 0.5, 0.25 and so on
                // instead of staying at 0.5.
                scale.scale(0.5, 0.5);
                size = size >> 1;
                mipLevel++;
            }
            return mipLevel;
        }

        /// <summary>
        /// Allocates the cube texture only when the device is ready and the resource limit allows,
        /// with up to three attempts. If the third attempt throws, it logs and returns with nothing
        /// recorded. Otherwise it stores the dimensions and registers the resource. If the device
        /// isn't ready nothing happens, and callers detect this by checking m_texture.
        /// </summary>
        private void CreateResource(Stage3DProxy stage3DProxy, uint width, uint format, bool isRenderTarget)
        {
            if (stage3DProxy.IsDeviceReady() && !IsResourceLimitReached())
            {
                for (int retries = 3; retries > 0; retries--)
                {
                    try {
                        m_texture = stage3DProxy.context3D.createCubeTexture((int) width, GetFormatStringStage3D(format), isRenderTarget, 0);
                    }
                    catch (Exception __e) {
                        Error error = PlayScript.Support.ConvertException(__e);
                        if (retries == 1)
                        {
                            RxLog.Error("RxGPUTextureCube: Create failed", Object_fn.Object(
                                new string[] { "width", "format", "isRenderTarget", "errorMessage" },
                                new object[] { width, GetFormatStringStage3D(format), isRenderTarget, error.message }));
                            return;
                        }
                    }
                    if (m_texture != null)
                        break;
                }

                m_width = width;
                m_format = format;
                m_isRenderTarget = isRenderTarget;
                m_formatBpp = GetDefaultBitsPerPixel(format);

                uint mipmapCount = 1;
                // mipmapCount is fixed at 1, so the tracked size counts six faces at base level
                // only.
                m_size = 6 * ComputeSize(m_width, m_width, m_format, m_formatBpp, mipmapCount);
                AddResource();
            }
        }

        protected override string ToString()
        {
            return "width: " + PSConverter.ImplicitToString((object) m_width) + " mipmaps: " + PSConverter.ImplicitToString((object) m_mipmaps) + " URL:" + m_url;
        }
    }
}
namespace engine.graphics.resources
{
    /// <summary>
    /// GPU vertex buffer with an interleaved layout described by one format string per component.
    /// Sizes are in bytes; offsets are in 32-bit words.
    /// </summary>
    public class RxGPUVertexBuffer : RxGPUResource
    {
        private VertexBuffer3D m_vertexBuffer;
        private Vector<string> m_componentFormats;
        private Vector<int> m_componentOffsets;
        private int m_numComponents;
        private int m_vertexSize;
        private int m_numVertices;
        private bool m_isDynamic;
        private ByteArray m_srcByteArray;
        /// <summary>
        /// Last uploaded source, either a ByteArray or a number Vector but never both, kept with
        /// its vertex range so Recreate can upload it again.
        /// </summary>
        private Vector<double> m_srcNumberArray;
        private int m_srcStartVertex;
        private int m_srcNumVertices;

        public RxGPUVertexBuffer()
        {
        }

        /// <summary>
        /// Byte size of one component. Any unrecognised format counts as 0 and adds nothing to the
        /// vertex size.
        /// </summary>
        public static int GetVertexComponentSize(string format)
        {
            switch (format)
            {
                case "bytes4":
                    return 4;
                case "float1":
                    return 4;
                case "float2":
                    return 8;
                case "float3":
                    return 12;
                case "float4":
                    return 16;
            }
            return 0;
        }

        /// <summary>
        /// Sums component sizes: float3 + float2 + bytes4 gives 12 + 8 + 4 = 24 bytes. A null list
        /// throws on reading its length.
        /// </summary>
        public static int GetVertexBufferSize(Vector<string> componentFormats)
        {
            int size = 0;
            for (int i = 0; i < componentFormats.length; i++)
                size += GetVertexComponentSize(componentFormats[i]);
            return size;
        }

        public override int GetResourceTypeIdentifier()
        {
            return 2;
        }

        /// <summary>
        /// Records the layout and allocates the buffer. Each offset is the running byte total
        /// divided by 4, so float3, float2, bytes4 gives offsets 0, 3 and 5 and a 24-byte vertex,
        /// which is 6 words. A layout made only of unknown formats gives size 0 and fails. The
        /// result says whether a GPU buffer now exists; the layout is kept either way.
        /// </summary>
        public virtual bool Create(Stage3DProxy stage3DProxy, int numVertices, Vector<string> componentFormats, bool isDynamic = false)
        {
            if (componentFormats == null)
            {
                RxLog.Error("RxGPUVertexBuffer: Component formats not specified");
                return false;
            }

            m_isDynamic = isDynamic;
            m_numVertices = numVertices;
            m_componentFormats = componentFormats;
            m_componentOffsets = new Vector<int>(componentFormats.length, true);
            m_numComponents = (int) m_componentFormats.length;
            m_vertexSize = 0;
            for (int i = 0; i < componentFormats.length; i++)
            {
                m_componentOffsets[i] = m_vertexSize >> 2;
                m_vertexSize += GetVertexComponentSize(m_componentFormats[i]);
            }

            if (m_vertexSize == 0)
            {
                RxLog.Error("RxGPUVertexBuffer: Illegal vertex size");
                return false;
            }

            CreateResource(stage3DProxy, numVertices, isDynamic);

            // Dynamic buffers get a zero-filled upload of m_size bytes so they hold defined data.
            // The source is then cleared, so Recreate takes its dynamic branch instead of
            // re-uploading this scratch array.
            if (m_isDynamic)
            {
                ByteArray emptyData = new ByteArray();
                emptyData.mLeakDebug = "VertexBuffer 120";
                emptyData.length = m_size;
                UploadFromByteArray(emptyData, 0, m_numVertices);
                m_srcByteArray = null;
                emptyData.clear();
                emptyData = null;
            }

            return m_vertexBuffer != null;
        }

        /// <summary>
        /// Frees and reallocates with the stored count and usage, then re-uploads the last source.
        /// The order is ByteArray, then number Vector, then a zero fill for dynamic buffers. Always
        /// returns true; m_ready shows whether a re-upload succeeded.
        /// </summary>
        public override bool Recreate(Stage3DProxy stage3DProxy)
        {
            DeleteResource();
            CreateResource(stage3DProxy, m_numVertices, m_isDynamic);

            if (m_srcByteArray != null)
            {
                m_srcByteArray.position = 0;
                UploadFromByteArray(m_srcByteArray, m_srcStartVertex, m_srcNumVertices);
            }
            else if (m_srcNumberArray != null)
            {
                UploadFromVector(m_srcNumberArray, m_srcStartVertex, m_srcNumVertices);
            }
            else if (m_isDynamic)
            {
                ByteArray emptyData = new ByteArray();
                emptyData.length = m_size;
                UploadFromByteArray(emptyData, 0, m_numVertices);
                m_srcByteArray = null;
                emptyData.clear();
                emptyData = null;
            }
            return true;
        }

        /// <summary>
        /// Uploads numVertices vertices starting at startVertex from a Vector of numbers, where 0
        /// means the whole buffer. The Vector must hold exactly (vertexSize/4)*numVertices values,
        /// so 10 vertices of 6 words need 60. If no check fails, the Vector and range are stored
        /// for Recreate even when there is no GPU buffer.
        /// </summary>
        public virtual void UploadFromVector(Vector<double> data, int startVertex = 0, int numVertices = 0)
        {
            if (m_vertexBuffer != null)
            {
                m_ready = false;
        
                if (numVertices == 0)
                    numVertices = m_numVertices;
                
                // With 100 vertices, a startVertex of 90 and 20 vertices gives 110 > 100 and is
                // rejected.
                if (startVertex + numVertices > m_numVertices)
                {
                    RxLog.Error("RxGPUVertexBuffer: Vertex buffer overflow", Object_fn.Object(
                        new string[] { "dataVertices", "numVertices" },
                        new object[] { startVertex + numVertices, m_numVertices }));
                    return;
                }
                
                int numVertexComponents = (m_vertexSize >> 2) * numVertices;
                if ((int) data.length != numVertexComponents)
                {
                    RxLog.Error("RxGPUVertexBuffer: Data size msismatch", Object_fn.Object(
                        new string[] { "dataLength", "numVertexComponents" },
                        new object[] { data.length, numVertexComponents }));
                    return;
                }

                int retries;
                for (  retries = 3; retries > 0;  --retries) {
                    try {
                        m_vertexBuffer.uploadFromVector(data, startVertex, numVertices);
                        m_ready = true;
                    }
                    catch (Exception __e) {
                        Error error = PlayScript.Support.ConvertException(__e);
                        if (retries <= 1)
                        {
                            RxLog.Error("RxGPUVertexBuffer: Upload failed", Object_fn.Object(
                                new string[] { "vertexSize", "numVertices", "dataLength", "errorMessage" },
                                new object[] { m_vertexSize, numVertices, data.length, error.message }));
                        }
                        continue;
                    }
                    break;
                }
                // retries is still 3 only if the first attempt succeeded, and 0 after three
                // failures, when m_ready is false. The warning therefore marks a success after a
                // retry.
                if  ( (m_ready) && (retries < 3) )
                    RxLog.Warning("RxGPUVertexBuffer: upload retry occurred");
            }

            m_srcByteArray  = null;
            m_srcNumberArray = data;
            m_srcStartVertex = startVertex;
            m_srcNumVertices = numVertices;
        }

        /// <summary>
        /// ByteArray variant. data needs at least vertexSize*numVertices bytes, and larger arrays
        /// are accepted. Reading always starts at byte 0; startVertex sets only the destination
        /// vertex.
        /// </summary>
        public virtual void UploadFromByteArray(ByteArray data,  int startVertex = 0, int numVertices = 0)
        {
            if (m_vertexBuffer != null)
            {
                m_ready = false;
        
                if (numVertices == 0)
                    numVertices = m_numVertices;
                
                if (startVertex + numVertices > m_numVertices)
                {
                    RxLog.Error("RxGPUVertexBuffer: Vertex buffer overflow", Object_fn.Object(
                        new string[] { "dataVertices", "numVertices" },
                        new object[] { startVertex + numVertices, m_numVertices }));
                    return;
                }
                
                int numBytes = m_vertexSize * numVertices;
                if ((int) data.length < numBytes)
                {
                    RxLog.Error("RxGPUVertexBuffer: Insufficient data", Object_fn.Object(
                        new string[] { "dataLength", "numVertices", "vertexSize" },
                        new object[] { data.length, m_numVertices, m_vertexSize }));
                    return;
                }

                int retries;
                for (  retries = 3; retries > 0;  --retries) {
                    try {
                        m_vertexBuffer.uploadFromByteArray(data, 0, startVertex, numVertices);
                        m_ready = true;
                    }
                    catch (Exception __e) {
                        Error error = PlayScript.Support.ConvertException(__e);
                        if (retries <= 1)
                        {
                            RxLog.Error("RxGPUVertexBuffer: Upload failed.", Object_fn.Object(
                                new string[] { "vertexSize", "numVertices", "dataLength", "errorMessage" },
                                new object[] { m_vertexSize, numVertices, data.length, error.message }));
                        }
                        continue;
                    }
                    break;
                }
                if  ( (m_ready) && (retries < 3) )
                    RxLog.Warning("RxGPUVertexBuffer: upload retry occurred");
            }

            // Keeps the caller's array itself, and Delete later calls clear on it.
            m_srcByteArray  = data;
            m_srcNumberArray = null;
            m_srcStartVertex = startVertex;
            m_srcNumVertices = numVertices;
        }        

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Inline]
        public virtual void SetSrcByteArray(ByteArray data)
        {
            m_srcByteArray = data;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Inline]
        public virtual ByteArray GetSrcByteArray()
        {
            return m_srcByteArray;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Inline]
        public virtual VertexBuffer3D GetVertexBuffer()
        {
            // Null until an upload has succeeded, so a buffer that exists but holds no data is
            // never handed out.
            return m_ready ? m_vertexBuffer : null;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Inline]
        public virtual string GetComponentFormat(int component)
        {
            return m_componentFormats[component];
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Inline]
        public virtual int GetComponentOffset(int component)
        {
            return m_componentOffsets[component];
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Inline]
        public virtual int GetNumComponents()
        {
            return m_numComponents;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Inline]
        public virtual int GetNumVertices()
        {
            return m_numVertices;
        }

        /// <summary>
        /// Frees the GPU buffer and empties the stored ByteArray; the number Vector is only
        /// dropped.
        /// </summary>
        protected override void Delete()
        {
            DeleteResource();
            m_componentFormats = null;
            m_numComponents = 0;
            m_vertexSize = 0;
            if (m_srcByteArray != null)
            {
                m_srcByteArray.clear();
                m_srcByteArray = null;
            }
            m_srcNumberArray = null;
            base.Delete();
        }

        /// <summary>
        /// Allocates with vertexSize/4 words per vertex and dynamic or static usage, with up to
        /// three attempts. It refuses when a buffer already exists, which is why Recreate deletes
        /// first. After three failures it logs and returns without recording the count or size. On
        /// success it stores numVertices, sets m_size to vertexSize*numVertices bytes and registers
        /// the resource.
        /// </summary>
        private void CreateResource(Stage3DProxy stage3DProxy, int numVertices, bool isDynamic)
        {
            if (m_vertexBuffer != null)
            {
                RxLog.Warning("RxGPUVertexBuffer: Overwriting existing resource");
                return;
            }

            m_ready = false;
            if (stage3DProxy.IsDeviceReady() && !IsResourceLimitReached())
            {
                int retries;
                for (  retries = 3; retries > 0;  --retries) {
                    try {
                        m_vertexBuffer = stage3DProxy.context3D.createVertexBuffer(numVertices, m_vertexSize >> 2, isDynamic ? "dynamicDraw" : "staticDraw");
                    }
                    catch (Exception __e) {
                        Error error = PlayScript.Support.ConvertException(__e);
                        if (retries == 1)
                        {
                            RxLog.Error("RxGPUVertexBuffer: Failed to create vertex buffer", Object_fn.Object(
                                new string[] { "numVertices", "vertexSize", "errorMessage" },
                                new object[] { numVertices, m_vertexSize, error.message }));
                            return;
                        }
                        continue;
                    }
                    break;
                }
                // A value below 3 means at least one earlier attempt threw before one succeeded.
                if (retries < 3)
                    RxLog.Warning("RxGPUVertexBuffer: create retry occurred");

                m_numVertices = numVertices;
                m_size = (uint) (m_vertexSize * numVertices);
                AddResource();
            }
        }

        /// <summary>
        /// Unregisters before disposing and zeroes m_size. m_ready is cleared even when no buffer
        /// existed.
        /// </summary>
        private void DeleteResource()
        {
            if (m_vertexBuffer != null)
            {
                RemoveResource();
                m_vertexBuffer.dispose();
                m_vertexBuffer = null;
                m_size = 0;
            }
            m_ready = false;
        }

        protected override string ToString()
        {
            return "vertexSize: " + PSConverter.ImplicitToString((object) m_vertexSize) + " numVertices: " + PSConverter.ImplicitToString((object) m_numVertices) + " isDynamic:" + PSConverter.ImplicitToString((object) m_isDynamic);
        }
    }
}
