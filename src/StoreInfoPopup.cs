/*
 * Confirm-purchase popup presenting one ServiceStoreItemData. OpenPopup stores the controller and
 * item, then fills price and bonuses. It picks one visual: unit and equipment thumbnails, a pooled
 * rotating crate mesh, or a picture. It then opens through the Popup base and sends a
 * "confirmPopup" tutorial event. YesTapped closes and asks the controller to buy again;
 * onUnitTapped opens a unit popup or an infopedia entry depending on TraitID.
 */
using UnityEngine;
using Tyrant.Data;
using DorvaDex.Data;

[AddComponentMenu("Tyrant/Store/Store Confirm Purchase")]
public class StoreInfoPopup : Popup
{
	[SerializeField]
	private GameObject buyObject;
	public tk2dTextMesh PriceText;
	public tk2dSprite PriceIcon;
	public tk2dTextMesh DetailLabel;
	public tk2dSprite itemImage;
	public UnitInfoThumbnail itemUnit;
	public EquipmentThumbnail itemThumbnail;
	public HomeBaseController baseController;
	public tk2dTextMesh hcLabel;
	public tk2dTextMesh scrapLabel;
	public Transform centerSlot;
	public Transform leftSlot;
	public Transform rightSlot;
	public Transform unitTransform;
	
	protected ServiceStoreItemData item;
	protected StoreController _controller;
	protected ServiceCardData unit;
	
	private GameObject mesh;
	private GameObject webSprite;
	
	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	public void OpenPopup(StoreController controller, ServiceStoreItemData item, bool previewOnly = false){
		this.item = item;
		this._controller = controller;
		
		// previewOnly hides buyObject, so the popup only shows details.
		buyObject.SetActive(!previewOnly);
		
		setTitle(item.Name);
		
		DetailLabel.text = item.Desc;
		PriceText.text = item.Cost;
		
		if(item.CostIcon != null && item.CostIcon.Length > 0){
			Managers.Sprite.SwapSprite(PriceIcon, TSprite.UI, item.CostIcon);
			PriceIcon.scale = item.CostIconScale * Vector3.one;
			PriceIcon.gameObject.SetActive(true);
			PriceText.anchor = TextAnchor.MiddleLeft;
		}else{
			PriceIcon.gameObject.SetActive(false);
			PriceText.anchor = TextAnchor.MiddleCenter;
			// With no icon and an empty cost, the price label reads "Buy".
			if(string.IsNullOrEmpty( item.Cost )){
				PriceText.text = "Buy";
			}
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
		
		int bonusCount = 0;
		itemUnit.gameObject.SetActive(false);
		itemThumbnail.gameObject.SetActive(false);
		itemImage.gameObject.SetActive(true);
		if(item.UnitID > 0){
			itemUnit.gameObject.SetActive(true);
			itemImage.gameObject.SetActive(false);
			// Builds the unit card from the card lookup with the item's level and trait.
			unit = new ServiceCardData(Managers.Card.GetCardByID(item.UnitID), item.UnitLevel, item.TraitID);
			itemUnit.LoadCard(unit);
			bonusCount++;
		}
		if(item.ItemBonus > 0){
			itemThumbnail.gameObject.SetActive(true);
			itemImage.gameObject.SetActive(false);
			itemThumbnail.Load(item.ItemBonus);
			bonusCount++;
		}
		
		// The previous mesh and web sprite are released before a new visual is chosen, since the
		// same popup can be opened again.
		if(mesh != null){
			mesh.gameObject.SetActive(false);
			Managers.meshPool.releaseMesh(mesh);
			mesh = null;
		}
		if(webSprite != null){
			Destroy(webSprite);
			webSprite = null;
		}
		
		if(bonusCount == 2){
			setBonusParent(itemUnit.gameObject, leftSlot);
			setBonusParent(itemThumbnail.gameObject, rightSlot);
		}else if(bonusCount == 1){
			setBonusParent(itemUnit.gameObject, centerSlot);
			setBonusParent(itemThumbnail.gameObject, centerSlot);
		}else if(!string.IsNullOrEmpty(item.MeshName)){
			mesh = Managers.meshPool.getMesh("crate/"+item.MeshName, "crate/T1_crate");
			mesh.transform.parent = unitTransform;
			mesh.transform.localScale = Vector3.one;
			mesh.transform.localPosition = Vector3.zero;
			mesh.transform.localRotation = Quaternion.identity;
			Rotate rotater = mesh.GetComponent<Rotate>() ?? mesh.AddComponent<Rotate>();
			rotater.enabled = true;
			itemImage.gameObject.SetActive(false);
		}else{
			if(!string.IsNullOrEmpty(item.Picture)){
				Managers.Sprite.SwapSprite(itemImage, TSprite.UI, item.Picture);
			}
			
			if(!string.IsNullOrEmpty(item.WebPicture)){
				Managers.Sprite.SwapSprite(itemImage, TSprite.UI, "black_pixel");
				// The callback is ImageLoaded itself, so any sprite it receives replaces the
				// current webSprite.
				Managers.Sprite.LoadCachedSprite(item.WebPicture, new SpriteManager.CallbackSprite(ImageLoaded), true);
			}
		}
		
		base.OpenPopup();
		
		Managers.Tutorial.SendEvent("confirmPopup", "1");
	}
	
	private void setBonusParent(GameObject bonus, Transform parent){
		bonus.transform.parent = parent;
		bonus.transform.localPosition = Vector3.zero;
	}
	
	private void ImageLoaded(GameObject sprite){
		if(webSprite != null){
			Destroy(webSprite);
		}
		webSprite = sprite;
		sprite.transform.parent = itemImage.transform;
		sprite.transform.localPosition = Vector3.zero;
		tk2dSprite s = sprite.GetComponent<tk2dSprite>();
		Bounds bounds = s.GetBounds();
		// For example, 330x150 gets half scale, 260x100 gets 0.75, and 200x100 stays unchanged.
		if(bounds.size.x > 320 || bounds.size.y > 200){
			s.scale = new Vector3(0.5f, 0.5f, 0.5f);
		}else if(bounds.size.x > 250 || bounds.size.y > 140){
			s.scale = new Vector3(0.75f, 0.75f, 0.75f);
		}
	}
	
	/// <summary>
	/// Closes first, then asks the controller passed to OpenPopup to repeat the purchase.
	/// </summary>
	public void YesTapped(){
		ClosePopup();
		_controller.BuyAgain();
	}
	
	public void NoTapped(){
		ClosePopup();
	}
	
	public void onUnitTapped () {
		// With a trait, a level-1 card is shown in the base controller's unit popup; otherwise the
		// infopedia opens the unit by ID.
		if(item.TraitID > 0){
			Card card = Managers.Card.GetCardByID(item.UnitID);
			baseController.openUnitPopup(new ServiceCardData(card, 1, item.TraitID));
		}else{
			Managers.ScreenMgr.InfopediaPopup.OpenUnit(item.UnitID);
		}
	}
}
