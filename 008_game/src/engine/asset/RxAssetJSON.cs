using System;
using engine.core;
using flash.utils;
using PlayScript.DynamicRuntime;
using _root;
using String = System.String;

namespace engine.asset
{
	/// <summary>
	/// JSON file asset. Text files are parsed with JSON.parse; binary files (under "binary/"
	/// with a .bjson extension) hold the same object compressed and AMF-encoded. GetObject gives
	/// the parsed root object.
	/// </summary>
	public class RxAssetJSON : RxAsset
	{
		private static bool s_enableBinaryFormat = false;

		protected object m_object;

		public RxAssetJSON() : base()
		{
		}

		/// <summary>
		/// Selects whether JSON assets are loaded from the binary format or from plain text. Read at
		/// each load, so set it before the first load.
		/// </summary>
		public static void EnableBinaryFormat(bool value)
		{
			s_enableBinaryFormat = value;
		}

		/// <summary>
		/// Loads a JSON asset, reusing the asset already registered for the url.
		/// </summary>
		public static RxAssetJSON Load(String url, int priority = PRIORITY_NORMAL, bool doProfiling = false)
		{
			RxAssetJSON asset = Lookup(url);
			if (asset == null)
			{
				asset = new RxAssetJSON();
			}
			if (doProfiling)
			{
				asset.EnableProfiling();
			}
			asset.Queue(url, priority);
			return asset;
		}

		public static RxAssetJSON Lookup(String url)
		{
			return LookupIgnoreType(url) as RxAssetJSON;
		}

		/// <summary>
		/// The parsed root object; null before loading and after a parse error.
		/// </summary>
		public virtual object GetObject()
		{
			return m_object;
		}

		protected override String GetMappedURL(String url)
		{
			if (s_enableBinaryFormat)
			{
				return "binary/" + _root.String.replace(url, ".json", ".bjson");
			}
			return url;
		}

		public override String GetUnmappedURL(String url)
		{
			if (url != null && _root.String.indexOf(url, "binary/", 0) == 0)
			{
				url = _root.String.substring(url, "binary/".Length, int.MaxValue);
				return _root.String.replace(url, ".bjson", ".json");
			}
			return url;
		}

		protected override bool Parse(ByteArray data, int size)
		{
			m_object = null;
			try
			{
				if (s_enableBinaryFormat)
				{
					RxSPF.Work3(data);
					// An empty buffer after expansion means the file is damaged.
					if (data.length == 0)
					{
						FlagAsCorrupt();
					}
					else
					{
						data.position = 0;
						m_object = data.readObject();
					}
				}
				else
				{
					data.position = 0;
					m_object = JSON.parse(data.readUTFBytes((uint)size));
				}
			}
			catch (Exception exception)
			{
				Error error = PlayScript.Support.ConvertException(exception);
				RxLog.Error("RxAssetJSON: parse error", Object_fn.Object(new string[] { "url", "errorMessage" }, new object[] { m_url, error.toString() }));
				m_object = null;
				FlagAsCorrupt();
			}
			data.clear();
			return true;
		}

		protected override void Delete()
		{
			m_object = null;
			base.Delete();
		}
	}
}
