/*
 * Shows either a named sprite or an image loaded from the web on this object's tk2dSprite.
 * SetSprite first tries the named sprite. If the name is empty or the swap fails, it hides the
 * renderer and requests the image, cached or fresh. ImageLoaded then copies the loaded sprite in
 * and keeps its collection. The next SetSprite or OnDestroy destroys that collection.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
[AddComponentMenu ("Tyrant/UI/Web Loading Sprite")]
public class WebLoadingSprite : MonoBehaviour
{
	protected GameObject _webSprite;
	protected string _webImage;
	private tk2dSprite _spriteComponent;
	private Renderer renderer;
	
	protected tk2dSprite _sprite 
	{
		get
		{
			if (_spriteComponent == null)
			{
				_spriteComponent = GetComponent<tk2dSprite>();
			}
			return _spriteComponent;
		}
	}
	
	private Renderer Renderer
	{
		get
		{
			return renderer ?? (renderer = GetComponent<Renderer>());
		}
	}
	
	public void SetSprite (TSprite spriteType, string name, string webImage, bool cached=true)
	{	
		// Asking again for the same non-empty image does nothing. ResetSprite clears the stored
		// image first to force a reload.
		if (!string.IsNullOrEmpty(webImage) && webImage == _webImage)
		{
			return;
		}
		
		_webImage = webImage;

		// Any collection from an earlier download is destroyed before the new request.
		ClearWebSprite ();
		
		Renderer.enabled = true;
		
		if (string.IsNullOrEmpty (name) || !Managers.Sprite.SwapSprite (_sprite, spriteType, name))
		{
			// The renderer stays hidden until ImageLoaded runs, so nothing stale shows while the
			// download is in progress.
			Renderer.enabled = false;
			
			if (cached)
			{
				Managers.Sprite.LoadCachedSprite (webImage, ImageLoaded, true);
			}
			else
			{	
				Managers.Sprite.LoadWebSprite (webImage, ImageLoaded, true);	
			}
		}
	}
	
	public void ResetSprite (TSprite spriteType, string name, string webImage, bool cached=true)
	{
		_webImage = string.Empty;
		SetSprite (spriteType, name, webImage, cached);
	}
	
	private void ImageLoaded (GameObject spriteObject)
	{	
		Renderer.enabled = true;
		
		tk2dBaseSprite sprite = spriteObject.GetComponent<tk2dBaseSprite> ();
		// This sprite now points at the loaded collection and id. The temporary object is
		// destroyed, and the collection is reparented under this object.
		_sprite.SetSprite (sprite.Collection, sprite.spriteId);
		Destroy (spriteObject);
		sprite.Collection.transform.parent = transform;
		
		// This keeps a reference to the collection's object; ClearWebSprite uses it to find the
		// collection.
		_webSprite = sprite.Collection.gameObject;
	}
	
	private void ClearWebSprite ()
	{
		if (_webSprite != null)
		{
			tk2dSpriteCollectionData collection = _webSprite.GetComponent<tk2dSpriteCollectionData> ();
			
			// Destroy extra sprite collection, if loaded from web
			if (collection != null)
			{
				Destroy (collection.gameObject);
			}
			
			_webSprite = null;
		}
	}
	
	private void OnDestroy ()
	{
		ClearWebSprite ();
	}
}
