/*
 * Drives one map battle button: each frame it sizes, fades and dresses the icon from its
 * BattleData and from the shared static scale and alpha. Start creates the timed, new-rival and
 * guild-war-defeated particle effects as children and shows the raid boss or raid mob decoration,
 * whose child sprites are then found lazily by the cached properties. The static Instantiate
 * builds a button under a parent, and the caller must set battleData before the first Start or
 * Update reads it. Scale01 runs an intro scale-up gated on the static waitForCue, and
 * SetReachedFullScaleCallback hooks its end.
 */
using System;
using System.Collections;
using static DorvaDex.AbstractManagers;
using UnityEngine;

public class BattleButton : MonoBehaviour
{
	[SerializeField]
	private ParticleSystemController timedBattleFXPrefab;

	private ParticleSystemController timedBattleFX;

	[SerializeField]
	private ParticleSystemController newRivalFXPrefab;

	private ParticleSystemController newRivalFX;

	[SerializeField]
	private ParticleSystemController defeatedFXPrefab;

	private ParticleSystemController defeatedFX;

	private tk2dSprite icon;

	[SerializeField]
	private GameObject raidBoss;

	[SerializeField]
	private GameObject raidMob;

	/// <summary>
	/// Picks the raid boss decoration before the mob one, so a battle flagged as both uses the
	/// boss; null for ordinary battles.
	/// </summary>
	private GameObject decoration
	{
		get
		{
			if (this.battleData.IsRaidBoss)
			{
				return this.raidBoss;
			}
			if (this.battleData.IsRaidMob)
			{
				return this.raidMob;
			}
			return null;
		}
	}

	private tk2dSprite border;

	private tk2dSprite Border
	{
		get
		{
			// The child lookup is cached only once it returns a sprite, so while decoration is
			// null the property returns null and tries again on the next call.
			return this.border ?? (this.border = ((!(this.decoration != null)) ? null : this.decoration.transform.Find("Border").GetComponent<tk2dSprite>()));
		}
	}

	private tk2dSprite timer;

	private tk2dSprite Timer
	{
		get
		{
			return this.timer ?? (this.timer = ((!(this.decoration != null)) ? null : this.decoration.transform.Find("Timer").GetComponent<tk2dSprite>()));
		}
	}

	private tk2dSprite progress;

	private tk2dSprite Progress
	{
		get
		{
			return this.progress ?? (this.progress = ((!(this.decoration != null)) ? null : this.decoration.transform.Find("ProgressMeter").GetComponent<tk2dSprite>()));
		}
	}

	private tk2dSprite dead;

	private tk2dSprite Dead
	{
		get
		{
			return this.dead ?? (this.dead = ((!(this.decoration != null)) ? null : this.decoration.transform.Find("DeadOverlay").GetComponent<tk2dSprite>()));
		}
	}

	private tk2dSprite tag;

	private tk2dSprite Tag
	{
		get
		{
			return this.tag ?? (this.tag = ((!(this.decoration != null)) ? null : this.decoration.transform.Find("Tag").GetComponent<tk2dSprite>()));
		}
	}

	private Action reachedFullScaleCallback;

	public BattleData battleData { get; set; }

	public bool testFlicker;

	public static bool waitForCue = true;

	private const float secondsPerDay = 86400f;

	public void RemoveNew()
	{
		if (this.newRivalFX != null)
		{
			UnityEngine.Object.Destroy(this.newRivalFX.gameObject);
			// Marking the rival as viewed happens only when the effect exists, that is when Start
			// saw the battle as new.
			StatsManager.SetRivalViewed(this.battleData.battle_id);
		}
	}

	private void Awake()
	{
		this.icon = base.GetComponent<tk2dSprite>();
	}

	private void Start()
	{
		if (this.battleData.ShouldIndicateTimed && this.battleData.IsTimed)
		{
			this.timedBattleFX = (UnityEngine.Object.Instantiate(this.timedBattleFXPrefab) as ParticleSystemController);
			this.timedBattleFX.transform.parent = base.transform;
			this.timedBattleFX.transform.Identity();
		}
		if (this.battleData.ServiceData.IsNew)
		{
			this.newRivalFX = (UnityEngine.Object.Instantiate(this.newRivalFXPrefab) as ParticleSystemController);
			this.newRivalFX.transform.parent = base.transform;
			this.newRivalFX.transform.Identity();
		}
		if (this.battleData.IsDead && this.battleData.battleType == TCombatType.GuildWar)
		{
			this.defeatedFX = (UnityEngine.Object.Instantiate(this.defeatedFXPrefab) as ParticleSystemController);
			this.defeatedFX.transform.parent = base.transform;
			this.defeatedFX.transform.Identity();
		}
		this.raidBoss.SetActive(this.battleData.IsRaidBoss);
		this.raidMob.SetActive(this.battleData.IsRaidMob);
		// Running Update once here applies scale, overlays and alpha before the first frame is
		// drawn.
		this.Update();
	}

	private float introScale = 1f;

	public IEnumerator Scale01(float delay, float duration)
	{
		// Zeroing introScale first keeps the button invisible through the cue wait and the delay,
		// because Update multiplies the scale by it.
		this.introScale = 0f;
		while (BattleButton.waitForCue)
		{
			yield return null;
		}
		yield return new WaitForSeconds(delay);
		float time = 0f;
		while (time < duration)
		{
			time += Time.deltaTime;
			// SmoothStep eases in and out; with duration 0.5 and time 0.25 the input is 0.5 and
			// the scale is 0.5, and the Min keeps a long last frame from overshooting 1.
			this.introScale = Mathf.SmoothStep(0f, 1f, Mathf.Min(time / duration, 1f));
			yield return null;
		}
		this.introScale = 1f;
		if (this.reachedFullScaleCallback != null)
		{
			this.reachedFullScaleCallback();
			// Clearing the callback after calling it means it runs once per scale-up.
			this.reachedFullScaleCallback = null;
		}
		yield break;
	}

	public void SetReachedFullScaleCallback(Action callback)
	{
		// Only one callback is kept; a second call before full scale replaces the first, and when
		// no scale-up has started introScale is 1 and the callback runs at once.
		if (this.introScale < 1f)
		{
			this.reachedFullScaleCallback = callback;
		}
		else
		{
			callback();
		}
	}

	public static float ButtonScale = 1f;

	public static float ButtonAlpha = 1f;

	private float offset;

	[SerializeField]
	private float infoPanelBossScale = 1f;

	[SerializeField]
	private float infoPanelMobScale = 1f;

	[SerializeField]
	private float rotationSpeed = 5f;

	private void Update()
	{
		base.transform.localScale = Vector3.one * BattleButton.ButtonScale * this.introScale;
		bool isLockedOrDead = this.battleData.IsLocked || this.battleData.IsDead || this.battleData.IsOnlySupportingDeadBosses;
		// Respawning non-boss buttons keep a full-size border even when locked or dead.
		if (this.Border != null && isLockedOrDead && (this.battleData.IsRaidBoss || !this.battleData.IsRespawning))
		{
			// Locked or dead buttons shrink the border to 0.75 for raid bosses and 0.8 for the
			// rest.
			this.Border.transform.localScale = Vector3.one * ((!this.battleData.IsRaidBoss) ? 0.8f : 0.75f);
		}
		else if (this.Border != null)
		{
			this.Border.transform.localScale = Vector3.one;
		}
		if (this.timedBattleFX != null)
		{
			float secondsLeft = this.battleData.EndTime - GameTime.seconds;
			if (secondsLeft <= 0f)
			{
				this.timedBattleFX.gameObject.SetActive(false);
			}
			// The effect plays over a one-day window: with 21600 seconds left the animation time
			// is 1 - 21600/86400 = 0.75.
			this.timedBattleFX.SetAnimationTime(1f - secondsLeft / secondsPerDay);
			this.timedBattleFX.InterpolationTime = BattleButton.ButtonAlpha;
		}
		if (this.newRivalFX != null)
		{
			float secondsLeft = this.battleData.EndTime - GameTime.seconds;
			if (secondsLeft <= 0f)
			{
				this.newRivalFX.gameObject.SetActive(false);
			}
			this.newRivalFX.SetAnimationTime(1f - secondsLeft / secondsPerDay);
			this.newRivalFX.InterpolationTime = BattleButton.ButtonAlpha;
		}
		if (this.Progress != null)
		{
			this.Progress.gameObject.SetActive(!isLockedOrDead);
			if (this.Progress.gameObject.activeSelf)
			{
				// The cutoff grows as health drops: HealthFraction 0.4 gives 0.6, and full health
				// clamps to 0.001 instead of 0.
				this.Progress.renderer.material.SetFloat("_Cutoff", Mathf.Clamp(1f - this.battleData.HealthFraction, 0.001f, 1f));
			}
		}
		if (this.Timer != null)
		{
			this.Timer.gameObject.SetActive(this.battleData.IsRespawning);
			if (this.Timer.gameObject.activeSelf)
			{
				this.Timer.renderer.material.SetFloat("_Cutoff", Mathf.Clamp(this.battleData.RespawnFraction, 0.001f, 1f));
			}
		}
		if (this.Dead != null)
		{
			// The dead overlay is hidden for locked battles even when they are dead.
			this.Dead.gameObject.SetActive(!this.battleData.IsLocked && (this.battleData.IsDead || this.battleData.IsOnlySupportingDeadBosses));
		}
		if (this.battleData.IsRaidParent)
		{
			// Raid parent buttons spin by rotationSpeed times deltaTime degrees each frame, 5
			// degrees per second by default.
			base.transform.Rotate(base.transform.forward, this.rotationSpeed * Time.deltaTime);
		}
		// Lerp(1, 0, a) makes icon alpha 1 - ButtonAlpha, so ButtonAlpha 0.25 gives alpha 0.75,
		// and this assignment replaces any alpha set elsewhere every frame.
		this.icon.color = new Color(this.icon.color.r, this.icon.color.g, this.icon.color.b, Mathf.Lerp(1f, 0f, BattleButton.ButtonAlpha));
	}

	public static BattleButton Instantiate(Transform parent, string rootName, string spriteName)
	{
		// Falls back to the given parent when it has no child named rootName.
		parent = (parent.Find(rootName) ?? parent);
		BattleButton battleButton = UnityEngine.Object.Instantiate(Resources.Load("Map/BattleButton", typeof(BattleButton))) as BattleButton;
		battleButton.transform.parent = parent;
		battleButton.transform.localPosition = Vector3.zero;
		// Awake has already cached the icon during Instantiate, so SetSprite can swap it here.
		battleButton.SetSprite(spriteName);
		return battleButton;
	}

	private string iconName = string.Empty;

	public string IconName
	{
		get
		{
			return this.iconName;
		}
	}

	public Vector3 IconScale
	{
		get
		{
			// Any battle that is not a raid boss, raid mob or not, gets infoPanelMobScale.
			return Vector3.one * ((!this.battleData.IsRaidBoss) ? this.infoPanelMobScale : this.infoPanelBossScale);
		}
	}

	public void SetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			Debug.LogWarning("Sprite name not specified for BattleButton", this);
		}
		else
		{
			this.iconName = name;
			Managers.Sprite.SwapSprite(this.icon, TSprite.UI, name);
		}
	}

	public void SetTagSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			// Tag comes from the decoration, so this needs a raid boss or raid mob battle.
			this.Tag.gameObject.SetActive(false);
		}
		else
		{
			this.Tag.gameObject.SetActive(true);
			Managers.Sprite.SwapSprite(this.Tag, TSprite.UI, name);
		}
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void FlickerOff()
	{
		base.StartCoroutine(this.Coroutine_Fade(1f, false));
	}

	private IEnumerator Coroutine_Fade(float duration, bool fadeIn)
	{
		// With fadeIn false the lerp runs from 0 to 1 at t equal to remaining duration plus
		// offset, so alpha falls as duration counts down.
		float from = (!fadeIn) ? 0f : 1f;
		float to = (!fadeIn) ? 1f : 0f;
		while (duration > 0f)
		{
			this.icon.color = new Color(this.icon.color.r, this.icon.color.g, this.icon.color.b, Mathf.Lerp(from, to, duration + this.offset));
			duration -= Time.deltaTime;
			yield return null;
		}
		yield break;
	}

	private IEnumerator Coroutine_Flicker(float duration)
	{
		while (duration > 0f)
		{
			// PingPong keeps offset between 0 and 0.3, and the random factor on the next line
			// makes the countdown uneven.
			this.offset = Mathf.PingPong(duration * 5f, 0.3f);
			duration -= Time.deltaTime * UnityEngine.Random.value;
			yield return null;
		}
		yield break;
	}
}
