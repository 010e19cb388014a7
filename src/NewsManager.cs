using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/News Manager")]
public class NewsManager : GameManager
{
    private List<ServiceNewsData> _news;
    private bool _isHiddenSession;

    public List<ServiceNewsData> CurrentNews
    {
        get
        {
            return _news;
        }
    }

    /// <summary>
    /// Reading this has side effects: a tutorial hides news for the rest of the session, and a true
    /// result stores the latest date, so the next read returns false.
    /// </summary>
    public bool isNew
    {
        get
        {
            bool result = false;

            if (Managers.Tutorial.InTutorial)
            {
                _isHiddenSession = true;
            }

            // it it isn't a returning session and we have news
            if (_isHiddenSession == false && _news.Count > 0)
            {

                // check if we have a last news saved
                if (PlayerPrefs.HasKey("last_news"))
                {

                    // news isn't new if last news is the same as current ID
                    result = _news[_news.Count - 1].Date != PlayerPrefs.GetString("last_news");
                }
                else {
                    result = true;
                }

                if (result == true)
                {

                    // news is new, save this as last news seen
                    PlayerPrefs.SetString("last_news", _news[_news.Count - 1].Date);
                }
            }

            return result;
        }
    }


    /**
     * +Method Name: Startup
     * +Input: NONE
     * +Output: NONE
     * +Description: This method will set at start.
     */
    public override void Startup()
    {
        Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

        // Null news becomes an empty list, so the Count checks in isNew stay safe.
        _news = Managers.Initialization.LastResponse.News ?? new List<ServiceNewsData>();
        _status = TManagerStatus.Started;
    }

    /**
     * +Method Name: Shutdown
     * +Input: NONE
     * +Output: NONE
     * +Description: This method will set at shutdown.
     */
    public override void Shutdown()
    {
        Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
        _status = TManagerStatus.Shutdown;
    }

    private void OnInitialDataUpdated()
    {
        this._news = Managers.Initialization.LastResponse.News ?? new List<ServiceNewsData>();
    }
}
