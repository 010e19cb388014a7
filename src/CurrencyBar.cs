/*
 * Shows the player's gold, war bonds and salvage points in up to three optional labels. It
 * refreshes in Awake, OnEnable and Start, and again whenever PLAYER_DATA_UPDATED is broadcast
 * while the bar is enabled.
 */
using UnityEngine;

public class CurrencyBar : MonoBehaviour {
	[SerializeField]
	private tk2dTextMesh creditsLabel;
	
	[SerializeField]
	private tk2dTextMesh vcLabel;
	
	[SerializeField]
	private tk2dTextMesh scrapLabel;
	
	void OnEnable() {
		this.onUpdate();
		// The listener is added on enable and removed on disable, so a hidden bar does not react
		// to updates; the removal passes a new delegate for the same method and target.
		Messenger.AddListener("PLAYER_DATA_UPDATED", new Callback(this.onUpdate));
	}

	void OnDisable() {
		Messenger.RemoveListener("PLAYER_DATA_UPDATED", new Callback(this.onUpdate));
	}

	void Start() {	
		this.onUpdate();
	}
	
	void Awake() {	
		this.onUpdate();
	}
	
	public void onUpdate() {
		// A null label is skipped, and Commit rebuilds each text mesh right away.
		if(creditsLabel != null) {
			creditsLabel.text = string.Empty + Managers.Player.Gold;	
			creditsLabel.Commit();
		}
		
		if(vcLabel != null) {
			vcLabel.text = string.Empty + Managers.Player.WarBonds;	
			vcLabel.Commit();
		}
		if(scrapLabel != null) {
			scrapLabel.text = string.Empty + Managers.Player.SalvagePoints;	
			scrapLabel.Commit();
		}
	}
}
