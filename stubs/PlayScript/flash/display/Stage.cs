// Stands in for the PlayScript runtime (flash API): flash.display Stage, Stage3D, Loader,
// LoaderInfo, StageAlign and StageScaleMode. The Stage is made by PlayScript.Player,
// which gives it its size (sending resize when it changes), the mouse position and the input
// events. Stage3D hands out the stand-in Context3D. Loader decodes the size of PNG, JPEG, GIF and
// BMP images (the pixels of missing art are blank) and reports completion on the next frame.
using System;
using System.Collections.Generic;
using flash.display3D;
using flash.events;
using flash.geom;
using flash.utils;

namespace flash.display
{
	public class Stage : DisplayObjectContainer
	{
		private int m_stageWidth;
		private int m_stageHeight;
		private uint m_fullScreenWidth;
		private uint m_fullScreenHeight;
		internal double m_mouseX;
		internal double m_mouseY;
		private readonly _root.Vector<Stage3D> m_stage3Ds;

		internal Stage(int width, int height)
		{
			m_stageWidth = width;
			m_stageHeight = height;
			m_fullScreenWidth = (uint)Math.Max(0, width);
			m_fullScreenHeight = (uint)Math.Max(0, height);
			m_stage3Ds = new _root.Vector<Stage3D>();
			m_stage3Ds.push(new Stage3D());
			name = null;
		}

		public int stageWidth
		{
			get { return m_stageWidth; }
			set { SetSize(value, m_stageHeight); }
		}

		public int stageHeight
		{
			get { return m_stageHeight; }
			set { SetSize(m_stageWidth, value); }
		}

		public uint fullScreenWidth
		{
			get { return m_fullScreenWidth; }
		}

		public uint fullScreenHeight
		{
			get { return m_fullScreenHeight; }
		}

		/// <summary>Gives the stage a new size (the screen's size too) and sends resize when it changed.</summary>
		internal void SetSize(int width, int height)
		{
			m_fullScreenWidth = (uint)Math.Max(0, width);
			m_fullScreenHeight = (uint)Math.Max(0, height);
			if (width == m_stageWidth && height == m_stageHeight) return;
			m_stageWidth = width;
			m_stageHeight = height;
			dispatchEvent(new Event(Event.RESIZE));
		}

		public double frameRate { get; set; } = 60;

		public uint color { get; set; }

		public string quality { get; set; } = "high";

		public string scaleMode { get; set; } = "showAll";

		public string align { get; set; } = "";

		public string displayState { get; set; } = "normal";

		/// <summary>Whether the stage turns with the device.</summary>
		public bool autoOrients { get; set; } = true;

		public InteractiveObject focus { get; set; }

		public _root.Vector<Stage3D> stage3Ds
		{
			get { return m_stage3Ds; }
		}

		public override double mouseX
		{
			get { return m_mouseX; }
		}

		public override double mouseY
		{
			get { return m_mouseY; }
		}

		/// <summary>Width of what is on the stage; setting it does nothing (the stage size is the screen's).</summary>
		public override double width
		{
			get { return GetContentBounds().width; }
			set { }
		}

		public override double height
		{
			get { return GetContentBounds().height; }
			set { }
		}

	}

	public class Stage3D : EventDispatcher
	{
		private Context3D m_context3D;

		internal Stage3D()
		{
		}

		public double x { get; set; }

		public double y { get; set; }

		public bool visible { get; set; } = true;

		public Context3D context3D
		{
			get { return m_context3D; }
		}

		/// <summary>Makes the context and sends context3DCreate afterwards (on a later frame), as Flash does.</summary>
		public void requestContext3D(string context3DRenderMode = "auto", string profile = "baseline")
		{
			m_context3D = new Context3D(profile);
			flash.desktop.NativeApplication.enqueueAction(() => dispatchEvent(new Event(Event.CONTEXT3D_CREATE)));
		}

		/// <summary>Makes a context of the first (most capable) profile listed.</summary>
		public void requestContext3DMatchingProfiles(_root.Vector<string> profiles)
		{
			if (profiles == null || profiles.length == 0)
			{
				throw new _root.ArgumentError("Error #2008: Parameter profiles must be one of the accepted values.", 2008);
			}
			requestContext3D("auto", profiles[0]);
		}
	}

	public class LoaderInfo : EventDispatcher
	{
		private readonly UncaughtErrorEvents m_uncaughtErrorEvents = new UncaughtErrorEvents();
		internal DisplayObject m_content;

		public UncaughtErrorEvents uncaughtErrorEvents
		{
			get { return m_uncaughtErrorEvents; }
		}

		public DisplayObject content
		{
			get { return m_content; }
		}

		public flash.system.ApplicationDomain applicationDomain
		{
			get { return flash.system.ApplicationDomain.currentDomain; }
		}
	}

	public class Loader : DisplayObjectContainer
	{
		private readonly LoaderInfo m_contentLoaderInfo = new LoaderInfo();

		public LoaderInfo contentLoaderInfo
		{
			get { return m_contentLoaderInfo; }
		}

		/// <summary>Decodes an image held in bytes; complete (or ioError) follows on the next frame.</summary>
		public void loadBytes(ByteArray bytes, flash.system.LoaderContext context = null)
		{
			if (bytes == null) throw new _root.TypeError("Error #2007: Parameter bytes must be non-null.", 2007);
			int width, height;
			bool ok = ImageHeader.TryRead(bytes.getRawArray(), out width, out height);
			flash.desktop.NativeApplication.enqueueAction(() =>
			{
				if (!ok)
				{
					m_contentLoaderInfo.dispatchEvent(new IOErrorEvent(IOErrorEvent.IO_ERROR, false, false, "Error #2124: Loaded file is an unknown type.", 2124));
					return;
				}
				DisplayObject old = m_contentLoaderInfo.m_content;
				if (old != null && old.parent == this) removeChild(old);
				var bitmap = new Bitmap(new BitmapData(Math.Max(1, width), Math.Max(1, height), true, 0));
				m_contentLoaderInfo.m_content = bitmap;
				addChild(bitmap);
				m_contentLoaderInfo.dispatchEvent(new Event(Event.COMPLETE));
			});
		}
	}

	/// <summary>Reads the pixel size from the header of a PNG, JPEG, GIF or BMP file.</summary>
	internal static class ImageHeader
	{
		public static bool TryRead(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				width = BigEndian(d, 16);
				height = BigEndian(d, 20);
				return true;
			}
			if (d.Length >= 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
			{
				width = d[6] | (d[7] << 8);
				height = d[8] | (d[9] << 8);
				return true;
			}
			if (d.Length >= 26 && d[0] == 'B' && d[1] == 'M')
			{
				width = BitConverter.ToInt32(d, 18);
				height = Math.Abs(BitConverter.ToInt32(d, 22));
				return true;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int at = 2;
				while (at + 9 < d.Length)
				{
					if (d[at] != 0xFF) { at++; continue; }
					byte marker = d[at + 1];
					if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { at += 2; continue; }
					int length = (d[at + 2] << 8) | d[at + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = (d[at + 5] << 8) | d[at + 6];
						width = (d[at + 7] << 8) | d[at + 8];
						return true;
					}
					at += 2 + length;
				}
			}
			return false;
		}

		private static int BigEndian(byte[] d, int at)
		{
			return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
		}
	}

	public static class StageAlign
	{
		public const string TOP_LEFT = "TL";
	}

	public static class StageScaleMode
	{
		public const string NO_SCALE = "noScale";
	}




}
