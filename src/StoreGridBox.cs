/*
 * Renders one store offer in a swipe list from either a WarBondData or a StoreData, then turns a
 * tap into a purchase or selection. UpdateElement first resets every optional visual, because
 * cells are reused. It also bumps webImageRequest so stale web image callbacks discard their
 * sprite, fills the labels and one image source, and starts a countdown when endTime is positive.
 * Update then calls updateTime about once per second, which hides the cell once the offer has
 * expired. OnTapped dispatches by the kind of data last loaded and plays a short scale pulse.
 */
using UnityEngine;
using System.Collections;
using System;
using Tyrant.Data;
using DorvaDex.Data;

public class StoreGridBox : SwipeElement
{
	[SerializeField]
	private tk2dTextMesh saleTagText;
	[SerializeField]
	private GameObject backgroundStandard;
	[SerializeField]
	private GameObject backgroundVoltCoins;
	[SerializeField]
	private tk2dTextMesh description;
	[SerializeField]
	private tk2dSprite portrait;
	
	public tk2dSprite image;
	public tk2dSprite wbIcon;
	public tk2dSprite costIcon;
	public tk2dSprite specialIcon;
	public GameObject timeLeftRibbon;
	public tk2dTextMesh titleLabel;
	public tk2dTextMesh costLabel;
	public tk2dTextMesh discountLabel;
	public tk2dTextMesh timeLeftLabel;
	public Transform meshTransform;
	
	public StoreController storeController;
	
	private GameObject mesh;
	/// <summary>
	/// Absolute end of the offer on the same seconds scale as GameTime.seconds; zero or less means
	/// no countdown, and Update does nothing.
	/// </summary>
	private double endTime;
	
	private StoreData storeData;
	
	private bool isWarBondPackage;
	private WarBondData wbData;
	
	private float updateTimer;
	private Transform animImage;
	/// <summary>
	/// Generation counter: each UpdateElement increments it, so a web image callback that captured
	/// an older value destroys its sprite instead of attaching it to a refilled cell.
	/// </summary>
	private int webImageRequest;
	[SerializeField]
	private bool disableBuyOptionOnPopups;
	
	/// <summary>
	/// updateTimer counts down from 1, so the time label refreshes about once per second rather
	/// than every frame.
	/// </summary>
	private void Update(){
		if(endTime > 0){
			updateTimer -= Time.deltaTime;
			if(updateTimer <= 0){
				updateTimer = 1;
				updateTime();
			}
		}
	}
	
	public override void UpdateElement(int index, DataObject data){
		if(timeLeftRibbon != null) timeLeftRibbon.gameObject.SetActive(false);
		if(specialIcon != null) specialIcon.gameObject.SetActive(false);
		if(costIcon != null) costIcon.gameObject.SetActive(false);
		image.gameObject.SetActive(false);
		image.scale = Vector3.one;
		// Children of image include web sprites parented there by ImageLoaded, so this also clears
		// an earlier item's downloaded picture.
		foreach(Transform child in image.transform){
			GameObject.Destroy(child.gameObject);
		}
		if(animImage != null){
			GameObject.Destroy(animImage.gameObject);
			animImage = null;
		}
		webImageRequest++;
		
		string specialIconName;
		
		// Only the exact type WarBondData takes this branch; any other data object is handled as
		// StoreData.
		if(data.GetType().Equals(typeof(WarBondData))){
			wbData = (WarBondData)data;
			isWarBondPackage = true;
			wbIcon.gameObject.SetActive(true);
			image.gameObject.SetActive(true);
			meshTransform.gameObject.SetActive(false);
			if(description != null) description.text = "";
			if(portrait != null) portrait.gameObject.SetActive(false);
			
			titleLabel.text = "" + wbData.WarBondAmount;
			if(costLabel != null){
				costLabel.text = "" + wbData.WarBondCost;
			}
			
			specialIconName = wbData.SpecialIcon;
			endTime = wbData.EndTime;
			
			if(saleTagText != null){
				// The sale tag's parent is shown only when Discount is non-empty.
				saleTagText.transform.parent.gameObject.SetActive(!String.IsNullOrEmpty(wbData.Discount));
				saleTagText.text = wbData.Discount;
			}
			
			Managers.Sprite.SwapSprite(image, TSprite.UI, wbData.WarBondIcon);
			
			if(backgroundVoltCoins != null){
				backgroundVoltCoins.SetActive(true);
				if(backgroundStandard != null) backgroundStandard.SetActive(false);
			}
		}else{
			storeData = (StoreData)data;
			isWarBondPackage = false;
			
			if(wbIcon != null) wbIcon.gameObject.SetActive(false);
			
			// When a bundle is set, the shown cost comes from the IAP manager and is written back
			// into storeData.Cost.
			if(storeData.Bundle != null && storeData.Bundle.Length > 0){
				storeData.Cost = Managers.IAP.getBundleCost(storeData.Bundle);
			}
			
			if(titleLabel != null){
				titleLabel.text = "" + storeData.ItemTitle;
			}
			
			if(description != null){
				description.text = storeData.ItemDescription;
			}
			
			if(costLabel != null){
				costLabel.text = "" + storeData.Cost;
			}
			if(costIcon != null){
				if(!string.IsNullOrEmpty(storeData.CostIcon)){
					Managers.Sprite.SwapSprite(costIcon, TSprite.UI, storeData.CostIcon);
					costIcon.scale = Vector3.one * storeData.CostIconScale;
					costIcon.gameObject.SetActive(true);
				}else{
					costIcon.gameObject.SetActive(false);
				}
			}
			if(portrait != null){
				if(!string.IsNullOrEmpty(storeData.Portrait)){
					portrait.gameObject.SetActive(true);
					Managers.Sprite.SwapSprite(portrait, TSprite.UI, storeData.Portrait);
				}else{
					portrait.gameObject.SetActive(false);
				}
			}
			
			specialIconName = storeData.SpecialIcon;
			endTime = storeData.EndTime;
			
			// Returns the previous item's pooled mesh before a new image source is chosen.
			if(mesh != null){
				Managers.meshPool.releaseMesh(mesh);
				mesh = null;
			}
			
			meshTransform.gameObject.SetActive(false);
			
			// Image sources are tried in priority order: animated prefab, web image, pooled crate
			// mesh, then the static ItemImage sprite; only the first non-empty one is used.
			if(!String.IsNullOrEmpty(storeData.AnimImage)){
				Managers.Sprite.SwapSprite(image, TSprite.UI, "black_pixel");
				Transform img = (Transform)Instantiate(Resources.Load("Game Objects/Store/" + storeData.AnimImage, typeof(Transform)));
				img.parent = transform;
				img.localPosition = Vector3.zero;
				animImage = img;
			}else if(!String.IsNullOrEmpty(storeData.WebImage)){
				Managers.Sprite.SwapSprite(image, TSprite.UI, "black_pixel");
				// Captures the current generation; if the cell is refilled before the load
				// finishes, webImageRequest no longer matches and the loaded sprite is destroyed.
				int request = webImageRequest;
				Managers.Sprite.LoadCachedSprite(storeData.WebImage, new SpriteManager.CallbackSprite(delegate(GameObject sprite){
					if(request == webImageRequest){
						ImageLoaded(sprite);
					}else if(sprite != null){
						GameObject.Destroy(sprite);
					}
				}), true);
				image.gameObject.SetActive(true);
			}else if(!String.IsNullOrEmpty(storeData.MeshName)){
				meshTransform.gameObject.SetActive(true);
				// The second argument is a fallback crate name passed to the pool.
				mesh = Managers.meshPool.getMesh("crate/"+storeData.MeshName, "crate/basic_crate");
				mesh.transform.parent = meshTransform;
				mesh.transform.localScale = Vector3.one * 1.25f;
				mesh.transform.localPosition = Vector3.zero;
				mesh.transform.localRotation = Quaternion.identity;
			}else{
				Managers.Sprite.SwapSprite(image, TSprite.UI, storeData.ItemImage);
				if(image != null){
					Bounds bounds = image.GetBounds();
					// Shrinks large sprites. For example, 300x260 exceeds the 250 height limit and
					// gets half scale, while 260x180 passes only the 250 width threshold and gets
					// 0.75.
					if(bounds.size.x > 320 || bounds.size.y > 250){
						image.scale = new Vector3(0.5f, 0.5f, 0.5f);
					}else if(bounds.size.x > 250 || bounds.size.y > 200){
						image.scale = new Vector3(0.75f, 0.75f, 0.75f);
					}
					image.gameObject.SetActive(true);
				}
			}
			if(saleTagText != null){
					saleTagText.transform.parent.gameObject.SetActive(false);
				}
			if(backgroundStandard != null){
				backgroundStandard.SetActive(true);
				if(backgroundVoltCoins != null) backgroundVoltCoins.SetActive(false);
			}
		}
		
		// Shows the ribbon and fills the label at once instead of waiting for the first Update
		// tick.
		if(endTime > 0){
			if(timeLeftRibbon != null) timeLeftRibbon.gameObject.SetActive(true);
			updateTimer = 1;
			updateTime();
		}
		
		// The name comes from whichever branch ran; the icon was hidden at the start, so it stays
		// hidden when the name is empty.
		if(specialIconName != null && specialIconName.Length > 0){
			specialIcon.gameObject.SetActive(true);
			Managers.Sprite.SwapSprite(specialIcon, TSprite.UI, specialIconName);
		}
		
		// Gives the tutorial system an ID of "storeItem." plus the item ID, which tutorial prompts
		// match against.
		TutorialElement tutorialElement = base.gameObject.GetComponent<TutorialElement>();
		if(tutorialElement != null && storeData != null){
			tutorialElement.ElementID = "storeItem."+storeData.ItemID;
		}
	}
	
	private void updateTime(){
		if(timeLeftLabel == null) return;
		
		// Truncates to whole seconds: endTime 1000 and GameTime.seconds 880.5 give 119; a negative
		// result disables the whole cell, which also stops Update.
		long secondsLeft = (long)(endTime-DorvaDex.AbstractManagers.GameTime.seconds);
		if(secondsLeft < 0){
			this.gameObject.SetActive(false);
			return;
		}
		
		timeLeftLabel.text = FormatUtils.TimeConcise(secondsLeft, 3);
	}
	
	/// <summary>
	/// Parents the web sprite under image so the next UpdateElement's child cleanup removes it; the
	/// height thresholds here (200 and 140) are lower than those for static sprites.
	/// </summary>
	private void ImageLoaded(GameObject sprite){
		sprite.transform.parent = image.transform;
		sprite.transform.localPosition = Vector3.zero;
		tk2dSprite s = sprite.GetComponent<tk2dSprite>();
		Bounds bounds = s.GetBounds();
		if(bounds.size.x > 320 || bounds.size.y > 200){
			s.scale = new Vector3(0.5f, 0.5f, 0.5f);
		}else if(bounds.size.x > 250 || bounds.size.y > 140){
			s.scale = new Vector3(0.75f, 0.75f, 0.75f);
		}
	}
	
	public override void OnTapped(){
		// Side cells ignore taps.
		if(_isSide){
			return;
		}
		
		if(isWarBondPackage){
			Messenger<WarBondData>.Broadcast("STORE_WB_ITEM_SELECTED", wbData);
		}else{
			// Items with a positive ItemID are bought through storeController; otherwise the tap
			// goes to the add-war-bonds flow.
			if(storeData.ItemID > 0){
				storeController.BuyStoreItem(storeData.ItemID, disableBuyOptionOnPopups);
			}else{
				storeController.AddWarBondsTapped();
			}
		}
		
		// The tween targets the current scale; the scale is then raised by 8% and tweened back
		// over 0.1 seconds, giving a pop.
		Hashtable args = new Hashtable();
		args.Add("scale", this.transform.localScale);
		args.Add("time", .1);

		iTween.ScaleTo(this.gameObject, args);

		this.transform.localScale *= 1.08f;
	}
}
