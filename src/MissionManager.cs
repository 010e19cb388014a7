using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DorvaDex.Data;

[AddComponentMenu("Tyrant/Managers/Mission Manager")]
public class MissionManager : GameManager
{

    /// <summary>
    /// The max level of a Quest
    /// </summary>
    public const int MAX_LEVEL = 10;


    /// <summary>
    /// Stores all the different levels in the game
    /// </summary>
    private List<Location> locations;

    public List<Location> Locations
    {
        get
        {
            return locations;
        }
    }


    /**
     * +Method Name: Startup
     * +Input: NONE
     * +Output: NONE
     * +Description: This method will set at start.
     */
    public override void Startup() {
        _status = TManagerStatus.Started;
    }

    /**
     * +Method Name: Shutdown
     * +Input: NONE
     * +Output: NONE
     * +Description: This method will set at shutdown.
     */
    public override void Shutdown() {
        _status = TManagerStatus.Shutdown;
    }


    private List<ServiceCampaignData> currentCampaigns;

    //Getters
    public List<ServiceCampaignData> CurrentCampaigns {
        get {
            return currentCampaigns;
        }
    }
  

    /// <summary>
    /// Gets or sets the ID of the campaign currently being played
    /// </summary>
    protected int currentCampaignID { get; set; }

    /// <summary>
    /// Gets the highest campaign ID that player has completed
    /// </summary>
    public int MaxCampaignCompleted
    {
        get
        {
            // We want to take the max completed campaign
            int max_campaign_id = 0;

            foreach (ServiceCampaignData campaign in CurrentCampaigns) {
                // Level above zero means completed, so the result is the highest completed ID, or
                // 0 when none is completed.
                if (campaign.Level > 0 && campaign.CampaignID > max_campaign_id) {
                    max_campaign_id = campaign.CampaignID;
                }
            }

            return max_campaign_id;
        }
    }


    public override void OnAPIResponse(JSONObject json) {
        // Both lists stay null until a response fills them, and most getters below then throw.
        json.FieldValue("locations", ref locations);
        json.FieldValue("current_campaigns", ref currentCampaigns);
    }

    public Location LocationByID(int id) {
        return Locations.FirstOrDefault(l => l.ID == id);
    }

    /// <summary>
    /// Picks the ID of a random location.
    /// </summary>
    public int getRandomLocation() {
        // The Min guards against Random.value reaching 1; with 5 locations the index stays within
        // 0..4. An empty list throws.
        int index = Mathf.Min(Mathf.FloorToInt(Random.value * Locations.Count()), Locations.Count() - 1);
        return Locations[index].ID;
    }

    /// <summary>
    /// Retrieves a list of all the locations in the quest.
    /// 
    /// </summary>
    public List<Location> GetLocations() {
        List<Location> result = new List<Location>();

        foreach (Location location in Locations)
        {
            result.Add(location);
        }

        return result;
    }

    public List<ServiceCampaignData> GetCampaignList() {
        return CurrentCampaigns;
    }


    public ServiceCampaignData getCampaign(int campaign_id) {
        return CurrentCampaigns.FirstOrDefault(data => {
            return data.CampaignID == campaign_id;
        });
    }

    /// <summary>
    /// Gets the total length of the campaign parts
    /// </summary>
    /// <param name="campaign_id">Campaign identifier.</param>
    public int getCampaignLength(int campaign_id) {
        var campaign_data = getCampaign(campaign_id);
        // A campaign with no data counts as length 1, so a progress ratio never divides by zero.
        if (campaign_data == null)
            return 1;

        return campaign_data.MaxProgress;
    }

    /// <summary>
    /// Gets how far down the quest the player has gone.
    /// </summary>
    /// <returns>The quest progress.</returns>
    /// <param name="campaign_id">Campaign identifier.</param>
    public int getCampaignProgress(int campaign_id) {
        var campaign_data = getCampaign(campaign_id);
        if (campaign_data == null)
            return 0;

        return campaign_data.Progress;
    }

    /// <summary>
    /// Gets how many times you have completed a certain quest
    /// </summary>
    /// <returns>The quest level.</returns>
    /// <param name="campaign_id">Campaign identifier.</param>
    public int getCampaignLevel(int campaign_id) {
        var campaign_data = getCampaign(campaign_id);
        if (campaign_data == null)
            return 0;

        return campaign_data.Level;
    }

    /// <summary>
    /// Starts a quest.
    /// </summary>
    /// <param name="campaign_id">Campaign identifier.</param>
    public void startCampaign(int campaign_id) {
        currentCampaignID = campaign_id;
    }

    /// <summary>
    /// Returns at what rate can be drop cards
    /// </summary>
    /// <returns>The power level.</returns>
    /// <param name="campaign_id">Campaign identifier.</param>
    public float getPowerLevel(int campaign_id) {
        // Throws when the campaign ID is unknown, unlike the other getters, which return defaults.
        ServiceCampaignData campaign_data = getCampaign(campaign_id);
        return campaign_data.PowerLevel;
    }

    /// <summary>
    /// Gets the current campaign.
    /// 
    /// This is stored lcoally until battle is complete, so we can mock out this data locally.
    /// We set the current campaign to the first campaing that is uncompleted, that way it properly
    /// sets the next one after a quest is completed
    /// 
    /// </summary>
    /// <returns>The current quest.</returns>
    public int getCurrentCampaign() {
        // If we haven't defined a currenc campaign yet, set it to the first uncompleted campaign
        if (currentCampaignID == 0) {
            // Falls back to 1 when every campaign is completed. Once set, the ID stays until
            // startCampaign changes it.
            currentCampaignID = 1;

            foreach (ServiceCampaignData campaign in CurrentCampaigns) {
                if (campaign.Level <= 0) {
                    currentCampaignID = campaign.CampaignID;
                    break;
                }
            }
        }

        return currentCampaignID;
    }
}
