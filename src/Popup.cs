using UnityEngine;
using Tyrant.Utils;

/// <summary>
/// Base popup; opening and closing go through Managers.ScreenMgr. The close button, tooltip and
/// header are attached at runtime.
/// </summary>
[AddComponentMenu("Tyrant/UI/Popup")]
public class Popup : MonoBehaviour 
{
	public TextLabel									TitleTextSlot;
	public TextLabel									DetailTextSlot;
	public AudioClip 									ButtonTappedSound;
	public AudioClip 									CloseTappedSound;
	public bool											HasCloseButton    = false;
	public bool 										IsModal 		  = false;
	public bool 										Overlay			  = false;
	public TooltipButton								tooltipButton;

	public string										HeaderName		  = "";
	protected PopupTransition							transition;
	protected GameObject								closeButton;
	private GameObject									header;
	private bool										initialized;
	public int											priority = 1;
	protected System.Action								_closeCallback;


	//=====================================================
	// SETUP
	//=====================================================
	
	protected virtual void OnCreate()
	{
		if(!initialized)
		{
			initialized = true;
			// Popups start hidden. The initialized flag makes sure this first hide happens only
			// once, whichever of OnCreate or setupUI runs first.
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets up UI.
	/// </summary>
	private void setupUI()
	{
		FitToScreen ftc = this.GetComponent<FitToScreen>();
		if( ftc != null )
			ftc.Resize();
		if(tooltipButton != null)
			attachTooltipButton();
		if(HasCloseButton)
		{
			createCloseButton();
		}
		if(HeaderName.Length > 0)
		{
			createHeader(HeaderName);
		}
		if(!initialized)
		{
			initialized = true;
			this.gameObject.SetActive(false);
		}
	}
	
	protected virtual void Awake()
	{
		setupUI();
	}
	
	protected virtual void Start()
	{
		transition = this.gameObject.GetComponent<PopupTransition>();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected virtual void Update() {}

	//=====================================================
	// CLEANUP
	//=====================================================

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected virtual void OnDestroy() {}

	//=====================================================
	// OPEN/CLOSE METHODS
	//=====================================================

	/// <summary>
	/// Opens the popup.
	/// </summary>
	public virtual void OpenPopup()
	{
		Managers.ScreenMgr.Open(this);
		// setupUI runs on every open; the close button and header are reused rather than
		// duplicated because they are cached in fields.
		setupUI();
	}

	/// <summary>
	/// Opens the popup with the given title and detail texts. This will automatically fill out the title and detail text fails.
	/// </summary>
	/// <param name="titleText">Title text.</param>
	/// <param name="detailText">Detail text.</param>
	public virtual void OpenPopup(string titleText, string detailText)   
	{
		OpenPopup(titleText, detailText, null);
	}

	/// <summary>
	/// Opens the popup with the given title and detail texts, and run the close callback when closed. This will automatically fill out the title and detail text fails.
	/// </summary>
	/// <param name="titleText">Title text.</param>
	/// <param name="detailText">Detail text.</param>
	public virtual void OpenPopup(string titleText, string detailText, System.Action closeCallback)
	{
		_closeCallback = closeCallback;
		if(TitleTextSlot != null)
		{
			TitleTextSlot.SetText(titleText);
		}
		else
		{
			// With no title slot, the title is shown in a runtime header.
			createHeader(titleText);
		}
		
		if(DetailTextSlot != null)
		{
			DetailTextSlot.SetText(detailText);
		}
		
		OpenPopup();
	}

	/// <summary>
	/// Closes the popup.
	/// </summary>
	public virtual void ClosePopup()
	{
		Managers.ScreenMgr.Close( this );

		System.Action callback = _closeCallback;
		_closeCallback = null;
		if(callback != null)
		{
			// The callback runs after ScreenMgr has closed this popup. It is cleared first, so it
			// runs only for the open that set it.
			callback();
		}
	}

	/// <summary>
	/// Called when the close button has been pressed.
	/// </summary>
	public virtual void CloseButtonTapped()
	{
		// if this is scalable closing, then we need to animate away first
		ScaleIn scalePopup = this.gameObject.GetComponent<ScaleIn>();
		// Modal popups close at once even when they have a ScaleIn; otherwise the close waits for
		// the disappear animation.
		if(scalePopup == null || IsModal)
		{
			ClosePopup();
		}
		else
		{
			scalePopup.Disappear(ClosePopup);
		}
	}

	/// <summary>
	/// Create a close button and register it with the active camera so that close button
	/// always stays in the upper right corner.
	/// </summary>
	private void createCloseButton()
	{
		if(closeButton == null)
		{
			closeButton = (GameObject)Instantiate(Resources.Load("UI/CloseButton"));
			tk2dButton button = closeButton.GetComponent<tk2dButton>();
			// The button sends its tap to this popup; the button's own prefab decides the message
			// name.
			button.targetObject = this.gameObject;
		}
		closeButton.transform.parent = this.transform;
		
		Vector2 buttonSize = ScreenUtil.getSize(closeButton);
		Vector2 popupSize = ScreenUtil.getSize(this.gameObject);
		float scale = 1f;
		float zVal = Managers.ScreenMgr.ActiveCamera.ScreenExtents.width / 2f;
		// This places the button in the top-right corner, one unit in from each edge. z = -495
		// keeps it in front of the header at -402.
		closeButton.transform.localPosition = new Vector3((popupSize.x - (buttonSize.x * scale)) / 2 + 1, (popupSize.y - (buttonSize.y * scale)) / 2 + 1, -495f);
		closeButton.transform.localScale = new Vector3(scale, scale, 1f);
    }

	/// <summary>
	/// Attaches the tooltip button so that it
	/// always stays in the upper left corner.
	/// </summary>
	private void attachTooltipButton()
	{
		if(tooltipButton == null) return;
		
		tooltipButton.transform.parent = this.transform;
		
		Vector2 buttonSize = ScreenUtil.getSize(tooltipButton.gameObject);
		Vector2 popupSize = ScreenUtil.getSize(this.gameObject);
		float scale = 1;
		// This places the button at the top-left, inset by 2 horizontally and 4 vertically, at the
		// same depth as the close button.
		tooltipButton.transform.localPosition = new Vector3(((buttonSize.x * scale) - popupSize.x) / 2 + 2, (popupSize.y - (buttonSize.y * scale)) / 2 - 4, -495f);
		tooltipButton.transform.localScale = new Vector3(scale, scale, 1f);
	}

	
	/// <summary>
	/// Create a soft header
	/// </summary>
	private void createHeader(string headerName)
	{
		if(header == null)
		{
			header = (GameObject)Instantiate(Resources.Load("UI/PopupHeader"));
		}
		header.transform.parent = this.transform;
		if(header != null)
		{
			PopupHeader popupHeader = header.GetComponent<PopupHeader>();
			popupHeader.TitleTextSlot.text = headerName;
			popupHeader.TitleTextSlot.Commit();
		}
		Vector2 headerSize = ScreenUtil.getSize(header);
		Vector2 popupSize = ScreenUtil.getSize(this.gameObject);
		tk2dSlicedSprite sprite = header.GetComponent<tk2dSlicedSprite>();
		// The header is 2 units narrower than the popup and keeps the prefab's height.
		sprite.dimensions = new Vector2(popupSize.x - 2, headerSize.y);
		// x = 1 balances the 2-unit narrowing so the header stays centred. It sits 3 units below
		// the top edge.
		header.transform.localPosition = new Vector3(1, (popupSize.y - headerSize.y) / 2 - 3, -402f);
		header.transform.localScale = new Vector3(1f, 1f, 1f);

	}

	protected void setTitle(string headerName)
	{
		createHeader(headerName);
	}

	public virtual void onShow()
	{

	}

	public void show()
	{
		// The transition is fetched again because show may run before Start has cached it.
		transition = this.gameObject.GetComponent<PopupTransition>();
		if(transition != null)
			transition.show();
		else
			this.gameObject.SetActive(true);
		// onShow runs straight away, even when a transition is still animating.
		onShow();
	}

	public virtual void onHide()
	{
		
	}

	public void hide()
	{
		if(transition != null)
			transition.hide();
		else
			this.gameObject.SetActive(false);

		onHide();
	}

	public void stack()
	{
		if(transition != null)
			transition.stack();
	}

	public void unstack()
	{
		if(transition != null)
			transition.unstack();
		// Unstacking counts as being shown again, so subclasses refresh in onShow.
		onShow();
	}
}
