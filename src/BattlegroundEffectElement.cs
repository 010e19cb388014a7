/*
 * Grid cell for one battleground effect. It shows the effect's icon and, for a skill with C or C0
 * set, a countdown of turns until its next trigger, based on the turn given through SetTurn.
 * Tapping the cell opens a tooltip with the effect's name and description.
 */
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;

public class BattlegroundEffectElement : GridElement
{
	[SerializeField]
	private WebLoadingSprite icon;
	[SerializeField]
	private tk2dTextMesh label;


	private ServiceBattlegroundEffectData bge;
	private CardSkill skill;
	private SkillType skillType;

	private int _turn;

	/// <summary>
	/// UpdateElement reads _turn, so SetTurn has to run before the cell is refreshed.
	/// </summary>
	public void SetTurn(int turn)
	{
		_turn = turn;
	}

	public override void UpdateElement(int index, DataObject data)
	{
		base.UpdateElement(index, data);
		bge = data as ServiceBattlegroundEffectData;

		icon.SetSprite(TSprite.UI, bge.Icon, bge.WebIcon, true);

		label.gameObject.SetActive(false);

		if (bge.Skills.Count > 0)
		{
			CardSkill skill = bge.Skills[0];
			skillType = Managers.Card.GetSkillTypeByID(skill.SkillID);

			if (skill.C > 0 || skill.C0 > 0)
			{
				// First trigger comes after C0. For example, C0 = 2 on turn 1 gives 2 + 1 − 1 = 2
				// turns left.
				int nextTriggerTurns = skill.C0 + 1 - _turn;
				if (nextTriggerTurns >= 0)
				{
					label.text = nextTriggerTurns.ToString();
				}
				else
				{
					int afterC0 = skill.C > 0 ? (skill.C + nextTriggerTurns) % skill.C : 0;
					if (afterC0 < 0) afterC0 += skill.C;
					label.text = afterC0.ToString();
				}
				label.gameObject.SetActive(true);
			}
		}
	}

	public void OnTapped()
	{
		Managers.ScreenMgr.Tooltip.showTooltip(bge.Icon, TSprite.UI, bge.Name, bge.Desc, 1.0f);

	}
}
