/*
 * Runs one battlefield unit built from a card. The constructor gives it an empty root object,
 * zeroed buff arrays and a registration with the entity manager, then announces it with
 * COMBAT_ENTITY_ADDED. setInfo loads stats, turn delay, speed and mesh from the card data.
 * setPosition or setLanePosition then places it on a grid of four columns per row, mirrored on x
 * by side. Each loop call refreshes the health bar, steers the root along waypoints from the
 * controller and returns the animation to idle after a timer. takeDamage drains the BasePermanent
 * health buff before health; die hides the unit and broadcasts COMBAT_ENTITY_DESTROYED, and
 * onDestroy later tears everything down and broadcasts COMBAT_ENTITY_REMOVED.
 */
using UnityEngine;
using System.Collections;
using Tyrant.Data;
using System.Collections.Generic;
using System;

public class CombatEntity : Entity {

	protected float velocity = -200.0f;
	/// <summary>
	/// Fallback movement speed; setInfo replaces it for card costs 0 to 4, so any other cost keeps
	/// the value it already had (30 by default).
	/// </summary>
	protected float speed = 30.0f;
    /// <summary>
    /// Slerp factor per second used when turning toward the current waypoint in
    /// moveTowardsDestination.
    /// </summary>
    protected float angleSpeed = 3.0f;

	protected string cardName = null;
	protected int health;
	protected int maxHealth;
	protected GameObject root;
	protected MeshAsset mesh = null;
	protected CombatInfoTooltip healthBar = null;
	protected GameObject delayIndicator = null;
	/// <summary>
	/// statusMap maps an effect id to the spawned effect Transform, while statusEffectMap maps the
	/// same id to its CombatEffect data.
	/// </summary>
	protected Hashtable statusMap = null;
	protected Hashtable statusEffectMap = null;
	protected RecoilEffect recoil = null;
	protected MaterialSwap materialSwap = null;

    /// <summary>
    /// Both buff arrays hold one slot per enum value and are indexed by casting the enum to int, so
    /// the enum values must run from zero without gaps.
    /// </summary>
    protected int[] attackBuff = new int[Enum.GetValues(typeof(AttackBuffType)).Length];
    protected int[] healthBuff = new int[Enum.GetValues(typeof(HealthBuffType)).Length];

	/// <summary>
	/// Counts down in loop; when it crosses zero the idle animation is triggered.
	/// </summary>
	protected float idleTimer = 0.0f;

	/// <summary>
	/// currentSpeed starts at speed and is reduced while slowingDown is set. dest is the current
	/// waypoint in world space, with Vector3.zero meaning no destination, and finalDest is the
	/// requested target in the root's local space.
	/// </summary>
	protected float currentSpeed;
	protected bool slowingDown;
    protected Vector3 dest;
    protected Vector3 finalDest;
	protected bool dropped = false;

	/// <summary>
	/// Vertical offset that stacks floating texts downward. It decays at 5 per second and is reset
	/// once a second passes without new text.
	/// </summary>
	protected float floatTextOffset = 0.0f;
	protected float floatTextOffsetTimer = 0.0f;

	protected List<NavigationPoint> path = null;

	public CombatEntity(string ownerID, int cardUID)	{
		// The UID is built from the card UID, e.g. cardUID 17 gives "card.17".
		UID = "card." + cardUID;
		this.cardUID = cardUID;
		this.ownerID = ownerID;

		isInBattle = false;
		isDead = false;

		statusMap = new Hashtable();
		statusEffectMap = new Hashtable();

		root = new GameObject();

        //initialize the buffs
        for (int i = 0; i < attackBuff.Length; i++)
        {
            attackBuff[i] = 0;
        }
        for (int i = 0; i < healthBuff.Length; i++)
        {
            healthBuff[i] = 0;
        }
        
        // This registration is undone by removeEntity in onDestroy.
        Managers.Entity.addEntity(this);
        // CombatFieldTarget listens for this message and rechecks whether its slot is occupied.
        Messenger<CombatEntity>.Broadcast("COMBAT_ENTITY_ADDED", this);
	}

	public ServiceCombatCardMapData cardData {get; protected set;}
	public string ownerID {get; protected set;}
	public int cardUID {get; protected set;}
	public int turnsLeft {get; protected set;}
	public int maxTurns { get; protected set; }
	public bool isInBattle {get; protected set;}
	public CombatController controller {get; set;}
	public int fieldOrder { get; protected set; }
	public bool isAttacker { get; protected set; }

	public GameObject Mesh {
		get {
			// Throws a NullReferenceException if read before setInfo has created mesh.
			return mesh.getGameObject();
		}
	}

	public bool isDead {get; protected set;}
	
	public bool isPlayerOwned() {
		return ownerID == Managers.Authentication.UserID;
	}

	public void setFieldOrder(int fieldOrder) {
		this.fieldOrder = fieldOrder;
	}

	// note: no longer need the name here. Will be automatically looked up from the cardData
	public void setInfo(ServiceCombatCardMapData cardData)
	{
		this.cardData = cardData;
		cardName = Managers.Card.GetCardByID(cardData.CardID).Name;

		// grab the cost from the card data
		int cost = Managers.Card.getCardCost(cardData.CardID, cardData.Level);
		
		// The delay in turns equals the card cost; decrementTime counts it down to zero, and a
		// delay indicator is shown while it is above zero.
		turnsLeft = cost;
		maxTurns = cost;

        Tyrant.Data.Card cardModelData = Managers.Card.GetCardByID(cardData.CardID);

        if (mesh == null) mesh = new MeshAsset();
        // The callback configures the loaded mesh. Only a newly instantiated mesh gets the layer
        // update, a CombatComponent pointing back here, a 6-unit cube collider raised 4 units, and
        // the awake animation.
        mesh.loadMesh(cardModelData.MeshName, cardModelData.BundleID, root.transform, (bool instantiatedNew) =>
            {
                var meshObj = mesh.getGameObject();
                TraitEffect.Enable(meshObj, cardData.HasTrait);

                if (instantiatedNew)
                {
                    updateLayer();
                    var cc = meshObj.AddComponent<CombatComponent>();
                    cc.entity = this;
                    
                    // creat a collider
                    var boxCollider = meshObj.AddComponent<BoxCollider>();
                    boxCollider.size = new Vector3(6f, 6f, 6f);
                    boxCollider.center = new Vector3(0f, 4f, 0f);

                    setAnimation("awake");
                    // After two seconds of loop time the unit switches from the awake animation to
                    // idle.
                    idleTimer = 2f;
                }
            });

		// Strips Unity's clone suffix from the mesh object name, e.g. "tank(Clone)" gives
		// "CombatEntity-tank".
		root.name = "CombatEntity-" + mesh.getGameObject().name.Replace("(Clone)", string.Empty);

		maxHealth = cardData.Health;
		health = maxHealth;

		// calculate speed
		cost = Managers.Card.getCardCost(cardData.CardID, cardData.Level);
		// Cheaper cards move faster: cost 0 gives 100, cost 2 gives 50 and cost 4 gives 25.
		switch (cost)
		{
		case 0:
            speed = 100;
			break;
		case 1:
			speed = 75;
			break;
		case 2:
			speed = 50;
			break;
		case 3:
			speed = 35;
			break;
		case 4:
			speed = 25;
			break;
		}
	}

    /// <summary>
    /// Repeats the new-instance setup from the setInfo callback; each call adds another
    /// CombatComponent and BoxCollider to the mesh object.
    /// </summary>
    public void onMeshDelayedLoad()
    {
        {
            updateLayer();
            CombatComponent cc = (CombatComponent)mesh.getGameObject().AddComponent("CombatComponent");
            cc.entity = this;

            // creat a collider
            BoxCollider boxCollider = (BoxCollider)mesh.getGameObject().AddComponent("BoxCollider");
            boxCollider.size = new Vector3(6f, 6f, 6f);
            boxCollider.center = new Vector3(0f, 4f, 0f);

            setAnimation("awake");
            idleTimer = 2f;
        }
    }

	/// <summary>
	/// At turn start the turret is re-aimed and the one-turn attack buff is cleared; handleTurnEnd
	/// clears the while-attacking buff.
	/// </summary>
	public void handleNewTurn(){
        autoPointTurret();
        attackBuff[(int)BuffType.OneTurn] = 0;
	}

	public void handleTurnEnd()
	{
        attackBuff[(int)BuffType.WhileAttacking] = 0;
	}

	/// <summary>
	/// Automatically set the turret to point towards the currently targeted enemy
	/// </summary>
	public void autoPointTurret()
	{
		// The target may be null, in which case pointTurretAt does nothing.
		CombatEntity target = controller.getTarget(this);
		pointTurretAt(target, 2.0f, null);
	}

	/// <summary>
	/// Plays the landing feedback: dust (a heroic variant for cards with a trait), a drop sound, a
	/// camera shake scaled by rarity, and a re-aim.
	/// </summary>
	protected virtual void handleImpact()
	{
		CombatEffect effect = new CombatEffect
		{
			SkillID = string.Empty,
			Amount = 0,
			EffectName = cardData.HasTrait ? "impact_dust_heroic" : "impact_dust",
			Duration = 1.5f,
			LoopForever = false,
			PlayImmediate = false,
		};

		Managers.Audio.PlaySound("unit_drop");

		doEffect(effect, false);

		// shake the screen
		int rarity = Managers.Card.getCardRarity(cardData.CardID);
		// The second shake argument grows with rarity, e.g. rarity 3 gives 0.75.
		controller.battleCamera.shake(5f, (float)rarity * 0.25f);

		autoPointTurret();
	}

	protected Vector3 getStartLocation(float row, float col, bool isAttacker, bool elevate = true)
	{
		// Rows move away from the centre line in 150-unit steps and columns step 130 down z. For
		// example, row 1, column 2 as attacker gives x = -(100 + 150) = -250 and z = 220 - 260 =
		// -40.
		float xPos = (100.0f + row * 150.0f) * (isAttacker ? -1 : 1);
        float zPos = 220f - 130f * col;

		return new Vector3(xPos, 0f, zPos);
	}
    
    public Vector3 getLanePosition(int index){
        // index / 4 is already integer division, so index 6 gives row 1 and column 2. Here the
        // side comes from player ownership, whereas setPosition takes it as an argument.
        int row = Mathf.FloorToInt(index / 4);
        int col = index % 4;
        return getStartLocation(row, col, (ownerID == Managers.Authentication.UserID), false);
    }

	public void setLanePosition(int index)
	{
		fieldOrder = index;
		// Moves the unit to the slot along a path instead of placing it, and tells field targets
		// that the slot is now taken.
		setDestination(getLanePosition(index));
        Messenger<int>.Broadcast("FIELD_SLOT_USED", index);

        autoPointTurret ();
	}

	/// <summary>
	/// Places the unit on its slot at once. It does nothing before setInfo has created mesh.
	/// </summary>
	public void setPosition(bool isAttacker, int index) {
        if(mesh == null)
            return;
		
		fieldOrder = index;
		this.isAttacker = isAttacker;

        int row = Mathf.FloorToInt(index / 4);
        int col = index % 4;
		root.transform.localPosition = getStartLocation(row, col, isAttacker, true);
		// Starts from the battle parent's rotation, adds a random yaw of ±35°, turns 90° toward
		// the unit's side and adds ±5° of jitter.
		root.transform.rotation = controller.battleParent.rotation;
        root.transform.Rotate(Vector3.up, UnityEngine.Random.value * 70f - 35f);
        root.transform.Rotate(new Vector3(0f, isAttacker ? 90 : -90, 0f));
        root.transform.Rotate(new Vector3(0f, UnityEngine.Random.value * 10f - 5f, 0f));

        updateLayer();

        // Marks the unit as placed, then shows its bar, aims it and plays the landing impact.
        isInBattle = true;

        showHealthBar();

        autoPointTurret();

        handleImpact();
    }

	protected void updateLayer()
	{
		// Moves the root and all of its children, including inactive ones, onto the GameMain
		// layer.
		root.layer = LayerMask.NameToLayer("GameMain");
        var tfs = root.GetComponentsInChildren<Transform>(true);
        foreach (var item in tfs)
        {
            item.gameObject.layer = root.layer;
        }
	}

    public void setDestination(Vector3 dest)
	{	
		// Vector3.zero is the stop signal: it clears the path and waypoint, resets the speed and
		// ends the moving animation.
		if (dest == Vector3.zero)
		{
			if(path != null){
                path.Clear();
            }

            this.dest = Vector3.zero;
            finalDest = Vector3.zero;
			currentSpeed = speed;
			slowingDown = false;
			setMoving(false);
			return;
		}


		// The controller supplies the waypoints, and the first one becomes the current target;
		// with an empty path, dest keeps its previous value.
		path = controller.GetPathTo(root.transform.localPosition, dest, isPlayerOwned());
        if (path.Count > 0)
            this.dest = path [0].Location;

        finalDest = dest;
		currentSpeed = speed;
		slowingDown = false;
		setMoving(true);
	}

	bool IsCloseEnough(float sqrMag) {
		// Compares squared distances, so the argument must also be squared.
		if ((dest - root.transform.position).sqrMagnitude < sqrMag)	{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Advances toward the current waypoint each frame. Within 30 units of the waypoint, an empty
	/// path starts braking, the last waypoint is replaced by finalDest, and otherwise the next
	/// waypoint is taken.
	/// </summary>
	void moveTowardsDestination(float timeElapsed) {
        if (isDead || dest == Vector3.zero || root == null)
			return;

		Vector3 moveDir = dest - root.transform.position;
        
        if (moveDir.magnitude < 30f)
        {
			if(path.Count <= 0)
			{
				slowingDown = true;
			}
            else if (path.Count <= 1)
            {
                // Converts finalDest from local to world space by briefly moving the root there
                // and reading its world position, then restoring the root.
                Vector3 storedPos = root.transform.position;
                root.transform.localPosition = finalDest;

                dest = root.transform.position;
                root.transform.position = storedPos;
                // After this removal the path is empty, so reaching finalDest triggers braking.
                path.RemoveAt(0);
            }
            else
            {
                path.RemoveAt(0);
				dest = path[0].Location;
            }
		
		}
		
		if (slowingDown)
		{
			// Braking removes speed per second, so the unit stops about one second after braking
			// starts. For example, at speed 50 it travels roughly 25 more units.
			currentSpeed -= speed * timeElapsed * 1.0f;
		}
		
		if (currentSpeed <= 0f)
		{
			setMoving(false);
            dest = Vector3.zero;
			return;
		}
		
		float dist = currentSpeed * timeElapsed;
		
		// slerp rotation
		if (!slowingDown)
		{
			Quaternion targetRot = Quaternion.LookRotation(moveDir);
			float angle = Vector3.Angle(moveDir, root.transform.forward);
			if (angle > 1.0)
				root.transform.rotation = Quaternion.Slerp(root.transform.rotation, targetRot, timeElapsed * angleSpeed);
		}
		
		// move towards destination
		moveDir = root.transform.forward;
		if (moveDir.magnitude > dist){
			moveDir.Normalize();
			moveDir *= dist;
		}
		
		// Moves along the root's own facing by dist, so the unit reaches waypoints by turning
		// toward them rather than sliding sideways.
		root.transform.Translate(Vector3.forward * dist);
	}

    public Transform getParent()
    {
        if (root == null)
            return null;

        return root.transform.parent;
    }
	
	public Transform getTransform() {
        if (root == null)
			return null;
		
		return root.transform;
	}

	public Vector3 getPosition(float yOffset = 0f) {
        // yOffset only affects the result when root is null; otherwise the root's world position
        // is returned.
        if (root == null)
            return new Vector3(0f, yOffset, 0f);
		
		return root.transform.position;
	}
	
	public Vector3 getWeaponPoint() {
        // Looks up a child named "weaponpoint" and falls back to the root position, logging a
        // warning when card data is set.
        Transform turret = findChild("weaponpoint");
		if (turret == null) {
            if (cardData != null)
			    Debug.LogWarning("Cannot find weaponpoint for mesh with card_id= " + cardData.CardID + ".");             
			return getPosition(0f);
		}
		
		return turret.position;
	}

	public Transform getWeaponPointTransform()
	{
        Transform turret = findChild("weaponpoint");
        if (turret == null) {
			turret = root.transform;
		}
		
		return turret;
	}
	
	public Vector3 getHullPoint() {
        Transform hull = findChild("hull");
		if (hull == null) {
			return getPosition(25.0f);
		}
		
		return hull.position;
	}
	
	public int getLayer() {
		return root.layer;
	}
	
	public int getHealth() {
        // Health shown and checked includes the BasePermanent buff, which takeDamage drains first.
        return health + getHealthBuff(HealthBuffType.BasePermanent);
	}
	
	public int getMaxHealth() {
        return maxHealth + getHealthBuff(HealthBuffType.MaxPermanent);
	}
	
	#region time manip
	/// <summary>
	/// Counts turns down to zero and no lower, then refreshes the health bar and delay indicator.
	/// </summary>
	public void decrementTime() {
		if (turnsLeft > 0)
			turnsLeft--;

		showHealthBar();
		updateDelay();
	}

	/// <summary>
	/// Creates the delay indicator under the root while turns remain, and destroys it once they
	/// reach zero.
	/// </summary>
	void updateDelay()
	{
		if (turnsLeft > 0)
		{
			if (delayIndicator == null)
			{
				delayIndicator = (GameObject)Instantiate(Resources.Load("UI/delay_indicator"));
				delayIndicator.transform.parent = root.transform;
				delayIndicator.transform.localPosition = Vector3.zero;
				delayIndicator.layer = root.layer;
			}
		}
		else if (turnsLeft <= 0 && delayIndicator != null)
		{
			GameObject.Destroy(delayIndicator);
			delayIndicator = null;
		}
	}
	#endregion
	
	public void setParent(Transform transform) {
		root.transform.parent = transform;
        root.transform.localScale = new Vector3(10f, 10f, 10f);
	}
	
	/// <summary>
	/// Spawns a skill effect under the root. Position priority is OnGround (root origin), then
	/// actor (weapon point), then hull, each plus the effect's Offset. Returns null when no
	/// instance is available or the root is gone.
	/// </summary>
	public Transform doEffect(CombatEffect effect, bool actor = false, bool globalParent = false)
	{
        Transform go = Managers.Effects.GetInstance(TEffect.Skill, effect.EffectName, EffectsManager.QUALITY_LOW);

        if (go == null || root == null)
            return null;

		go.parent = root.transform;
		go.transform.rotation = Quaternion.identity;
		if (effect.OnGround)
		{
			go.localPosition = Vector3.zero + effect.Offset;
		}
		else if (actor)
		{
			go.position = getWeaponPoint() + effect.Offset;
		}
		else
		{
			go.position = getHullPoint() + effect.Offset;
		}

		// A zero Scale keeps the effect's own scale.
		if (effect.Scale != Vector3.zero)
		{
			go.localScale = effect.Scale;
		}
		
		setToLayer(go.gameObject, root.gameObject.layer);
		
		if (!effect.LoopForever)
		{
			// Non-looping effects destroy themselves after Duration; looping ones stay until
			// removed or until the root is destroyed.
			GameObject.Destroy(go.gameObject, effect.Duration);
		}

        return go;
	}
	
	#region status effects
	/// <summary>
	/// The effect data is always replaced, but the visual is spawned only once per id.
	/// </summary>
	public void setStatusEffect(string effect_id, CombatEffect effect)
	{
		if (isDead) return;
		
		statusEffectMap[effect_id] = effect;
		if (statusMap.ContainsKey(effect_id))
			return;
		
		Transform trans = doEffect(effect, false);
		statusMap.Add(effect_id, trans);	
	}
	
	public Hashtable getStatus()
	{
		return statusEffectMap;
	}
	
	/// <summary>
	/// Only the visual is removed; statusEffectMap keeps the id, so getStatus still lists it.
	/// </summary>
	public void removeStatusEffect(string effect_id)
	{
        if (isDead) return;

		if (statusMap.ContainsKey (effect_id))
		{
			Transform trans = (Transform)statusMap [effect_id];
			if (trans != null)
			{
				GameObject.Destroy (trans.gameObject);
			}
			statusMap.Remove (effect_id);
		}
	}

	/// <summary>
	/// Destroys every status visual but leaves both maps unchanged. It returns early once dead,
	/// which is why die calls it before setting isDead.
	/// </summary>
	public void removeAllStatusEffects()
	{
		if (isDead) return;

		foreach (Transform trans in statusMap.Values)
		{
			if (trans != null)
				GameObject.Destroy(trans.gameObject);
		}
	}
	#endregion

	#region position and animation
    /// <summary>
    /// Rotates the "turret" child, or the whole mesh when there is none, toward the target over the
    /// given duration with iTween. onPointingAt only runs when a target exists and the unit is
    /// alive.
    /// </summary>
    public virtual void pointTurretAt(CombatEntity target, float duration, Action onPointingAt = null)
	{
        if (isDead) return;

		Transform top = findChild("turret");
		if (top == null)
			top = mesh.getGameObject().transform;

		if (top != null && target != null) {
			Hashtable args = new Hashtable ();
			args.Add("looktarget", target.getPosition(0f));
			args.Add ("time", duration);

            if(onPointingAt != null)
                args.Add("oncomplete", onPointingAt);

			iTween.LookTo(top.gameObject, args);
		}
	}

	/// <summary>
	/// Returns the first transform, including the root itself, whose name matches exactly; inactive
	/// children are skipped.
	/// </summary>
	Transform findChild(string name)
	{
		if (root == null)
			return null;

		Transform[] trans = root.transform.GetComponentsInChildren<Transform>();
		foreach (Transform tran in trans)
		{
			if (tran.gameObject.name == name)
				return tran;
		}

		return null;
	}

	/// <summary>
	/// Per-frame update, which does nothing until setInfo has created mesh.
	/// </summary>
	public override void loop(float timeElapsed)
	{
        if(mesh == null)
            return;

		showHealthBar();
		
        moveTowardsDestination(timeElapsed);

		if (idleTimer > 0.0f)
		{
			idleTimer -= timeElapsed;
			if (idleTimer <= 0.0f)
			{
				setAnimation("idle");
			}
		}

		floatTextOffsetTimer += timeElapsed;
		// After one second without new floating text, the stacking offset is reset.
		if (floatTextOffsetTimer > 1.0f)
		{
			StatusDisplayClear();
		}

		if (floatTextOffset > 0f)
		{
			// For example, an offset of 40 would take 8 seconds to decay, but the one-second reset
			// usually clears it first.
			floatTextOffset -= 5f * timeElapsed;
			if (floatTextOffset < 0f)
				floatTextOffset = 0f;
		}
	}

	/// <summary>
	/// Stops movement first so the unit no longer steers.
	/// </summary>
	public virtual void die()
	{
        setDestination(Vector3.zero);   

		CombatEffect effect = new CombatEffect()
		{
			SkillID = "death",
			Amount = 0,
			EffectName = "missile_target",
			Duration = 1f,
			LoopForever = false,
			PlayImmediate = false,
		};
		
		doEffect(effect, false, true);

		Managers.Audio.PlaySound("missile_hit_3");

        // Zeroing turns makes updateDelay destroy the delay indicator.
        turnsLeft = 0;
        updateDelay();

		// The crater loops and is parented to the root rather than the mesh, so it stays visible
		// after the mesh is hidden.
		effect = new CombatEffect()
		{
			SkillID = "death",
			OnGround = true,
			Amount = 0,
			EffectName = "crater",
			Duration = 1f,
			LoopForever = true,
			PlayImmediate = false,
		};

        doEffect(effect, false);

		removeAllStatusEffects();

		// isDead is set only after the effects are cleared, because the status methods return
		// early once it is true.
		isDead = true;
		mesh.getGameObject().SetActive(false);

		if (healthBar != null)
			healthBar.gameObject.SetActive(false);

		controller.battleCamera.shake(5f, .5f);

        Messenger<CombatEntity>.Broadcast("COMBAT_ENTITY_DESTROYED", this);
	}

    public void onDestroy()
    {
        // The mesh and root are destroyed three seconds later; the health bar, recoil and material
        // objects are destroyed immediately.
        GameObject.Destroy(mesh.getGameObject(), 3f);
        GameObject.Destroy(root, 3f);

        Managers.Entity.removeEntity(this);

        if (healthBar != null)
        {
            GameObject.Destroy(healthBar.gameObject);
            healthBar = null;
        }

        if (recoil != null)
            GameObject.Destroy(recoil.gameObject);

        if (materialSwap != null)
            GameObject.Destroy(materialSwap.gameObject);

        Messenger<CombatEntity>.Broadcast("COMBAT_ENTITY_REMOVED", this);
    }

	/// <summary>
	/// Subclasses can resize the mini health bar.
	/// </summary>
	protected virtual Vector3 getHealthBarScale(){
		return Vector3.one;
	}
    /// <summary>
    /// Creates the health bar on first use, keeps it on the root facing along the camera's forward,
    /// and refreshes the delay indicator.
    /// </summary>
    public void showHealthBar()
    {
        if (isDead) return;
			
        if (this.healthBar == null)
        {
            GameObject tip = (GameObject)Instantiate(Resources.Load("UI/Health Bar Mini"));
            this.healthBar = tip.GetComponent<CombatInfoTooltip>();
            this.healthBar.transform.localScale = getHealthBarScale();
        }
			
        this.healthBar.transform.position = root.transform.position;
        this.healthBar.transform.rotation = Quaternion.LookRotation(controller.battleCamera.transform.forward);

        this.healthBar.setDirection(isAttacker);

        // Determine if this unit is the one being highlighted
        if (controller.getHighlightedTarget() == this)
        {
            var sourceUnit = controller.getHighlightedEntity();
            int damage = sourceUnit.getDamage();
            damage -= getArmor();
            if (damage < 0) damage = 0;

            this.healthBar.update(getHealth() - damage, getMaxHealth(), getHealth());
        }
        else
        {
            // Highlight the health portion by default			
            this.healthBar.update(getHealth(), getMaxHealth());
        }
        updateDelay();
            
        string infoBoxName = cardName;

        if (turnsLeft > 0)
        {
            infoBoxName = infoBoxName + " - " + turnsLeft;
        }
    }
	
	/// <summary>
	/// Plays the attack animation and returns to idle after the delay.
	/// </summary>
	public void doAttackAnimation(float delay = 3.0f)
	{
		setAnimation("attack");
		idleTimer = delay;
	}

    public void setMoving(bool moving)
    {
        var animator = mesh.getGameObject().GetComponent<Animator>();
        if (animator != null)
            animator.SetBool("isMoving", moving);
    }

	/// <summary>
	/// Drives both a Mecanim trigger and a legacy Animation clip of the same name, whichever the
	/// mesh has.
	/// </summary>
	public void setAnimation(string animationName)
	{
        var animator = mesh.getGameObject().GetComponent<Animator>();

        if(animator != null)
        {
            animator.SetTrigger(animationName);
        }
        
        var animation = getAnimation();
		if (animation != null && animation.animation[animationName])
			animation.animation.Play(animationName);
	}
	#endregion

	#region floaty texts

	/// <summary>
	/// Each status text is drawn 40 units below the previous one until the offset resets.
	/// </summary>
	public void displayStatus(string status, string skill = null) {
		Vector3 sp = root.transform.position;
        string icon = null;
        if (skill != null)
            icon = "icon_" + skill + " 1";
        
		sp.Set(sp.x, sp.y - floatTextOffset, sp.z);
		controller.displayFloatText(sp, status, Color.white, icon, 0.5f);

		floatTextOffset += 40;
		floatTextOffsetTimer = 0.0f;
	}
	
	/// <summary>
	/// Damage first drains the BasePermanent health buff. For example, buff 5 and damage 8 leave
	/// the buff at 0 and take 3 from health. The floating number shows the full damage, armor is
	/// not applied here, and death is checked against health plus the remaining buff.
	/// </summary>
	public void takeDamage(int damage, string skill = null) {
        int damageAfterHealthBuff = damage;

        //take damage from health buff first
        if (healthBuff[(int)HealthBuffType.BasePermanent] > 0)
        {
            int healthBuffDamage = Mathf.Min(healthBuff[(int)HealthBuffType.BasePermanent], damageAfterHealthBuff);

            healthBuff[(int)HealthBuffType.BasePermanent] -= healthBuffDamage;
            damageAfterHealthBuff -= healthBuffDamage;
        }

		setAnimation ("hit");
        health -= damageAfterHealthBuff;
		Vector3 sp = root.transform.position;
		if(damage > 0) {
            string icon = null;
            if (skill != null)
                icon = "icon_" + skill + " 1";
            
			sp.Set(sp.x, sp.y - floatTextOffset, sp.z);
            controller.displayFloatText(sp, string.Empty + damage, Color.white, icon, 1f);
			floatTextOffset += 50;
			floatTextOffsetTimer = 0.0f;
			showHealthBar();
		}
		if (getHealth() <= 0) {
			die();
		}
	}

	public void StatusDisplayClear() {
		floatTextOffset = 0f;
		floatTextOffsetTimer = 0f;
	}
	#endregion

	#region buff data
	/// <summary>
	/// Adds the overcharge fraction of the card's attack and health, rounded up, e.g. attack 7 at
	/// 0.5 gives +4.
	/// </summary>
	public void addOvercharge(float overcharge)
	{
		int cardAttack = Managers.Card.getCardAttack(cardData.CardID, cardData.Level);
		int cardHealth = Managers.Card.getCardHealth(cardData.CardID, cardData.Level);

        buffAttack(Mathf.CeilToInt(cardAttack * overcharge), AttackBuffType.Permanent);
        buffBaseHealth(Mathf.CeilToInt(cardHealth * overcharge));

	}

    public void buffAttack(int amount, AttackBuffType buffType)
    {
        attackBuff[(int)buffType] += amount;
    }

    /// <summary>
    /// Increases or decreases the base health of the unit. This function is used for traits and stat buffs(BasePermanent). This also adds to the extra buffs.
    /// </summary>
    /// <param name="amount"></param>
    public void buffBaseHealth(int amount)
    {
        healthBuff[(int)HealthBuffType.BasePermanent] += amount;

        //It the amount added is larger than the health, then the added amount counts as extra
        int exceedingHealth = getHealth() - getMaxHealth();
        healthBuff[(int)HealthBuffType.OneBattle] += Mathf.Max(0, exceedingHealth);
    }
	#endregion

    public int getAttackBuff(AttackBuffType buffType)
    {
        return attackBuff[(int)buffType];
    }

    public int getHealthBuff(HealthBuffType bufftype)
    {
        return healthBuff[(int)bufftype];
    }

    /// <summary>
    /// Gets the sum of all buffs.
    /// </summary>
    /// <returns>The attack buff total.</returns>
    public int getAttackBuffTotal()
    {
        int total = 0;

        for (int i = 0; i < attackBuff.Length; i++)
        {
            total += attackBuff[i];
        }

        return total;
    }	

	#region attack data
	/// <summary>
	/// Damage is the card's attack for its level plus all attack buffs, and 0 without card data.
	/// </summary>
	public int getDamage()
	{
		if (cardData == null)
			return 0;
		
		return Managers.Card.getCardAttack(cardData.CardID, cardData.Level) + getAttackBuffTotal();
	}
	
	public int getArmor()
	{
		if (cardData == null)
			return 0;
		
		// Armor is the value of the card's "armored" skill at its level.
		return Managers.Card.getCardSkillValue(cardData.CardID, cardData.Level, "armored");
	}
	#endregion

	#region helper functions
	/// <summary>
	/// Applies the layer to every descendant, including inactive ones.
	/// </summary>
	static void setToLayer(GameObject obj, int layer)
	{
        var trans = obj.GetComponentsInChildren<Transform>(true);
        foreach (var tran in trans)
        {
            tran.gameObject.layer = layer;
        }
	}

	public Animation getAnimation()
	{
        if(mesh != null)
		    return mesh.getGameObject().GetComponent<Animation>();
        return null;
	}
	#endregion

	public void handleRecoil(float distance, float duration, int numTimes)
	{
		Tyrant.Data.Card cardModelData = Managers.Card.GetCardByID (cardData.CardID);
		// Infantry cards never recoil.
		if (cardModelData.IsInfantry)
			return;

		getRecoilEffect().activate(distance, duration, numTimes);
	}

	/// <summary>
	/// Adds the RecoilEffect on first use to the turret, else the hull, else the root, and reuses
	/// it afterwards.
	/// </summary>
	RecoilEffect getRecoilEffect()
	{
		if (recoil == null)
		{
			Transform trans = findChild("turret"); // turret gets priority
			if (trans == null)
				trans = findChild("hull");
			if (trans == null)
				trans = root.transform;
			
			recoil = trans.gameObject.AddComponent<RecoilEffect>();
		}
		return recoil;
	}

	public void swapMaterial(string newMaterial, float duration)
	{
		getMaterialSwap().swapMaterial(newMaterial, duration);
	}

	public void unswapMaterial()
	{
		getMaterialSwap().restoreMaterials();
	}

	/// <summary>
	/// The MaterialSwap component is added to the mesh object once and then reused.
	/// </summary>
	MaterialSwap getMaterialSwap()
	{
		if (materialSwap == null)
		{
			materialSwap = mesh.getGameObject().AddComponent<MaterialSwap>();
		}
		return materialSwap;
	}

}
