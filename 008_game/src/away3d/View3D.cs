/*
 * A display-list container that carries a camera and an opaque renderer object, and keeps a
 * hit-area object sized to the view. Width and height are stored locally and forwarded only to the
 * hit field, and both are set to the stage size on construction.
 */
using _root;
using flash.display;
using flash.geom;
using engine.graphics.animation;
using engine.graphics.camera;
using engine.graphics.material;
using engine.graphics.renderable;
using engine.math;

namespace away3d
{
	public class View3D : Sprite
	{
		private double _width;
		private double _height;

		private RxCamera3D _camera = null;
		private object _renderer = null;

		//The DisplayObject to be used as the current container
		private DisplayObjectContainer _hitField;
		
		public View3D(Stage stage, RxCamera3D camera, object renderer, DisplayObjectContainer hitField)
		{
			_camera = camera;
			_renderer = renderer;

			if(hitField != null)
			{
				_hitField = hitField;
			}
			else
			{
				// With no hit field supplied, a fully transparent filled 100×100 rectangle is
				// added as a child; it is resized to the stage size a few lines below.
				Sprite sprite = new Sprite();
				sprite.alpha = 0;
				sprite.graphics.beginFill(0);
				sprite.graphics.drawRect(0, 0, 100, 100);
				sprite.graphics.endFill();
                this.addChild(sprite);
				_hitField = sprite;
			}
		
			this.width = stage.stageWidth;
			this.height = stage.stageHeight;
			
		}

		public virtual object renderer
		{
			get{ return _renderer; }
		}
		
		public virtual RxCamera3D camera
		{
			get{ return _camera; }
		}
		
		public override double width
		{
			get { return _width; }
			set {
				// Skips the resize when the value is unchanged; the base Sprite sizing is never
				// called, so only the hit field changes size.
				if(_width != value)
				{
					_width = value;
					_hitField.width = value;
				}
			}
		}
		
		public virtual DisplayObjectContainer hitField
		{
			get { return _hitField; }
		}
		
		public override double height
		{
			get { return _height; }
			set {
				if(_height != value)
				{
					_height = value;
					_hitField.height = value;
				}
			}
		}
	}
}
