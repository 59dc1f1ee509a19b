using System;
using engine.core;
using flash.utils;
using PlayScript.DynamicRuntime;
using _root;
using String = System.String;

namespace engine.asset
{
	/// <summary>
	/// XML file asset. Text files are parsed into an XML object, read with GetXML; binary files
	/// (the compressed node format of RxXMLNode, under "binary/" with a .bxml extension) go
	/// straight to a node tree. GetXMLNode gives the node tree in both cases, building it from the
	/// XML on first use.
	/// </summary>
	public class RxAssetXML : RxAsset
	{
		private static bool s_enableBinaryFormat = false;

		protected XML m_xml;
		protected RxXMLNode m_xmlNode;
		/// <summary>
		/// Loads the text file even when the binary format is enabled.
		/// </summary>
		protected bool m_forceText;

		public RxAssetXML() : base()
		{
		}

		/// <summary>
		/// Selects whether XML assets are loaded from the binary node format or from plain text.
		/// Read at each load, so set it before the first load.
		/// </summary>
		public static void EnableBinaryFormat(bool value)
		{
			s_enableBinaryFormat = value;
		}

		/// <summary>
		/// Loads an XML asset, reusing the asset already registered for the url.
		/// </summary>
		public static RxAssetXML Load(String url, int priority = PRIORITY_NORMAL, bool doProfiling = false)
		{
			RxAssetXML asset = Lookup(url);
			if (asset == null)
			{
				asset = new RxAssetXML();
			}
			if (doProfiling)
			{
				asset.EnableProfiling();
			}
			asset.Queue(url, priority);
			return asset;
		}

		public static RxAssetXML Lookup(String url)
		{
			return LookupIgnoreType(url) as RxAssetXML;
		}

		/// <summary>
		/// The parsed XML of a text file; null for a binary file, before loading and after a
		/// parse error.
		/// </summary>
		public virtual XML GetXML()
		{
			return m_xml;
		}

		/// <summary>
		/// The root element as a node tree; null before loading and after a parse error.
		/// </summary>
		public virtual RxXMLNode GetXMLNode()
		{
			if (m_xmlNode == null && m_xml != null)
			{
				m_xmlNode = new RxXMLNode();
				// Built from a copy, because building disposes the XML it reads and GetXML must
				// still return the full document.
				m_xmlNode.InitializeFromXML(m_xml.copy());
			}
			return m_xmlNode;
		}

		protected override String GetMappedURL(String url)
		{
			if (s_enableBinaryFormat && !m_forceText)
			{
				return "binary/" + _root.String.replace(url, ".xml", ".bxml");
			}
			return url;
		}

		/// <summary>
		/// For example "binary/maps/town/mapassets.bxml" gives "maps/town/mapassets.xml".
		/// </summary>
		public override String GetUnmappedURL(String url)
		{
			if (url != null && _root.String.indexOf(url, "binary/", 0) == 0)
			{
				url = _root.String.substring(url, "binary/".Length, int.MaxValue);
				return _root.String.replace(url, ".bxml", ".xml");
			}
			return url;
		}

		protected override bool Parse(ByteArray data, int size)
		{
			m_xml = null;
			if (m_xmlNode != null)
			{
				m_xmlNode.Delete();
				m_xmlNode = null;
			}

			if (s_enableBinaryFormat && !m_forceText)
			{
				RxXMLNode node = new RxXMLNode();
				// InitializeFromBinary reports true when nothing could be read.
				if (node.InitializeFromBinary(data))
				{
					FlagAsCorrupt();
				}
				else
				{
					m_xmlNode = node;
				}
			}
			else
			{
				data.position = 0;
				string text = data.readUTFBytes((uint)size);
				try
				{
					m_xml = new XML((object)text);
				}
				catch (Exception exception)
				{
					Error error = PlayScript.Support.ConvertException(exception);
					RxLog.Error("RxAssetXML: XML parse error", Object_fn.Object(new string[] { "url", "errorMessage" }, new object[] { m_url, error.toString() }));
					m_xml = null;
					FlagAsCorrupt();
				}
			}
			data.clear();
			return true;
		}

		protected override void Delete()
		{
			m_xml = null;
			if (m_xmlNode != null)
			{
				m_xmlNode.Delete();
				m_xmlNode = null;
			}
			base.Delete();
		}
	}
}
