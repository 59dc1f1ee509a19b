using System;
using flash.events;
using game.network;
using PlayScript;

namespace game.managers {
/* RxReturnBonusManager.as begin */
public class RxReturnBonusManager : EventDispatcher {
	

	/// <summary>
	/// The server is telling us that the player might potentially 
	/// collect a deferral bonus.  The server will scale these bonuses 
	/// by the total deferral times of its users.  The client should be prepared 
	/// to have to present the "Welcome back!" UI depending on the player's 
	/// current happiness state.  
	/// 
	/// Do not assume this state always means that a big deferral bonus will be granted.
	/// </summary>
	public const uint STATE_DISABLED = 0;

	/// <summary>
	/// The server is telling us that the player is eligible to receive the "Welcome back!" bonus.  
	/// The client should present the appropriate logic and skin to prepare
	/// the player for the onslought of bonus stats, gold, and equipment.
	/// </summary>
	public const uint STATE_ACTIVE = 1;

	/// <summary>
	/// The server says the user has captured a deferral reward during a certain window of time. 
	/// While the player is in this window of time their skin should refelect a buff of some sort.
	/// Once the player exceeds the cooldown, the client should present the necessary skins and logic 
	/// to encourage the user to re-defer and capture a new round of deferral bonus.  
	/// 
	/// The client should also take steps speed up the player's rage when this state is active to 
	/// boost the happiness of last users. 
	/// </summary>
	public const uint STATE_COOLDOWN = 2;

	static private game.messages.simulation.RxSimulation_ReturnBonusStatus s_statusMessage;

	static public void AddTransactionServerListeners() {
		
		game.network.RxTransactionServer server = game.network.RxTransactionServer.instance;
		
		server.AddListener(game.messages.simulation.RxSimulation_ReturnBonusStatus.messageId, new System.Action<game.messages.simulation.RxSimulation_ReturnBonusStatus>(OnStatusMessage));
		server.AddListener(game.messages.simulation.RxSimulation_ReturnBonusResult.messageId, new System.Action<game.messages.simulation.RxSimulation_ReturnBonusResult>(OnResultMessage));
	}


	/// <summary>
	/// ACTIVE lasts durationInSeconds from the last grant; after that the state stays COOLDOWN with
	/// no upper end, since this does not check whether the cooldown has run out. Flag bit 1 must be
	/// set and the grant date valid, or the bonus is disabled.
	/// </summary>
	static public uint GetState() {
		if (s_statusMessage == null) { return STATE_DISABLED; }
		
		// Are we even turned on?
		if (!engine.core.RxDate.IsValid(s_statusMessage.lastGrantDate) ) { return STATE_DISABLED; }
		if ( (s_statusMessage.flags & 1u) <= 0) { return STATE_DISABLED; }
		
		int elapsed = engine.core.RxDate.GetSecondsFromAUntilB(s_statusMessage.lastGrantDate, engine.core.RxDate.Now(true));
		if (elapsed <= s_statusMessage.durationInSeconds) {
			return STATE_ACTIVE;
		}
		else {
			return STATE_COOLDOWN;
		}
	}
	
	/// <summary>
	/// Returns -1 when disabled.
	/// </summary>
	static public int GetCurrentStateDurationInSeconds() {
		switch(GetState()) {
		case RxReturnBonusManager.STATE_ACTIVE: 
			return s_statusMessage.durationInSeconds; 
		case RxReturnBonusManager.STATE_COOLDOWN: 
			return game.core.RxServerVars.instance.GetServerVars().returnBonusBuffCooldownSec;
		default: 
			return -1;
		}
	}

	static public int GetCurrentStateSecondsRemaining() {
		return PlayScript.DynamicRuntime.PSConverter.ToInt(GetCurrentStateSecondsRemainingAsNumber());
	}

	/// <summary>
	/// Same gating as GetState but -1 instead of DISABLED. The date difference is in milliseconds.
	/// Example: 90 s since grant, 60 s duration, 300 s cooldown gives 300 - 30 = 270 remaining; 40
	/// s since grant gives 20 remaining in ACTIVE. Clamped at 0 once the cooldown ends.
	/// </summary>
	static public double GetCurrentStateSecondsRemainingAsNumber() {
		if (s_statusMessage == null) { return -1; }
		
		// Are we even turned on?
		if (!engine.core.RxDate.IsValid(s_statusMessage.lastGrantDate) ) { return -1; }
		if ( (s_statusMessage.flags & 1u) <= 0) { return -1; }
		
		// If we're in the ACTIVE state, we should return the ACTIVE state remaining time.
		// Otherwise we're in a COOLDOWN state, and should return the COOLDOWN remaining time.
		double secondsSinceLastGrant = (engine.core.RxDate.Now(true) - s_statusMessage.lastGrantDate) * 0.001; // from ms to sec

		double secondsRemaining = secondsSinceLastGrant - s_statusMessage.durationInSeconds;
	
		if (secondsRemaining <= 0) {
			// ACTIVE state - negative time remaining
			secondsRemaining = -secondsRemaining;
		} else {
			// COOLDOWN state - cooldown seconds minus the time past the active duration
			secondsRemaining = game.core.RxServerVars.instance.GetServerVars().returnBonusBuffCooldownSec - secondsRemaining;
		}

		return (secondsRemaining > 0) ? secondsRemaining : 0;
	}
	
	static public void EnableReturnBonus() {
		game.messages.simulation.RxSimulation_ReturnBonusRequest inRequest = new game.messages.simulation.RxSimulation_ReturnBonusRequest();
		inRequest.operation = 0u;
		game.network.RxTransactionServer.instance.SendMessage(inRequest);
	}
	
	/// <summary>
	/// The cost curve gets seconds left in the cooldown; -1 means no speed-up is available.
	/// </summary>
	static public int ComputeSpeedUpCost() {
		// Nothing to do if we're not in a cooldown period.  
		if (GetState() != STATE_COOLDOWN) { return -1; }
		
		// Convert the time remaining into a dollar figure using the cost curve also supplied by the server.
		double secondsRemaining = GetCurrentStateSecondsRemainingAsNumber();
		int costInGold = RxCostCurveManager.GetCostForCurve(game.core.RxServerVars.instance.GetServerVars().returnBonusSpeedUpCostCurve, secondsRemaining, true);
		return costInGold;
	}
	
	/// <summary>
	/// The displayed price is sent along with the request so the server can compare it with its own
	/// price.
	/// </summary>
	static public void PurchaseSpeedUp(int costPresentedToUser) {		
		game.messages.simulation.RxSimulation_ReturnBonusRequest inRequest = new game.messages.simulation.RxSimulation_ReturnBonusRequest();
		inRequest.operation = 1u;
		inRequest.expectedPrice = costPresentedToUser;
		game.network.RxTransactionServer.instance.SendMessage(inRequest);
	}
	
	// DEBUG CALLS ONLY! DO NOT USE FOR PRODUCTION UI
	static public void DebugForceState(uint state) {
		switch(state) {
		case STATE_DISABLED: {
			game.messages.simulation.RxSimulation_ReturnBonusRequest inRequest1 = new game.messages.simulation.RxSimulation_ReturnBonusRequest();
			inRequest1.operation = 2u;
			game.network.RxTransactionServer.instance.SendMessage(inRequest1);
			break;
		}
		case STATE_ACTIVE: {
			game.messages.simulation.RxSimulation_ReturnBonusRequest inRequest2 = new game.messages.simulation.RxSimulation_ReturnBonusRequest();
			inRequest2.operation = 3u;
			game.network.RxTransactionServer.instance.SendMessage(inRequest2);
			break;
		}
		case STATE_COOLDOWN: {
			game.messages.simulation.RxSimulation_ReturnBonusRequest inRequest3 = new game.messages.simulation.RxSimulation_ReturnBonusRequest();
			inRequest3.operation = 4u;
			game.network.RxTransactionServer.instance.SendMessage(inRequest3);
			break;
		}
		}
	}

	/// <summary>
	/// Only the latest status is kept; GetState and the timers read from it.
	/// </summary>
	static private void OnStatusMessage(game.messages.simulation.RxSimulation_ReturnBonusStatus msg) {
		s_statusMessage = msg;
	}

	static private void OnResultMessage(game.messages.simulation.RxSimulation_ReturnBonusResult msg) {
		// Nothing to do other than make sure a status message fires off.  
		// So far, the client doesn't cache the result messages, it lets the status message 
		// handle all UI refreshes.
	}

}
/* RxReturnBonusManager.as end */
}
