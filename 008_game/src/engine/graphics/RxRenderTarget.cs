/*
 * Manages a GPU 2D texture used as an offscreen render target, together with the viewport inside
 * it and the values used to clear it. Create allocates the texture and sets the viewport; Resize
 * keeps the texture when the new size fits, else deletes and recreates it. BindAsRenderTarget
 * makes it the current target, scissors to the viewport and clears. Static counters track how many
 * targets exist and their total texture size across all instances.
 */
using System;
using System.IO;

using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

using flash.geom;
using flash.events;
using flash.utils;
using flash.display3D;
using flash.display3D.textures;

using away3d;



using engine.core;
using engine.math;
using engine.loader;
using engine.graphics.resources;
using engine.asset;
using m3d = engine.math;

namespace engine.graphics
{
   public class RxRenderTarget : _root.Object
   {
      public RxRenderTarget()
      {
         m_width = 0;
         m_height = 0;
         m_viewportRect = new Rectangle();
         m_normalizedViewportRect = new Rectangle();
         m_texture = null;
         m_clearColor = new RxVector4( 0.0f, 0.0f, 0.0f, 0.0f );
         m_clearDepth = 1.0f;
         m_clearStencil = 0;
         m_initialized = false;
      }
      
      public virtual  bool Create( Stage3DProxy stage3DProxy, uint width, uint height, uint format )
{
         m_width = width;
         m_height = height;
         m_texture = new RxGPUTexture2D();
         bool success = true;
         // A zero width or height leaves the texture object uncreated on the GPU and still reports
         // success.
         if ( ( width > 0 ) && ( height > 0 ) )
{
            uint iwidth = m_width;
            uint iheight = m_height;
            success = m_texture.Create(stage3DProxy, iwidth, iheight, format, 0, true, true);
}
         SetViewport(m_width, m_height);
         
         // The count rises on every Create, but memory is added only when the texture was created.
         s_numRenderTargets++;
         if ( success ) {
            s_totalRenderTargetMemory += m_texture.GetSize();
}
         return success;
}
      
      public virtual  void Resize( Stage3DProxy stage3DProxy, uint width, uint height )
{
         if ( m_texture == null ) {
return;
}

         uint bufferWidth = m_texture.GetWidth();
         uint bufferHeight = m_texture.GetHeight();
         uint bufferFormat = m_texture.GetFormat();
         
         // The texture is reused when each new dimension is above half and at most the current
         // one: a 1024x768 buffer keeps serving 800x600 through the viewport, but 400x600 or
         // 1100x600 recreates it at the exact size with the same format.
         if ( width > bufferWidth / 2 && width <= bufferWidth && ( height > bufferHeight / 2 ) && height <= bufferHeight )
{
            SetViewport(width, height);
}
         else {
            Delete();
            Create(stage3DProxy, width, height, bufferFormat);
}
}
      
      public virtual  void Delete()
{
         // Each Delete lowers the count by one and subtracts the texture's size when one is held,
         // matching what Create added.
         s_numRenderTargets = PSConverter.ToUInt( ((double)s_numRenderTargets - 1.0) );
         if ( m_texture != null ) {
            s_totalRenderTargetMemory = PSConverter.ToUInt( ( ((double)s_totalRenderTargetMemory) - ((double)m_texture.GetSize()) ) );
}
         
         m_width = 0;
         m_height = 0;
         
         m_viewportRect.x = 0;
         m_viewportRect.y = 0;
         m_viewportRect.width = 0;
         m_viewportRect.height = 0;
         
         m_normalizedViewportRect.x = 0;
         m_normalizedViewportRect.y = 0;
         m_normalizedViewportRect.width = 0;
         m_normalizedViewportRect.height = 0;
         
         if ( m_texture != null ) {
            m_texture.Release();
            m_texture = null;
}
         
         m_initialized = false;
}
      
      /// <summary>
      /// Needs a texture to exist, as it reads its size. The viewport is clamped to the buffer and
      /// also stored as fractions of it: on a 1024x512 buffer, 800x600 becomes 800x512, with
      /// normalised width 0.78125 and height 1.0.
      /// </summary>
      public virtual  void SetViewport( uint width, uint height, uint x = 0, uint y = 0 )
{
         uint bufferWidth = m_texture.GetWidth();
         uint bufferHeight = m_texture.GetHeight();
         
         m_width = RxMath.MinUInt(width, bufferWidth);
         m_height = RxMath.MinUInt(height, bufferHeight);
         
         m_viewportRect.x = x;
         m_viewportRect.y = y;
         m_viewportRect.width = m_width;
         m_viewportRect.height = m_height;
         
         m_normalizedViewportRect.x = ( ((double)x) / ((double)bufferWidth) );
         m_normalizedViewportRect.y = ( ((double)y) / ((double)bufferHeight) );
         m_normalizedViewportRect.width = ( ((double)m_width) / ((double)bufferWidth) );
         m_normalizedViewportRect.height = ( ((double)m_height) / ((double)bufferHeight) );
}
      
      public virtual  void SetClearColor( double r, double g, double b, double a )
{
         m_clearColor.x = (float)r;
         m_clearColor.y = (float)g;
         m_clearColor.z = (float)b;
         m_clearColor.w = (float)a;
}
      
      public virtual  void SetClearDepth( double depth )
{
         m_clearDepth = depth;
}
      
      public virtual  void SetClearStencil( uint stencil )
{
         m_clearStencil = stencil;
}
      
      public virtual  uint GetWidth()
{
         return m_width;
}
      
      public virtual  uint GetHeight()
{
         return m_height;
}
      
      public virtual  uint GetTextureWidth()
{
         return PSConverter.ToUInt( ( m_texture != null ) ? m_texture.GetWidth() : 0 );
}
      
      public virtual  uint GetTextureHeight()
{
         return PSConverter.ToUInt( ( m_texture != null ) ? m_texture.GetHeight() : 0 );
}
      
      public virtual  uint GetFormat()
{
         return PSConverter.ToUInt( ( m_texture != null ) ? m_texture.GetFormat() : 0 );
}
      
      public virtual  Rectangle GetViewportRect()
{
         return m_viewportRect;
}
      
      public virtual  Rectangle GetNormalizedViewportRect()
{
         return m_normalizedViewportRect;
}
      
      public virtual  RxGPUTexture2D GetTexture()
{
         return m_texture;
}
      
      public virtual  void SetTexture( RxGPUTexture2D texture )
{
         m_texture = texture;
}
      
      public virtual  bool BindAsRenderTarget( Stage3DProxy stage3DProxy, bool enableDepthAndStencil, uint antiAlias, uint clearMask, bool preserveDepthStencil )
{
         bool success = true;
         
         stage3DProxy.SetRenderTarget(m_texture, enableDepthAndStencil, (int)antiAlias, 0, preserveDepthStencil);
         // The scissor rectangle limits drawing and clearing to the viewport part of the texture.
         stage3DProxy.SetScissorRect(m_viewportRect.x, m_viewportRect.y, m_viewportRect.width, m_viewportRect.height);
         
         if ( m_initialized == false ) {
            m_initialized = true;
            clearMask |= Context3DClearMask.COLOR;
}
         
         // COLOR is added on every call, so clearMask is never 0 and the target is cleared with
         // the stored colour, depth and stencil each time it is bound.
         clearMask |= Context3DClearMask.COLOR;
         
         if ( clearMask != 0 ) {
            success = stage3DProxy.Clear(m_clearColor.x, m_clearColor.y, m_clearColor.z, m_clearColor.w, m_clearDepth, m_clearStencil, clearMask);
}
         
         return success;
}
      
      public virtual  void BindAsTexture( Stage3DProxy stage3DProxy, uint index )
{
         stage3DProxy.SetTexture((int)index, m_texture);
}
      
      public static  uint GetNumRenderTargets()
{
         return s_numRenderTargets;
}
      
      public static  uint GetTotalRenderTargetMemory()
{
         return s_totalRenderTargetMemory;
}
      
      //===================
      // PRIVATE
      //===================
      private   uint m_width;
      private   uint m_height;
      
      private   Rectangle m_viewportRect;
      private   Rectangle m_normalizedViewportRect;
      private   double m_clearDepth = double.NaN;
      
      private   RxGPUTexture2D m_texture;
      private   RxVector4 m_clearColor;
      private   uint m_clearStencil;
      
      private   bool m_initialized;
      
      /// <summary>
      /// Shared by all instances; Create and Delete update them.
      /// </summary>
      private static  uint s_numRenderTargets;
      private static  uint s_totalRenderTargetMemory;
   }
}
