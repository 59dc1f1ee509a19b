using System;
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.actor
{
	/// <summary>
	///  Representation of an animation table, which maps various
	///  objects to clips.
	///  
	///  An animation table is a 3-level database:
	///   (1) suite
	///   (2) stance
	///   (3) action
	/// 
	///  The suite is the most general part, generally non-existent for
	///  human enemies. However, creatures have different suites since
	///  they all share a skeleton, making the stance and action the same
	///  name for these enemies. Similarly, capes are suites in themselves.
	///  Thus, when animating capes or creatures, their suite name must be
	///  given so the correct clip is found.
	///  
	///  The stance is based on the equipment the RxActor instance has.
	///  A number of factors are considered: is the actor in combat,
	///  is it riding a mount, is it casting a spell, is its result of
	///  an equipped item.
	///  
	///  The action is the actual thing being done by the actor, either
	///  directly (movement or attack) or indirectly (response to damage).
	///  <br/>
	///  Additionally, an actor may have multiple clips for a given stance
	///  and action - this is to give more variation. A random clip is then
	///  selected.
	///  <br/>
	///  These three levels all need to map to an actual clip, otherwise
	///  no clip will play, and will likely result in a bind pose.
	/// </summary>
	public class RxAnimationTable : engine.asset.RxAssetXML
	{
		/// <summary>
		///  Suite name when none specified
		/// </summary>
		public const string SUITE_NONE   = "none";
		
		/// <summary>
		///  Main stance which can produce None actions
		/// </summary>
		public const string STANCE_NORMAL = "normal";
		
		/// <summary>
		///  Name of the clip in the table
		/// </summary>
		public const string ATTRIB_NAME = "name";
		
		/// <summary>
		///  Name of action mapping
		/// </summary>
		public const string ATTRIB_ACTIONMAP = "actionmap";
		
		/// <summary>
		///  Is the clip looped?
		/// </summary>
		public const string ATTRIB_LOOP = "loop";
		
		/// <summary>
		///  How long the clip lasts
		/// </summary>
		public const string ATTRIB_LENGTH = "length";
		private object  m_suites;
		private object  m_clips;
		public static RxAnimationTable instance;
		
		private static readonly PSGetIndex s_getIndex = new PSGetIndex();
		private static readonly PSSetIndex s_setIndex = new PSSetIndex();
		
		/// <summary>
		///  Constructor
		/// </summary>
		public RxAnimationTable(): base()
		{
			RxAnimationTable.instance = this;
			// Suites are keyed by suite name, and each suite maps stance names to objects keyed by
			// action name.
			m_suites = _root.Object_fn.Object();
			// Flat map from clip name to clip, for lookups that skip suite, stance and action.
			m_clips = _root.Object_fn.Object();
		}
		
		/// <summary>
		///  Loads an animation xml description
		/// </summary>
		public static RxAnimationTable Load(string  url)
		{
			RxAnimationTable t = RxAnimationTable.instance;
			RxAnimationTable my;
			{
				RxAnimationTable existing = t;
				// Reuses the single existing table, so every call queues its XML into the same
				// instance instead of building a new one.
				my = (object)existing == null ? ((RxAnimationTable)(new RxAnimationTable())):((RxAnimationTable)(existing));
			}
			my.Queue(url, 3);
			return my;
		}
		
		/// <summary>
		///  Retrieves a clip from tables, given the url (which more specifically
		///  points to the clip file), the suite name, the stance name, and action.
		/// </summary>
		public virtual RxAnimationClip  GetClip(string  url, string  suite, string  stance, string  action)
		{
			RxAnimationClip result = null;
			// A null or empty suite lands here and logs an error. The "none" suite is accepted but
			// never searched, so it always returns null without a warning.
			if (PSConverter.ToBoolean(suite))
			{
				if (RxAnimationTable.SUITE_NONE != suite)
				{
					result = (RxAnimationClip)_Lookup(suite, stance, action);
					// Falls back to the normal stance for the same action. The check against
					// "normal" avoids doing the same lookup twice.
					if ((object)result == null && stance != RxAnimationTable.STANCE_NORMAL)
					{
						result = (RxAnimationClip)(_Lookup(suite, RxAnimationTable.STANCE_NORMAL, action));
					}
					if ((object)result == null)
					{
						engine.core.RxLog.Warning("RxAnimationTable: Unable to find clip", (object)(_root.Object_fn.Object(new string[]{"url", "suite", "stance", "action"}, new object[]{url, suite, stance, action})));
					}
				} 
			}
			else
			{
				engine.core.RxLog.Error("RxAnimationTable: Suite not specified", (object)(_root.Object_fn.Object(new string[]{"url", "stance", "action"}, new object[]{url, stance, action})));
			}
			return result;
		}
		
		/// <summary>
		///  Retrieves a clip directly by its name
		/// </summary>
		public virtual RxAnimationClip  GetClipByName(string  url, string  name)
		{
			// Clip names share one namespace across all suites. A later clip with the same name
			// replaces the earlier one here, but it stays in its own stance list.
			RxAnimationClip c = s_getIndex.GetIndexToReference<RxAnimationClip>(m_clips, name);
			return c;
		}
		
		/// <summary>
		///  Parse the loaded xml and make the table
		/// </summary>
		protected override bool Parse(flash.utils.ByteArray  data, int  size)
		{
			base.Parse(data, size);
			engine.core.RxXMLNode node = (engine.core.RxXMLNode)(GetXMLNode());
			if ((object)node != null)
			{
				foreach (engine.core.RxXMLNode suiteNode in node.GetChildren() ?? new _root.Vector<engine.core.RxXMLNode>())
				{
					// A duplicate suite name swaps in a fresh empty object, which drops every
					// stance parsed for the earlier node.
					string  suiteName = (string)s_getIndex.GetIndexImplicitToString(suiteNode.GetAttributes(), RxAnimationTable.ATTRIB_NAME);
					object  suite = _root.Object_fn.Object();
					s_setIndex.SetIndexToObject(m_suites, suiteName, suite);
					foreach (engine.core.RxXMLNode stanceNode in suiteNode.GetChildren())
					{
						string  stanceName = (string)s_getIndex.GetIndexImplicitToString(stanceNode.GetAttributes(), RxAnimationTable.ATTRIB_NAME);
						object  stance = _root.Object_fn.Object();
						// A duplicate stance name inside one suite likewise replaces the earlier
						// stance and its clips.
						s_setIndex.SetIndexToObject(suite, stanceName, stance);
						foreach (engine.core.RxXMLNode clipNode in stanceNode.GetChildren())
						{
							object  attribs = clipNode.GetAttributes();
							string  name = (string)s_getIndex.GetIndexImplicitToString(attribs, RxAnimationTable.ATTRIB_NAME);
							string  action = (string)s_getIndex.GetIndexImplicitToString(attribs, RxAnimationTable.ATTRIB_ACTIONMAP);
							// Only the exact string "0" turns looping off. A missing attribute or
							// any other value counts as looped.
							bool  looped = (bool)(s_getIndex.GetIndexImplicitToString(attribs, RxAnimationTable.ATTRIB_LOOP) != "0");
							string  lengthString = (string)s_getIndex.GetIndexImplicitToString(attribs, RxAnimationTable.ATTRIB_LENGTH);
							double  length = (double)(PSConverter.ToNumber(lengthString));
							// The first clip for an action creates its list. Later clips with the
							// same action are appended, and Lookup picks among them at random.
							if (!Dynamic.hasOwnProperty(stance, (object)action))
							{
								s_setIndex.SetIndexToReference<_root.Vector<RxAnimationClip>>(stance, action, new _root.Vector<RxAnimationClip>(0u, false));
							}
							RxAnimationClip clip = (RxAnimationClip)(new RxAnimationClip(name, length, looped));
							_root.Vector <RxAnimationClip> clips = s_getIndex.GetIndexToReference<_root.Vector<RxAnimationClip>>(stance, action);
							clips.push(clip);
							s_setIndex.SetIndexToReference<RxAnimationClip>(m_clips, name, clip);
						}
					}
				}
			}
			// The XML tree is freed once the tables are built, so the XML node is not available
			// after parsing.
			if ((object)m_xmlNode != null)
			{
				m_xmlNode.Delete();
			}
			m_xmlNode = null;
			return true;
		}
		
		/// <summary>
		///  General cleanup
		/// </summary>
		protected override void Delete()
		{
			base.Delete();
			m_suites = null;
			m_clips = null;
		}
		
		/// <summary>
		///  Does a multi-level search of the animation table
		/// </summary>
		private RxAnimationClip  _Lookup(string  suite, string  stance, string  action)
		{
			object  _suite = (object)(s_getIndex.GetIndexImplicitToObject(m_suites, suite));
			if (PSConverter.ToBoolean(_suite))
			{
				object  _stance = (object)(s_getIndex.GetIndexImplicitToObject(_suite, stance));
				if (PSConverter.ToBoolean(_stance))
				{
					_root.Vector <RxAnimationClip> clips = s_getIndex.GetIndexToReference<_root.Vector<RxAnimationClip>>(_stance, action);
					if ((object)clips != null)
					{
						// A list with one clip skips the random draw. An empty list would index
						// past the end.
						int  index = (int)0;
						if (clips.length > 1)
						{
							// floor(random * length) gives an index from 0 to length-1. For
							// example, with 3 clips, random 0.7 gives floor(2.1) = 2.
							index = (int)(PSConverter.ToInt(_root.Math.floor(_root.Math.random() * clips.length)));
						}
						return (RxAnimationClip)(clips[index]);
					}
				}
			}
			return null;
		}
	}
}
