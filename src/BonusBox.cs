/*
 * Fills one guild bonus row from a ServiceGuildBonusData, setting the title and value text, their
 * colours, and an indicator sprite chosen by whether the bonus is active.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant;
using Tyrant.Utils;

public class BonusBox : SwipeElement
{
	[SerializeField] private string activeBonusSpriteName;
	[SerializeField] private string inactiveBonusSpriteName;
	[SerializeField] private tk2dBaseSprite indicatorSprite;
	[SerializeField] private tk2dTextMesh nameLabel;
	[SerializeField] private tk2dTextMesh valueLabel;
	public GuildController guildController;
	
	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;
		ServiceGuildBonusData bonus = data as ServiceGuildBonusData;
        nameLabel.text = bonus.Title;
        valueLabel.text = bonus.Value;

        nameLabel.color = bonus.isActive ? Color.green : Color.grey;
        // The value turns white once the guild meets the member requirement: a bonus needing 5
        // active members shows white when the guild has 7 and grey when it has 4.
        valueLabel.color = bonus.numActiveMembers <= Managers.Guild.getNumActiveMembers() ? Color.white : Color.grey;

        Managers.Sprite.SwapSprite(indicatorSprite, TSprite.UI, bonus.isActive ? activeBonusSpriteName : inactiveBonusSpriteName);
	}
}
