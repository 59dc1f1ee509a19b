/*
 * Keeps a static map from script name to the distinct spawner ids that script references, built
 * once from an XML tree and then queried by name. Parse treats each child of the root as a script,
 * walks the script's step children for "spawner" elements, and collects their id attributes into a
 * vector. Once the map exists, later Parse calls do nothing. RxSpawner uses
 * GetIdsReferencedByScript to resolve a spawner name from its script.
 */
#pragma warning disable 109

#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using flash.display; 
using flash.events; 
using flash.geom; 
using flash.media; 
using flash.net; 
using flash.text; 
using flash.utils;


using PlayScript.Expando;
using Dynamic = PlayScript.Expando.IDynamicObject;



#endregion

namespace game.actor
{
	public class RxSpawnerScriptManager : _root.Object
	{
		/// <summary>
		/// Null until Parse runs with a non-null root; afterwards it maps script name to a Vector
		/// of spawner ids.
		/// </summary>
		static object s_scripts;

		/// <summary>
		/// Cached dynamic index accessors used to read attributes and read or write entries in the
		/// untyped s_scripts object.
		/// </summary>
		static PlayScript.DynamicRuntime.PSGetIndex s_getScriptName = new PlayScript.DynamicRuntime.PSGetIndex();

		static PlayScript.DynamicRuntime.PSGetIndex s_getSpawnerId = new PlayScript.DynamicRuntime.PSGetIndex();

		static PlayScript.DynamicRuntime.PSSetIndex s_setSpawner = new PlayScript.DynamicRuntime.PSSetIndex();

		static PlayScript.DynamicRuntime.PSSetIndex s_setScript = new PlayScript.DynamicRuntime.PSSetIndex();

		static PlayScript.DynamicRuntime.PSGetIndex s_getScript = new PlayScript.DynamicRuntime.PSGetIndex();


		public RxSpawnerScriptManager() : base()
		{
		}


		public static void Parse(engine.core.RxXMLNode rootNode)
		{
			// Parsing happens only once; a second call with a different root leaves the existing
			// map unchanged.
			if (rootNode != null && s_scripts == null)
			{
				s_scripts = _root.Object_fn.Object();
				foreach (var node in rootNode.GetChildren() ?? new _root.Vector<engine.core.RxXMLNode>())
				{
					object nodeAttributes = node.GetAttributes();
					if (nodeAttributes != null)
					{
						var name = s_getScriptName.GetIndexImplicitToString(nodeAttributes, "name");
						if (name != null)
						{
							// On a repeated script name the first definition is kept and the
							// repeat is logged.
							if (!PlayScript.Dynamic.hasOwnProperty(s_scripts, name))
							{
								// Used as a set keyed by spawner id, with null values, so an id
								// repeated across steps is listed once.
								object tempSpawners = _root.Object_fn.Object();
								
								/*
								<step type="build" team="enemy">
								<spawner id="enemy1SpawnerEnd"/>
								</step>
								*/
								foreach (var stepNode in node.GetChildren())
								{
									foreach (var spawnerNode in stepNode.GetChildren())
									{
										// Only grandchildren tagged "spawner" count; the step
										// elements' own tags are not checked.
										if (spawnerNode.GetTag() == "spawner")
										{
											object spawnerNodeAttributes = spawnerNode.GetAttributes();
											if (spawnerNodeAttributes != null)
											{
												var spawnerId = s_getSpawnerId.GetIndexImplicitToString(spawnerNodeAttributes, "id");
												if (spawnerId != null)
												{
													s_setSpawner.SetIndexToObject(tempSpawners, spawnerId, null);
												}
											}
										}
									}
								}
								
								var spawners = new _root.Vector<string>(0, false);
								
								// Convert dictionary keys to a vector
								System.Collections.IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(tempSpawners);
								while (keys.MoveNext())
								{
									string spawner = PlayScript.DynamicRuntime.PSConverter.ToString(keys.Current);
									spawners.push(spawner);
								}
								
								s_setScript.SetIndexToReference<_root.Vector<string>>(s_scripts, name, spawners);
							}
							else
							{
								// Logged per duplicate; parsing continues with the next script.
								engine.core.RxLog.Error("RxSpawnerScriptManager: Duplicate script name", _root.Object_fn.Object(new []{"scriptName"}, new object[]{name}));
							}
						}
						else
						{
							engine.core.RxLog.Error("RxSpawnerScriptManager: Missing script curve name", null);
						}
					}
				}
			}
		}


		public static _root.Vector<string> GetIdsReferencedByScript(string scriptName)
		{
			// The `as` cast makes anything that is not a string vector, such as a name missing
			// from the map, come back as null, which RxSpawner checks before use.
			return s_getScript.GetIndexToUntyped(s_scripts, scriptName) as _root.Vector<string>;
		}
	}
}
