/*
 * Starts at once on Startup and holds a protected inCinematic flag, which setCinematicMode
 * compares with the requested mode.
 */
using UnityEngine;

public class CinematicManager : GameManager {
	
	protected bool inCinematic;

	public override void Startup() {
		_status = TManagerStatus.Started;
	}

	public override void Shutdown() {
		_status = TManagerStatus.Shutdown;
	}

  public void setCinematicMode(bool enabled) {
    if (inCinematic == enabled) return;
  }



}
