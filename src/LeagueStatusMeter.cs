/*
 * Drives a league status meter. The last shown meter position is kept in PlayerPrefs. Init points
 * the two emblems at the neighbouring tiers' mini images and sizes the demotion and promotion
 * zones from the current tier's cutoffs. Set records a new status, and Update then eases the meter
 * toward it. Init should come before Set, because the zone sizes depend on widths captured in
 * Start.
 */
using UnityEngine;
using System.Collections;

public class LeagueStatusMeter : MonoBehaviour
{
	const string rankStatusKey = "LastSeenLeagueRankStatus";

	[SerializeField] WebLoadingSprite demotionEmblem;
	[SerializeField] WebLoadingSprite promotionEmblem;
	[SerializeField] tk2dTextMesh rankChange;
    [SerializeField] tk2dTextMesh rankChangeLeft;
    [SerializeField] tk2dTextMesh rankChangeRight;
    [SerializeField] TransformInterpolater meter;
	[SerializeField] tk2dSlicedSprite fullRange;
	[SerializeField] tk2dSlicedSprite demotionRange;
	[SerializeField] tk2dSlicedSprite promotionRange;

	/// <summary>
	/// Base widths the zone sprites have in the scene, read once before Init resizes them.
	/// </summary>
	private float demotionRangeWidthAtZero;
	private float promotionRangeWidthAtZero;
	private float fullRangeWidth;
	private bool HACK_started;

	float LastSeenRankStatus
	{
		// PlayerPrefs.GetFloat returns 0 for a key never written, so on first run the meter starts
		// at 0.
		get { return PlayerPrefs.GetFloat (rankStatusKey); }
		set { PlayerPrefs.SetFloat (rankStatusKey, value); }
	}

	void Awake ()
	{
		// Places the meter at the previously seen status at once, so a later Set animates from
		// where the player last saw it.
		meter.InterpolatePosition (LastSeenRankStatus);
	}

	// HACK to get around the fact that Start for scene 4000 (and its child) isn't called unless the scene's mass nuking
	void Start ()
	{
		// The guard stops a later call from Unity, after Init has already resized the zones, from
		// capturing those resized widths as the base widths.
		if (!HACK_started)
		{
			demotionRangeWidthAtZero = demotionRange.dimensions.x;
			promotionRangeWidthAtZero = promotionRange.dimensions.x;

			// Width left for the zones to grow into; a full bar of 300 with base widths of 20 and
			// 20 gives 260.
			fullRangeWidth = fullRange.dimensions.x - (demotionRangeWidthAtZero + promotionRangeWidthAtZero);
		}
		HACK_started = true;
	}

	public void Init (int currentTier)
	{
		Start ();

		// A higher index is the lower tier here: the demotion emblem shows tier currentTier + 1
		// and the promotion emblem shows currentTier - 1.
		string demotionEmblemPath = Managers.League [currentTier + 1].image.Replace(".png", "_mini.png");
		demotionEmblem.ResetSprite ( TSprite.UI, demotionEmblemPath, demotionEmblemPath, true);

		string promotionEmblemPath = Managers.League [currentTier - 1].image.Replace(".png", "_mini.png");
		promotionEmblem.ResetSprite ( TSprite.UI, promotionEmblemPath, promotionEmblemPath, true);

		// Widens a zone by its cutoff's share of fullRangeWidth and hides it when the cutoff is 0
		// or less; with 260 and a cutoff of 0.25, a zone of base width 20 becomes 85.
		System.Action<tk2dSlicedSprite, float, float> scaleAndToggle = (s, w, cutoff) =>
		{
			s.gameObject.SetActive (cutoff > 0);
			s.dimensions = new Vector2 (w + (fullRangeWidth * cutoff), s.dimensions.y);
		};

		scaleAndToggle (demotionRange, demotionRangeWidthAtZero, Managers.League [currentTier].lowerCutoff);
		scaleAndToggle (promotionRange, promotionRangeWidthAtZero, Managers.League [currentTier].upperCutoff);

		rankChange.gameObject.SetActive (false);
        rankChangeLeft.gameObject.SetActive(false);
        rankChangeRight.gameObject.SetActive(false);
    }

	public void Set (int numRanksChanged, float meterStatus, bool centered = true)
	{
		// When not centered, gains use the right label and anything else uses the left one; only a
		// positive change leaves the chosen label visible.
		tk2dTextMesh rank = centered ? rankChange : numRanksChanged > 0 ? rankChangeRight : rankChangeLeft;
		rank.gameObject.SetActive (numRanksChanged > 0);
		rank.text = numRanksChanged + " Points";
		if (numRanksChanged > 0)
		{
			rank.text = "+" + rank.text;
        }

		currentMeterValue = LastSeenRankStatus;
		targetMeterValue = meterStatus;

		// Stored right away so the next Awake or Set starts from the new value, even before the
		// animation finishes.
		LastSeenRankStatus = meterStatus;

		// Clears SmoothDamp's carried speed so a previous animation does not push this one.
		meterVelocity = 0.0f;
		if (currentMeterValue == meterStatus)
		{
			meter.InterpolatePosition (currentMeterValue);	// to get it over the edge if they didn't get rank changes
		}
	}

	private float currentMeterValue;
	private float targetMeterValue;

	private float meterVelocity;
	private float meterMoveDuration = 0.3f;

	void Update ()
	{
		if (currentMeterValue != targetMeterValue)
		{
			currentMeterValue = Mathf.SmoothDamp (currentMeterValue, targetMeterValue, ref meterVelocity, meterMoveDuration);
			meter.InterpolatePosition (currentMeterValue);
		}
	}

	IEnumerator ShowChanges (tk2dTextMesh rank)
	{
		yield return new WaitForSeconds (2.0f);
		Color original = rank.color;
		Color invisible = rank.color;
		invisible.a = 0;

		float duration = 1.0f;
		float timer = duration;
		while (timer > 0)
		{
			rank.color = Color.Lerp (invisible, original, timer / duration);
			timer -= Time.deltaTime;
			yield return null;
		}
		rank.gameObject.SetActive (false);
	}

}
