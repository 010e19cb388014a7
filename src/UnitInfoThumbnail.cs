/*
 * Shows one unit card as a thumbnail. LoadCard takes a ServiceCardData, loads the unit's mesh
 * under the portrait, and fills in the name, trait, rarity, stats, skill slots and count; Clear
 * empties it again. refreshStats works out attack and defense from the card level, combat map
 * data, a combat entity, the trait and the equipment, and colours each against its base value. A
 * tap broadcasts unit_index and uid. A drag disables the attached ToggleButton until half a second
 * after the drag stops.
 */
using System;
using Tyrant.Data;
using DorvaDex.Data;
using UnityEngine;

public class UnitInfoThumbnail : SwipeElement
{
	[SerializeField] private tk2dTextMesh traitLabel;

	[SerializeField] private GameObject frameSlot;

	[SerializeField] private tk2dTextMesh attackLabel;

	[SerializeField] private tk2dTextMesh defenseLabel;

	[SerializeField] private tk2dTextMesh nameLabel;

	[SerializeField] private RarityIndicator rarityIndicator;

	[SerializeField] private Transform portraitTransform;

	[SerializeField] private SkillDisplay[] skillSlots;

	[UnityEngine.Serialization.FormerlySerializedAs("upgradAnimation")]
	[SerializeField] private Transform upgradeAnimPrefab;

	/// <summary>
	/// Live copy of upgradeAnimPrefab under the portrait. It exists only while this card's unit is
	/// the one being upgraded.
	/// </summary>
	private Transform upgradeAnimInstance;

	[SerializeField] private tk2dTextMesh count;

	[SerializeField] private UnitFrame unitFrame;

	[SerializeField] private tk2dSprite rarityImage;

	[SerializeField] private tk2dSprite fusionImage;

	[SerializeField] private RankIndicator rarityIndication;

	/// <summary>
	/// Selects the large fusion icon and halves the fusion sprite's scale in updateFrameSlot.
	/// </summary>
	[SerializeField]	private bool useLargeIcon;

	/// <summary>
	/// Read by onStartDrag; when it is false, a drag leaves the button enabled.
	/// </summary>
	protected bool dragEnabled = true;

	protected MeshAsset unitMesh;

	/// <summary>
	/// Deck index of the shown unit. Clear sets it to -1, and taps are broadcast only when it is
	/// above 0.
	/// </summary>
	protected int unit_index;

	/// <summary>
	/// Card UID sent with taps. It is 0 unless set through Refresh(ServiceCombatCardMapData) or
	/// setUID.
	/// </summary>
	protected int uid;

    [SerializeField]
    protected bool allowThumbDrag = true;

	public ServiceCardData card;

	protected Rotate rotator;

	/// <summary>
	/// Seconds left before reenableButton runs. Update counts it down, and a value of 0 or less
	/// means nothing is pending.
	/// </summary>
	protected float enableTime;

	/// <summary>
	/// Start sets it to -1; after that only setSlotID changes it.
	/// </summary>
	protected int slot_id;

	//TUTORIAL
	protected TutorialElement tutorialElement;

	/// <summary>
	/// Combat unit whose current health and attack buffs override the card's stats in refreshStats.
	/// LoadCard resets it to null.
	/// </summary>
	protected CombatEntity entity;

	public GameObject FrameSlot
	{
		get
		{
			return frameSlot;
		}
	}

	public Transform PortraitTransform
	{
		get
		{
			return portraitTransform;
		}
	}

	private void Start()
	{
		slot_id = -1;
	}

	private void Update()
	{
		// Runs the countdown set by onStopDrag. For example, 0.5 s at about 60 fps takes roughly
		// 30 frames and then re-enables the button once.
		if (enableTime > 0f)
		{
			enableTime -= Time.deltaTime;
			if (enableTime <= 0f)
			{
				reenableButton();
			}
		}
	}

	public void setSlotID(int slot_id)
	{
		this.slot_id = slot_id;
	}

	public int getSlotID()
	{
		return slot_id;
	}

	protected void updateFrameSlot()
	{
		// Each of the three indicators is optional and is skipped when not assigned. The star
		// sprite name ends in the card's rarity number.
		if (rarityImage != null)
		{
			string sprite = "stars_lv" + Managers.Card.getCardRarity(card.CardID);
			Managers.Sprite.SwapSprite(rarityImage, TSprite.UI, sprite);
		}

		if (fusionImage != null)
		{
			string unitFusionImage = Managers.Card.getCardFusionImage(card.CardID, this.useLargeIcon);
			// A card without a fusion image hides the sprite instead of swapping it.
			bool hasFusionImage = !string.IsNullOrEmpty(unitFusionImage);
			fusionImage.gameObject.SetActive(hasFusionImage);
			fusionImage.scale = this.useLargeIcon ? Vector3.one * 0.5f : Vector3.one ;
			if(hasFusionImage)
				Managers.Sprite.SwapSprite(fusionImage, TSprite.UI, unitFusionImage);
		}

		if (rarityIndication != null)
		{
			rarityIndication.SetRarity(Managers.Card.getCardRarity(card.CardID));
		}
	}

	protected void updateAnimation()
	{
		// While combat is active, no upgrade animation is created or removed.
		if (Managers.Combat.isCombatActive())
		{
			return;
		}

		if (upgradeAnimPrefab == null)
		{
			return;
		}

		// An empty thumbnail drops any animation. A card whose UnitIndex matches the unit being
		// upgraded gets one instance, created once and then kept; any other card drops it.
		if (card == null)
		{
			if (upgradeAnimInstance != null)
			{
				GameObject.Destroy(upgradeAnimInstance.gameObject);
			}
		}
		else if (Managers.Card.isUpgrading() && Managers.Card.getUpgradingIndex() == card.UnitIndex)
		{
			if (upgradeAnimInstance == null)
			{
				upgradeAnimInstance = GameObject.Instantiate(upgradeAnimPrefab) as Transform;
				upgradeAnimInstance.parent = portraitTransform;
				upgradeAnimInstance.Identity();
			}
		}
		else if (upgradeAnimInstance != null)
		{
			GameObject.Destroy(upgradeAnimInstance.gameObject);
		}
	}

	/// <summary>
	/// Shows the value and colours it against its base: green above, white equal, red below. For
	/// example, 12 against a base of 10 is green.
	/// </summary>
	private void setValue(tk2dTextMesh label, int value, int baseValue)
	{
		label.text = string.Empty + value;


		if (value > baseValue)
		{
			label.color = Color.green;
            
		}
		else if (value == baseValue)
		{

			label.color = Color.white;
		}
		else
		{
			label.color = Color.red;
		}
	}

	public void setCombatEntity(CombatEntity entity)
	{
		this.entity = entity;
		refreshStats();
	}

	/// <summary>
	/// Starts from the card's base attack and health at its level. Map data replaces both; an
	/// entity then replaces health and adds its attack buffs. Only cards without map data add trait
	/// and equipment bonuses. For example, base attack 10 with trait +2 and equipment +3 gives 15
	/// in green. The base values remain the reference for the colours.
	/// </summary>
	public void refreshStats()
	{
		int baseAttack = Managers.Card.getCardAttack(card.CardID, card.Level);

		int baseHealth = Managers.Card.getCardHealth(card.CardID, card.Level);

		int attack = baseAttack;
		int health = baseHealth;

		ServiceCombatCardMapData mapData = card as ServiceCombatCardMapData;
		if (mapData != null)
		{
			attack = mapData.Attack;
			health = mapData.Health;
		}

		if (entity != null)
		{
			health = entity.getHealth();
			attack += entity.getAttackBuffTotal();
		}

		if (mapData == null)
		{
			if (card.HasTrait)
			{
				ServiceTraitData traitData = Managers.Card.GetTraitData(card.TraitID);
				attack += traitData.Attack;
				health += traitData.Health;
			}

			if (card.EquipmentID > 0)
			{
				ServiceEquipmentData equip = Managers.Equipment.getEquipmentByID(card.EquipmentID);
				if (equip != null)
				{
					// Equipment attack is added only for units whose own attack at this level is
					// above 0, but the equipment's defense bonus always goes to health.
					if (Managers.Card.getCardAttack(card.CardID, card.Level) > 0)
					{
						attack += equip.AttackBonus;
					}

					health += equip.DefenseBonus;
				}
			}
		}

		// Attack is floored at 0 for display; health has no floor.
		if (attack < 0)
		{
			attack = 0;
		}

		setValue(attackLabel, attack, baseAttack);
		setValue(defenseLabel, health, baseHealth);
}

	public override void UpdateElement(int index, DataObject data)
	{
		// The base class records the index first. Data that is not a ServiceCardData reaches
		// LoadCard as null.
		base.UpdateElement(index, data);
		LoadCard(data as ServiceCardData);
	}

	public void LoadCard(ServiceCardData cardData)
	{
		// The index, entity and card are stored before the lookup. A failed lookup therefore keeps
		// the new data but leaves the visuals as they were.
		unit_index = cardData.UnitIndex;
		entity = null;

		card = cardData;

		// Grab card from pool
		Card cardDetail = Managers.Card.GetCardByID(cardData.CardID);
		if (cardDetail == null)
		{
			Debug.LogWarning("Unable to load card with ID " + cardData.CardID);
			return;
		}

		if (unitMesh == null)
		{
			unitMesh = new MeshAsset();
		}

		// The trait effect is switched only in the load callback, once the mesh's object is
		// available.
		unitMesh.loadMesh(cardDetail.MeshName, cardDetail.BundleID, portraitTransform, delegate(bool instantiatedNew)
		{
			TraitEffect.Enable(unitMesh.getGameObject(), cardData.HasTrait);
		});
		updateFrameSlot();
		updateAnimation();

		if (nameLabel != null)
		{
			nameLabel.text = cardDetail.Name;
			nameLabel.color = Managers.Card.getRarityColor(cardDetail.Rarity);
		}

		if (traitLabel != null)
		{
			traitLabel.gameObject.SetActive(cardData.HasTrait);
			if (cardData.HasTrait)
			{
				ServiceTraitData trait = Managers.Card.GetTraitData(cardData.TraitID);
				traitLabel.inlineStyling = true;
				traitLabel.text = trait.FormattedName;
			}
		}

		// A thumbnail with a UnitFrame hands it the card and stops here. It then skips the level,
		// stats, skill slots and count.
		if (unitFrame != null)
		{
			unitFrame.setCard(cardData);
			return;
		}

		if (rarityIndicator != null)
		{
			rarityIndicator.setLevel(cardData.Level, Managers.Card.getMaxLevel(card.CardID));
		}

		refreshStats();

		var abilities = cardDetail.getLevel(card.Level).Skills;

		int i = 0;
		int j = 0;

		// Slots are filled in order with the skills of the card's current level, and any extra
		// slots are reset. j counts the filled slots.
		foreach (SkillDisplay skill in skillSlots)
		{
			if (i < abilities.Count)
			{
				string display = Managers.Card.getSkillDisplay(cardDetail.ID, abilities[i].SkillID, card.Level);
				skill.SetSkill(GetSkillIconSprite(abilities[i].SkillID), display);

				skill.gameObject.SetActive(true);
				j++;
			}
			else
			{
				skill.Reset();
			}

			skill.Refresh();

			i++;
		}

		// Moves the parent of the skill slots along x, keeping y and z: 30 for one skill, 15 for
		// two, 0 otherwise. This reads skillSlots[0], so at least one slot must be assigned.
		float x = 0f;
		if (j == 1)
		{
			x = 30f;
		}
		else if (j == 2)
		{
			x = 15f;
		}
		Vector3 v = skillSlots[0].transform.parent.localPosition;
		skillSlots[0].transform.parent.localPosition = new Vector3(x, v.y, v.z);

		if (rarityIndicator != null)
		{
			rarityIndicator.gameObject.SetActive(true);
		}
    
		attackLabel.gameObject.SetActive(true);
		defenseLabel.gameObject.SetActive(true);

		if( count != null )
		{
			// The count shows only for stacks above one; for example, a Count of 3 shows "x3".
			count.gameObject.SetActive( cardData.Count > 1 );

			if( count.gameObject.activeSelf )
			{
				count.text = "x" + cardData.Count;
			}
		}
	}

	/// <summary>
	/// Reloads from the deck entry at unit_index and resets uid to 0, so taps then report 0.
	/// </summary>
	public void Refresh(int unit_index)
	{
		uid = 0;
		card = Managers.Deck.getCard(unit_index);
		LoadCard(card);
	}

	/// <summary>
	/// LoadCard reads the stored attack and health from the map data through refreshStats, and the
	/// card UID is then kept for taps.
	/// </summary>
	public void Refresh(ServiceCombatCardMapData data)
	{
		LoadCard(data);
		setUID(data.CardUID);
	}

	/// <summary>
	/// Virtual, so a subclass can pick a different icon per skill ID.
	/// </summary>
	protected virtual string GetSkillIconSprite(string skillName)
	{
		return Managers.Card.getSkillIcon(skillName);
	}

	public int getUnitIndex()
	{
		return unit_index;
	}

	public void setUID(int uid)
	{
		this.uid = uid;
	}

	public int getUID()
	{
		return uid;
	}

	/// <summary>
	/// Returns to the empty state. unit_index becomes -1, which blocks taps, and the rank indicator
	/// falls back to 1. Stats and skills are hidden or reset, and updateAnimation then removes any
	/// upgrade animation because card is now null.
	/// </summary>
	public void Clear()
	{
		unit_index = -1;
		uid = 0;
		if (unitMesh != null)
		{
			unitMesh.clearMesh();
		}

		this.card = null;

		if (unitFrame)
		{
			unitFrame.setCard(null);
		}

		if (rarityIndicator != null)
		{
			rarityIndicator.gameObject.SetActive(false);
		}

		if (rarityIndication != null)
		{
			rarityIndication.SetRarity(1);
		}

		attackLabel.gameObject.SetActive(false);
		defenseLabel.gameObject.SetActive(false);

		foreach (SkillDisplay skill in skillSlots)
		{
			skill.Reset();
		}

		updateAnimation();
	}

	public void onUnitTapped()
	{
		// Index 0 and the -1 left by Clear send nothing. Listeners receive the deck index and uid.
		if (unit_index > 0)
		{
			Messenger<int, int>.Broadcast("UNIT_TAPPED", unit_index, uid);
		}
	}

	public void onCombatUnitTapped()
	{
		// Same rule and broadcast as onUnitTapped.
		if (unit_index > 0)
		{
			Messenger<int, int>.Broadcast("UNIT_TAPPED", unit_index, uid);
		}
	}

	public void AllowThumbDrag(bool isAllowed)
	{
		this.allowThumbDrag = isAllowed;
	}

	public bool isDragAllowed(){
		return allowThumbDrag;
	}

	public void setDragEnabled(bool dragEnabled)
	{
		this.dragEnabled = dragEnabled;
	}

	/// <summary>
	/// Disables the ToggleButton on this object during the drag. onStopDrag schedules turning it
	/// back on 0.5 s later through Update.
	/// </summary>
	public void onStartDrag()
	{
		if (!dragEnabled)
			return;

		var button = GetComponent<ToggleButton>();
		if (button)
		{
			button.setButtonEnabled(false);
		}
	}

	public void onStopDrag()
	{
		// Starts the 0.5 s countdown that Update turns into a call to reenableButton.
		enableTime = 0.5f;
	}

	/// <summary>
	/// Also turns the rotator back on when one is set.
	/// </summary>
	private void reenableButton()
	{
		var button = GetComponent<ToggleButton>();
		if (button)
		{
			button.setButtonEnabled(true);
		}

		if (rotator != null)
		{
			rotator.setEnabled(true);
		}
	}

	/// <summary>
	/// Looks up the TutorialElement on this object once and caches it. Without one, the call does
	/// nothing.
	/// </summary>
	public void setTutorialElement(string elementID, TPromptOrientation orientation = TPromptOrientation.Default)
	{
		if(tutorialElement == null )
		{
			tutorialElement = this.gameObject.GetComponent<TutorialElement>();
			if(tutorialElement == null)
			{
				return;
			}
		}

		tutorialElement.ElementID = elementID;
		tutorialElement.Orientation = orientation;
	}
}
