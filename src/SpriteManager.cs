/*
 * Indexes sprite definitions from tk2d collections by type and lower-case name, and uses that
 * index to change which sprite an existing tk2d sprite shows. It also plays one-shot animations by
 * cloning templates whose names match a prefix. It builds sprites from textures downloaded over
 * WWW, and LoadCachedSprite caches those textures by filename. Startup must run first, because it
 * creates the lookup table and the texture cache that the other methods read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Sprite Manager")]
public class SpriteManager : GameManager
{
	// UI Stuff
	public tk2dSpriteCollectionData[] UICollectionData;
	/// <summary>
	/// Indexed under TSprite.Card when the lookup is built, after which BuildLookup sets this field
	/// to null.
	/// </summary>
	public tk2dSpriteCollectionData[] CardCollectionData;
	public tk2dAnimatedSprite[] AnimationPoolTemplates;
	List<tk2dAnimatedSprite> _animationPoolInstances;

	// Card Pack Stuff
	// Lookup table
	Dictionary<TSprite, Dictionary<string, SpriteInfo>> _SpriteLookup;
	/// <summary>
	/// Holds textures fetched by LoadCachedSprite, keyed by the filename passed in rather than the
	/// full URL.
	/// </summary>
	Dictionary<string, Texture2D> _webImages;

	public int AnimationPoolInitialInstances = 1;

	/// Tyrant asset naming system automatically appends image file extensions
	/// to sprites/textures; this setting strips these back off so that
	/// calls can be resilient.
	public bool StripExtensions = true;

	/// <summary>
	/// The lookup must exist before Lookup, SwapSprite, GetSpriteNames or GetSprites run, since
	/// they read it without a null check.
	/// </summary>
	public override void Startup()
	{
		// Load all the known sprites into a lookup table
		// for optimized retrieval.
		_animationPoolInstances = new List<tk2dAnimatedSprite>();
		BuildLookup();   

		_webImages = new Dictionary<string, Texture2D>();

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// Drops a trailing four-character suffix when it appears in the extension list. For example,
	/// "hero.png" gives "hero", while "ab" (under four characters) and "hero.tga" come back
	/// unchanged. Null or empty input logs an error and returns an empty string.
	/// </summary>
	string StripExtension(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			Debug.LogError("empty sprite name");
			return string.Empty;
		}

		if (!StripExtensions)
		{
			return name;
		}

		if (name.Length < 4)
		{
			return name;
		}
		string extensions = ".jpg.png.bmp.gif.swf";
		string suffix = name.Substring(name.Length - 4, 4);
		if (extensions.IndexOf(suffix) != -1)
		{
			return name.Substring(0, name.Length - 4);
		}

		return name;
	}

	/// <summary>
	/// Throws if filter has no table; only UI and Card tables are built.
	/// </summary>
	public List<string> GetSpriteNames(TSprite filter)
	{
		List<string> names = new List<string>();

		foreach (string name in _SpriteLookup[filter].Keys)
		{
			names.Add(name);
		}

		return names;
	}

	/// <summary>
	/// Unlike GetSprites, an unknown type or name gives null rather than an exception, and name
	/// must already be lower case to match the stored keys.
	/// </summary>
	public SpriteInfo Lookup(TSprite filter,string name)
	{
		// Fetch a sprite based on supplied name
		if (_SpriteLookup.ContainsKey(filter))
		{
			if (_SpriteLookup[filter].ContainsKey(name))
			{
				return _SpriteLookup[filter][name];
			}
		}
		return null;
	}    

	public bool SwapSprite(tk2dBaseSprite sprite, TSprite spriteType, string name)
	{
		// 1) Lookup sprite info record
		string strippedName = StripExtension(name);
		// The index is keyed by lower-case names, but the collection search below uses
		// strippedName with its original case.
		SpriteInfo data = Lookup(spriteType, strippedName.ToLower());
		if (data == null)
		{
			Debug.LogWarning("failed to lookup sprite: " + name);
			return false;
		}
		
		// 2) Obtain Collection Data
		tk2dSpriteCollectionData col;
		// An entry carries either a loaded collection or only its asset name, and in the second
		// case the collection is loaded by name on every swap.
		if (data.CollectionData == null)
		{
			col = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(data.CollectionName);
		}
		else
		{
			col = data.CollectionData;
		}

		if (col != null)
		{
			// 3) Locate Sprite
			int spriteID = col.GetSpriteIdByName(strippedName);
			if (spriteID == -1)
			{
				Debug.LogWarning("failed to obtain sprite ID for " + strippedName + " in " + data.Name);
				return false;
			}

			// 4) Swap Sprite
			sprite.SetSprite(col, spriteID);
		}
		else
		{
			Debug.LogWarning("Unable to load sprite collection " + data.CollectionName);
			return false;
		}

		return true;
	}

	public void PlayAnimation(string animName, Vector3 position)
	{
		PlayAnimation(animName, position, false, false);
	}

	public void PlayAnimation(string animName, Vector3 position, bool flipX, bool flipY)
	{
		tk2dAnimatedSprite spr = FindAnimation(animName);
		if (spr == null)
		{
			Debug.LogWarning("cannot find animation: " + animName);
			return;
		}

		// Flips toggle the clone's current state, which it copied from the template, so a template
		// that is already flipped ends up unflipped.
		if (flipX)
		{
			spr.FlipX = !spr.FlipX;
		}

		if (flipY)
		{
			spr.FlipY = !spr.FlipY;
		}

		spr.transform.position = position;
		spr.Play();
	}

	public void PlayAnimation(string animName, Transform parent, Vector3 localPosition)
	{
		PlayAnimation(animName, parent, localPosition, false, false);
	}

	public void PlayAnimation(string animName, Transform parent, Vector3 localPosition, bool flipX, bool flipY)
	{
		tk2dAnimatedSprite spr = FindAnimation(animName);
		if (spr == null)
		{
			Debug.LogWarning("cannot find animation: " + animName);
			return;
		}

		if (flipX)
		{
			spr.FlipX = !spr.FlipX;
		}

		if (flipY)
		{
			spr.FlipY = !spr.FlipY;
		}

		spr.transform.parent = parent;
		spr.transform.localPosition = localPosition;
		// Assigning a parent keeps world scale by adjusting the local scale, so the scale is reset
		// to one to take on the parent's scale.
		spr.transform.localScale = new Vector3(1, 1, 1);
		spr.Play();
	}

	/// <summary>
	/// Goes through FindAnimation, so a successful check also instantiates a clone that its timed
	/// Destroy later removes.
	/// </summary>
	public bool AnimationExists(string animName)
	{
		return (FindAnimation(animName) != null);
	}

	/// <summary>
	/// Picks the first template, in array order, whose name starts with animName ignoring case, so
	/// "hit" would match "hit_large" if that came before "hit". Each match returns a fresh clone.
	/// </summary>
	tk2dAnimatedSprite FindAnimation(string animName)
	{
		for (int i = 0; i < AnimationPoolTemplates.Length; i++)
		{
			if (AnimationPoolTemplates[i].name.ToLower().StartsWith(animName.ToLower()))
			{
				return CreateAnimationInstance(AnimationPoolTemplates[i]);
			}
		}

		return null;
	}

	tk2dAnimatedSprite CreateAnimationInstance(tk2dAnimatedSprite template)
	{
		// Create a new instance of the template
		tk2dAnimatedSprite newInstance = (tk2dAnimatedSprite)Instantiate(template);

		// Add it to the instance list
		_animationPoolInstances.Add(newInstance);
		// When a clip completes, the clone is parked off screen rather than destroyed; the
		// five-second Destroy below removes it.
		newInstance.animationCompleteDelegate = AnimationCompleteDelegate;

		newInstance.transform.position = new Vector3(0, 0, 1);

		// Ensure all animations are Destroy()'d on some reasonable amount
		// of time, just in case we forget!
		Destroy (newInstance.gameObject, 5);
		newInstance.ForceBuild();

		return newInstance;
	}

	void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		// Detach the finished instance and move it out of view
		sprite.transform.parent = null;
		// An x of -5000 keeps the finished clone out of view until its timed Destroy.
		sprite.transform.position = new Vector3(-5000, 0, 2);
	}

	/// <summary>
	/// Runs once, because a second call finds the table already built and returns early.
	/// </summary>
	void BuildLookup()
	{
		// Check we haven't already fired
		if (_SpriteLookup != null)
		{
			return;
		}

		_SpriteLookup = new Dictionary<TSprite, Dictionary<string, SpriteInfo>>();

		ProcessCollection(TSprite.UI,UICollectionData,false);
		ProcessCollection(TSprite.Card,CardCollectionData, true);
		CardCollectionData = null;
	}

	void ProcessCollection(TSprite spriteType, tk2dSpriteCollectionData[] col, bool loadAtRuntime = false)
	{
		_SpriteLookup[spriteType] = new Dictionary<string, SpriteInfo>();

		foreach (tk2dSpriteCollectionData d in col)
		{
			BuildLookupFor(spriteType, d);
		}
	}

	// Build a new index
	void BuildLookupFor(TSprite spriteType, tk2dSpriteCollectionData data, bool loadAtRuntime = false)
	{
		foreach (tk2dSpriteDefinition def in data.spriteDefinitions)
		{
			SpriteInfo info = new SpriteInfo();
			info.SpriteType = spriteType;
			info.ID = def.sourceTextureGUID;
			info.Name = def.name;
			if (loadAtRuntime == true)
				info.CollectionName = data.assetName;
			else
				info.CollectionData = data;
         	// Definitions with the same lower-case name overwrite earlier ones, so the last
         	// collection processed wins.
         	_SpriteLookup[spriteType][def.name.ToLower()] = info;
		}
	}

	public Dictionary<string, SpriteInfo> GetSprites(TSprite spriteType)
	{
		return _SpriteLookup[spriteType];
	}

	public delegate void CallbackSprite(GameObject sprite);
	
	public void LoadWebSprite(string url, CallbackSprite callback, bool center = true)
	{
		StartCoroutine(DownloadImage(url, callback, center));
	}

	/// <summary>
	/// On a WWW error the coroutine throws before the callback, so the caller never receives a
	/// sprite.
	/// </summary>
	IEnumerator DownloadImage(string url, CallbackSprite callback, bool center)
	{
		WWW www = DorvaDex.AbstractManagers.WWW.Begin(url);
		yield return www;
		
		if (www.error != null)
		{
			throw new System.Exception("WWW download had an error: " + www.error);
		}

		// Now the image has been successfully loaded, the callback should build the sprite
		GameObject sprite = BuildSprite(www.texture, center);

		try
		{
			// If the callback throws, the error is logged and the new sprite is deactivated
			// instead of being left visible.
			callback(sprite);
		}
		catch (System.Exception e)
		{
			Debug.Log("callback error: " + e);
			sprite.gameObject.SetActive(false);
		}
	}

	public void LoadCachedSprite(string filename, CallbackSprite callback, bool center = true)
	{
		// A cached texture still builds a new sprite and calls back at once; otherwise the texture
		// is downloaded from AppInfo.ImageUrl plus filename.
		if (_webImages.ContainsKey(filename))
		{
			GameObject sprite = BuildSprite(_webImages[filename], center);
			callback(sprite);
		}
		else
		{
			StartCoroutine(DownloadCachedImage(filename, callback, center));
		}
	}

	IEnumerator DownloadCachedImage(string filename, CallbackSprite callback, bool center)
	{
		WWW www = DorvaDex.AbstractManagers.WWW.Begin(AppInfo.ImageUrl + filename);
		yield return www;
		
		if (www.error != null)
		{
			throw new System.Exception("WWW download had an error: " + www.error);
		}

		// The texture is cached before the sprite is built, so a throwing callback does not undo
		// the cache entry.
		_webImages[filename] = www.texture;

		// Now the image has been successfully loaded, the callback should build the sprite
		GameObject sprite = BuildSprite(www.texture, center);
		try
		{
			callback(sprite);
		}
		catch (System.Exception e)
		{
			Debug.Log("callback error: " + e);
			sprite.gameObject.SetActive(false);
		}
	}

	GameObject BuildSprite(Texture2D texture, bool center = true)
	{
		Vector2 anchor;
		// Centring uses integer division, so a 101 by 51 texture gives an anchor of (50, 25);
		// without centring the anchor is (0, 0).
		if (center)
			anchor = new Vector2(texture.width / 2, texture.height / 2);
		else
			anchor = Vector2.zero;
		return tk2dSprite.CreateFromTexture(texture, tk2dSpriteCollectionSize.ForTk2dCamera(), new Rect(0, 0, texture.width, texture.height), anchor);	
	}
}
