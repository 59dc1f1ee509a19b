/*
 * Keeps a registry of every live game entity and drives its per-frame lifecycle. Each constructed
 * entity joins an update list for its phase and a list for its type, and optionally a shared
 * string-id map. Each UpdateAll call runs Update across the enabled phases, then PostUpdate, then
 * delivers queued messages, and finally performs queued removals. Removal swaps the last list
 * element into the freed slot, so each entity's stored indices stay valid. Initialize must run
 * before any entity is built, and the file also holds debug helpers: actor sphere drawing, a 2D
 * sprite map with coordinate conversion, and console dumps.
 */
using System;
using PlayScript;
using System.Collections;
using flash.display;
using engine.core;
using engine.math;
using _root;
using String = System.String;
using Object = _root.Object;

namespace game.core
{
	/**
	 * Base class for objects that exist within a game, that are iterated every frame.
	 *
	 * Each such object has a rendering phase associated with it.
	 */
	public partial class RxEntity : Object
	{
		protected string m_entityId;
		/// <summary>
		/// Sequential id from s_nextID, used only in DumpInfo output.
		/// </summary>
		private int m_id;
		private int m_phase;
		/// <summary>
		/// Messages waiting for the message pass of the next UpdateAll; emptied after delivery.
		/// </summary>
		private Vector<RxMessage> m_messageQueue = new Vector<RxMessage>();
		private int m_type;
		/// <summary>
		/// Position of this entity inside s_typeArrays[m_type], kept current by the swap-removal in
		/// RemoveEntity.
		/// </summary>
		private int m_typeIndex;
		/// <summary>
		/// Position inside s_updateArrays[m_phase]; -1 means not registered or already removed,
		/// which RemoveEntity uses as its guard.
		/// </summary>
		private int m_updateIndex = -1;
		/// <summary>
		/// A sleeping entity is skipped by both update passes but still receives its messages.
		/// </summary>
		private bool m_sleep;
		protected int m_debugColor;
		protected Sprite m_debugSprite;
		/// <summary>
		/// Sprite that m_debugSprite was added to, kept so it can be detached later.
		/// </summary>
		protected Sprite m_debugParent;

		/// <summary>
		/// Registers itself in the static lists at once, so Initialize must already have sized
		/// those lists.
		/// </summary>
		public RxEntity(int phase, int type, string entityId = null, int color = 0x808080)
		{
			m_debugColor = color;
			m_debugSprite = null;
			m_entityId = entityId;
			// Ids start again from 0 after each Initialize.
			m_id = s_nextID++;
			AddEntity(phase, type);
		}

		protected virtual void Update(double deltaTime)
		{
		}

		protected virtual void PostUpdate(double deltaTime)
		{
		}
		
		/**
		 * Called when the entity is removed.
		 * Any derived class that overrides Delete() is required to call the base class Delete() at the end.
		 */
		protected virtual void Delete()
		{
		}

		protected virtual void Message(RxMessage message)
		{
		}

		// -- Statics --

		static private Object s_entityIdMap = new Object();
		/// <summary>
		/// Count of phases, taken from the name list passed to Initialize and used for every phase
		/// bounds check.
		/// </summary>
		static private int s_numPhases;
		static private Vector<string> s_phaseNames;
		static private int s_numTypes;
		static private Vector<string> s_typeNames;
		/// <summary>
		/// One update list per phase, indexed by phase number; UpdateAll walks them in index order.
		/// </summary>
		static private Vector<Vector<RxEntity>> s_updateArrays;
		static private Vector<Vector<RxEntity>> s_typeArrays;
		/// <summary>
		/// Per-phase enabled flags; all start false, so no phase updates until EnablePhase is
		/// called.
		/// </summary>
		static private Vector<bool> s_enabledArray;
		static private int s_nextID;
		/// <summary>
		/// Entities waiting for removal at the end of UpdateAll; a repeated entry is harmless
		/// because RemoveEntity returns early once m_updateIndex is -1.
		/// </summary>
		static private Vector<RxEntity> s_removedQueue = new Vector<RxEntity>();
		/// <summary>
		/// Per-message-type listener lists, indexed by RxMessage.type.
		/// </summary>
		static private Vector<Vector<RxEntity>> s_messageListeners;

		static public void Initialize(Vector<string> phaseNames, Vector<string> typeNames)
		{
			s_typeNames = typeNames;
			s_numTypes = (int)typeNames.length;

			s_phaseNames = phaseNames;
			s_numPhases = (int)phaseNames.length;
			s_updateArrays = new Vector<Vector<RxEntity>>((uint)s_numPhases, true);
			for (int i = 0; i < s_numPhases; ++i)
			{
				s_updateArrays[i] = new Vector<RxEntity>();
			}
			
			s_typeArrays = new Vector<Vector<RxEntity>>((uint)s_numTypes, true);
			for (int i = 0; i < s_numTypes; ++i)
			{
				s_typeArrays[i] = new Vector<RxEntity>();
			}
			
			s_enabledArray = new Vector<bool>((uint)s_numPhases, true);
			s_nextID = 0;

			// Message types 0 to 12 get listener lists; AddMessageListener and BroadcastMessage
			// ignore any higher type.
			s_messageListeners = new Vector<Vector<RxEntity>>(13);
			for (int i = 0; i < 13; ++i)
			{
				s_messageListeners[i] = new Vector<RxEntity>();
			}

			// A launch parameter decides whether DebugDisplay draws node sprites and what value it
			// passes to DebugRender.
			s_showDebugNodes = RxLaunchParameters.GetInt("showNodeDebug");
		}
		
		static public void EnablePhase(int phase)
		{
			if (phase < 0 || phase >= s_numPhases )
			{
				RxLog.Error("Invalid entity phase specified");
				return;
			}
			s_enabledArray[phase] = true;
		}
		
		static public void DisablePhase(int phase)
		{
			if (phase < 0 || phase >= s_numPhases )
			{
				RxLog.Error("Invalid entity phase specified");
				return;
			}
			s_enabledArray[phase] = false;
		}

		/**
		 * Mark this entity for deletion before next time entities are updated.
		 *
		 * This is the preferred way to remove an entity from within another entity's Update method.
		 */
		public virtual void QueueRemove()
		{
			// Deferred, so an entity queued here still gets PostUpdate and its messages in the
			// current UpdateAll before it is removed.
			s_removedQueue.push(this);
		}

		static public void QueueRemoveByType(int type)
		{
			if (type < 0 || type >= s_numTypes )
			{
				RxLog.Error("Invalid entity type specified");
				return;
			}
			Vector<RxEntity> entityArray = s_typeArrays[type];
			// Only queues, so the type list is not changed while it is iterated here.
			foreach(RxEntity entity in entityArray)
			{
				entity.QueueRemove();
			}
		}
		
		/**
		 * Queue a message to this entity.
		 *
		 * A message is an object derived from RxMessage and usually contains information about game events.
		 * GenericMessage is used for simple messages that don't contain any additional information.
		 *
		 * Messages are processed in the next UpdateAll call, typically after the update phase.
		 */
		public virtual void QueueMessage(RxMessage message)
		{
			// Null messages are dropped here; QueueMessageByType and QueueMessageByEntityId push
			// without this check.
			if (message != null)
			{
				m_messageQueue.push(message);
			}
		}

		/**
		 * Get the current message queue length.
		 */
		public virtual int GetMessageQueueLength()
		{
			return (int)m_messageQueue.length;
		}

		/**
		 * Immediately remove an entity from the system.
		 */
		public virtual void ImmediateRemove()
		{
			// Runs Delete and unlinks at once, unlike QueueRemove, which waits for the end of
			// UpdateAll.
			RemoveEntity();
		}
		
		private void AddEntity(int phase, int type)
		{
			if (phase < 0 || phase >= s_numPhases )
			{
				RxLog.Error("Invalid update phase specified");
			}
			if (type < 0 || type >= s_numTypes )
			{
				RxLog.Error("Invalid entity type specified");
			}
			
			m_sleep = false;
			
			m_phase = phase;
			// The current length is the index the entity gets after the push; with 3 entries
			// already in the phase list, this entity gets index 3.
			m_updateIndex = (int)s_updateArrays[phase].length;
			s_updateArrays[phase].push(this);
			
			m_type = type;
			m_typeIndex = (int)s_typeArrays[type].length;
			s_typeArrays[type].push(this);

			if (m_entityId != null)
			{
				// Several entities may share one id string, so the map holds a list per id.
				Vector<RxEntity> enlist = s_entityIdMap[m_entityId] as Vector<RxEntity>;
				if (enlist == null)
				{
					enlist = new Vector<RxEntity>();
					s_entityIdMap[m_entityId] = enlist;
				}

				// check if the entity is already in the list
				bool found = false;
				// A linear search guards against the same entity being listed twice under its id.
				foreach(RxEntity testEntity in enlist)
				{
					if (testEntity == this)
					{
						found = true;
						break;
					}
				}

				if (found)
				{
					RxLog.Warning("Ignoring duplicate add of entity with id " + m_entityId);
				}
				else
				{
					enlist.push(this);
				}
			}
		}
		
		/**
		 * Safely remove from the arrays that contain it, backfilling indexing information.
		 */
		private void RemoveEntity()
		{
			if (m_updateIndex < 0)
			{
				// already removed
				return;
			}
			// Delete runs before unlinking, so overrides still see the entity in every list.
			Delete();

			// Swap-remove: the last entry fills the hole. For [A,B,C] with A at index 0, C is
			// popped and stored at 0, C's index becomes 0, and the list is [C,B]. Order within a
			// phase is therefore not stable.
			RxEntity moveEntity = s_updateArrays[m_phase].pop();
			if (moveEntity != this)
			{
				s_updateArrays[m_phase][m_updateIndex] = moveEntity;
				moveEntity.m_updateIndex = m_updateIndex;
			}
			m_updateIndex = -1;
			
			// The same swap-remove applied to the type list.
			moveEntity = s_typeArrays[m_type].pop();
			if (moveEntity != this)
			{
				s_typeArrays[m_type][m_typeIndex] = moveEntity;
				moveEntity.m_typeIndex = m_typeIndex;
			}

			if (m_entityId != null)
			{
				bool found = false;
				Vector<RxEntity> enlist = s_entityIdMap[m_entityId] as Vector<RxEntity>;
				if (enlist != null)
				{
					// The entry is overwritten by the last element and the list popped; an emptied
					// list stays in the map, so GetEntitiesById can then return an empty vector.
					for (int i = 0; i < enlist.length; i++)
					{
						if (enlist[i] == this)
						{
							enlist[i] = enlist[enlist.length - 1];
							enlist.pop();
							found = true;
							break;
						}
					}
				}

				if (!found)
				{
					RxLog.Warning("Failed to remove entity with id " + m_entityId);
				}
			}

			if (m_debugSprite != null)
			{
				m_debugParent.removeChild(m_debugSprite);
			}
		}
		
		/// <summary>
		/// Runs four passes in a fixed order: Update over every enabled phase, then PostUpdate over
		/// the same phases, then message delivery, then removals.
		/// </summary>
		static public void UpdateAll(double deltaTime)
		{
			int phase = 0;

			foreach(var entityArray in s_updateArrays)
			{
				// The post-increment advances phase before the body, so phase-1 below is the index
				// of the current array.
				if (s_enabledArray[phase++]!=true)
				{
					continue;
				}
				foreach(RxEntity entity in entityArray)
				{
					if (entity.IsAsleep())
					{
						continue;
					}
					string profileName = "EntityUpdate-" + RxEntityPhase.ENTITY_PHASE_NAMES[phase-1];
					engine.profile.RxProfiler.BeginSection(profileName);
					entity.Update(deltaTime);
					engine.profile.RxProfiler.EndSection(profileName);
				}
			}

			phase = 0;
			foreach(var entityArray in s_updateArrays)
			{
				if (s_enabledArray[phase++]!=true)
				{
					continue;
				}
				foreach(RxEntity entity in entityArray)
				{
					if (entity.IsAsleep())
					{
						continue;
					}
					string profileName = "EntityPostUpdate-" + RxEntityPhase.ENTITY_PHASE_NAMES[phase-1];
					engine.profile.RxProfiler.BeginSection(profileName);
					entity.PostUpdate(deltaTime);
					engine.profile.RxProfiler.EndSection(profileName);
				}
			}

			engine.profile.RxProfiler.BeginSection("EntityMessages");
			// The message pass walks every phase, disabled ones included, and ignores sleep.
			foreach(var entityArray in s_updateArrays)
			{
				foreach(RxEntity entity in entityArray)
				{
					foreach(RxMessage message in entity.m_messageQueue)
					{
						entity.Message(message);
					}
					// Setting length to 0 clears the queue, so each message is delivered once.
					entity.m_messageQueue.length = 0;
				}
			}
			engine.profile.RxProfiler.EndSection("EntityMessages");

			// Removals come last, so indices stay unchanged during all update and message
			// iteration.
			foreach(RxEntity entity in s_removedQueue)
			{
				entity.RemoveEntity();
			}
			s_removedQueue.length = 0;
		}

		/// <summary>
		/// Calls UpdateAttachments on awake actors in phases 1 and 3 only, and only where those
		/// phases are enabled.
		/// </summary>
		public static void UpdateActorAttachments(double deltaTime)
		{
			Vector<RxEntity> entities;
			RxEntity entity = null;
			game.actor.RxActor actor = null;

			if (s_enabledArray[1] == true)
			{
				entities = s_updateArrays[1];
				foreach(RxEntity eEntity in entities)
				{
					entity = eEntity;
					if (entity != null && !entity.IsAsleep() && entity is game.actor.RxActor)
					{
						actor = entity as game.actor.RxActor;
						actor.UpdateAttachments(deltaTime);
					}
				}
			}
			
			if (s_enabledArray[3] == true)
			{
				entities = s_updateArrays[3];
				foreach(RxEntity eEntity in entities)
				{
					entity = eEntity;
					if (entity != null && !entity.IsAsleep() && entity is game.actor.RxActor)
					{
						actor = entity as game.actor.RxActor;
						actor.UpdateAttachments(deltaTime);
					}
				}
			}
		}

		/// <summary>
		/// Fills color in place: green when the actor is visible, otherwise red with no model,
		/// yellow when the model is visible, and magenta when it is not. Alpha is 0.5, lowered to
		/// 0.125 for sleeping actors.
		/// </summary>
		private static void SetDebugActorColor(RxVector4 color, game.actor.RxActor actor)
		{
			if (actor.isVisible())
			{
				color.Set(0.0, 1.0, 0.0, 0.5);
			}
			else
			{
				game.graphics.RxModel m = actor.GetModel();
				if (m == null)
				{
					color.Set(1.0, 0.0, 0.0, 0.5);
				}
				else
				{
					if (m.visible)
					{
						color.Set(1.0, 1.0, 0.0, 0.5);
					}
					else
					{
						color.Set(1.0, 0.0, 1.0, 0.5);
					}
				}
			}
			if (actor.IsAsleep())
			{
				color.w = 0.125f;
			}
		}

		/// <summary>
		/// Returns with nothing drawn if the renderer, its stage proxy, debug renderer or camera is
		/// null.
		/// </summary>
		public static void RenderActorPositions()
		{
			game.graphics.away3d.RxRenderer rend = game.graphics.away3d.RxRenderer.GetInstance();
			if (rend == null)
			{
				return;
			}
			away3d.Stage3DProxy proxy = rend.GetStage3DProxy();
			if (proxy == null)
			{
				return;
			}
			engine.graphics.RxDebugRender debugRender = rend.GetDebugRender();
			if (debugRender == null)
			{
				return;
			}
			engine.graphics.camera.RxCamera3D cam = rend.GetCamera();
			if (cam == null)
			{
				return;
			}

			Vector<RxEntity> entities;
			RxEntity entity;
			game.actor.RxActor actor;
			RxVector4 pos;

			// Pooled objects are returned at the end of the method; the early returns happen
			// before they are taken.
			RxMatrix4x4 matrix = RxMatrix4x4.PoolAlloc();
			RxVector4 color = RxVector4.PoolAlloc();
			
			// Every sphere uses a uniform scale of 50; only the translation row m30 to m32 changes
			// per actor.
			matrix.Scale(50, 50, 50);

			rend.SetDefaultStates();
			// Source-alpha with one blends additively, and an ALWAYS depth test draws spheres
			// through scene geometry.
			proxy.SetBlendFactors(away3d.Context3DBlendFactor.SOURCE_ALPHA, away3d.Context3DBlendFactor.ONE);
			proxy.SetDepthTest(false, away3d.Context3DCompareMode.ALWAYS);

			// regular characters
			if (s_enabledArray[1] == true)
			{
				entities = s_updateArrays[1];
				foreach(RxEntity eEntity in entities)
				{
					entity = eEntity;
					actor = entity as game.actor.RxActor;
					if (actor != null)
					{
						pos = actor.GetPos();
						if (pos != null)
						{
							matrix.m30 = pos.x;
							matrix.m31 = pos.y;
							matrix.m32 = pos.z;
							SetDebugActorColor(color, actor);
							debugRender.DrawSphere(proxy, cam, matrix, color);
						}
					}
				}
			}

			// mounts
			if (s_enabledArray[3] == true)
			{
				entities = s_updateArrays[3];
				foreach(RxEntity eEntity in entities)
				{
					entity = eEntity;
					actor = entity as game.actor.RxActor;
					if (actor != null)
					{
						pos = actor.GetPos();
						if (pos != null)
						{
							matrix.m30 = pos.x;
							matrix.m31 = pos.y;
							matrix.m32 = pos.z;
							SetDebugActorColor(color, actor);
							debugRender.DrawSphere(proxy, cam, matrix, color);
						}
					}
				}
			}

			// Restores default render states after the blend and depth changes above.
			rend.SetDefaultStates();

			RxVector4.PoolFree(color);
			color = null;
			
			RxMatrix4x4.PoolFree(matrix);
			matrix = null;
		}

		
		/// <summary>
		/// Returns the live type list rather than a copy, so later adds and removals show through
		/// it; null for an invalid type.
		/// </summary>
		static public Vector<RxEntity> FindByType(int type)
		{
			if (type < 0 || type >= s_numTypes )
			{
				RxLog.Error("Invalid entity type specified");
				return null;
			}
			return s_typeArrays[type];
		}
		
		virtual public string GetEntityId()
		{
			return m_entityId;
		}

		/// <summary>
		/// Null when no entity has ever registered under this id.
		/// </summary>
		static public Vector<RxEntity> GetEntitiesById(string entityId)
		{
			return s_entityIdMap[entityId] as Vector<RxEntity>;
		}
		
		/// <summary>
		/// Linear search by phase name; null when no name matches.
		/// </summary>
		static public Vector<RxEntity> FindByPhase(string phase)
		{
			Vector<RxEntity> entities = null;
			for (int i = 0; i < s_phaseNames.length; i++)
			{
				if (s_phaseNames[i] == phase)
				{
					entities = s_updateArrays[i];
					return entities;
				}
			}
			return entities;
		}

		/**
		 * Send a message to all entities of a specified type.
		 */
		static public void QueueMessageByType(int type, RxMessage message)
		{
			if (type < 0 || type >= s_numTypes )
			{
				RxLog.Error("Invalid entity type specified");
				return;
			}
			Vector<RxEntity> entityArray = s_typeArrays[type];
			foreach(RxEntity entity in entityArray)
			{
				entity.m_messageQueue.push(message);
			}
		}

		/// <summary>
		/// Does nothing when the id is unknown.
		/// </summary>
		static public void QueueMessageByEntityId(string entityId, RxMessage message)
		{
			Vector<RxEntity> entities = s_entityIdMap[entityId] as Vector<RxEntity>;
			if (entities != null)
			{
				foreach(RxEntity entity in entities)
				{
					entity.m_messageQueue.push(message);
				}
			}
		}

		/**
		 * Listen for a specific type of message.
		 *
		 * This will help guarantee that the number of message receivers is somewhat low, vs.
		 * having every entity check every message to see if it cares.
		 */
		static public void AddMessageListener(uint messageId, RxEntity entity)
		{
			// Out-of-range ids are ignored silently, and indexOf stops an entity being listed
			// twice.
			if (messageId < s_messageListeners.length)
			{
				int index = s_messageListeners[messageId].indexOf(entity);
				if (index < 0)
				{
					s_messageListeners[messageId].push(entity);
				}
			}
		}

		/**
		 * Stop listening for a specific type of message
		 */
		static public void RemoveMessageListener(uint messageId, RxEntity entity)
		{
			if (messageId < s_messageListeners.length)
			{
				int index = s_messageListeners[messageId].indexOf(entity);
				if (index >= 0)
				{
					// Splice keeps the order of the remaining listeners.
					s_messageListeners[messageId].splice(index, 1);
				}
			}
		}

		/**
		 * Send a message to all entities that have added themselves as listeners for a specific message type
		 */
		static public void BroadcastMessage(RxMessage message)
		{
			// Goes through QueueMessage, so listeners handle the message in the next message pass
			// of UpdateAll.
			if (message != null && message.type < s_messageListeners.length)
			{
				foreach (RxEntity entity in s_messageListeners[message.type])
				{
					entity.QueueMessage(message);
				}
			}
		}
		
		virtual public int GetEntityType()
		{
			return m_type;
		}
		
		virtual public string GetEntityTypeName()
		{
			if (0 <= m_type && s_numTypes > m_type)
			{
				return s_typeNames[m_type];
			}
			else
			{
				// Fallback for a type outside the registered range, showing the raw number.
				return "ERROR ( "+m_type+" )";
			}
			
		}

		virtual public void Sleep()
		{
			m_sleep = true;
		}

		virtual public void Wake()
		{
			m_sleep = false;
		}
		
		virtual public bool IsAsleep()
		{
			return m_sleep;
		}
		
		virtual public bool IsDeleted()
		{
			// True when the entity is missing from its type list or is waiting in the removal
			// queue. Both checks are linear searches.
			return FindByType(m_type)?.indexOf(this) == -1 || s_removedQueue.indexOf(this) != -1;
		}
		
		virtual public bool DebugShouldRender()
		{
			return false;
		}
		
		virtual public RxVector4 DebugGetPos()
		{
			RxLog.Warning("Call to virtual function");
			return null;
		}
		
		/// <summary>
		/// Only on == 1 creates or moves the dot; any other value removes an existing sprite.
		/// </summary>
		virtual public void DebugRender(Sprite sprite, int on)
		{
			if (on == 1)
			{
				if (m_debugSprite == null)
				{
					m_debugParent = sprite;
					m_debugSprite = new Sprite();
					m_debugSprite.graphics.beginFill((uint)m_debugColor, 1);
					m_debugSprite.graphics.drawCircle(0,0,2);
					m_debugSprite.graphics.endFill();
					sprite.addChild(m_debugSprite);
				}
				RxVector4 pos = RxVector4.PoolAlloc();
				DebugConvert(pos, DebugGetPos());
				m_debugSprite.x = pos.x;
				// The screen y comes from the converted z, because DebugConvert puts the vertical
				// screen coordinate in z.
				m_debugSprite.y = pos.z;
				RxVector4.PoolFree(pos);
				pos = null;
			}
			else if (m_debugSprite != null)
			{
				m_debugParent.removeChild(m_debugSprite);
				m_debugSprite = null;
			}
		}
		
		static public void DebugDisplay(Sprite sprite, double w, double h)
		{
			// Disable for studio
			if (!game.network.RxTransactionServer.instance.AllowDebugNodeDisplay())
			{
				return;
			}

			bool showDebug = false;
			// Only s_showDebugNodes can switch this on, and its value is passed on as
			// DebugRender's on argument.
			if (showDebug || s_showDebugNodes != 0)
			{
				foreach(var entityArray in s_updateArrays)
				{
					foreach(RxEntity entity in entityArray)
					{
						if (entity.DebugShouldRender())
						{
							entity.DebugRender(sprite, s_showDebugNodes);
						}
					}
				}
			}
		}
		
		static private readonly RxVector4 DEBUG_SCREEN_SIZE = new RxVector4(1015, 550, 0, 1);
		/// <summary>
		/// NaN until SetDebugConvertScale is called, so every conversion gives NaN before then.
		/// </summary>
		static private double s_debugScale = double.NaN;
		static private RxVector4 s_debugOffset = new RxVector4(0, 0, 0, 0);
		static private RxVector4 s_debugScreenOffset = new RxVector4(0, 46, 0, 1);
		
		static public void SetDebugConvertScale(double scale)
		{
			s_debugScale = scale;
		}
		
		static public double GetDebugConvertScale()
		{
			return s_debugScale;
		}
		
		static public void SetDebugConvertOffset(RxVector4 offset)
		{
			s_debugOffset.Copy(offset);
		}
		
		static public RxVector4 GetDebugConvertOffset()
		{
			return s_debugOffset;
		}
		
		/// <summary>
		/// Maps a world position to debug screen space: x becomes (offset.z - pos.z) * scale +
		/// screenOffset.x, and z becomes (offset.x + pos.x) * scale + screenOffset.y. With scale 2,
		/// zero offsets and screen offset (0,46), pos (10,0,5) gives x = -10 and z = 66.
		/// </summary>
		static public void DebugConvert(RxVector4 rv, RxVector4 pos)
		{
			rv.x = s_debugOffset.z - pos.z;
			rv.y = s_debugOffset.y + pos.y;
			rv.z = s_debugOffset.x + pos.x;
			RxVector4.MulScalar(rv, rv, s_debugScale);
			rv.x += s_debugScreenOffset.x;
			rv.z += s_debugScreenOffset.y;
			rv.w = 1;
		}
		
		static public double DebugConvertValue(double value)
		{
			double rv = value * s_debugScale;
			return rv;
		}
		
		/// <summary>
		/// Works in reverse of DebugConvert: screen x goes into z and screen y into x, the screen
		/// offset is taken off, the result is scaled by 1/scale and the world offset applied, and z
		/// is negated.
		/// </summary>
		static public void DebugBackConvert(RxVector4 rv, double x, double y)
		{
			rv.z = (float)(x - s_debugScreenOffset.x);
			rv.x = (float)(y - s_debugScreenOffset.y);
			RxVector4.MulScalarSub(rv, rv, 1/s_debugScale, s_debugOffset);
			rv.z = -rv.z;
			rv.w = 1;
		}
		
		static public double DebugBackConvertValue(double value)
		{
			double rv = value / s_debugScale;
			return rv;
		}
		
		static public double GetDebugScreenWidth()
		{
			return DEBUG_SCREEN_SIZE.x;
		}
		
		static public double GetDebugScreenHeight()
		{
			return DEBUG_SCREEN_SIZE.y;
		}
		
		static public void SetDebugScreenOffset(RxVector4 offset)
		{
			s_debugScreenOffset.Copy(offset);
		}
		
		static public RxVector4 GetDebugScreenOffset()
		{
			return s_debugScreenOffset;
		}
		
		static private int s_showDebugNodes;
		
		static public void DumpTypes()
		{
			foreach(string name in s_typeNames)
			{
				RxCommandConsole.instance.Write(" "+name+"\n");
			}
		}
		
		static public void DumpAll()
		{
			RxCommandConsole.instance.Write("ID     TYPE         PHASE             NAME\n");
			for (int i = 0; i < s_numTypes; i++)
			{
				DumpByTypeIndex(i, false);
			}
		}
		
		static public void DumpByType(string typeName, bool header = true)
		{
			// The name is lowercased before lookup, so it only matches type names stored in
			// lowercase; unknown names print nothing.
			int index = s_typeNames.indexOf(typeName.toLowerCase());
			if (index != -1)
			{
				DumpByTypeIndex(index, header);
			}
		}
		
		static private void DumpByTypeIndex(int typeIndex, bool header = true)
		{
			if (header)
			{
				RxCommandConsole.instance.Write("ID     TYPE         PHASE             NAME\n");
			}

			foreach(RxEntity entity in s_typeArrays[typeIndex])
			{
				entity.DumpInfo();
			}
		}
		
		/// <summary>
		/// Pads to columns 7, 20 and 38 to line up under the header; id 5 gives "5" followed by six
		/// spaces. Text already past a column gets no padding.
		/// </summary>
		protected virtual void DumpInfo()
		{
			string output = "";

			output += m_id;
			int lenOut = 7 - output.length;
			while(lenOut-- > 0)
			{
				output += " ";
			}

			output += s_typeNames[m_type];
			lenOut = 20 - output.length;
			while(lenOut-- > 0)
			{
				output += " ";
			}

			output += s_phaseNames[m_phase];
			lenOut = 38 - output.length;
			while(lenOut-- > 0)
			{
				output += " ";
			}

			if (m_entityId != null && m_entityId != String.Empty)
			{
				output += " ('" + m_entityId + "')";
			}
			
			RxCommandConsole.instance.Write(output + "\n");
		}
		
	}
}
