using System;
using System.Collections.Generic;
using UnityEngine;

public class CombatSim
{
	public const int PHASE_UPKEEP = 1;
	public const int PHASE_DRAW = 2;
	public const int PHASE_PLAY = 3;
	public const int PHASE_PRE_ACTION = 4;
	public const int PHASE_ACTION = 5;
	public const int PHASE_END = 6;

	// Skills and status effects are handed the phase id; these name the phases they trigger on.
	public const int ACTION_TURN_INIT = PHASE_UPKEEP;
	public const int ACTION_DRAW_COMBAT_CARD = PHASE_DRAW;
	public const int ACTION_ON_DRAW = PHASE_PRE_ACTION;
	public const int ACTION_COMBAT_TURN_END = PHASE_END;

	public const int STARTING_HAND_SIZE = 3;

	private ServiceCombatData combatData;

	private CombatSimDeck player;
	private CombatSimDeck enemy;

	private CombatSimSkillFactory skillFactory;
	private int currentTurn;
	private int currentPhase;
	/// <summary>
	/// With this at 1, odd turns are the enemy's and even turns the player's.
	/// </summary>
	private int ENEMY_ATTACKS_FIRST = 1;

	private bool isPlayerTurn
	{
		get
		{
			// Turn 1 gives 1 % 2 = 1, equal to ENEMY_ATTACKS_FIRST, so the enemy moves; turn 2 is
			// the player's.
			return (currentTurn % 2) != ENEMY_ATTACKS_FIRST;
		}
	}

	private CombatSimDeck currentDeck
	{
		get
		{
			return isPlayerTurn ? player : enemy;
		}
	}

	public CombatSim()
	{
		currentTurn = 0;
		currentPhase = PHASE_UPKEEP;

		player = new CombatSimDeck();
		enemy = new CombatSimDeck();
		skillFactory = new CombatSimSkillFactory();
		combatData = new ServiceCombatData();
	}

	public CombatSimSkillFactory GetSkillFactory()
	{
		return skillFactory;
	}

	public void Init(ServiceCombatData combatData)
	{
		// Creates turn records for -1, 0 and 1 up front so they exist in order before any draws
		// are recorded.
		GetCurrentTurnData(-1);
		GetCurrentTurnData(0);
		GetCurrentTurnData(1);
		currentTurn = 1;

		this.combatData.BattleID = combatData.BattleID;
		this.combatData.HostID = combatData.HostID;
		this.combatData.HasOutcome = combatData.HasOutcome;
		this.combatData.RandomSeed = combatData.RandomSeed;
		this.combatData.AttackDeck = combatData.AttackDeck;
		this.combatData.DefendDeck = combatData.DefendDeck;
		this.combatData.CardMap = combatData.CardMap;

		// The player plays the defending deck and the enemy the attacking one.
		player.Init(this, combatData.DefendCommanderID, combatData.PlayerMaxHealth, combatData.DefendDeck, false);
		player.SetOpponent(enemy);
		enemy.Init(this, combatData.AttackCommanderID, combatData.EnemyMaxHealth, combatData.AttackDeck, true);
		enemy.SetOpponent(player);

		// The seed is set before running so the sim draws the same random numbers each time for
		// one RandomSeed.
		SynapseRandom.SetSeed(combatData.RandomSeed);
		// Runs until the player must choose a card or the battle ends.
		Run();

		if (combatData.Equals(this.combatData))
			Debug.Log("it's working!");
		else
			Debug.Log("it's not working!");
	}

	public void PlayCardAndRun(int uid, int position)
	{
		player.PlayCard(uid, position);
		Run();
	}

	public void Run()
	{
		// Each call advances one phase; false means stop and wait.
		while (HandlePhase())
		{
			// keep handling phases until we need to halt
		}
	}

	public ServiceCombatData GetCombatData()
	{
		return combatData;
	}

	public void SetDecks(CombatSimDeck player, CombatSimDeck enemy)
	{
		this.player = player;
		this.enemy = enemy;
		this.player.SetOpponent(enemy);
		this.enemy.SetOpponent(player);
	}

	private bool HandlePhase()
	{
		// Both decks see every phase; the flag tells each whether it is its own turn.
		player.HandlePhase(currentPhase, isPlayerTurn);
		enemy.HandlePhase(currentPhase, !isPlayerTurn);

		currentPhase += 1;
		if (currentPhase > PHASE_END)
		{
			currentTurn += 1;
			currentPhase = PHASE_UPKEEP;

			// The new turn's record is created as soon as the turn starts, so later draws and
			// plays land in it.
			GetCurrentTurnData(currentTurn);
		}


		bool doShutDown = false;
		// The sim halts at the player's play phase only when the hand holds a card, leaving the
		// choice to PlayCardAndRun.
		if (currentPhase == PHASE_PLAY && isPlayerTurn && player.HasCardsInHand()) doShutDown = true;
		if (IsBattleOver()) doShutDown = true;

		return !doShutDown;
	}

	public ServiceCombatData GetSimCombatData()
	{
		return combatData;
	}

	private ServiceCombatTurnData GetCurrentTurnData(int turnNumber)
	{
		// Returns the existing record for a turn, or adds one, so each turn number has at most one
		// record.
		foreach (ServiceCombatTurnData c in combatData.Turns)
		{
			if (c.Turn == turnNumber)
				return c;
		}


		ServiceCombatTurnData td = new ServiceCombatTurnData();
		td.Turn = turnNumber;
		combatData.Turns.Add(td);
		return td;
	}	

	public bool IsBattleOver()
	{
		return (player.IsDead() || enemy.IsDead());
	}

	public void AddDrawData(ServiceCombatDrawData data)
	{
		ServiceCombatTurnData td = GetCurrentTurnData(currentTurn);
		td.Draws.Add(data);
		Debug.Log("Draw card=" + data.CardUID);
	}

	public void AddPlayData(ServiceCombatPlayData data)
	{
		ServiceCombatTurnData td = GetCurrentTurnData(currentTurn);
		td.Plays.Add(data);
		Debug.Log("Play card=" + data.CardUID + " pos=" + data.FieldOrder);
	}

	public void AddActionData(ServiceCombatActionData data)
	{
		// Actions with no targets are never recorded.
		if (data.Targets.Count == 0)
			return;

		ServiceCombatTurnData td = GetCurrentTurnData(currentTurn);
		td.Actions.Add(data);
		Debug.Log("Action card=" + data.CardUID + " skill=" + data.SkillID + " value=" + data.Value + " target=" + data.Targets);
	}

	public void AddActionData(
		string skill,
		CombatSimCard actor,
		int value,
		List<int> targets,
		bool instant,
		List<ServiceCombatStatusData> status = null,
		List<ServiceCombatBlockData> block = null)
	{
		if (targets.Count == 0)
			return;

		ServiceCombatActionData data = new ServiceCombatActionData();
		data.Targets = targets;
		data.SkillID = skill;
		data.Value = value;
		data.CardUID = actor.CardUID;
		data.Instant = instant;
		if (status != null)
			data.Status = status;
		if (block != null)
			data.Block = block;

		// Recording goes through the actor's own sim, not necessarily this one.
		actor.owner.GetCombatSim().AddActionData(data);
	}

	// This is more sugar then anything else
	public void AddActionData(
		string skill,
		CombatSimCard actor,
		int value,
		int target,
		bool instant,
		List<ServiceCombatStatusData> status = null,
		List<ServiceCombatBlockData> block = null)
	{
		List<int> targets = new List<int>();
		targets.Add(target);
		AddActionData(skill, actor, value, targets, instant, status, block);
	}

	private void TestRandomSeed()
	{
		string rnd = string.Empty;
		for (int i = 0; i < 10; i++)
		{
			rnd += " " + SynapseRandom.GetInteger(0, 10);
		}

		Debug.Log("Random String seed=" + combatData.RandomSeed + " numbers=" + rnd);
	}
}

public class CombatSimCard : ServiceCombatCardMapData
{
	public CombatSim combatSim;
	public CombatSimDeck owner;

	private Dictionary<string, CombatSimStatusEffect> statusEffects;

	public CombatSimCard(CombatSim combatSim, CombatSimDeck owner, ServiceCombatCardMapData card)
	{
		this.combatSim = combatSim;
		this.owner = owner;

		statusEffects = new Dictionary<string, CombatSimStatusEffect>();
		
		// Cards start at position 0 until placed.
		Position = 0;

		CardID = card.CardID;
		CardUID = card.CardUID;
		EquipmentID = card.EquipmentID;
		Level = card.Level;
		TraitID = card.TraitID;
		UnitIndex = card.UnitIndex;
		ForcedLocation = card.ForcedLocation;

		Tyrant.Data.Card cardData = Managers.Card.GetCardByID(CardID);
		// Level 0 or unknown cards keep default attack and health, so they count as dead at once.
		if (cardData != null && Level > 0)
		{
			Tyrant.Data.CardLevelStats cLevel = cardData.getLevel(Level);
			Attack = cLevel.Attack;
			Health = cLevel.Health;
			CurrentHealth = Health;
		}
		// New cards wait one turn before acting.
		delay = 1;
	}

	public int Position { get; set; }

	public int CurrentHealth { get; set; }

	public int delay { get; set; }

	public void HandlePlay()
	{
		// Blitz removes the wait so the card acts on its first turn, and is logged against itself.
		if(HasSkill("blitz"))
		{
			delay = 0 ;
			combatSim.AddActionData("blitz", this, 1, CardUID, true);
		}
	}

	public void HandlePhase(int phase, bool isCurrentTurn)
	{
		Tyrant.Data.Card card = Managers.Card.GetCardByID(CardID);

		/**
		 * This code handles the decrement based on delay
		 */
		if (isCurrentTurn && phase == CombatSim.PHASE_END)
		{
			// Delay counts down at the end of the owner's turn and never drops below zero.
			if (delay > 0)
			{
				delay--;
			}
		}
		else if (isCurrentTurn)
		{
			if (phase == CombatSim.PHASE_PRE_ACTION || phase == CombatSim.PHASE_ACTION)
			{
				// Only ready cards use skills in pre-action and action phases.
				if (delay <= 0)
				{
					Tyrant.Data.CardLevelStats cLevel = card.getLevel(Level);
					for (int i = 0; i < cLevel.Skills.Count; i++)
					{
						// This is the current skill we're going to use. Since skills can be handling by the combat factory, we really want to send them one at a time
						Tyrant.Data.CardSkill cSkill = cLevel.Skills[i];

						// Let the skills handle, this is passed in to ensure we are calling the correct number of skills.
						combatSim.GetSkillFactory().HandleSkill(cSkill, this, phase, isCurrentTurn);

						// When handling skills, something might cause the battle to end (self-destruct for instance), we need to just stop there and not do ANYTHING else.
						if (combatSim.IsBattleOver())
						{
							return;
						}
					}

					if (phase == CombatSim.PHASE_ACTION)
					{
						// The plain attack runs after all skills and only in the action phase.
						Tyrant.Data.CardSkill attackSkill = new Tyrant.Data.CardSkill();
						attackSkill.SkillID = "0"; // this matches the ID of the attack skill in the skills table
						attackSkill.X = cLevel.Attack; // We just overwrite the X so it's the same as the Attack on this card.
						combatSim.GetSkillFactory().HandleSkill(attackSkill, this, phase, isCurrentTurn);
					}
				}
			}
		}
		
		/**
		** This code handles status effects.
		**/
		foreach (CombatSimStatusEffect statusEffect in statusEffects.Values)
		{
			// Effects stop applying once the card dies, even in this same loop.
			if (!IsDead())
				statusEffect.HandleEffect(this, phase, isCurrentTurn);
		}
	}

	public int GetSkillValue(string skill_id)
	{
		// CardID 0 has no card data, so it counts as having no skills.
		if (this.CardID == 0)
		{
			return 0;
		}

		// Get the card data from the local data store
		Tyrant.Data.Card cardData = Managers.Card.GetCardByID(CardID);
		Tyrant.Data.CardLevelStats cLevel = cardData.getLevel(Level);

		// Loop through all skills and return the value from the skill (this is a game-logic skill, like REANIMATE or INFECT)
		foreach (Tyrant.Data.CardSkill cSkill in cLevel.Skills)
		{
			if (cSkill.SkillID == skill_id)
			{
				return cSkill.X;
			}
		}

		// Skill doesn't exist on this card.
		return 0;
	}

	public bool HasSkill(string skill_id)
	{
		if (this.CardID == 0)
		{
			return false;
		}

		// Get the card data from the local data store
		Tyrant.Data.Card cardData = Managers.Card.GetCardByID(CardID);
		Tyrant.Data.CardLevelStats cLevel = cardData.getLevel(Level);

		// Loop through all skills and return the value from the skill (this is a game-logic skill, like REANIMATE or INFECT)
		foreach (Tyrant.Data.CardSkill cSkill in cLevel.Skills)
		{
			if (cSkill.SkillID == skill_id)
			{
				return true;
			}
		}

		// Skill doesn't exist on this card.
		return false;
	}

	public int GetEffectValue(string effect_id)
	{
		if (statusEffects.ContainsKey(effect_id))
			return statusEffects[effect_id].Value;

		return 0;
	}

	public void SetEffectValue(string effect_id, int value)
	{
		// Setting an unknown effect creates it through the factory first.
		if (!statusEffects.ContainsKey(effect_id))
			statusEffects[effect_id] = CombatSimStatusEffectFactory.CreateEffect(effect_id);

		statusEffects[effect_id].Value = value;
	}

	public void ClearEffect(string effect_id)
	{
		// Clearing keeps the entry with value 0 instead of removing it.
		if (statusEffects.ContainsKey(effect_id))
			SetEffectValue(effect_id, 0);
	}

	public CombatSimCard GetTargetCard()
	{
		return owner.GetTargetCard(Position);
	}

	public void TakeDamage(int damage)
	{
		// Damage is not clamped, so health may go negative; destruction fires on every hit at or
		// below zero.
		CurrentHealth -= damage;

		if (CurrentHealth <= 0)
		{
			owner.HandleCardDestroyed(this);
		}
	}

	public bool IsDead()
	{
		return CurrentHealth <= 0;
	}
	
	public bool IsCommander()
	{
		// Negative UIDs mark commanders.
		return CardUID < 0;
	}
}
