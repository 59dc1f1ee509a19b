/*
 * Tracks asset loading for actors so callers can poll whether a spawner's or character's assets
 * are ready. Each QueueSpawnerLoad or QueueCharacterLoad call stores an array of model and item
 * names under a new index, and returns that index. The two callers share m_modelLoaded, which maps
 * each name to a load state: 0 requested, 1 character model loaded, 2 animations loaded or item
 * ready. IsLoaded and IsAnimLoaded read those states for every name under an index. Reset unloads
 * the noted character assets once per reference and clears every table.
 */
using engine;
using engine.core;
using engine.asset;
using game.scene;
using game.asset;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

namespace game.actor
{
	public class RxActorLoad : _root.Object
	{
		/// <summary>
		/// Set by each constructed instance, so it refers to the most recently constructed one.
		/// </summary>
		public static RxActorLoad instance;
	
		public RxActorLoad(engine.asset.RxAssetManager assetManager)
			:base()
		{
			RxActorLoad.instance = this;
			m_assetManager = assetManager;
			// Field initializers run before this body, so UnloadCharacters inside Reset sees an
			// empty table on first construction.
			Reset();
		}
		
		public virtual bool IsLoaded(int index)
		{
			// An index that was never queued, or that was cleared by Reset, gives null here and so
			// returns false.
			_root.Array loadArray = (_root.Array)(PlayScript.DynamicRuntime.PSConverter.UntypedToObject(m_actorLoad[index]));
			if (( null != loadArray ))
			{
				for (int i = 0;( i < loadArray.length );++( i ))
				{
					if (!PlayScript.Support.DynamicIn(m_modelLoaded, loadArray[i]))
					{
						engine.core.RxLog.Error("This should never happen", _root.Object_fn.Object(new string[]{"loadArray"}, new object[]{loadArray[i]}));
						return false;
					}
					if (s_isLoadedGetIndex == null)
					{
						s_isLoadedGetIndex = new PlayScript.DynamicRuntime.PSGetIndex();
					}
					// Only state 0 counts as not loaded, so a name in state 1 or 2 passes, and an
					// index with an empty array returns true.
					if (( PlayScript.DynamicRuntime.PSBinaryOperation.EqualityObjInt(s_isLoadedGetIndex.GetIndexToUntyped(m_modelLoaded, loadArray[i]), 0) ))
					{
						return false;
					}
				}
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Can do animation events at this stage
		/// </summary>
		public virtual bool IsAnimLoaded(int index)
		{
			_root.Array loadArray = (_root.Array)(PlayScript.DynamicRuntime.PSConverter.UntypedToObject(m_actorLoad[index]));
			if (( null != loadArray ))
			{
				for (int i = 0;( i < loadArray.length );++( i ))
				{
					if (!PlayScript.Support.DynamicIn(m_modelLoaded, loadArray[i]))
					{
						engine.core.RxLog.Error("This should never happen", _root.Object_fn.Object(new string[]{"loadArray"}, new object[]{loadArray[i]}));
						return false;
					}
					if (s_isAnimLoadedGetIndex == null)
					{
						s_isAnimLoadedGetIndex = new PlayScript.DynamicRuntime.PSGetIndex();
					}
					// Requires state 2 for every name, which item assets reach directly from their
					// OnReady callback and character models reach from their animations-loaded
					// callback.
					if (( PlayScript.DynamicRuntime.PSBinaryOperation.InequalityObjInt(s_isAnimLoadedGetIndex.GetIndexToUntyped(m_modelLoaded, loadArray[i]), 2) ))
					{
						return false;
					}
				}
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Asset import loading calls that start as soon as a spawner creates a player
		/// with a certain character. Returns the index associated with the load to check
		/// in IsLoaded later.
		/// </summary>
		public virtual int QueueSpawnerLoad(string spawnerName)
		{
			_root.Array loadArray = _root.Array_fn.Array();
			// The array is stored before it is filled, so the name pushes in addLoads land in the
			// entry for this index.
			m_actorLoad[m_actorLoadIndex] = loadArray;
			addLoads(spawnerName, loadArray);
			m_actorLoadIndex++;
			// Returns the index just used; for example, the first call after Reset returns 0 and
			// leaves m_actorLoadIndex at 1.
			return m_actorLoadIndex - 1;
		}
		
		public virtual int QueueCharacterLoad(string character)
		{
			_root.Array loadArray = _root.Array_fn.Array();
			m_actorLoad[m_actorLoadIndex] = loadArray;
			LoadCharacter(character, loadArray);
			m_actorLoadIndex++;
			return m_actorLoadIndex - 1;
		}
		
		public virtual void Reset()
		{
			// Unloading runs first, while m_loadedCharacters still holds the assets and their
			// reference counts.
			UnloadCharacters();
			m_modelLoaded = _root.Array_fn.Array();
			m_actorLoad = _root.Array_fn.Array();
			m_actorLoadIndex = 0;
		}
		
		/// <summary>
		/// Recursively pushes onto loadArray the names this spawner needs: its character, each
		/// dependent spawner's needs, and its main and off items, starting loads only for names not
		/// yet in m_modelLoaded. An unknown spawner name adds nothing.
		/// </summary>
		private void addLoads(string spawnerName, _root.Array loadArray)
		{
			RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
			if (( spawnerCSV.RowExists(spawnerName) ))
			{
				string character = spawnerCSV.GetMappedString("character", spawnerName);
				if (( RxActor.IsCharacterValid(character) ))
				{
					if (!LoadCharacter(character, loadArray))
					{
						RxLog.Error("character not found", _root.Object_fn.Object(new string[]{"spawnerName", "character"}, new object[]{spawnerName, character}));
					}
				}
				
				_root.Array dependentSpawners = ((_root.Array)(RxActorState.GetDependentSpawnersList(spawnerName, null)) );
				int i;
				for (i = 0;( i < dependentSpawners.length );++( i ))
				{
					string s = PlayScript.DynamicRuntime.PSConverter.ImplicitToString(dependentSpawners[i]);
					if (( spawnerCSV.GetMappedInt("meta", s , 0) == 1 ))
					{
						// it's a MetaSpawner
						int mapping = spawnerCSV.GetColumnNumberFromFirstRowMapping("meta") + 1;
						string result = null;
						
						do
						{
							result = spawnerCSV.GetRowString(s, mapping);
							if (( null != result ))
							{
								addLoads(result, loadArray);
							}
							
							mapping += 2;
						}
						while (( null != result ));
					}
					else
					{
						// regular Spawner
						string script = spawnerCSV.GetMappedString("spawnerScript", s);
						if (( script != null ))
						{
							// Spawners referenced by the script are recursed into before the
							// dependent spawner itself.
							if (( _root.String.get_length(script) > 0 ))
							{
								_root.Vector<string> referencedSpawners = RxSpawnerScriptManager.GetIdsReferencedByScript(script);
								foreach (string dep in referencedSpawners) {
									addLoads(dep, loadArray);
								}
							}
							
						}
						
						addLoads(s, loadArray);
					}
				}
				
				string main = spawnerCSV.GetMappedString("main", spawnerName);
				string off = spawnerCSV.GetMappedString("off", spawnerName);
				if (( null != main ))
				{
					// The name is pushed even when it is already tracked, so this index still
					// waits on a load that another request started.
					loadArray.push(main);
					if (!PlayScript.Support.DynamicIn(m_modelLoaded, main))
					{
						// State 0 is set before the load begins, so a second request for the same
						// item neither reloads it nor re-registers the callback.
						m_modelLoaded[main] = 0;
						RxItemPackageAsset assetMainItem = m_assetManager.LoadAsset(typeof(RxItemPackageAsset), main, 3, false) as RxItemPackageAsset;
						if (( null != assetMainItem ))
						{
							assetMainItem.RequestGameData();
							assetMainItem.OnReady(() =>
						    {
								// The state is keyed by the item's own reported name rather than
								// by main.
								m_modelLoaded[assetMainItem.GetItemName()] = 2;
							}
							);
						}
						
					}
					
				}
				
				if (( null != off ))
				{
					loadArray.push(off);
					if (!PlayScript.Support.DynamicIn(m_modelLoaded, off))
					{
						m_modelLoaded[off] = 0;
						RxItemPackageAsset assetOffItem = m_assetManager.LoadAsset(typeof(RxItemPackageAsset), off, 3, false) as RxItemPackageAsset;
						if (( null != assetOffItem ))
						{
							assetOffItem.RequestGameData();
							assetOffItem.OnReady(() =>
						    {
								m_modelLoaded[assetOffItem.GetItemName()] = 2;
							}
							);
						}
						
					}
					
				}
				
			}
			
		}
		
		/// <summary>
		/// Returns false only when the character has no row and is not "mimicowner". A row with no
		/// mesh returns true without pushing anything, so that character adds no wait.
		/// </summary>
		private bool LoadCharacter(string character, _root.Array loadArray)
		{
			if (!RxGlobalAssets.s_characterCSV.RowExists(character))
			{
				if (( "mimicowner" == character ))
				{
					return true;
				}
				
				return false;
			}
			
			string mesh = RxGlobalAssets.s_characterCSV.GetMappedString("mesh", character);
			if (( mesh != null ))
			{
				string model = RxGlobalAssets.s_characterCSV.GetMappedString("model", character);
				// Pushed before the already-tracked check, so repeated requests for one model
				// share a single load.
				loadArray.push(model);
				if (!PlayScript.Support.DynamicIn(m_modelLoaded, model))
				{
					string bitmap = RxGlobalAssets.s_characterCSV.GetMappedString("bitmap", character);
					string anim1 = RxGlobalAssets.s_characterCSV.GetMappedString("anim1", character);
					string anim2 = RxGlobalAssets.s_characterCSV.GetMappedString("anim2", character);
					string anim3 = RxGlobalAssets.s_characterCSV.GetMappedString("anim3", character);
					string shader = RxGlobalAssets.s_characterCSV.GetMappedString("shader", character);
					double attachScale = RxGlobalAssets.s_characterCSV.GetMappedNumber("attachScale", character, 0d);
					RxAssetCharacter asset = game.asset.RxAssetCharacter.Create(string.Empty, model, shader, m_assetManager);
					asset.SetAttachmentScale(attachScale);
					if (( null != anim1 ))
					{
						asset.AddAnimationName(anim1);
					}
					
					if (( null != anim2 ))
					{
						asset.AddAnimationName(anim2);
					}
					
					if (( null != anim3 ))
					{
						asset.AddAnimationName(anim3);
					}
					
					asset.AddSlot(RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[0u], mesh, bitmap, string.Empty);
					// Marked 0 before the callbacks are registered and Load is called.
					m_modelLoaded[model] = 0;
					asset.AddCallback((RxAssetCharacter a) =>
				    {
						// The load callback moves the state to 1, which is enough for IsLoaded but
						// not for IsAnimLoaded.
						m_modelLoaded[a.GetName()] = 1;
					}
					);
					asset.AddAnimsLoadedCallback((RxAssetCharacter a) =>
				    {
						m_modelLoaded[a.GetName()] = 2;
					}
					);
					asset.Load();
					NoteCharacterLoad(asset);
				}
				
			}
			
			return true;
		}
		
		/// <summary>
		/// Keeps one entry per asset name in m_loadedCharacters, holding the asset at slot 0 and a
		/// reference count at slot 1.
		/// </summary>
		private void NoteCharacterLoad(RxAssetCharacter asset)
		{
			string name = asset.GetName();
			if (PlayScript.Dynamic.hasOwnProperty(m_loadedCharacters, name))
			{
				// assets ref count was added earlier, do additional ref
				if (s_noteLoadGetIndex == null)
				{
					s_noteLoadGetIndex = new PlayScript.DynamicRuntime.PSGetIndex();
				}
				_root.Array loadedEntry = s_noteLoadGetIndex.GetIndexToReference<_root.Array>(m_loadedCharacters, name);
				// Bumps the count so that UnloadCharacters calls Unload once more for this asset.
				loadedEntry[1] = PlayScript.DynamicRuntime.PSBinaryOperation.AdditionObjInt(loadedEntry[1], 1);
				return;
			}
			
			if (s_noteLoadSetIndex == null)
			{
				s_noteLoadSetIndex = new PlayScript.DynamicRuntime.PSSetIndex();
			}
			// The first note of a name starts its count at 1.
			s_noteLoadSetIndex.SetIndexToReference<_root.Array>(m_loadedCharacters, name, _root.Array_fn.Array((object)new object[]{asset, 1}));
		}
		
		private void UnloadCharacters()
		{
			System.Collections.IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(m_loadedCharacters);
			while (keys.MoveNext())
			{
				string key = PlayScript.DynamicRuntime.PSConverter.ToString(keys.Current);
				if (s_unloadGetIndex == null)
				{
					s_unloadGetIndex = new PlayScript.DynamicRuntime.PSGetIndex();
				}
				_root.Array loadedEntry = s_unloadGetIndex.GetIndexToReference<_root.Array>(m_loadedCharacters, key);
				RxAssetCharacter asset = ((RxAssetCharacter)(PlayScript.DynamicRuntime.PSConverter.UntypedToObject( loadedEntry[0] )) );
				int refCount = PlayScript.DynamicRuntime.PSConverter.ToInt( loadedEntry[1] );
				int j;
				// Calls Unload once per noted reference; for example, a count of 2 unloads the
				// same asset twice.
				for (j = 0;( j < refCount );++( j ))
				{
					asset.Unload();
				}
			}
			
			// Replaced only after the enumeration finishes, so the key walk above runs over the
			// old table.
			m_loadedCharacters = _root.Object_fn.Object();
		}
		
		/// <summary>
		/// Maps a model or item name to its load state of 0, 1 or 2.
		/// </summary>
		private _root.Array m_modelLoaded = _root.Array_fn.Array();
		
		/// <summary>
		/// Maps each queued index to its array of names; it is cleared, and indices restart at 0,
		/// on Reset.
		/// </summary>
		private _root.Array m_actorLoad = _root.Array_fn.Array();
		
		private int m_actorLoadIndex;
		
		private engine.asset.RxAssetManager m_assetManager;
		
		private object m_loadedCharacters = _root.Object_fn.Object();
		
		/// <summary>
		/// Dynamic index helpers created on first use and then shared by every instance.
		/// </summary>
		private static PlayScript.DynamicRuntime.PSGetIndex s_isLoadedGetIndex;
		
		private static PlayScript.DynamicRuntime.PSGetIndex s_isAnimLoadedGetIndex;
		
		private static PlayScript.DynamicRuntime.PSGetIndex s_noteLoadGetIndex;
		
		private static PlayScript.DynamicRuntime.PSSetIndex s_noteLoadSetIndex;
		
		private static PlayScript.DynamicRuntime.PSGetIndex s_unloadGetIndex;
	}
}
