/*
 * When the actor's attack would reach the opposing commander, moves the actor into a lane where
 * the opponent has a field card. It picks at random among such lanes and takes the lowest empty
 * playable row there.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

//Move card to an empty own position in a lane held by an enemy card
public class CombatSimSkillCover : CombatSimSkill
{
	public CombatSimSkillCover()
	{
	
	}

	public override void HandleSkill(CardSkill skill, CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		if(phase == CombatSim.PHASE_ACTION)
		{
			CombatSimCard target = actor.GetTargetCard();
			// A positive UID means an opposing field card already stands in the lane; commander
			// UIDs are negative.
			if(target.CardUID > 0)
			{
				return;
			}

			//Find position
			List<int> availableList = new List<int>();

			for(int i=0; i<CombatSimDeck.NUM_LANES; i++)
			{
				for(int j=0; j<CombatSimDeck.NUM_PLAYABLE_ROWS; j++)
				{
					int position = actor.owner.GetPositionFromLaneAndRow(i, j);

					// GetTargetCard looks only at the lane, so both rows of a lane see the same
					// target. The break keeps one position per lane.
					target = actor.owner.GetTargetCard(position);

					if(target.CardUID > 0 && actor.owner.GetCardUIDByPosition(position) == 0)
					{
						availableList.Add(position);
						break;
					}
				}
			}

			if(availableList.Count <= 0)
			{
				return;
			}

			availableList = SynapseRandom.Shuffle(availableList);
			int coverPosition = availableList[0];

			actor.Position = coverPosition;

			ServiceCombatActionData actionData = new ServiceCombatActionData();
			actionData.AddTarget(actor.CardUID);
			actionData.SkillID = skill.SkillID;
			// The action value carries the new position.
			actionData.Value = coverPosition;
			actionData.CardUID = actor.CardUID;
			actor.owner.GetCombatSim().AddActionData(actionData);
		}


	}
}
