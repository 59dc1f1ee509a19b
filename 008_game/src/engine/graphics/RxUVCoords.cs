/*
 * Stores a UV rectangle as four doubles, defaulting to the full 0..1 range, and converts between
 * it and pixel rectangles.
 */
using System;

using PlayScript;
using PlayScript.DynamicRuntime;
using _root;


using engine.core;
using flash.geom;

namespace engine.graphics
{
   public class RxUVCoords : _root.Object
   {

      //-------------------------
      // Module: Graphics
      //-------------------------
      
      public virtual  RxUVCoords clone()
{
         RxUVCoords uv = new RxUVCoords();
         uv.u0 = u0;
         uv.u1 = u1;
         uv.v0 = v0;
         uv.v1 = v1;
         return uv;
}
      
      /// <summary>
      /// Returns one shared static Rectangle, so the next call on any instance overwrites it; copy
      /// it to keep it. v0 and v1 are used as stored, without the flip applied in From2DRect.
      /// </summary>
      public virtual  Rectangle To2DRect( double scaleX = (double) 1, double scaleY = (double) 1 )
{
         s_tmpRect.setTo(( scaleX * u0 ), ( scaleY * v0 ), ( scaleX * ( u1 - u0 ) ), ( scaleY * ( v1 - v0 ) ));
         return s_tmpRect;
}
      
      public virtual  void From2DRect( Rectangle rect, double imageWidth, double imageHeight )
{
         // V is flipped from top-down pixels: in a 256x256 image, a 64x32 rect at 0,0 gives u
         // 0..0.25 and v 0.875..1.
         u0 = rect.x / imageWidth;
         u1 = rect.right / imageWidth;
         v0 = 1.0 - ( rect.bottom / imageHeight );
         v1 = 1.0 - ( rect.y / imageHeight );
}
      
      public virtual  bool IsEqual( RxUVCoords uv )
{
         // Exact double comparison; null never matches.
         return uv != null && ( u0 == uv.u0 && ( u1 == uv.u1 && ( v0 == uv.v0 && v1 == uv.v1 ) ) );
}
      
      public virtual  void Copy( RxUVCoords uv )
{ unchecked {
         if ( uv == null ) {
return;
}
         u0 = uv.u0;
         u1 = uv.u1;
         v0 = uv.v0;
         v1 = uv.v1;
} }
      
      public virtual  void SetTo( double u0, double v0, double u1, double v1 )
{
         this.u0 = u0;
         this.v0 = v0;
         this.u1 = u1;
         this.v1 = v1;
}
      
      public  double u0 = 0;
      public  double v0 = 0;
      public  double u1 = 1;
      public  double v1 = 1;


      public override string toString()
{
         return "u0:" + PSConverter.ImplicitToString(u0) + " v0:" + PSConverter.ImplicitToString(v0) + " u1:" + PSConverter.ImplicitToString(u1) + " v1:" + PSConverter.ImplicitToString(v1);
}

      //===================
      // PRIVATE
      //===================
      
      static private   Rectangle s_tmpRect = new Rectangle();
   }
}
