/*
 * Parses a layout XML asset into two lists of spawner names. Load returns the cached asset for a
 * URL, or a new one, and queues it in both cases. After the base XML parse, Parse reads either the
 * E4X XML object or, when that is null, the RxXMLNode tree. Ordinary entities fill a name-keyed
 * set, and "triggered" entries fill an ordered array, both exposed by the getters.
 */
using PlayScript;
using _root;


using flash.utils;

using engine.asset;
using engine.core;
using engine.loader;

namespace game.asset {
	/// <summary> Layout == XML Data about a collection of instances </summary>
	public class RxAssetLayout : RxAssetXML {
		
		public static RxAssetLayout Load( string url, int priority ) {
			var res =  Lookup(url) ?? (new RxAssetLayout());
			res.Queue(url, priority);
			return res;
		}

		public static RxAssetLayout Lookup( string url ) {
			return RxAsset.LookupWithType(url, typeof(RxAssetLayout)) as RxAssetLayout;
		}
		
		protected override bool Parse( ByteArray data, int size )
		{
			base.Parse(data, size);

			// Both collections are rebuilt on every parse, so a re-parse starts from empty.
			m_spawnerNames = Object_fn.Object();
			m_triggered = Array_fn.Array();
			if (m_xml != null) {
				var entities = PlayScript.Dynamic.GetValueEnumerator((object)((dynamic)m_xml).entity);
				while (entities.MoveNext()) {
					XML entityXml = entities.Current as XML;
					// Concatenating with "" turns a missing attribute into a string, so the empty
					// check below can skip it.
					string spawner = "" + entityXml[E4X.Elements(E4X.Attribute("spawner"))];
					if ( !string.IsNullOrEmpty(spawner) ) {
						// The object is used as a set, so a spawner named twice collapses to one
						// key holding true.
						m_spawnerNames[spawner] = true;
					}
				}
				
				var triggeredEntities = PlayScript.Dynamic.GetValueEnumerator((object)((dynamic)m_xml).triggered);
				while (triggeredEntities.MoveNext()) {
					XML entityXml = triggeredEntities.Current as XML;
					string spawner = "" + entityXml[E4X.Elements(E4X.Attribute("spawner"))];
					if ( !string.IsNullOrEmpty(spawner) ) {
						// Unlike the set, this array keeps document order and may hold the same
						// name more than once.
						m_triggered.push(spawner);
					}
				}				
			}
			else if (m_xmlNode != null)
			{
				Vector<RxXMLNode> codeInstances = m_xmlNode.GetChildren();
				foreach (RxXMLNode instance in codeInstances) {
					string spawner = ((dynamic)instance.GetAttributes())["spawner"];
					if ( !string.IsNullOrEmpty(spawner) ) {
						string tag = instance.GetTag();
						// In the node-tree path, any child tag other than "triggered" counts as an
						// ordinary entity, not only "entity".
						if (tag != "triggered") 
						{
							m_spawnerNames[spawner] = true;
						}
						else 
						{
							m_triggered.push(spawner);							
						}
					}
				}
			}

			
			return true;
		}

		protected override void Delete()
		{

			base.Delete();
			
			m_spawnerNames = null;

		}
		
		public virtual object GetSpawnerNames() 
		{ 
			return m_spawnerNames; 
		}
		
		public virtual Array GetTriggered() 
		{ 
			return m_triggered; 
		}
		
		private dynamic m_spawnerNames;
		private Array m_triggered;
		
	} //end RxAssetLayout 

} //end package
