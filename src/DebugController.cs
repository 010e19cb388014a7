/*
 * Debug screen handlers that clear saved preferences, restart via the reset screen, grant
 * currencies or reset the daily bonus through direct server calls, start hunts against fixed user
 * IDs, and set effect quality flags. Start fetches the server object once, and each server call
 * runs as a coroutine that forces a game refresh when the request finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Tyrant;
using DorvaDex;
using Tyrant.Utils;

public class DebugController : MonoBehaviour
{
	public AudioClip SuccessSound;
	public AudioClip FailSound;
	public tk2dTextMesh UserIDSlot;
	public tk2dTextMesh PasswordSlot;
	public tk2dTextMesh VersionSlot;
	
	private SynapseServer _server;

	void Start()
	{
		// The server instance is read from a non-public static field by reflection, which is why
		// GetValue receives null instead of an object.
		FieldInfo info = typeof(SynapseServer).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
		
		_server = info.GetValue(null) as SynapseServer;
		UserIDSlot.text = Managers.Authentication.UserID;
		VersionSlot.text = Managers.Initialization.Version;
	}
	
	public void ForceReloadTapped()
	{
		// Only the stored last version is removed, so other preferences survive, unlike
		// ResetAccountTapped which clears every key.
		PlayerPrefs.DeleteKey("lastversion");
		
		Managers.Audio.PlaySound(SuccessSound);
		Managers.ScreenMgr.NavigateTo(TScreen.ResetScreen);
	}

	public void ResetAccountTapped()
	{
		PlayerPrefs.DeleteAll();
		
		Managers.Audio.PlaySound(SuccessSound);
		Managers.ScreenMgr.NavigateTo(TScreen.ResetScreen);
	}
	
	public void RestartTapped()
	{
		Managers.ScreenMgr.NavigateTo(TScreen.ResetScreen);
	}
	
	public void AddWarBondsTapped()
	{
		Hashtable args = new Hashtable();
		// Sends an absolute amount computed from the local value, so 250 war bonds becomes a
		// request for 1250; gold and salvage follow the same pattern.
		args.Add("tokens", Managers.Player.WarBonds + 1000);
		StartCoroutine(DoAPI("setCurrency", args));
	}
	
	public void AddGoldTapped()
	{
		Hashtable args = new Hashtable();
		args.Add("money", Managers.Player.Gold + 1000);
		StartCoroutine(DoAPI("setCurrency", args));
	}
	
	public void onTapReturn()
	{
		Managers.ScreenMgr.NavigateTo(TScreen.Base);
	}
	
	public void AddSalvagePointsTapped()
	{
		Hashtable args = new Hashtable();
		args.Add("salvage", Managers.Player.SalvagePoints + 1000);
		StartCoroutine(DoAPI("setCurrency", args));
	}
	
	public void ResetDailyBonusTapped()
	{
		StartCoroutine(DoAPI("resetDailyBonus"));
	}

	private IEnumerator DoAPI(string message, Hashtable args = null)
	{
		WWW www = _server.CallAPI(message, args, true);
		// Yielding the WWW suspends the coroutine until the request completes, and the forced
		// refresh then pulls the new values.
		yield return www;
		
		Managers.Audio.PlaySound(SuccessSound);
		Managers.Initialization.ForceRefresh();
	}

	private bool IsResponseValid(WWW www)
	{
		if (www.error != null)
		{
			Messenger<string>.Broadcast("CONNECTION_WWW_ERROR", www.error);
			return false;
		}
		
		if (string.IsNullOrEmpty(www.text))
		{
			Messenger<string>.Broadcast("CONNECTION_BAD_RESPONSE", www.text);
			return false;
		}
		
		return true;
	}
	
	private void fight(string user_id)
	{
		Managers.Combat.StartHunting(user_id, 1);
	}
	
	public void onTapFight1()
	{
		fight ("5013093");
	}
	
	public void onTapFight2()
	{
		fight ("5013571");
	}
	
	public void onTapFight3()
	{
		fight ("5013631");
	}
	
	public void onTapClouds1()
	{
		Managers.Effects.setQualityFlag("clouds",1);
	}
	
	public void onTapClouds2()
	{
		Managers.Effects.setQualityFlag("clouds",2);
	}
	
	public void onTapHeli1()
	{
		Managers.Effects.setQualityFlag("heli",1);
	}
	
	public void onTapResetQuality()
	{
		// Writes level 0 to both flags that the other buttons raise to 1 or 2.
		Managers.Effects.setQualityFlag("clouds",0);
		Managers.Effects.setQualityFlag("heli",0);
	}
}
