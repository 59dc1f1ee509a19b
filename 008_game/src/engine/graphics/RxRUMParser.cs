/*
 * Reads a binary RUM asset and builds engine objects from it: meshes, mesh instances, materials,
 * textures, skeletons, key frame sets and animation sequences. Parse checks the tag, version and
 * size header, inflates the zlib body, then walks records that each start with a type and a
 * length. Every object built is appended to a reference list whose slot 0 is null, so later
 * records such as materials and instances point to earlier ones by index. Each object is also
 * handed to the optional callback as soon as it exists. A static LOD setting, the tangent count
 * and an animation-only flag change what is built.
 */
using System;
using System.Linq;

using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

using flash.geom;
using flash.events;
using flash.utils;
using flash.net;
using flash.system;

using away3d;





using away3d.containers;

using away3d.skeleton;








using engine.core;
using engine.loader;
using engine.graphics;
using engine.math;
using engine.asset;
using engine.graphics.resources;
using engine.graphics.material;
using m3d = engine.math;

namespace engine.graphics
{
   /// <summary>
   /// Each instance handles a single parse: the reference list and the callback are dropped at the
   /// end of _parse, so the constructor's arguments apply to one file.
   /// </summary>
   public class RxRUMParser : _root.Object
   {
      
      //===================
      // PUBLIC
      //===================
      
      public RxRUMParser( string url, int numTangentVectors, RxAssetManager assetManager, bool isAnimationOnly, RxCallback assetCallback )
{
         m_url = url;
         m_numTangentVectors = numTangentVectors;
         m_assetManager = assetManager;
         m_isAnimationOnly = isAnimationOnly;
         m_assetCallback = assetCallback;
         // Slot 0 holds null so that file references are 1-based: a stored reference of 0 resolves
         // to null, and the first object built lands at index 1.
         m_reference = new Vector<object>();
         m_reference.push(null);
}
      
      /// <summary>
      /// Returns false on any exception thrown inside _parse and logs the URL, so malformed data
      /// reports failure instead of throwing to the caller.
      /// </summary>
      public virtual  bool Parse( ByteArray data )
{
         bool loaded;
         try {
            loaded = _parse(data);
         }
         catch ( Exception e ) {
            RxLog.Error("RxRUMParser: Exception during parse", _root.Object_fn.Object(new string[]{"url"}, new object[]{m_url}));
            return false;
}
         return loaded;
}
      
      private   bool _parse( ByteArray data )
{ unchecked {
         // Header layout: three tag bytes, a major and a minor version byte, four skipped 32-bit
         // words, then the compressed size, which must equal exactly the bytes left in data.
         string tag = data.readUTFBytes(3);
         if ( tag != "RUM" ) {
            RxLog.Error("RxRUMParser: Invalid file", _root.Object_fn.Object(new string[]{"url"}, new object[]{m_url}));
            return false;
}
         
         // Check version.
         int vmajor = (int)data.readUnsignedByte();
         int vminor = (int)data.readUnsignedByte();
         if ( vmajor != RUM_VERSION_MAJOR || vminor != RUM_VERSION_MINOR ) {
            RxLog.Error("RxRUMParser: Incorrect version", _root.Object_fn.Object(new string[]{"url"}, new object[]{m_url}));
            return false;
}
         
         // Header size, skip over data.
         data.readUnsignedInt();
         data.readUnsignedInt();
         data.readUnsignedInt();
         data.readUnsignedInt();
         
         // Compressed file size.
         int compressedSize = (int)data.readUnsignedInt();
         // The size check runs before decompression, so trailing or missing bytes fail the parse
         // here.
         if ( compressedSize != data.bytesAvailable ) {
            RxLog.Error("RxRUMParser: Invalid file size", _root.Object_fn.Object(new string[]{"url"}, new object[]{m_url}));
            return false;
}
         
         // Decompress remaining data.
         ByteArray body = new ByteArray();
         // The input array is emptied after its remainder is copied, so the caller's ByteArray
         // holds nothing once parsing passes this point.
         data.readBytes(body, 0, data.bytesAvailable);
         data.clear();
         data = null;
         
         try {
            body.uncompress(CompressionAlgorithm.ZLIB);
         }
         catch ( Exception e ) {
            RxLog.Error("RxRUMParser: Decompression failed", _root.Object_fn.Object(new string[]{"url"}, new object[]{m_url}));
            return false;
}
         
         // Parse mesh data.
         object obj;
         uint id;
         uint type;
         uint length;
         while ( body.bytesAvailable > 0 ) {
            obj = null;
            id = body.readUnsignedInt();
            // Each record starts with one 32-bit word: the top 4 bits give the type and the low 28
            // bits the byte length of the record body. For example 0x50000120 is type 5 (mesh)
            // with 288 bytes. The length is used only to skip records; parsed records rely on
            // their parser reading exactly that many bytes.
            type = id >> 28;
            length = id & 0x0fffffff;
            
            switch ( type ) {
               case RUM_OBJECT_MESH:
                  // In animation-only mode, mesh, instance, material and texture records are
                  // skipped by length without taking a reference slot, so only skeleton data is
                  // built.
                  if ( m_isAnimationOnly == false ) {
                     obj = parseMeshData(body);
                  }
                  else {
                     body.position += length;
                  }
                  break;
               case RUM_OBJECT_MESH_INSTANCE:
                  if ( m_isAnimationOnly == false ) {
                     obj = parseMeshInstance(body);
                  }
                  else {
                     body.position += length;
                  }
                  break;
               case RUM_OBJECT_MATERIAL:
                  if ( m_isAnimationOnly == false ) {
                     obj = parseMaterial(body);
                  }
                  else {
                     body.position += length;
                  }
                  break;
               case RUM_OBJECT_TEXTURE:
                  if ( m_isAnimationOnly == false ) {
                     obj = parseTexture(body);
                  }
                  else {
                     body.position += length;
                  }
                  break;
               // Skeleton, key frame and animation records are parsed in every mode.
               case RUM_OBJECT_SKELETON:
                  obj = parseSkeleton(body);
                  break;
               case RUM_OBJECT_SKELETON_KEY_FRAMES:
                  obj = parseSkeletonKeyFrames(body);
                  break;
               case RUM_OBJECT_SKELETON_ANIMATION:
                  obj = parseSkeletonAnimation(body);
                  break;
               // Types not listed are skipped by their length and add no reference slot.
               default:
                  body.position += length;
                  break;
}
            
            // Only non-null results are appended, so a skipped or failed record does not consume
            // an index; later references count only objects that were actually built.
            if ( obj != null ) {
               m_reference.push(obj);
}
}
         body.clear();
         
         // Cleanup.
         m_skeleton = null;
         m_skeletonKeyFrames = null;
         
         m_assetCallback = null;
         m_reference.length = 0;
         m_reference = null;
         
         return true;
} }
      
      /// <summary>
      /// Sets a static level-of-detail choice shared by every parser; parseMeshData switches to the
      /// reduced index buffer only when it is 1. It must be set before parsing to affect a file.
      /// </summary>
      public static  void SetLOD( int lod )
{
         s_lod = lod;
}
      
      //===================
      // PRIVATE
      //===================
      
      private   RxMaterial parseMaterial( ByteArray body )
{
         // Diffuse (packed colour).
         body.readUnsignedInt();
         
         // Texture reference.
         int texRef = (int)body.readUnsignedInt();
         
         // Threshold.
         double threshold = body.readFloat();
         
         // Flags.
         int flags = (int)body.readUnsignedInt();
         // Material record: packed diffuse colour (read and dropped), 32-bit texture reference,
         // float alpha threshold, 32-bit flags; the alpha-blending bit selects blending.
         bool alphaBlend = !( ( flags & MATERIAL_FLAGS_ALPHA_BLENDING ) == 0 );
         
         // The texture reference indexes m_reference; 0 gives null, and a reference to a non-image
         // object also gives null through the as cast, leaving the material untextured.
         RxAssetImage asset = m_reference[texRef] as RxAssetImage;
         
         RxMaterial mat = new RxMaterial();
         RxMaterialPass pass = mat.GetPass(0);
         
         if ( asset != null ) {
            // if the GPU texture has not been created, let's at least pass it the total asset, so that when it does create the GPU texture, it can reload it
            RxGPUTexture2D gpu = asset.GetGPUTexture();
            if ( gpu != null ) {
               mat.SetTexture(gpu);
}
            else {
               mat.SetTextureAsset(asset);
}
}
         
         if ( alphaBlend == true ) {
            // Standard source-alpha blending; without the flag the pass keeps its default blend
            // mode.
            pass.SetBlendMode(Context3DBlendFactor.SOURCE_ALPHA, Context3DBlendFactor.ONE_MINUS_SOURCE_ALPHA);
}
         
         pass.SetAlphaThreshold(threshold);
         
         // The callback sees each object as soon as it is built, before _parse appends it to the
         // reference list.
         if ( m_assetCallback != null ) {
            m_assetCallback.m_function(mat);
}
         
         return mat;
}
      
      private   RxAssetImage parseTexture( ByteArray body )
{
         // The top bit of the size word marks an embedded texture and the low 31 bits give a byte
         // count: 0x80000400 is an embedded image of 1024 bytes, while 0x00000020 is a 32-byte
         // texture path.
         uint textureSize = body.readUnsignedInt();
         bool embedded = !( ( textureSize & 0x80000000 ) == 0 );
         textureSize &= 0x7fffffff;
         
         RxAssetImage assetImage;
         if ( embedded == true ) {
            // Embedded, load from RUM data.
            ByteArray textureData = new ByteArray();
            // Embedded images are built from the bytes in the file and registered with the manager
            // when one is given; a warning is logged for each.
            body.readBytes(textureData, 0, textureSize);
            assetImage = new RxAssetImage(RxAssetImage.FORMAT_GPU_COMPRESSED_AUTO);
            assetImage.InitFromByteArray(m_url + " (embedded)", textureData, (int) textureData.length);
            if ( m_assetManager != null ) {
               m_assetManager.AddAssetReference(assetImage);
}
            RxLog.Warning("RxRumParser: Embedded texture found", _root.Object_fn.Object(new string[]{"url"}, new object[]{m_url}));
}
         else {
            string textureUrl = body.readUTFBytes(textureSize);
            // The path is normalised and mapped to its GPU texture URL; matches against the test
            // texture names only log an error, and loading continues.
            textureUrl = RxFilePath.NormalizeURL(textureUrl);
            
            string atfUrl = RxFilePath.GetGpuTextureUrl(textureUrl);
            
            if ( _root.String.indexOf(textureUrl, "t:/") != -1 || _root.String.indexOf(textureUrl, "tile_test.") != -1 || _root.String.indexOf(atfUrl, "t:/") != -1 || _root.String.indexOf(atfUrl, "tile_test.") != -1 ) {
               RxLog.Error("RxRumParser: Found RUM file using Test Texture", _root.Object_fn.Object(new string[]{"rum_url", "tex_url", "atf_url"}, new object[]{m_url, textureUrl, atfUrl}));
}
            
            if ( m_assetManager != null ) {
               // With a manager the image is loaded through it so it is tracked as a shared asset;
               // otherwise it is loaded directly.
               assetImage = m_assetManager.LoadAsset(typeof(RxAssetImage), atfUrl, 1, RxAssetImage.TYPE_GPU_TEXTURE) as RxAssetImage;
}
            else {
               assetImage = RxAssetImage.Load(atfUrl, 1, RxAssetImage.TYPE_GPU_TEXTURE);
}
}
         
         if ( m_assetCallback != null ) {
            m_assetCallback.m_function(assetImage);
}
         
         return assetImage;
}
      
      private   Skeleton parseSkeleton( ByteArray body )
{
         // Skeleton record: a 16-bit joint count, then per joint a parent index, a name and its
         // rotation and translation.
         int numJoints = (int)body.readUnsignedShort();
         Skeleton skeleton = new Skeleton((uint)numJoints);
         
         int nameLen;
         int i;
         for ( i = 0; ( i < numJoints ); i++ ) {
            SkeletonJoint joint = skeleton.GetJoint((uint)i);
            
            // Parents are stored plus one, so a stored 0 becomes -1 for a root joint and a stored
            // 3 becomes joint 2.
            joint.parentIndex = PSConverter.ToInt( ((double)body.readUnsignedShort()) - 1.0 );
            nameLen = (int)body.readUnsignedShort();
            // A name length of 0 leaves the joint unnamed (null).
            joint.name = ( nameLen <= 0 ) ? null : body.readUTFBytes((uint)nameLen);
            
            // On a failed read the partly built skeleton is deleted and null returned; _parse then
            // adds no reference slot for it and reads on from wherever the stream stopped.
            if ( skeleton.ReadJointRotTrans((uint)i, body) == false ) {
               skeleton.Delete();
               return null;
}
}
         
         m_skeleton = skeleton;
         
         if ( m_assetCallback != null ) {
            m_assetCallback.m_function(skeleton);
}
         
         return skeleton;
}
      
      private   SkeletonKeyFrames parseSkeletonKeyFrames( ByteArray body )
{
         // The file stores the joint count before the frame count, while the constructor takes
         // frames first.
         uint numJoints = body.readUnsignedShort();
         uint numFrames = body.readUnsignedShort();
         SkeletonKeyFrames kf = new SkeletonKeyFrames(numFrames, numJoints);
         
         // The bounding box is read before the key frame data; a failed data read deletes the
         // object and returns null without updating m_skeletonKeyFrames.
         kf.ReadBBox(body);
         if ( kf.ReadKeyFrameData(body) == false ) {
            kf.Delete();
            return null;
}
         
         // Later animation records in the same file attach to these key frames, so key frames must
         // come before the sequences that use them.
         m_skeletonKeyFrames = kf;
         
         if ( m_assetCallback != null ) {
            m_assetCallback.m_function(kf);
}
         
         return kf;
}
      
      private   SkeletonAnimationSequence parseSkeletonAnimation( ByteArray body )
{
         int nameLen = (int)body.readUnsignedShort();
         string name = ( nameLen <= 0 ) ? null : body.readUTFBytes((uint)nameLen);
         // The sequence refers to the most recent key frames in this file; if none have been
         // parsed it receives null.
         SkeletonAnimationSequence animSeq = new SkeletonAnimationSequence(m_skeletonKeyFrames, name);
         
         int numFrames = (int)body.readUnsignedShort();
         // The file holds no timing, so each frame gets a fixed 1/15 second; 30 frames play for 2
         // seconds.
         double defaultFrameTime = 1.0 / 15.0;
         int i;
         for ( i = 0; ( i < numFrames ); i++ ) {
            // Each entry is a 16-bit index into the key frame set.
            int index = (int)body.readUnsignedShort();
            animSeq.AddKeyFrame(index, defaultFrameTime);
}
         
         if ( m_assetCallback != null ) {
            m_assetCallback.m_function(animSeq);
}
         
         return animSeq;
}
      
      private   Mesh parseMeshInstance( ByteArray body )
{
         RxRotTrans transform = new RxRotTrans();
         RxMatrix4x4 matrix = new RxMatrix4x4();
         // The transform is read in the compact rotation/translation encoding and expanded to a
         // 4x4 matrix that becomes the instance's transform.
         RxRot6Trans12Ptr.LoadFromByteArray(transform, body);
         transform.ConvertToMatrix4x4(matrix);
         
         int meshRef = (int)body.readUnsignedShort();
         
         int materialCount = (int)body.readUnsignedShort();
         Vector<RxMaterial> materials = new Vector<RxMaterial>();
         int i;
         int materialRef;
         for ( i = 0; ( i < materialCount ); i++ ) {
            materialRef = (int)body.readUnsignedShort();
            // Material references go through m_reference like texture references; a 0 or a
            // non-material entry pushes null.
            materials.push(m_reference[materialRef] as RxMaterial);
}
         
         // The instance is obtained from the referenced mesh, which must appear earlier in the
         // file.
         Mesh mesh = (m_reference[meshRef] as Mesh).GetInstance();
         mesh.transform = matrix;
         
         // Assignment cases: with one submesh the first material covers the whole mesh; with
         // several submeshes and at least two materials, submesh j takes material min(j, count-1),
         // so 2 materials over 3 submeshes give 0, 1, 1; a single material with several submeshes
         // assigns nothing.
         if ( ( materials.length > 0 ) && ( mesh.subMeshes.length == 1 ) ) {
            mesh.material = materials[0];
}
         else if ( ( materials.length > 1 ) ) {
            int j;
            for ( j = 0; ( j < mesh.subMeshes.length ); j++ ) {
               mesh.subMeshes[j].material = materials[(int)_root.Math.min(((double)materials.length) - 1.0, (double)j)];
}
}
         
         if ( m_assetCallback != null ) {
            m_assetCallback.m_function(mesh);
}
         
         return mesh;
}
      
      private   Mesh parseMeshData( ByteArray body )
{ unchecked {
         
         // Mesh record: a 16-bit submesh count, then per submesh its flags, position bounds,
         // quantised positions, indices and the optional normal, UV and skinning blocks, followed
         // by an optional LOD block after the last submesh.
         int numSubMeshes = (int)body.readUnsignedShort();
         Mesh mesh = new Mesh();
         RxVector4 v0 = new RxVector4();
         int i;
         int subMeshIndex;
         // These are declared outside the loop; normals and UVs are cleared for each submesh so a
         // submesh without them gets none.
         uint flags = 0;
         ByteArray vertexPositions = null;
         ByteArray indices = null;
         ByteArray normals = null;
         ByteArray texCoords = null;
         // UV bounds are not reset per submesh: a submesh without UVs passes null coordinates
         // together with the previous submesh's bounds, or NaN for the first.
         double uvMinX = double.NaN;
         double uvMinY = double.NaN;
         double uvMaxX = double.NaN;
         double uvMaxY = double.NaN;
         SubGeometry subMesh = null;
         for ( subMeshIndex = 0; ( subMeshIndex < numSubMeshes ); subMeshIndex++ ) {
            flags = body.readUnsignedInt();
            normals = null;
            texCoords = null;
            double posMinX = body.readFloat();
            double posMinY = body.readFloat();
            double posMinZ = body.readFloat();
            double posMaxX = body.readFloat();
            double posMaxY = body.readFloat();
            double posMaxZ = body.readFloat();
            int vertexCount = (int)body.readUnsignedShort();
            
            // Positions are 16-bit values scaled into the submesh bounds; the factor is 1/65535,
            // so a stored 0 gives posMin and 65535 gives posMax. With bounds -1 to 1, a stored
            // 32768 gives about 0.000015.
            double posScaleX = (posMaxX - posMinX) * 0.00001525902189669642;
            double posScaleY = (posMaxY - posMinY) * 0.00001525902189669642;
            double posScaleZ = (posMaxZ - posMinZ) * 0.00001525902189669642;
            
            // Decompress and load vertex positions.
            vertexPositions = new ByteArray();
            vertexPositions.endian = Endian.LITTLE_ENDIAN;
            // Each output vertex is three little-endian floats, 12 bytes; the length is preset
            // before writing.
            vertexPositions.length = (uint)(12 * vertexCount);
            i = 0;
            for ( ; ( i < vertexCount ); i++ ) {
               vertexPositions.writeFloat(posMinX + ((double)body.readUnsignedShort()) * posScaleX);
               vertexPositions.writeFloat(posMinY + ((double)body.readUnsignedShort()) * posScaleY);
               vertexPositions.writeFloat(posMinZ + ((double)body.readUnsignedShort()) * posScaleZ);
}
            
            // Read original number of indices in submesh.
            int indexCount = (int)body.readUnsignedShort();
            
            // Load indices.
            indices = new ByteArray();
            indices.endian = Endian.LITTLE_ENDIAN;
            indices.length = (uint)(2 * indexCount);
            i = 0;
            for ( ; ( i < indexCount ); i++ ) {
               // Indices are copied unchanged as 16-bit values, 2 bytes each, into a little-endian
               // buffer.
               indices.writeShort((int)body.readUnsignedShort());
}
            
            // Decompress and load normals.
            if ( ( flags & SUB_MESH_FLAGS_NORMALS ) != 0 ) {
               normals = new ByteArray();
               normals.endian = Endian.LITTLE_ENDIAN;
               normals.length = (uint)(12 * vertexCount);
               
               i = 0;
               for ( ; ( i < vertexCount ); i++ ) {
                  // Normal components are bytes offset by 128 and scaled by 1/127, so 255 gives
                  // 1.0, 128 gives 0 and 0 gives about -1.008; the vector is renormalised
                  // afterwards to absorb the rounding.
                  v0.x = (float)( ( ((double)body.readUnsignedByte()) - 128.0 ) * 0.007874015748031496 );
                  v0.y = (float)( ( ((double)body.readUnsignedByte()) - 128.0 ) * 0.007874015748031496 );
                  v0.z = (float)( ( ((double)body.readUnsignedByte()) - 128.0 ) * 0.007874015748031496 );
                  engine.math.RxVector4.Normalize3(v0, v0);
                  normals.writeFloat((double)v0.x);
                  normals.writeFloat((double)v0.y);
                  normals.writeFloat((double)v0.z);
}
}
            
            // Decompress and load texture coordinates.
            if ( ( flags & SUB_MESH_FLAGS_TEXCOORDS0 ) != 0 ) {
               // UVs are 16-bit values scaled to 0..1 by 1/65535 and then mapped into the stored
               // UV range: with uvMin 0 and uvMax 2, a stored 32768 gives about 1.0.
               uvMinX = body.readFloat();
               uvMinY = body.readFloat();
               uvMaxX = body.readFloat();
               uvMaxY = body.readFloat();
               
               double uvScaleX = (uvMaxX - uvMinX);
               double uvScaleY = (uvMaxY - uvMinY);
               
               texCoords = new ByteArray();
               texCoords.endian = Endian.LITTLE_ENDIAN;
               texCoords.length = (uint)(8 * vertexCount);
               
               i = 0;
               for ( ; ( i < vertexCount ); i++ ) {
                  v0.x = (float)(body.readUnsignedShort() * 0.00001525902189669642);
                  v0.y = (float)(body.readUnsignedShort() * 0.00001525902189669642);
                  texCoords.writeFloat(uvMinX + v0.x * uvScaleX);
                  texCoords.writeFloat(uvMinY + v0.y * uvScaleY);
}
}
            
            // Skinning and per-vertex joints.
            if ( ( flags & SUB_MESH_FLAGS_SKINNED ) != 0 ) {
               ByteArray primaryJointIndex = new ByteArray();
               primaryJointIndex.length = (uint)(vertexCount * 4);
               
               uint value;
               i = 0;
               for ( ; ( i < vertexCount ); i++ ) {
                  // Three bytes per vertex are packed into the top three bytes of a 32-bit word
                  // with the low byte left 0: bytes 3, 7, 0 give 0x03070000. Weights use the same
                  // packing.
                  value = body.readUnsignedByte() << 24;
                  value = value | ( body.readUnsignedByte() << 16 );
                  value = value | ( body.readUnsignedByte() << 8 );
                  primaryJointIndex.writeUnsignedInt(value);
}
               
               ByteArray primaryJointWeight = new ByteArray();
               primaryJointWeight.length = (uint)(vertexCount * 4);
               
               i = 0;
               for ( ; ( i < vertexCount ); i++ ) {
                  value = body.readUnsignedByte() << 24;
                  value = value | ( body.readUnsignedByte() << 16 );
                  value = value | ( body.readUnsignedByte() << 8 );
                  primaryJointWeight.writeUnsignedInt(value);
}
               
               uint numJoints = body.readUnsignedShort();
               // A fixed-length table of byte-sized joint IDs, passed with the packed indices to
               // updateJointIndexData.
               Vector<uint> joints = new Vector<uint>(numJoints, true);
               
               i = 0;
               for ( ; ( i < numJoints ); i++ ) {
                  joints[i] = body.readUnsignedByte();
}
               
               SkinnedSubGeometry skinnedSubMesh = new SkinnedSubGeometry();
               subMesh = skinnedSubMesh;
               subMesh.SetVertexPositions(vertexPositions, posMinX, posMinY, posMinZ, posMaxX, posMaxY, posMaxZ);
               subMesh.SetVertexUVs0(texCoords, uvMinX, uvMinY, uvMaxX, uvMaxY);
               subMesh.SetVertexNormals(normals);
               subMesh.SetIndices(indices);
               
               // Tangent generation runs after positions, UVs, normals and indices are set; a
               // setting of 2 passes true and any other nonzero value passes false.
               if ( m_numTangentVectors != 0 ) {
                  subMesh.GenerateTangents(( m_numTangentVectors == 2 ));
}
               
               skinnedSubMesh.updateJointIndexData(primaryJointIndex, joints);
               skinnedSubMesh.updateJointWeightsData(primaryJointWeight);
               // The submesh box is set before the loop below, which reuses the posMin/posMax
               // variables for each joint's bounds.
               subMesh.GetBBox().fromExtremes(posMinX, posMinY, posMinZ, posMaxX, posMaxY, posMaxZ);
               
               uint numPrimaryJointBounds = body.readUnsignedShort();
               Vector<uint> primaryJointIDs = new Vector<uint>(numPrimaryJointBounds, true);
               Vector<AxisAlignedBoundingBox> primaryJointBounds = new Vector<AxisAlignedBoundingBox>(numPrimaryJointBounds, true);
               i = 0;
               for ( ; ( i < numPrimaryJointBounds ); i++ ) {
                  primaryJointIDs[i] = body.readUnsignedByte();
                  posMinX = body.readFloat();
                  posMinY = body.readFloat();
                  posMinZ = body.readFloat();
                  posMaxX = body.readFloat();
                  posMaxY = body.readFloat();
                  posMaxZ = body.readFloat();
                  primaryJointBounds[i] = new AxisAlignedBoundingBox();
                  primaryJointBounds[i].fromExtremes(posMinX, posMinY, posMinZ, posMaxX, posMaxY, posMaxZ);
}
               skinnedSubMesh.SetPrimaryJointBounds(primaryJointIDs, primaryJointBounds);
}
            
            // Load normal sub geometry.
            else {
               subMesh = new SubGeometry();
               subMesh.SetVertexPositions(vertexPositions, posMinX, posMinY, posMinZ, posMaxX, posMaxY, posMaxZ);
               subMesh.SetVertexUVs0(texCoords, uvMinX, uvMinY, uvMaxX, uvMaxY);
               subMesh.SetVertexNormals(normals);
               subMesh.SetIndices(indices);
               
               if ( m_numTangentVectors != 0 ) {
                  subMesh.GenerateTangents(( m_numTangentVectors == 2 ));
}
               
               subMesh.GetBBox().fromExtremes(posMinX, posMinY, posMinZ, posMaxX, posMaxY, posMaxZ);
}
            
            mesh.addSubGeometry(subMesh);
            // The submesh is released once added to the mesh; the variable keeps pointing at it,
            // and the LOD block below works on the last one.
            subMesh.Release();
}
         
         // Load LOD indices.
         if ( ( flags & SUB_MESH_FLAGS_LOD ) != 0 ) {
            int lodIndexCount = (int)body.readUnsignedShort();
            int winkedIndexCount = (int)body.readUnsignedShort();
            int compressedVertexCount = (int)body.readUnsignedShort();
            
            ByteArray lodIndices = new ByteArray();
            lodIndices.endian = Endian.LITTLE_ENDIAN;
            lodIndices.length = (uint)(2 * lodIndexCount);
            
            i = 0;
            for ( ; ( i < lodIndexCount ); i++ ) {
               lodIndices.writeShort((int)body.readUnsignedShort());
}
            
            // don't read the vertex/winkedvertex uncompressed indices for the compressed mesh, we don't use it
            if ( ( winkedIndexCount & 0x8000 ) == 0 ) {
               i = 0;
               for ( ; ( i < winkedIndexCount + compressedVertexCount ); i++ ) {
                  body.readUnsignedShort();
}
               compressedVertexCount = 0;
}
            
            // With s_lod set to 1 and a non-empty LOD list, the LOD indices replace the last
            // submesh's indices and its position buffer is cut to compressedVertexCount vertices,
            // e.g. 100 vertices keep 1200 bytes; otherwise the LOD list is dropped.
            if ( ( s_lod == 1 ) && ( lodIndexCount > 0 ) ) {
               subMesh.SetIndices(lodIndices);
               
               indices.clear();
               indices = null;
               
               // only really helps if we actually have vertex data in the other set
               if ( compressedVertexCount > 0 ) {
                  vertexPositions.length = (uint)(12 * compressedVertexCount);
               }
}
            else {
               lodIndices.clear();
               lodIndices = null;
}
}
         
         if ( m_assetCallback != null ) {
            m_assetCallback.m_function(mesh);
}
         
         return mesh;
} }
      
      //===================
      // PRIVATE
      //===================
      
      private static  int s_lod;
      
      /// <summary>
      /// Used in log messages and as the name of embedded textures.
      /// </summary>
      private      string m_url;
      /// <summary>
      /// Objects built so far in file order, slot 0 null; records refer to each other by index into
      /// it.
      /// </summary>
      private      Vector<object> m_reference;
      /// <summary>
      /// 0 for no tangents; 2 selects the true variant of GenerateTangents, other nonzero values
      /// the false variant.
      /// </summary>
      private      int m_numTangentVectors;
      
      private      Skeleton m_skeleton;
      /// <summary>
      /// Latest key frames in the current file, used to build the animation sequences that follow.
      /// </summary>
      private      SkeletonKeyFrames m_skeletonKeyFrames;
      
      private      bool m_isAnimationOnly;
      
      private   RxCallback m_assetCallback;
      private   RxAssetManager m_assetManager;

      /// <summary>
      /// Both version bytes must match exactly; any other version is rejected.
      /// </summary>
      private      const   uint RUM_VERSION_MAJOR = 0x04;
      private      const   uint RUM_VERSION_MINOR = 0x00;
      
      // RUM object types.
      private      const   uint RUM_OBJECT_MATERIAL = 0x00;
      private      const   uint RUM_OBJECT_TEXTURE = 0x01;
      private      const   uint RUM_OBJECT_SKELETON = 0x02;
      private      const   uint RUM_OBJECT_SKELETON_KEY_FRAMES = 0x03;
      private      const   uint RUM_OBJECT_SKELETON_ANIMATION = 0x04;
      private      const   uint RUM_OBJECT_MESH = 0x05;
      private      const   uint RUM_OBJECT_MESH_INSTANCE = 0x06;
      
      // Material flags.
      private      const   uint MATERIAL_FLAGS_ALPHA_BLENDING = 1 << 0;
      private      const   uint MATERIAL_FLAGS_TEXTURE_REPEAT = 1 << 1;
      
      // Sub-mesh flags.
      private      const   uint SUB_MESH_FLAGS_NORMALS = 1 << 0;
      private      const   uint SUB_MESH_FLAGS_TEXCOORDS0 = 1 << 1;
      private      const   uint SUB_MESH_FLAGS_SKINNED = 1 << 2;
      /// <summary>
      /// Tested only on the last submesh's flags, after the submesh loop.
      /// </summary>
      private      const   uint SUB_MESH_FLAGS_LOD = 1 << 3;
   }
}
