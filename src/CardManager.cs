/*
 * Loads the static skill, card, card set and unit type tables from the "cardsdata" blob in a
 * coroutine that yields between tables, then marks the manager started. Card lookups go through a
 * dictionary built from the loaded list, falling back to the card data provider. Many getters
 * return a neutral default (0, empty string, null) for unknown ids. Trait definitions arrive
 * separately through OnAPIResponse and feed IsTraitApplicable. Upgrade state is read from the
 * player's task data.
 */
using System.Collections.Generic;
using System.Linq;
using DorvaDex.Data;
using UnityEngine;
using Tyrant.Data;
using System;

[AddComponentMenu("Tyrant/Managers/Card Manager")]
public class CardManager : GameManager {

  private List<Card> _Cards;
  private List<CardSet> _CardSets;
  private List<SkillType> _SkillTypes;
  private List<UnitType> _UnitTypes;
  private Dictionary<int, Card> _CardDict;

  private StaticDataProvider<Card, CardMapper> _CardDS;
  private StaticDataProvider<CardSet, CardSetMapper> _CardSetDS;
  private StaticDataProvider<SkillType, SkillTypeMapper> _SkillTypeDS;
  private StaticDataProvider<UnitType, UnitTypeMapper> _UnitTypeDS;
  private StaticDataProvider<CardLevel, CardLevelMapper> _CardLevelDS;


  /// <summary>
  /// Rarity tier colors, indexed 1 to 8 by getRarityColor.
  /// </summary>
  private Color COLOR_T1 = new Color(0.72f, 0.72f, 0.72f);
  private Color COLOR_T2 = new Color(0.42f, 1.0f, 0.0f);
  private Color COLOR_T3 = new Color(0.0f, 0.58f, 1.0f);
  private Color COLOR_T4 = new Color(0.72f, 0.2f, 1.0f);
  private Color COLOR_T5 = new Color(1.0f, 0.21f, 0.0f);
  private Color COLOR_T6 = new Color(0.99f, 0.94f, 0.01f);
  private Color COLOR_T7 = new Color(0.99f, 0.52f, 0.01f);
  private Color COLOR_T8 = new Color(0.0f, 0.85f, 0.81f);

	/// <summary>
	/// Starts non-null so GetTraitData can loop safely before any API response has arrived.
	/// </summary>
	private List<ServiceTraitData> _TraitTypes = new List<ServiceTraitData>();

  public override void Startup() {
    StartCoroutine(LoadData(DorvaDex.AbstractManagers.Data.GetData("cardsdata"), OnDataLoaded));
  }

  public override void Shutdown() {
    _status = TManagerStatus.Shutdown;
  }

  public override void OnAPIResponse(JSONObject json)
	{
		json.FieldValue<ServiceTraitData>("traits_data", ref _TraitTypes);
	}


  private System.Collections.IEnumerator LoadData(string cardData, System.Action callback)
  {
    Debug.Log("card data starting to load...");

    // Each yield returns control for a frame, spreading the parsing of the tables across several
    // frames.
    yield return 0;

    // load skills
    _SkillTypeDS = new StaticDataProvider<SkillType, SkillTypeMapper>(cardData);
    _SkillTypes = _SkillTypeDS.SelectAll() ?? new List<SkillType>();

    yield return 0;

    // Without card file keys, cards come from the same blob as the other tables. Otherwise each
    // key's optional data is parsed and appended, and _CardDS ends up holding the provider of the
    // last file only.
    if (DorvaDex.AbstractManagers.Data.cardFileKeys == null) {

      _CardDS = new StaticDataProvider<Card, CardMapper>(cardData);
      _Cards = _CardDS.SelectAll() ?? new List<Card>();

    } else {

      // load cards
      _Cards = new List<Card>();
      foreach(var cardFileKey in DorvaDex.AbstractManagers.Data.cardFileKeys) {

        _CardDS = new StaticDataProvider<Card, CardMapper>(DorvaDex.AbstractManagers.Data.GetOptionalData(cardFileKey));

        List<Card> cards = _CardDS.SelectAll() ?? new List<Card>();
        _Cards.AddRange(cards);

      }

    }

    // now build the _CardDict of cards
    _CardDict = new Dictionary<int, Card>();
    foreach(Card c in _Cards)
    {
      // The first card with a given ID wins; later duplicates from other files are left out of the
      // dictionary but stay in _Cards.
      if (!_CardDict.ContainsKey(c.ID))
      {
        _CardDict.Add(c.ID, c);
      }
    }

    yield return 0;

    // card set
    _CardSetDS = new StaticDataProvider<CardSet, CardSetMapper>(cardData);
    _CardSets = _CardSetDS.SelectAll() ?? new List<CardSet>();

    yield return 0;

    // unit type
    _UnitTypeDS = new StaticDataProvider<UnitType, UnitTypeMapper>(cardData);
    _UnitTypes = _UnitTypeDS.SelectAll() ?? new List<UnitType>();

    yield return 0;

    yield return 0;

    callback();
  }

  private void OnDataLoaded() {
		Debug.Log("cards loaded");
    _status = TManagerStatus.Started;
  }

  public List<Card> GetAllCards()
  {
    return _Cards ?? new List<Card>();
  }

  public List<Card> GetPlayerAttainableCards()
  {
    // Cards with a negative set id are excluded.
    return new List<Card>(_Cards.Where(card => card.CardSet >= 0));
  }

  public Card GetCardByID(int cardID)
  {
    // _Cards is null until LoadData has run, so lookups return null before loading.
    if (_Cards == null) {

      return null;
    }

    Card card = null;

    // Cards not in the dictionary are looked up in the current card provider.
    if (!_CardDict.TryGetValue(cardID, out card)) {
      card = _CardDS.FindByID(cardID);
    }

    return card;
  }

  public CardLevelStats GetCardStats(int cardID, int level)
  {
    Card c = GetCardByID(cardID);
    if (c == null) {
      return null;
    }

    return c.getLevel(level);
  }

  public List<SkillType> GetAllSkills()
  {
    return _SkillTypes;
  }

  public List<SkillType> GetVisibleSkills()
  {
    return _SkillTypes.Where(s => !s.IsHidden).ToList();
  }

  public int getSkillOrder(string skillTypeID) {
    SkillType st = GetSkillTypeByID(skillTypeID);
    if (st == null) {
      return -1;
    }
    return st.Order;
  }

  public SkillType GetSkillTypeByID(string skillTypeID)
  {
    return _SkillTypes.FirstOrDefault(st => st.SkillTypeID == skillTypeID);
  }

  public UnitType GetUnitTypeByID(int unitTypeID)
  {
    return _UnitTypeDS.FindByID(unitTypeID);
  }

  public List<Card> BuildFromCardData(List<ServiceCardData> cardDataList)
  {
    List<Card> list = new List<Card>();
    foreach (ServiceCardData serviceCardData in cardDataList)
    {
      Card cardByID = this.GetCardByID(serviceCardData.CardID);
      if (cardByID != null)
      {
        list.Add(cardByID);
      }
    }
    return list;
  }

  public CardSkill getCardSkill(int cardID, string skillID, int level) {
    Card card = GetCardByID(cardID);
    if (card == null) { return null; }
    CardLevelStats card_lvl = card.getLevel(level);
    if (card_lvl == null) { return null; }

    return card_lvl.Skills.FirstOrDefault(cs => cs.SkillID == skillID);
  }   

  public string getSkillDisplay(int cardID, string skillID, int level) {
    Card card = GetCardByID(cardID);
    SkillType skillType = GetSkillTypeByID(skillID);
    if (card == null || skillType == null) { 
      Debug.LogError("unknown card and skill display. card id: " + cardID + ", skill id: " + skillID);
      return string.Empty;
    }
    CardLevelStats cs = card.getLevel(level);
    if (cs == null) { return string.Empty; }

    // Returns an empty string if the card lacks this skill at the given level.
    CardSkill cardSkill = cs.Skills.FirstOrDefault(cs2 => cs2.SkillID == skillID);
    if (cardSkill == null) { return string.Empty; }
    
    string abbrev = string.Empty;
    // The displayed name comes from the skill's S reference, not from skillID. For a referenced
    // type named N and X = 3, the result is "N3"; if X is 0 or less, only "N" is returned.
    if (cardSkill.S != null) {
      SkillType st = GetSkillTypeByID(cardSkill.S);
      if (st) {
        abbrev = st.Name;
      }
    }

    double x = cardSkill.X;
    return string.Format("{0}{1}", abbrev, x > 0 ? x.ToString() : string.Empty);
  }

  public string getSkillName(string skillID) {
    string name = "???";
    SkillType st = GetSkillTypeByID(skillID);
    if (st == null) {
      return name;
    }
    return st.Name;
  }

  public string getCardSkillName(CardSkill cardSkill) {
    return getSkillName(cardSkill.SkillID);
  }
  
  public string getSkillIcon(string skillID) {
    SkillType st = GetSkillTypeByID(skillID);
    if (st == null) {
      return string.Empty;
    }
    return st.Icon;
  }

  public bool IsVisibleSet(int setID)
  {
    // Set ids of 0 or below are never visible and skip the lookup.
    if (setID > 0)
    {
      return this._CardSetDS.FindByID(setID).Visible;
    }
    return false;
  }

  public int getCardSkillValue(int card_id, int level, string skill_id) {
    Card card = GetCardByID(card_id);
    if (card == null) return 0;

    CardLevelStats card_lvl = card.getLevel(level);
    if (card_lvl == null) return 0;

    CardSkill cs = card_lvl.Skills.FirstOrDefault(cs2 => cs2.SkillID == skill_id);
    if (cs == null) return 0;
    return cs.X;
  }

  public int getCardAttack(int card_id, int level) {
    CardLevelStats card = GetCardStats(card_id, level);
    if (card != null)
    {
      return card.Attack;
    }
    return 0;
  }

  public int getCardRarity(int card_id) {
    Card card = GetCardByID(card_id);
    if (card != null)
    {
      return card.Rarity;
    }
    // Unknown cards default to rarity 1, which maps to the first tier color.
    return 1;
  }

  public int getCardFusion(int card_id) {
    Card card = GetCardByID(card_id);
    if (card) {
      return card.Fusion;
    }
    return 0;
  }

  public string getCardFusionImage(int card_id, bool isLarge = false) {
    // Cards with fusion below 1 have no image. For fusion 2 with isLarge, the name is
    // "fusion_2_LG".
    if (getCardFusion(card_id) < 1) {
      return null;
    }
    
    return "fusion_" + getCardFusion(card_id) + (isLarge ? "_LG" : string.Empty);
  }

  public int getCardHealth(int card_id, int level) {
    CardLevelStats card = GetCardStats(card_id, level);
    if (card != null)
    {
      return card.Health;
    }
    return 0;
  }

  public string getCardName(int card_id) {
    Card card = GetCardByID(card_id);
    if (card)
    {
      return card.Name;
    }
    return string.Empty;
  }

  public int getMaxLevel(int card_id) {
    Card card = GetCardByID(card_id);
    if (card)
    {
      return card.maxLevel;
    }
    return 0;
  }

  public int getCardCost(int card_id, int level) {
    CardLevelStats card = GetCardStats(card_id, level);
    if (card != null)
    {
      return card.Cost;
    }
    return 0;
  }

  public string getCardPicture(int card_id) {
    Card card = GetCardByID(card_id);
    if (card)
    {
      return card.Picture;
    }
    return string.Empty;
  }

  public string getCardMesh(int card_id)
  {
    Card card = GetCardByID(card_id);
    if (card && (!string.IsNullOrEmpty(card.MeshName)))
    {
      return card.MeshName;
    }
    Debug.LogWarning("Cannot find mesh for card=" + card_id);
    // Fallback mesh name used when the card is unknown or has no mesh name.
    return "ranger_desert";
  }

  public GameObject instantiateMesh(int card_id) {

    string meshName = getCardMesh(card_id);
    return instantiateMesh(meshName);
  }

  public GameObject instantiateMesh(string meshName) {

    UnityEngine.Object obj = Managers.meshPool.getMeshResource("Units/" + meshName, "Units/ranger");
    if(obj == null)
    {
        Debug.Log("Mesh " + meshName + " is broken.");
    }
    return (GameObject) UnityEngine.Object.Instantiate(obj);
  }

  private bool wasUpgrading;
  public bool isUpgrading() {

    // Upgrading means a slot index above 0 and an end time still ahead. For example, end 1000 and
    // now 990 gives 10 > 0, so true. The index check runs first, so the end time is only read when
    // task data exists.
    bool upgrading = getUpgradingIndex() > 0 && getUpgradeEndTime() - DorvaDex.AbstractManagers.GameTime.seconds > 0L;
    
    // The tutorial event fires on the transition from upgrading to not, so it only triggers if
    // this is polled repeatedly.
    if (wasUpgrading && !upgrading) {
      Managers.Tutorial.SendEvent("upgradeCardFinished", "1");
    }
    wasUpgrading = upgrading;
    
    return upgrading;
  }

  public int getUpgradingIndex() {
    ServiceUserTaskData stask = Managers.Player.taskData;
    // Null task data yields 0, which makes isUpgrading short-circuit before getUpgradeEndTime
    // reads the task data.
    return stask == null ? 0 : stask.UnitUpgradeIndex;
  }

  public long getUpgradeEndTime() {
    ServiceUserTaskData stask = Managers.Player.taskData;
    return stask.UnitUpgradeEndTime;
  }

  public long getUpgradeStartTime() {
    ServiceUserTaskData stask = Managers.Player.taskData;
    return stask.UnitUpgradeStartTime;
  }

  public void rushUpgrading() {
    StartCoroutine(Service.rushUpgrading(onRush));
  }

  protected void onRush(APIResponse response) {
    Messenger.Broadcast("UPGRADE_CARD_SUCCESS");
    Managers.Tutorial.SendEvent("upgradeCardFinished", "1");
  }

  public Color getRarityColor(int rarity) {
    // Rarities 1 to 8 map to their tier color; any other value falls back to tier 1.
    switch(rarity) {
      case 1: return COLOR_T1;
      case 2: return COLOR_T2;
      case 3: return COLOR_T3;
      case 4: return COLOR_T4;
      case 5: return COLOR_T5;
      case 6: return COLOR_T6;
      case 7: return COLOR_T7;
      case 8: return COLOR_T8;
      default: return COLOR_T1;
    }
  }

  public ServiceTraitData GetTraitData(int id) {
    // Linear search by ID; returns null when no trait matches.
    for (int i = 0; i < _TraitTypes.Count; i++) {
      if (_TraitTypes [i].ID == id) {
        return _TraitTypes [i];
      }
    }
    return null;
  }

	public bool IsTraitApplicable(int cardID, int traitID)
	{

		// Trait 0 applies to every card. An unknown trait applies to none. A trait without a skill
		// applies even to an unknown card id. Otherwise the card must have the trait's skill.
		if (traitID == 0) {
			return true;
		}

		var card = GetCardByID (cardID);
		ServiceTraitData trait = GetTraitData (traitID);

		if (trait == null) {
			return false;
		}

		if (trait.Skill == null) {
			return true;
		}

		if (card == null) {
			return false;
		}

		// Checks the card's max-level skills, so a skill gained only at higher levels still
		// counts. The comparison ignores case.
		var skills = card.getLevel (card.maxLevel).Skills;
		for (int i = 0; i < skills.Count; i++) {
			if (skills [i].SkillID.Equals (trait.Skill.SkillID, System.StringComparison.OrdinalIgnoreCase)) {
				return true;
			}
		}

		return false;
	}

  public string GetTypeName(int type)
  {
    if (this._UnitTypes != null)
    {
      // Returns an empty string when the unit types are not loaded or no type has this id.
      UnitType unitType = this._UnitTypes.Find((UnitType x) => x.ID == type);
      if (unitType != null)
      {
        return unitType.Name;
      }
    }
    return string.Empty;
  }
}
