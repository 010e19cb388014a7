/*
 * Runs the combat scene's view layer. It subscribes to Messenger events for entities being added,
 * removed or destroyed and for unit taps, and it routes finger taps first to UI buttons, then to
 * commander pods, then to battle entities. The tapped entity becomes highlightedEntity, which
 * drives the reticle, the detail panel and the target pointer; Update refreshes the pointer every
 * frame. The controller also loads the terrain, from Resources or from an asset bundle, and plays
 * the death sequence through BattleCamera while isPaused is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;
using Tyrant.Utils;

public class CombatController : MonoBehaviour
{
	public GameObject reticle;
	public GameObject activeReticle;
	public GameObject kongButton;

	public Transform battleParent;
	public CombatFloatText floatTextTemplate;
	public UnitInfoThumbnail detailPanel;
	public UnitInfoPopup infoPopup;
	public LanePointer targetPointer;
	public CombatPlayer player;
	public BattleCamera battleCamera;

	public GameObject slotSelection;

	public tk2dTextMesh speedLabel;


	[SerializeField]
	protected CommanderEquipmentPopup commandPodPopup;
	[SerializeField]
	protected NavigationPath EnemyPath;
	[SerializeField]
	protected NavigationPath PlayerPath;

	public bool isPaused;

	private GameObject terrain;
	private CombatEntity highlightedEntity;

	//effect values
	public float zoomValue = 13.0f;
	public float zoomLength = .5f;
	public float slowmoValue = .25f;
	public float slowmoLength = .1f;
	public float turnLength = 1.5f;
	public float shakeValue = .01f;
	public float explosionDelay = .25f;

	void Start()
	{
		// Every listener added here is removed in OnDestroy with the same name and handler. The
		// two lists must stay in step. Both REMOVED and DESTROYED go to the same handler.
		Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_ADDED", onCombatEntityAdded);
		Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_REMOVED", onCombatEntityRemoved);
		Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_DESTROYED", onCombatEntityRemoved);
		Messenger<UnitInfoThumbnail>.AddListener("UNIT_DRAG_STARTED", onUnitDragStarted);
		Messenger<int, int>.AddListener("UNIT_TAPPED", onUnitTapped);

		// Matches the battle camera's viewport to the main camera so both cover the same screen
		// area.
		battleCamera.rect = UnityEngine.Camera.main.rect;

		if (Managers.Tutorial.InTutorial)
		{
			kongButton.SetActive(true);
		}
		else
		{
			kongButton.SetActive(false);
		}

		detailPanel.AllowThumbDrag(false);
		detailPanel.gameObject.SetActive(false);

		int mapBundle = Managers.Combat.mapBundle;
		string mapName = Managers.Combat.mapName;
		Debug.Log("Using location=" + mapName + " bundle = " + mapBundle);
		// The combat debug cheat replaces the map name but keeps the bundle number.
		if (CheatUtil.CombatDebugEnabled)
		{
			mapName = CheatUtil.CombatDebugSceneName;
		}
		loadTerrain(mapName, mapBundle);
		updateSpeedLabel();

		if (CheatUtil.CombatDebugEnabled)
		{
			//draw cards
			player.SetupCombatDebug();
		}
	}

	void OnDestroy()
	{
		Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_ADDED", onCombatEntityAdded);
		Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_REMOVED", onCombatEntityRemoved);
		Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_DESTROYED", onCombatEntityRemoved);
		Messenger<UnitInfoThumbnail>.RemoveListener("UNIT_DRAG_STARTED", onUnitDragStarted);
		Messenger<int, int>.RemoveListener("UNIT_TAPPED", onUnitTapped);
		EpicDeathEnd();
	}

	private void Update()
	{
		updateTargetPointer(highlightedEntity);
	}

	/// <summary>
	/// Caps the speed at 4× below player level 30 and at 8× from level 30 on.
	/// </summary>
	int MaxCombatSpeed { 
		get { 
			return Managers.Player.Level < 30 ? 4 : 8; 
		} 
	}
	/// <summary>
	/// Doubles the stored speed and wraps to 1 above the cap. Below level 30 this cycles 1 → 2 → 4
	/// → 1.
	/// </summary>
	public void onPlayerSpeedTapped()
	{
		int speed = Managers.Player.CombatSpeedSetting * 2;
		Managers.Player.CombatSpeedSetting = speed <= MaxCombatSpeed ? speed : 1;
		updateSpeedLabel();
	}

	private void updateSpeedLabel()
	{
		speedLabel.text = "Speed: " + Managers.Player.CombatSpeedSetting + "x";
	}

	public void onUnitTapped(int unit_index, int uid)
	{
		// Unit info popups are suppressed during the tutorial. A positive uid also marks the card
		// as in hand.
		if (Managers.Tutorial.InTutorial == false)
		{
			infoPopup.OpenPopup(unit_index);

			if (uid > 0) infoPopup.setCardInHand(uid);
		}
	}

	/// <summary>
	/// Player and enemy units navigate on separate paths, chosen by owner.
	/// </summary>
	public Vector3 GetPointOnPath(Vector3 currentPos, Vector3 targetPos, bool isPlayerOwned)
	{
		if (isPlayerOwned)
			return PlayerPath.NextStep(currentPos, targetPos);
		else
			return EnemyPath.NextStep(currentPos, targetPos);
	}

	public List<NavigationPoint> GetPathTo(Vector3 currentPos, Vector3 targetPos, bool isPlayerOwned)
	{
		if (isPlayerOwned)
			return PlayerPath.PathTo(currentPos, targetPos);
		else
			return EnemyPath.PathTo(currentPos, targetPos);
	}

	public void onTapReturn()
	{
		Managers.ScreenMgr.NavigateTo(TScreen.Base, false);
	}

	public void onTapInfo()
	{
		if (highlightedEntity != null && Managers.Tutorial.InTutorial == false)
		{
			// The popup is opened with UnitIndex forced to 0 on the highlighted card data, which
			// changes that shared object.
			highlightedEntity.cardData.UnitIndex = 0;
			infoPopup.OpenPopup(highlightedEntity.cardData);
		}
	}

	private void OnTapTurnLabel(tk2dButton source)
	{
		TooltipButton tb = source.GetComponent<TooltipButton>();
		tb.desc = string.Format("The Havoc carrier will perform emergency evacuation after {0} turns. Your squad will suffer damages from the loss.", Managers.Combat.CurrentCombat.MaxTurns);
		tb.onTapTooltip();
	}

	protected virtual void OnEnable()
	{
		// register for gestures
		FingerGestures.OnFingerDragBegin += onFingerDragBegin;
		FingerGestures.OnFingerDragMove += onFingerDragMove;
		FingerGestures.OnFingerDragEnd += onFingerDragEnd;
		FingerGestures.OnFingerTap += onFingerTap;

		// Phones use a smaller orthographic size, 300 instead of 380.
		if (PhoneDoubleSize.isPhone)
		{
			battleCamera.orthographicSize = 300;
		}
		else
		{
			battleCamera.orthographicSize = 380;
		}
	}

	protected virtual void OnDisable()
	{
		// avoid memory leak
		FingerGestures.OnFingerDragBegin -= onFingerDragBegin;
		FingerGestures.OnFingerDragMove -= onFingerDragMove;
		FingerGestures.OnFingerDragEnd -= onFingerDragEnd;
		FingerGestures.OnFingerTap -= onFingerTap;
	}

	protected void onFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
	}

	protected void onFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		var worldPoint = ScreenUtil.ToWorldPos(fingerPos);
	}

	protected void onFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
	}

	protected void onFingerTap(int fingerIndex, Vector2 fingerPos)
	{
		targetPointer.gameObject.SetActive(false);

		// The order of checks matters. A UI button under the finger swallows the tap, and it is
		// tested with the main camera, while pods and entities are tested with the battle camera.
		tk2dButton btn = ScreenUtil.PickComponent<tk2dButton>(fingerPos, UnityEngine.Camera.main);
		if (btn != null)
		{
			return;
		}
		CommanderComponent cc = ScreenUtil.PickComponent<CommanderComponent>(fingerPos, battleCamera.GetComponent<UnityEngine.Camera>());
		if (cc != null)
		{
			commandPodPopup.showEquipment(cc.equipmentID);
			commandPodPopup.OpenPopup();
			return;
		}
		// Assigned before the null check, so tapping empty ground clears the selection.
		highlightedEntity = ScreenUtil.PickEntity(null, fingerPos, battleCamera.GetComponent<UnityEngine.Camera>());
		

		if (highlightedEntity != null)
		{
			detailPanel.LoadCard(player.GetCardData(highlightedEntity.cardData.CardUID));
			detailPanel.setCombatEntity(highlightedEntity);
			detailPanel.gameObject.SetActive(true);
			updateTargetPointer(highlightedEntity);
			attachReticle(highlightedEntity, false);
		}
		else
		{
			detailPanel.gameObject.SetActive(false);
			attachReticle(null, false);
		}
	}

	/// <summary>
	/// Always hides the pointer first. It reappears only when the entity's target exists and still
	/// has health. Only the target's x position is passed on.
	/// </summary>
	public void updateTargetPointer(CombatEntity entity = null)
	{
		targetPointer.gameObject.SetActive(false);
		if (entity != null)
		{
			CombatEntity target = player.getTarget(entity);
			if (target != null && target.getHealth() > 0)
			{
				Vector3 start = entity.getPosition();
				Vector3 end = target.getPosition();
				targetPointer.setPointer(start, end.x);
				targetPointer.gameObject.SetActive(true);
			}
			detailPanel.refreshStats();
		}
	}

	public void onUnitDragStarted(UnitInfoThumbnail thumb)
	{
		if (thumb != null)
		{
		}
	}

	public void highlightActiveUnit(CombatEntity entity)
	{
		attachReticle(entity, true);
	}

	public CombatEntity getHighlightedEntity()
	{
		return highlightedEntity;
	}

	public CombatEntity getHighlightedTarget()
	{
		if (highlightedEntity != null)
		{
			return player.getTarget(highlightedEntity);
		}
		return null;
	}

	public CombatEntity getTarget(CombatEntity entity)
	{
		return player.getTarget(entity);
	}

	/// <summary>
	/// There are two reticles: the active one marks the acting unit from highlightActiveUnit, and
	/// the plain one marks the tapped unit.
	/// </summary>
	protected GameObject getReticle(bool isActive)
	{
		if (isActive == true)
		{
			return activeReticle;
		}
		return reticle;
	}

	protected void attachReticle(CombatEntity entity, bool isActive)
	{
		GameObject reticleObject = getReticle(isActive);
		// Unparenting keeps the reticle from being destroyed along with the entity's hierarchy
		// when that unit goes away.
		if (entity == null)
		{
			reticleObject.SetActive(false);
			reticleObject.transform.parent = null;
			return;
		}
		else
		{
			// Parenting at a local offset of zero makes the reticle follow the unit as it moves.
			reticleObject.transform.parent = entity.getTransform();
			reticleObject.transform.localPosition = Vector3.zero;
			reticleObject.SetActive(true);
		}
	}

	public void onCombatEntityAdded(CombatEntity entity)
	{
		entity.setParent(battleParent);
		updateTargetPointer(highlightedEntity);
	}

	public void onCombatEntityRemoved(CombatEntity entity)
	{
		// Both reticles are hidden and detached here, including the active one even if it sits on
		// another unit.
		if (highlightedEntity == entity)
		{
			detailPanel.gameObject.SetActive(false);
			attachReticle(null, false);
			attachReticle(null, true);
			highlightedEntity = null;
		}
		updateTargetPointer(highlightedEntity);
	}

	public void displayFloatText(Vector3 position, string text, Color color, string icon = null, float scale = 1f)
	{
		// A failure is logged and not rethrown, so the combat code that called this keeps running.
		try
		{
			CombatFloatText floatText = Instantiate(floatTextTemplate) as CombatFloatText;
			floatText.battleCamera = battleCamera.transform;
			floatText.transform.position = position;
			floatText.transform.localScale = scale * Vector3.one;
			floatText.DoFloat(text, color, icon);
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
	}

	/// <summary>
	/// Used as the asset-bundle callback and also directly for Resources prefabs, which pass an
	/// empty name. It places the terrain under battleParent slightly below y = 0.
	/// </summary>
	public void loadMeshFromBundle(string assetName, Transform asset)
	{
		terrain = asset.gameObject;
		terrain.transform.parent = battleParent;
		terrain.transform.localPosition = new Vector3(0,-.1f,0);
		terrain.transform.localScale = Vector3.one;
		
		terrain.layer = battleParent.gameObject.layer;
		// The true argument includes inactive children. Every object then renders on
		// battleParent's layer.
		foreach (var trans in terrain.GetComponentsInChildren<Transform>(true))
		{
			trans.gameObject.layer = terrain.layer;
		}
		
		//take care of any light components that have a culling mask
		Light[] lights = terrain.GetComponentsInChildren<Light>();
		foreach (Light light in lights )
		{
			// Each light affects only that layer. For example, layer 8 gives a mask of 256.
			light.cullingMask = 1 << terrain.layer;
		}
	}

	private void loadTerrain(string terrainName, int mapBundle)
	{
		if (terrain != null)
		{
			Destroy(terrain);
			terrain = null;
		}
		// Lookup order: a Resources prefab first, then the bundle if it is loaded, which returns
		// early and finishes asynchronously through loadMeshFromBundle, then the fallback terrain
		// prefab.
		UnityEngine.Object prefab = Resources.Load("Terrain/" + terrainName);
		if (prefab == null)
		{
			if (Managers.AssetBundles.isBundleLoaded(mapBundle) == true)
			{
				Managers.AssetBundles.loadAsset(terrainName, mapBundle, loadMeshFromBundle);
				return;
			}
			else
			{
				prefab = Resources.Load("Terrain/" + "jungle_sunset");
			}	
		}
		GameObject terrainObject = (GameObject)Instantiate(prefab);
		loadMeshFromBundle(string.Empty, terrainObject.transform);
	}

	public void EpicDeathScene(CombatEntity entity, Action callback)
	{
		StartCoroutine(EpicDeath(entity, callback));
	}

	/// <summary>
	/// Stops every coroutine on this component, including a running EpicDeath, and restores normal
	/// time. A stopped sequence never invokes its callback or clears isPaused.
	/// </summary>
	public void EpicDeathEnd()
	{
		StopAllCoroutines();

		UnityEngine.Time.timeScale = 1.0f;
	}

	/// <summary>
	/// Holds isPaused for the whole sequence. It zooms in, turns the controller toward the entity
	/// and shakes the camera, then plays a one-shot explosion and a looping ground crater.
	/// </summary>
	protected IEnumerator EpicDeath(CombatEntity entity, Action callback)
	{
		isPaused = true;

		battleCamera.zoom(zoomValue, zoomLength, true);
		iTween.LookTo(this.gameObject, entity.getPosition(), turnLength);
		battleCamera.shake(25, 1.0f);

		//play the big explosion across the board, play a sound(missile_hit_big)
		CombatEffect hitEffect = new CombatEffect
		{ SkillID = "death", Amount = 0, EffectName = "big_explosion", Duration = 1, LoopForever = false, PlayImmediate = false };
		entity.doEffect(hitEffect, false, true);

		hitEffect = new CombatEffect
		{ SkillID = "death", OnGround = true, Amount = 0, EffectName = "crater", Duration = 1, LoopForever = true, PlayImmediate = false };
		entity.doEffect(hitEffect, false, false);

		Managers.Audio.PlaySound("missile_hit_big");

		//wait 2seconds
		yield return new WaitForSeconds(2);

		yield return new WaitForSeconds(.1f);

		UnityEngine.Time.timeScale = 1.0f;
		// Time is reset before the callback so the caller resumes at normal speed.
		callback.Invoke();

		isPaused = false;
	}
}
