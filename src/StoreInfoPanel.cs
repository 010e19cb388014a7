/*
 * Fills a store detail panel from a ServiceStoreItemData and forwards purchase and unit-info taps.
 * Refresh sets the texts, price icon anchoring, bonus labels and contents grid, then chooses
 * between unit and equipment thumbnails or a picture. A webRequest counter, bumped on every
 * Refresh, lets a late web picture callback destroy its sprite when a newer Refresh has happened.
 */
using UnityEngine;
using System;
using Tyrant.Data;
using DorvaDex.Data;

public class StoreInfoPanel : MonoBehaviour
{
	public tk2dTextMesh PriceText;
	public tk2dSprite PriceIcon;
	public tk2dTextMesh NameLabel;
	public tk2dTextMesh DetailLabel;
	public tk2dSprite itemImage;
	public UnitInfoThumbnail itemUnit;
	public EquipmentThumbnail itemThumbnail;
	public GameObject contentsPanel;
	public UnitGrid contentsGrid;
	public HomeBaseController baseController;
	public tk2dTextMesh hcLabel;
	public tk2dTextMesh scrapLabel;
	public Transform centerSlot;
	public Transform leftSlot;
	public Transform rightSlot;
	
	protected ServiceStoreItemData item;
	public StoreController _controller;
	protected ServiceCardData unit;
	private GameObject webSprite;
	private int webRequest;
	
	public void Refresh(ServiceStoreItemData item){
		this.item = item;
		
		NameLabel.text = item.Name;
		DetailLabel.text = item.Desc;
		PriceText.text = item.Cost;
		
		// With a cost icon, the price is left-anchored to sit beside it; without one, it is
		// centered.
		if(item.CostIcon != null && item.CostIcon.Length > 0){
			Managers.Sprite.SwapSprite(PriceIcon, TSprite.UI, item.CostIcon);
			PriceIcon.gameObject.SetActive(true);
			PriceText.anchor = TextAnchor.MiddleLeft;
		}else{
			PriceIcon.gameObject.SetActive(false);
			PriceText.anchor = TextAnchor.MiddleCenter;
		}
		
		hcLabel.gameObject.SetActive(false);
		scrapLabel.gameObject.SetActive(false);
		
		if(item.HardCurrencyBonus > 0){
			hcLabel.gameObject.SetActive(true);
			hcLabel.text = "" + item.HardCurrencyBonus;
		}
		if(item.ScrapBonus > 0){
			scrapLabel.gameObject.SetActive(true);
			scrapLabel.text = "" + item.ScrapBonus;
		}
		
		if(item.UnitSetDescription != null){
			contentsPanel.SetActive(true);
			contentsGrid.LoadUnits(item.UnitSetDescription);
		}else{
			contentsPanel.SetActive(false);
		}
		
		// Counts shown thumbnails for unit and equipment. Two share the left and right slots, one
		// goes to the center, and none falls back to the picture.
		int bonusCount = 0;
		itemUnit.gameObject.SetActive(false);
		itemThumbnail.gameObject.SetActive(false);
		itemImage.gameObject.SetActive(true);
		webRequest++;
		if(webSprite != null){
			Destroy(webSprite);
			webSprite = null;
		}
		if(item.UnitID > 0){
			itemUnit.gameObject.SetActive(true);
			itemImage.gameObject.SetActive(false);
			unit = new ServiceCardData(item.UnitID);
			unit.Level = item.UnitLevel;
			itemUnit.LoadCard(unit);
			bonusCount++;
		}
		if(item.ItemBonus > 0){
			itemThumbnail.gameObject.SetActive(true);
			itemImage.gameObject.SetActive(false);
			itemThumbnail.Load(item.ItemBonus);
			bonusCount++;
		}
		
		if(bonusCount == 2){
			setBonusParent(itemUnit.gameObject, leftSlot);
			setBonusParent(itemThumbnail.gameObject, rightSlot);
		}else if(bonusCount == 1){
			// Both are moved to the center slot; only the one activated above is visible.
			setBonusParent(itemUnit.gameObject, centerSlot);
			setBonusParent(itemThumbnail.gameObject, centerSlot);
		}else{
			if(!String.IsNullOrEmpty(item.Picture)){
				Managers.Sprite.SwapSprite(itemImage, TSprite.UI, item.Picture);
			}
			
			// A web picture replaces any Picture sprite with the black_pixel placeholder until the
			// download arrives.
			if(!String.IsNullOrEmpty(item.WebPicture)){
				Managers.Sprite.SwapSprite(itemImage, TSprite.UI, "black_pixel");
				// Snapshot of the generation; a mismatch in the callback means a later Refresh
				// superseded this one.
				int request = webRequest;
				Managers.Sprite.LoadCachedSprite(item.WebPicture, new SpriteManager.CallbackSprite(delegate(GameObject sprite){
					if(request == webRequest){
						ImageLoaded(sprite);
					}else if(sprite != null){
						Destroy(sprite);
					}
				}), true);
			}
		}
	}
	
	private void setBonusParent(GameObject bonus, Transform parent){
		bonus.transform.parent = parent;
		bonus.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Keeps at most one web sprite, destroying any earlier one, and centers the new one under
	/// itemImage.
	/// </summary>
	private void ImageLoaded(GameObject sprite){
		if(webSprite != null){
			Destroy(webSprite);
		}
		webSprite = sprite;
		sprite.transform.parent = itemImage.transform;
		sprite.transform.localPosition = Vector3.zero;
		tk2dSprite s = sprite.GetComponent<tk2dSprite>();
		Bounds bounds = s.GetBounds();
	}
	
	/// <summary>
	/// Passes the item stored by the last Refresh to the store manager, so Refresh must run first.
	/// </summary>
	public void YesTapped(){
		Managers.Store.BuyStoreItem (item);
	}
	
	public void NoTapped(){}
	
	/// <summary>
	/// Opens the infopedia only once Refresh has built a unit card.
	/// </summary>
	public void onUnitTapped () {
		if(unit == null){
			return;
		}
		Managers.ScreenMgr.InfopediaPopup.OpenUnit(item.UnitID);
	}
}
