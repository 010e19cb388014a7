/*
 * Runs the in-app rating prompt. Opening it resets the panels and starts one looping spin
 * coroutine per star. Tapping a rating records it in PlayerPrefs, which stops the spins, and then
 * shows either the high-rating panel or the low-rating panel. The buttons on those panels open the
 * store page or the feedback page, store the same "skipReview" flag, and close the popup.
 */
using System.Collections;
using UnityEngine;
using DorvaDex;

public class ReviewPopup : Popup
{
    [SerializeField] private WebLoadingSprite headerImage;
    [SerializeField] private GameObject ratingPanel;
    [SerializeField] private GameObject lowRatingPanel;
    [SerializeField] private GameObject highRatingPanel;
    [SerializeField] private tk2dSprite[] starSprites;
    [SerializeField] private GameObject ratingOverlay;

    [SerializeField] private float halfSpinDuration = 0.1f;
    [SerializeField] private float sequenceDelay = 0.2f;
    [SerializeField] private float spinDelay = 2.0f;

    private bool reviewed;
    public static bool Victory;

    public int reviewLaunchCount = 3;
    public int reviewHoursBetweenPrompts = 48;

    private static bool opened = false;

    public static ReviewPopup Instantiate()
    {
        // Loads the popup prefab from Resources and hands it to the popup manager. The result is
        // null if the prefab has no ReviewPopup component.
        return DorvaDex.AbstractManagers.Popup.LoadPopup(Resources.Load<GameObject>("Popups/ReviewPopup")).GetComponent<ReviewPopup>();
    }

    public void OnRate1()
    {
        this.HandleReview(1);
    }

    public void OnRate2()
    {
        this.HandleReview(2);
    }

    public void OnRate3()
    {
        this.HandleReview(3);
    }

    public void OnRate4()
    {
        this.HandleReview(4);
    }

    public void OnRate5()
    {
        this.HandleReview(5);
    }

    /// <summary>
    /// Runs on every show, so the panels and the star spins restart each time the popup is
    /// activated.
    /// </summary>
    void OnEnable()
    {
        ratingOverlay.SetActive(false);
        ratingPanel.SetActive(true);
        highRatingPanel.SetActive(false);
        lowRatingPanel.SetActive(false);

        headerImage.ResetSprite(TSprite.UI, string.Empty, Managers.App.GetConfigString("review_image", string.Empty));

        for (int index = 0; index < starSprites.Length; ++index) {
            StartCoroutine(Spin(starSprites[index], index * sequenceDelay));
        }
    }

    public void HandleReview(int stars)
    {
        // Setting this ends every Spin loop on its next frame, and each loop then restores its
        // star's original scale.
        this.reviewed = true;

        PlayerPrefs.SetInt("skipReview", 1);
        ratingOverlay.SetActive(true);

        for (int index = 0; index < stars; ++index) {
            // Colours the first stars white up to the chosen rating. The bounds check keeps a
            // rating above the number of star sprites from overrunning the array.
            if (starSprites.Length > index)
                starSprites[index].color = Color.white;
        }

        // we want feedback if they left less than 4 stars
        if (stars >= 4) {
            this.HandleHighReview();
        }
        else {
            this.HandleLowReview();
        }
    }

    public void HandleHighReview()
    {
        ratingPanel.SetActive(false);
        highRatingPanel.SetActive(true);
    }

    public void HandleLowReview()
    {
        ratingPanel.SetActive(false);
        lowRatingPanel.SetActive(true);
    }

    public void OnLeaveFeedbackTapped()
    {
        Application.OpenURL(Managers.App.GetConfigString("review_feedback_link", "http://support.example"));
        PlayerPrefs.SetInt("skipReview", 1);
        this.ClosePopup();
    }

    public void OnReviewOnPlatformTapped()
    {
        EtceteraAndroid.openReviewPageInPlayStore(AppInfo.IsAmazonBuild);
        PlayerPrefs.SetInt("skipReview", 1);
        this.ClosePopup();
    }

    public void onNeverTapped()
    {
        PlayerPrefs.SetInt("skipReview", 1);
        this.ClosePopup();
    }

    /// <summary>
    /// Loops forever until a review is given. In each period the star's x scale shrinks to 0 and
    /// grows back, which reads as a flip, and then it rests for spinDelay. The y and z scales are
    /// left unchanged.
    /// </summary>
    private IEnumerator Spin(tk2dSprite sprite, float initialDelay)
    {
        iTween.EasingFunction ease = iTween.GetEasingFunction(iTween.EaseType.easeInOutSine);
        Vector3 s = sprite.scale;
        float spinDuration = 2 * halfSpinDuration;
        float period = spinDuration + spinDelay;
        // Shifting the start back by one period puts each star's phase at (period minus delay)
        // modulo period. With the default values the period is 2.2 seconds. Star 0 starts at phase
        // 0 and flips at once. Star 1 starts at phase 2.0, rests for 0.2 seconds, and then flips.
        float startTime = Time.time - period + initialDelay;

        while (!reviewed) {
            float t = (Time.time - startTime) % period;

            if (t < halfSpinDuration) {
                sprite.scale = new Vector3(ease(s.x, 0, t / halfSpinDuration), s.y, s.z);
            }
            else if (t < spinDuration) {
                // In the second half the phase runs from halfSpinDuration to twice that. With 0.1,
                // a phase of 0.15 gives an ease progress of 0.5.
                sprite.scale = new Vector3(ease(0, s.x, t / halfSpinDuration - 1), s.y, s.z);
            }
            else {
                sprite.scale = s;
            }
            
            yield return null;
        }

        sprite.scale = s;
    }
}
