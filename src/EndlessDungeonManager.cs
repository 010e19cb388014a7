/*
 * Finds the active event of type EVENT_TYPE and, if there is one, starts its battle through the
 * combat manager or asks the service for a refill. Without an active event both calls do nothing;
 * a refill reply broadcasts DUNGEON_UPDATED whatever its result.
 */
using Tyrant;
using DorvaDex;
using DorvaDex.Data;

using UnityEngine;


public class EndlessDungeonManager : GameManager {
	
	public static readonly int EVENT_TYPE = 3; // constant to signify that this is an endless dungeon
	
	public override void Startup() {
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown() {
		_status = TManagerStatus.Shutdown;
	}

	public ServiceEventData GetDungeonEvent() {
		return Managers.Events.getActiveEventOfType(EVENT_TYPE);
	}
	
	public void StartDungeonBattle() {
		var evt = GetDungeonEvent();
		if (evt != null) {
			Managers.Combat.StartEndlessDungeonBattle(evt.EventID, evt.Location);
		}
	}
	public void RefillAttempt() {
		var evt = GetDungeonEvent();
		if (evt != null) {
			StartCoroutine(Service.RefillDungeonBattle(evt.EventID, OnDungeonRefill));
		}
	}
	private void OnDungeonRefill(APIResponse response) {
		Messenger.Broadcast("DUNGEON_UPDATED");
	}
	
}
