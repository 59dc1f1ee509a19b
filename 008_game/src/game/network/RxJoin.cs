using System;
using engine.network;
using away3d;
using flash.display;
using game.actor;
using game.scene;
using game.network;
using game.messages.simulation;

/// <summary>
/// Manages networked hero actors.
/// </summary>

namespace game.network
{
	public class RxJoin
	{
		private static RxHeroLocal      s_player0;
		private static bool             s_requestedPlayer0 = false;
		private static Delegate         s_localHeroCallback;

		/// <summary>
		/// Initializes the <code>RxJoin</code> class. This method
		/// must be called before any other <code>RxJoin</code> interfaces are used.
		/// </summary>
		public static void Initialize()
		{
			Reset();
		}

		/// <summary>
		/// Resets the <code>RxJoin</code> class, so it can be 
		/// reinitialized for a new game.
		/// </summary>
		public static void Reset()
		{
			s_player0 = null;
			s_requestedPlayer0 = false;
			s_localHeroCallback = null;
		}

		/// <summary>
		/// Returns true if the local hero has been requested (but isn't necessarily ready yet)
		/// </summary>
		/// <returns>true if the local hero has been requested</returns>
		public static bool RequestedPlayer0()
		{
			return s_requestedPlayer0;
		}
		
		/// <summary>
		/// Requests creation of the local player's hero. Once created, this will
		/// call the function 'callback', once prepared for access.
		/// </summary>
		/// <param name="callback">callback function called once local player's hero is prepared for access</param>
		public static void CreateLocalHero(Delegate callback)
		{
			s_localHeroCallback = callback;
			s_requestedPlayer0 = true;
		}
	
		// this doesn't wait for assets and data to prepare
		private static void UpdateLocalHero()
		{
			if (!s_requestedPlayer0)
				return;

			if (s_player0 != null)
				return;

			int playerIndex = RxSimulation.GetPlayerIndex();
			if (playerIndex < 0)
				return;

			s_player0 = CreateHero(RxUserCredentials.GetID(), RxSimulation.GetPlayerIndex());
			s_requestedPlayer0 = false;
		}
		
		/// <summary>
		/// Returns the local player's <code>RxHeroLocal</code> object. This may
		/// be null if the local hero hasn't been requested. 
		/// </summary>
		public static RxHeroLocal GetLocalHero()
		{
			return s_player0;
		}
		
		/// <summary>
		/// Returns true if the local hero has been prepared for access.
		/// </summary>
		/// <returns>true if local hero is prepared for access</returns>
		public static bool IsLocalHeroReady()
		{
			return s_player0 != null && s_player0.IsConfigured();
		}
		
		/// <summary>
		/// Creates a new hero.
		/// </summary>
		/// <param name="playerGukey">the id of the player owning the hero</param>
		/// <param name="playerIndex">the index of the player in the game</param>
		/// <returns>the newly created hero actor</returns>
		public static RxHeroLocal CreateHero(string playerGukey, int playerIndex)
		{
			RxHeroLocal actor = new RxHeroLocal(playerGukey, playerIndex);
			return actor;
		}
		
		/// <summary>
		/// Updates actors controlled by remote players. This method must be called 
		/// every frame.
		/// </summary>
		/// <param name="view">away3D view in which actors are rendered</param>
		/// <param name="gameCamera">the game camera tracking players in the game</param>
		public static void Update(View3D view, RxGameCamera gameCamera)
		{	
			UpdateLocalHero();

			if (s_localHeroCallback != null && IsLocalHeroReady())
			{
				s_localHeroCallback.DynamicInvoke();
				s_localHeroCallback = null;
			}
		}
	}
}
