/*
 * Loads a map-info XML asset and keeps the root's "slices", "camera" and "sunlight" child nodes
 * for later lookup. Load reuses the cached asset for a URL, or creates one, then queues it. Parse
 * runs the base XML parse and scans the root's children, and Delete drops the three references.
 */
using game.graphics;

using PlayScript;
using _root;


using engine.asset;
using engine.core;
using engine.graphics;
using engine.graphics.material;
using engine.graphics.shader;
using engine.loader;
using engine.math;

using flash.events;
using flash.utils;

namespace game.asset {
	public class RxAssetMapInfo : RxAssetXML {
		
		public static RxAssetMapInfo Load( string url, int priority = PRIORITY_NORMAL ) {
			RxAssetMapInfo res = Lookup(url) ?? new RxAssetMapInfo();
			res.Queue(url, priority);
			return res;
		}
		
		public static RxAssetMapInfo Lookup( string url ) {
			return RxAsset.LookupWithType(url, typeof(RxAssetMapInfo)) as RxAssetMapInfo;
		}
		
		public virtual RxXMLNode GetSlices() { 
			return m_slices; 
		}
		
		public virtual RxXMLNode GetCamera() { 
			return m_camera; 
		}
		
		public virtual RxXMLNode GetSunlight() { 
			return m_sunlight; 
		}
		
		protected override bool Parse( ByteArray data, int size ) {
			base.Parse( data, size );
			
			RxXMLNode xmlNode = GetXMLNode();
			
			Vector<RxXMLNode> nodes = xmlNode.GetChildren();
			foreach (RxXMLNode node in nodes) {
				string tag = node.GetTag();
				
				// Other tags are ignored, and if a tag repeats, the last node with that tag wins.
				switch (tag) {
					case "slices":
						m_slices = node;
						break;
					case "camera":
						m_camera = node;
						break;
					case "sunlight":
						m_sunlight = node;
						break;
				}
			}
			
			return true;
		}
		
		protected override void Delete() {
			base.Delete();
			
			m_slices = null;
			m_camera = null;
			m_sunlight = null;
		}
		
		private RxXMLNode m_slices;
		private RxXMLNode m_camera;
		private RxXMLNode m_sunlight;
		
	} //end RxAssetMapInfo 
} //end package
