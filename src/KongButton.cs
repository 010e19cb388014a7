/*
 * Button that shows and triggers the Kongregate sign-in state held by the KongGameObject on the
 * scene object named "Kongregate". Start registers Refresh as that object's callback, and
 * OnDestroy clears it. Refresh colors the label by guest status, and it hides the button once the
 * player has ever logged in, unless alwaysVisible is set.
 */
using UnityEngine;


public class KongButton : MonoBehaviour
{
    public tk2dTextMesh activeLabel;
    public bool alwaysVisible = true;
    private KongGameObject _kong;

    private void Start()
    {
        _kong = GameObject.Find("Kongregate").GetComponent<KongGameObject>();
        if (_kong != null)
        {
            _kong.SetCallback(Refresh);
        }
        Refresh(true);
    }

    private void OnDestroy()
    {
        if (_kong != null)
        {
            _kong.SetCallback(null);
        }
    }

    private bool IsGuest()
    {
        return _kong.IsGuest();
    }

    private bool IsEverLogged()
    {
        return _kong.IsEverLogged;
    }

    /// <summary>
    /// The bool argument is not used; each call reads the guest and login state again.
    /// </summary>
    private void Refresh(bool val)
    {
        if (_kong == null)
            return;

        if (activeLabel != null)
        {
            if (IsGuest())
            {
                activeLabel.text = "Inactive";
                activeLabel.color = Color.red;
            }
            else
            {
                activeLabel.text = "Active";
                activeLabel.color = Color.green;
            }
        }

        // Once the button is hidden here, nothing in this class shows it again.
        if (!alwaysVisible && _kong.IsEverLogged)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnKongButton()
    {
        if (_kong != null)
            _kong.OnKongButton();
    }
    
}
