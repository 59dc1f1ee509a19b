/*
 * Plays a frame animation over a sprite-sheet texture and keeps the current and next frames as
 * rectangles in normalized texture coordinates. Both rectangles can be blended by
 * GetFrameBlendRatio. Update advances the RxFrameAnimation and recomputes the rectangles only when
 * the frame changes. A static object pool can supply instances. CreatePool must run before
 * PoolAlloc, PoolFree or DeletePool, and pooled objects are reset through Init.
 */
using System;

using _root;

using flash.geom;
using flash.display;

using engine.math;
using engine.core;
using engine.graphics.animation;
using engine.graphics.resources;
using engine.asset;

namespace engine.graphics.sprite
{
    public class RxAnimTextureSheet : _root.Object
    {
        /// <summary>
        /// Shared by every instance; null until CreatePool runs and again after DeletePool.
        /// </summary>
        private static RxObjectPool s_pool;

	    private RxAssetSpriteSheet m_spriteSheet;
	    private RxFrameAnimation m_frameAnimation;

	    private Rectangle m_currFrameRect;
	    private Rectangle m_nextFrameRect;

        public RxAnimTextureSheet(RxAssetSpriteSheet spriteSheet)
        {
            Init(spriteSheet);
        }

	    public static void CreatePool(uint initSize, uint growSize)
	    {
            
		    Func<object> allocObj =  () =>
		    {
			    return new RxAnimTextureSheet(null);
		    };
		    
            s_pool = new RxObjectPool(allocObj, null, initSize, growSize, "AnimTextureSheetPool");
	    }

	    public static void DeletePool()
	    {
		    s_pool.Delete();
            s_pool = null;
	    }

	    /// <summary>
	    /// Init(null) drops the previous sheet but keeps the animation and rectangle objects for
	    /// reuse.
	    /// </summary>
	    public static RxAnimTextureSheet PoolAlloc()
	    {
		    RxAnimTextureSheet instance = (RxAnimTextureSheet)(s_pool.Alloc());
		    if (instance != null)
			    instance.Init(null);

		    return instance;
	    }

	    public static void PoolFree(RxAnimTextureSheet obj)
	    {
		    s_pool.Free(obj);
	    }

	    /// <summary>
	    /// Allocates the animation and rectangles only once, so re-initializing a pooled object
	    /// reuses them. With a null sheet, the rectangles keep their old values.
	    /// </summary>
	    public virtual void Init(RxAssetSpriteSheet spriteSheet)
	    {
		    m_spriteSheet = spriteSheet;

		    if (m_frameAnimation == null)
			    m_frameAnimation = new RxFrameAnimation();

		    if (m_currFrameRect == null)
			    m_currFrameRect = new Rectangle(0, 0, 0, 0);

		    if (m_nextFrameRect == null)
			    m_nextFrameRect = new Rectangle(0, 0, 0, 0);

		    if (m_spriteSheet != null)
		    {
			    double deltaTime = m_spriteSheet.GetFrameTime();

			    m_frameAnimation.Init(m_spriteSheet.GetNumFrames(), deltaTime);

			    NormalizeRect(m_currFrameRect, m_frameAnimation.GetCurrentFrame());
			    NormalizeRect(m_nextFrameRect, m_frameAnimation.GetNextFrame());
		    }
	    }

	    /// <summary>
	    /// Gives the copy this sheet with fresh animation state, so instances share the texture but
	    /// play independently.
	    /// </summary>
	    public virtual RxAnimTextureSheet AllocInstance(bool usePool)
	    {
		    RxAnimTextureSheet obj = usePool ? PoolAlloc() : new RxAnimTextureSheet(null);
		    if (obj != null)
			    obj.Init((RxAssetSpriteSheet)m_spriteSheet);

		    return obj;
	    }

	    /// <summary>
	    /// Non-pooled instances are simply dropped here.
	    /// </summary>
	    public virtual void DeleteInstance(bool usePool)
	    {
		    if (usePool)
			    PoolFree(this);
	    }
	    
	    public virtual void Update(double deltaTime)
	    {
			// The rectangles are recomputed only when the animation reports a frame change.
			if (m_frameAnimation.Update(deltaTime))
		    {
                uint frameChanged = m_frameAnimation.GetCurrentFrame();
			    NormalizeRect(m_currFrameRect, frameChanged);
                frameChanged = m_frameAnimation.GetNextFrame();
			    NormalizeRect(m_nextFrameRect, frameChanged);
		    }
	    }
	    
	    public virtual  RxGPUTexture2D GetTexture()
	    {
		    return m_spriteSheet.GetGPUTexture();
	    }

	    public virtual Rectangle GetCurrentFrameRect()
	    {
		    return m_currFrameRect;
	    }

	    public virtual Rectangle GetNextFrameRect()
	    {
		    return m_nextFrameRect;
	    }

	    public virtual double GetFrameBlendRatio()
	    {
		    return m_frameAnimation.GetFrameBlendRatio();
	    }

	    public virtual RxAssetSpriteSheet GetSpriteSheet()
	    {
		    return m_spriteSheet;
	    }

	    public virtual RxFrameAnimation GetFrameAnimation()
	    {
		    return m_frameAnimation;
	    }

	    /// <summary>
	    /// Example: a 512x256 sheet with 64x64 frames and 8 columns. Frame 10 is column 2, row 1,
	    /// giving the rect (0.25, 0.25, 0.125, 0.25).
	    /// </summary>
	    private void NormalizeRect(Rectangle dstRect, uint frame)
	    {
            // Zero columns would divide by zero, so the rect is left as it was.
            if (m_spriteSheet.GetNumCols() == 0)
            {
                return;
            }

		    uint col = frame % m_spriteSheet.GetNumCols();
		    uint row = (uint) (frame / m_spriteSheet.GetNumCols());

		    uint width = m_spriteSheet.GetWidth();
		    uint height = m_spriteSheet.GetHeight();
		    if (width != 0 && height != 0)
		    {
			    dstRect.width = (double) m_spriteSheet.GetFrameWidth() / (double) width;
			    dstRect.height = (double) m_spriteSheet.GetFrameHeight() / (double) height;

			    dstRect.x = col * dstRect.width;
			    dstRect.y = row * dstRect.height;
		    }
		    else
		    {
			    // A sheet with zero width or height falls back to the whole texture.
			    dstRect.x = 0.0;
			    dstRect.y = 0.0;
			    dstRect.width = 1.0;
			    dstRect.height = 1.0;
		    }
	    }
    }
}
