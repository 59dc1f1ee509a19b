using System;
using engine.core;
using flash.display;
using flash.system;
using flash.utils;
using _root;
using String = System.String;

namespace engine.asset
{
	/// <summary>
	/// A SWF file (such as a font library) loaded into the current application domain, so its
	/// classes can be looked up through the clip's loaderInfo.
	/// </summary>
	public class RxAssetSWF : RxAsset
	{
		protected Loader m_decoder;
		protected MovieClip m_movieClip;

		public RxAssetSWF() : base()
		{
		}

		public static RxAssetSWF Load(String url, int priority = PRIORITY_NORMAL)
		{
			RxAssetSWF asset = Lookup(url);
			if (asset == null)
			{
				asset = new RxAssetSWF();
			}
			asset.Queue(url, priority);
			return asset;
		}

		public static RxAssetSWF Lookup(String url)
		{
			return LookupIgnoreType(url) as RxAssetSWF;
		}

		/// <summary>
		/// The root clip of the SWF; null until it has loaded, or when the file is not a SWF.
		/// </summary>
		public virtual MovieClip GetMovieClip()
		{
			return m_movieClip;
		}

		/// <summary>
		/// Decoding finishes asynchronously, so false is returned and the callbacks run from
		/// OnDecoderEvent.
		/// </summary>
		protected override bool Parse(ByteArray data, int size)
		{
			if (m_decoder != null)
			{
				return false;
			}
			m_decoder = new Loader();
			m_decoder.contentLoaderInfo.addEventListener("complete", new Action<flash.events.Event>(OnDecoderEvent), false);
			m_decoder.contentLoaderInfo.addEventListener("ioError", new Action<flash.events.Event>(OnDecoderEvent), false);
			try
			{
				m_decoder.loadBytes(data, new LoaderContext(false, ApplicationDomain.currentDomain, null));
			}
			catch (Exception exception)
			{
				Error error = PlayScript.Support.ConvertException(exception);
				RxLog.Error("RxAssetSWF: Unable to load SWF", Object_fn.Object(new string[] { "url", "errorMessage" }, new object[] { m_url, error.toString() }));
				UnloadDecoder();
				ExecuteCallbacks(false);
			}
			return false;
		}

		protected virtual void OnDecoderEvent(flash.events.Event @event)
		{
			bool success = false;
			if (@event.type == "complete")
			{
				LoaderInfo loaderInfo = @event.target as LoaderInfo;
				m_movieClip = loaderInfo != null ? loaderInfo.content as MovieClip : null;
				success = m_movieClip != null;
			}
			if (!success)
			{
				RxLog.Error("RxAssetSWF: Unable to decode SWF", Object_fn.Object(new string[] { "url" }, new object[] { m_url }));
			}
			UnloadDecoder();
			ExecuteCallbacks(success);
		}

		private void UnloadDecoder()
		{
			if (m_decoder != null)
			{
				m_decoder.contentLoaderInfo.removeEventListener("complete", new Action<flash.events.Event>(OnDecoderEvent), false);
				m_decoder.contentLoaderInfo.removeEventListener("ioError", new Action<flash.events.Event>(OnDecoderEvent), false);
				m_decoder = null;
			}
		}

		protected override void Delete()
		{
			UnloadDecoder();
			m_movieClip = null;
			base.Delete();
		}
	}
}
