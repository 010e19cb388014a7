/*
 * Panel for scrapping units for salvage points. onAddUnit loads the chosen unit's mesh and value
 * and removes it from the inventory grid. onSalvageTapped sends the salvage, plays the crusher
 * animation and effect, and calls Clear after salvageDelay. The bulk buttons ask for confirmation
 * before salvaging a whole tier. The displayed total follows PLAYER_SETTING_UPDATED messages
 * between enable and disable, and plays a gain effect when the value changes.
 */
using UnityEngine;
using Tyrant.Data;

public class SalvagePanel : MonoBehaviour
{
    [SerializeField]
    private MeshAsset unitMesh;
    [SerializeField]
    private Transform portraitTransform;
    [SerializeField]
    private UnitInfoPopup unitInfoPopup;

    [SerializeField]
    private Animation scrapCrusher;
    [SerializeField]
    private GameObject scrapFX;
    [SerializeField]
    private tk2dTextMesh scrapTotal;
    [SerializeField]
    private tk2dTextMesh scrapValue;

    [SerializeField]
    private UnitGrid inventory;
    [SerializeField]
    private SquadPopup squadPopup;
    [SerializeField]
    private ParticleSystem salvageGainFX;

    [SerializeField]
    private GameObject bulkScrapT1Frame;
    [SerializeField]
    private GameObject bulkScrapT2Frame;

    [SerializeField]
    private float salvageDelay;

    private ServiceCardData cardData;
    private bool acceptUnits = true;

    public void OnEnable()
    {
        cardData = null;
        // The total is written before the listener is added, so the label already holds a number
        // whenever OnPlayerSettingUpdated parses it.
        scrapTotal.text = Managers.Player.SalvagePoints.ToString();
        scrapFX.SetActive(false);
        this.Clear();

        // Speed 0 freezes the crusher on its first frame until a salvage sets the speed to 1.
        scrapCrusher[scrapCrusher.clip.name].time = 0;
        scrapCrusher[scrapCrusher.clip.name].speed = 0;
        scrapCrusher.Play();

        Messenger.AddListener("PLAYER_SETTING_UPDATED", new Callback(OnPlayerSettingUpdated));
    }

    public void OnDisable()
    {
        cardData = null;
        Messenger.RemoveListener("PLAYER_SETTING_UPDATED", new Callback(OnPlayerSettingUpdated));
    }

    public void Clear()
    {
        scrapValue.text = string.Empty;
        scrapValue.color = Color.white;

        if (unitMesh != null)
        {
            unitMesh.clearMesh();
        }

        acceptUnits = true;

        // Each bulk button is shown only while its tier has units to scrap.
        bulkScrapT1Frame.SetActive(Managers.Deck.BulkScrapT1Count > 0);
        bulkScrapT2Frame.SetActive(Managers.Deck.BulkScrapT2Count > 0);
    }

    public void onSalvageTapped()
    {
        if (cardData == null)
        {
            return;
        }

        // cardData is cleared here, so another tap before a new unit is added does nothing.
        Managers.Store.SalvageCard(cardData.UnitIndex);
        cardData = null;

		Managers.Audio.PlaySound("salvage");

        scrapCrusher[scrapCrusher.clip.name].time = 0;
        scrapCrusher[scrapCrusher.clip.name].speed = 1;
        scrapCrusher.Play();
        // Switching the effect off and then on restarts it, even if it is still active from a
        // previous salvage.
        scrapFX.SetActive(false);
        scrapFX.SetActive(true);

        acceptUnits = false;

        // Invoke looks up Clear by name, so renaming that method breaks the delayed reset.
        this.Invoke("Clear", salvageDelay);
    }

    public void OnPlayerSettingUpdated()
    {
        // Plays the gain effect only when the displayed total differs from the player's new value,
        // for example 120 shown and 150 received.
        if (System.Convert.ToInt32(scrapTotal.text) != Managers.Player.SalvagePoints)
        {
            salvageGainFX.Play();
        }
        scrapTotal.text = Managers.Player.SalvagePoints.ToString();
    }

    public void onAddUnit(UnitInfoThumbnail thumb)
    {
        // Null taps and taps on the unit currently being upgraded are ignored: while index 12 is
        // upgrading, a thumb whose card has UnitIndex 12 is rejected.
        if (thumb == null || (Managers.Card.isUpgrading() && Managers.Card.getUpgradingIndex() == thumb.card.UnitIndex))
        {
            return;
        }
        cardData = thumb.card;
        scrapValue.text = "+" + cardData.SalvageValue;
        scrapValue.color = Managers.Card.getRarityColor(Managers.Card.getCardRarity(cardData.CardID));
        
        Card card = Managers.Card.GetCardByID( cardData.CardID );
		
        if (unitMesh == null)
        {
            unitMesh = new MeshAsset();
        }
		// Once the mesh is loaded, the callback turns the trait effect on or off to match the
		// card.
		unitMesh.loadMesh(card.MeshName, card.BundleID, portraitTransform, ( bool instantiatedNew ) => {
			TraitEffect.Enable( unitMesh.getGameObject(), cardData.HasTrait );
		});

        squadPopup.Refresh();
        inventory.RemoveUnit(thumb.card);
    }

    public void onUnitTapped()
    {
        cardData = null;
        this.Clear();
        squadPopup.Refresh();
    }

    public void onBulkSalvageTapped(tk2dButton source)
    {
        int tier = 0;
        int count = 0;
        string text = string.Empty;

        // The tier comes from the button name, which is checked for T1 before T2. A name with
        // neither leaves tier 0, count 0 and an empty message.
        if (source.name.Contains("T1"))
        {
            tier = 1;
            count = Managers.Deck.BulkScrapT1Count;
            text = "WARNING: This will scrap all Salvage Crates and unfused Tier {0} Level 1 units.\n({1} unit{2})";
        }
        else if (source.name.Contains("T2"))
        {
            tier = 2;
            count = Managers.Deck.BulkScrapT2Count;
            text = "WARNING: This will scrap all unfused Tier {0} Level 1 units.\n({1} unit{2})";
        }

        Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(delegate()
        {
            Managers.Store.BulkSalvage(tier, onBulkSalvageResponse);
        });

        // Plural suffix: a count of 1 gives "(1 unit)" and a count of 3 gives "(3 units)".
        Managers.ScreenMgr.ConfirmPopup.openConfirm("Bulk Scrap", string.Format(text, tier, count, count == 1 ? string.Empty : "s"), "OK", "Cancel");
    }

    private void onBulkSalvageResponse(APIResponse response)
    {
        // Clears and refreshes whether or not the request succeeded; only the log line differs.
        this.Clear();
        squadPopup.Refresh();
        Debug.Log(response.Response.Result ? "Successful bulk salvage" : "Unsuccessful bulk salvage: " + response.Response.ResultMessage);
    }
}
