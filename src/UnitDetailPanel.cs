/*
 * A panel that shows one card's name, stats and rarity, plus its live effects when it is loaded
 * from a combat entity. It hides itself on Start and becomes active again whenever data is loaded.
 * LoadCardData shows card data alone, while LoadCard also reads the entity's statuses and attack
 * buffs.
 */
using UnityEngine;
using System.Collections;
using Tyrant.Data;

public class UnitDetailPanel: MonoBehaviour
{
	public UnitStatPanel statPanel;
	public RarityIndicator indicator;
	public tk2dTextMesh nameLabel;
	
	private ServiceCardData cardData;
	private CombatEntity entity;
	
	void Start () {
		Close();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Close()
	{
		this.gameObject.SetActive(false);
	}
	
	void updateData()
	{
		this.gameObject.SetActive(true);
		
		Card card = Managers.Card.GetCardByID(cardData.CardID);
		
		nameLabel.text = Managers.Card.GetCardByID(cardData.CardID).Name;
		statPanel.load(cardData, false);

		updateEffects();
		
		indicator.setRarity(card.Rarity);
	}
	
	public void LoadCardData(ServiceCardData cardData)
	{
		this.cardData = cardData;
		// Clearing the entity makes updateEffects skip, so a previous entity's effects are not
		// listed.
		entity = null;
		updateData ();
	}
	
	public void LoadCard(CombatEntity entity)
	{
		cardData = entity.cardData;
		this.entity = entity;
		updateData();
	}
	
	void updateEffects()
	{
		if(entity == null)
			return;
		
		Hashtable ht = entity.getStatus();
		
		// Every value in the status table is cast to CombatEffect.
		foreach(object key in ht.Keys)
		{
			CombatEffect effect = (CombatEffect)ht[key];
			statPanel.addEffect(effect.StatusName, effect.Amount, effect.IsDebuff);
		}
		
		// Berserked is always added, even when the permanent buff is zero.
		statPanel.addEffect("Berserked", entity.getAttackBuff(AttackBuffType.Permanent), false);
		

		// Rally and suppression are summed: a buff of 3 and a debuff of -5 give -2, listed as
		// Suppressed 2 and marked as a debuff. A sum of zero lists neither.
		int buffAmount = entity.getAttackBuff(AttackBuffType.TempClearBegin) + entity.getAttackBuff(AttackBuffType.TempClearEnd);
		
		if(buffAmount > 0)
		{
			statPanel.addEffect("Rallied", buffAmount, false);
		}
		else if(buffAmount < 0){
			statPanel.addEffect("Suppressed", -buffAmount, true);
		}
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	
	public int getUID()
	{
		if(cardData == null)
			return -1;
		
		return -1;
	}
}
