using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Audio manager.
/// Manages music and sound fx sources.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Audio Manager")]
public class AudioManager : GameManager
{
    /// <summary>
    /// The music source.
    /// </summary>
    public AudioSource musicSource;

	/// <summary>
	/// The music source.
	/// </summary>
	public AudioSource musicSource2;

    /// <summary>
    /// The soundfx source.
    /// </summary>
    public AudioSource soundfxSource;

    /// <summary>
    /// Soundbank for all audio clips in the game.
    /// </summary>
    public Dictionary<string, AudioClip> SoundBank;

    /// <summary>
    /// The default sound.
    /// </summary>
    public AudioClip DefaultSound;

    /// <summary>
    /// The name of BGM in "Audio/Music/"
    /// </summary>
	public string BGMusic;

    /// <summary>
    /// The name of BGM in "Audio/Music/"
    /// </summary>
	public string BGCombat;

    /// <summary>
    /// The name of BGM in "Audio/Music/"
    /// </summary>
    public string BGBoss;

    /// <summary>
    /// The name of victory music in "Audio/Music/"
    /// </summary>
    public string BGVictory;

	/// <summary>
    /// The name of defeat music in "Audio/Music/"
    /// </summary>
    public string BGDefeat;

    /// <summary>
    /// The amount of time to fade in and out between tracks.
    /// </summary>
	public float MusicCrossFadeTime = 2.0f;

	/// <summary>
	/// The active music source.
	/// </summary>
	protected AudioSource _activeMusicSource;

	/// <summary>
	/// The inactive music source.
	/// </summary>
	protected AudioSource _inactiveMusicSource;

	/// <summary>
	/// Workaround for compensating for the Brightskies Ads plugin resuming app after loading
	/// target market. If _appResuming, do not fade in back music.
	/// </summary>
	protected bool _appResuming = false;

	/// <summary>
	/// True while a crossfade tween between the music sources is running.
	/// </summary>
	private bool _crossFading = false;

    public bool MusicMuted
    {
        get
        {
            // Reports muted only when both sources are muted, since either may be the active one
            // after a crossfade.
            return musicSource.mute && musicSource2.mute;
        }
        set
        {
            musicSource.mute = value;
			musicSource2.mute = value;
        }
    }

    public bool SoundMuted
    {
        get
        {
            return soundfxSource.mute;
        }
        set
        {
            soundfxSource.mute = value;
        }
    }

    public override void Startup()
    {
        Messenger.AddListener("PLAYER_SETTING_UPDATED", new Callback(OnPlayerSettingUpdated));

		// The two sources swap roles after each crossfade; musicSource is not always the one
		// playing.
		_activeMusicSource = musicSource;
		_inactiveMusicSource = musicSource2;

        SoundBank = new Dictionary<string, AudioClip>();

        // Mute flags are applied before starting music so the default track obeys the player's
        // settings from its first frame.
        OnPlayerSettingUpdated();
        PlayDefaultMusic();

        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        Messenger.RemoveListener("PLAYER_SETTING_UPDATED", new Callback(OnPlayerSettingUpdated));
        _status = TManagerStatus.Shutdown;
    }

    private void OnPlayerSettingUpdated()
    {
        SoundMuted = !Managers.Player.SoundSetting;
        MusicMuted = !Managers.Player.MusicSetting;
    }

	void OnApplicationPause(bool paused)
	{
		// A resume fade already in progress is left alone so a second pause or resume does not
		// restart it.
		if(_appResuming || _activeMusicSource == null)
		{
			return;
		}

		if(paused)
		{
			_activeMusicSource.volume = 0.0f;
		}
		else
		{
			// Set before the fade and cleared only in FadeResumeComplete, so pause events during
			// the delayed fade are ignored.
			_appResuming = true;
			DoResumeFade();
		}
	}

	private void DoResumeFade()
	{
		if(_activeMusicSource == null)
		{
			_appResuming = false;
			return;
		}

		_activeMusicSource.volume = 0.0f;
		
		Hashtable parameters = new Hashtable();
		// The tween starts at 0.1 rather than 0, so volume jumps from 0 to 0.1 when the fade
		// begins after the 1.8 s delay.
		parameters.Add("from" , 0.1f);
		parameters.Add("to" , 1.0f);
		parameters.Add("delay", 1.8f); // some values after onaplicationpause
		parameters.Add("time" , MusicCrossFadeTime);
		parameters.Add("onupdate", "FadeResumeCallBack");
		parameters.Add("oncomplete", "FadeResumeComplete");
		iTween.ValueTo(gameObject, parameters);
	}
	
	private void FadeResumeCallBack(float newValue)
	{
		_activeMusicSource.volume = newValue;
	}
	
	private void FadeResumeComplete()
	{
		_appResuming = false;
	}


    public void MuteAll()
    {
        MusicMuted = true;
        SoundMuted = true;
    }

    #region music api
    public void PlayBossMusic()
    {
        PlayMusic(BGBoss);
    }

    public void PlayCombatMusic()
    {
        PlayMusic(BGCombat);
    }

    public void PlayDefaultMusic()
    {
        PlayMusic(BGMusic);
    }

    public void PlayVictoryMusic()
    {
        PlayMusic(BGVictory);
    }

	public void PlayDefeatMusic()
	{
		PlayMusic(BGDefeat);
	}

	public void PlayMusic(string clipname)
	{
		// A missing resource yields a null clip, which is then assigned and played as silence.
		object music = Resources.Load("Audio/Music/" + clipname);
		PlayMusic(music as AudioClip);
	}

	public void PlayMusic(AudioClip clip)
	{
		if(musicSource == null)
		{
			Debug.LogError("music source not set");
			return;
		}

		// Prevents restarting a track that is already playing on either source, including one
		// mid-crossfade.
		if((_activeMusicSource.clip == clip && _activeMusicSource.isPlaying)
			|| (_inactiveMusicSource.clip == clip && _inactiveMusicSource.isPlaying))
		{
			// clip.name throws here if clip is null and a source with no clip is still playing.
			Debug.Log("Cannot play music " + clip.name + " because it is already playing.");
			return;
		}

		// The new track always starts on the inactive source; FadeComplete then swaps roles so it
		// becomes active.
		if(_crossFading)
		{
			iTween.StopByName(gameObject, "MusicCrossFade");
			FadeCallBack(1.0f);
			FadeComplete();
		}
		_inactiveMusicSource.clip = clip;
		_inactiveMusicSource.Play();

		
		if(_activeMusicSource.isPlaying)
		{
			DoFade();
		}
		else
		{
			// no active audio sources
			FadeCallBack(1.0f);
			FadeComplete();
		}
	}

	public void DoFade()
	{
		Debug.Log("Fading music out");
		_inactiveMusicSource.volume = 0.0f;
		
		Hashtable parameters = new Hashtable();
		// Over MusicCrossFadeTime the new track rises 0.1 to 1 while the old falls 0.9 to 0; at
		// the midpoint about 0.55 and 0.45.
		parameters.Add("from" , 0.1f);
		parameters.Add("to" , 1.0f);
		parameters.Add("time" , MusicCrossFadeTime);
		parameters.Add("onupdate", "FadeCallBack");
		parameters.Add("oncomplete", "FadeComplete");
		parameters.Add("name", "MusicCrossFade");
		_crossFading = true;
		iTween.ValueTo(gameObject, parameters);
	}

	private void FadeCallBack(float newValue)
	{
		_inactiveMusicSource.volume = newValue;
		_activeMusicSource.volume = 1.0f - newValue;
	}
	
	private void FadeComplete()
	{
		// The old track is stopped before the swap, so after this _activeMusicSource is always the
		// one just faded in.
		_crossFading = false;
		_activeMusicSource.Stop();
		AudioSource temp = _inactiveMusicSource;
		_inactiveMusicSource = _activeMusicSource;
		_activeMusicSource = temp;
	}

	public void StopMusic()
	{
		_activeMusicSource.Stop();
	}

	public void PauseMusic()
	{
		_activeMusicSource.Pause();
	}

	public void DuckMusic(bool duck, float time)
	{
        StartCoroutine(Duck(duck ? 0.05f : 1.0f, time));
    }

    private IEnumerator Duck(float target, float duration)
    {
        // Starts from the current volume, so calling again mid-duck continues from wherever the
        // last one left off.
        float original = _activeMusicSource.volume;

        float time = 0;
        while(time < duration)
        {
            _activeMusicSource.volume = Mathf.Lerp(original, target, time / duration);
            // Each step is capped at 0.05 s, so a long frame stretches the duck in real time
            // rather than jumping ahead.
            time += Mathf.Min(0.05f,Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        // Sets the exact target at the end, since the loop stops before time reaches duration.
        _activeMusicSource.volume = target;
    }
    #endregion

    #region sound api
    /// <summary>
    /// Plays the sound.
    /// </summary>
    /// <param name='clip'>
    /// Audio Clip.
    /// </param>
    public void PlaySound(AudioClip clip)
    {
		PlaySound(clip, true);
	}

	public void PlaySound(AudioClip clip, bool playDefault)
	{
        if(SoundMuted)
        {
            return;
        }

		// A null clip with playDefault plays DefaultSound, then still falls through and may set
		// the fx source to null.
		if(clip == null && playDefault)
		{
			PlaySoundDefault();
		}

		// A busy fx source is not interrupted; overlapping sounds are played one-shot at the world
		// origin instead.
		if(soundfxSource != null && !soundfxSource.isPlaying)
        {
            soundfxSource.clip = clip;
            soundfxSource.Play();
        }
        else if(clip != null)
        {
            AudioSource.PlayClipAtPoint(clip, Vector3.zero);
        }
    }

    public void PlaySound(string clipName)
    {
		PlaySound(clipName, true);
	}

	public void PlaySound(string clipName, bool playDefault)
	{
        if(SoundBank == null)
        {
            return;
        }

        AudioClip clip = null;
        if(SoundBank.ContainsKey(clipName))
        {
            clip = SoundBank[clipName];
        }
        else
        {
            // Loaded clips are cached in SoundBank by name; missing resources are not cached and
            // are looked up again on each call.
            object resourceObj = Resources.Load("Audio/" + clipName);
            if(resourceObj == null)
            {
                Debug.Log ("Missing sound: " + clipName);
                return;
            }

            clip = resourceObj as AudioClip;
            SoundBank[clipName] = clip;
        }

        if(clip != null)
        {
			PlaySound(clip);
        }
    }

    public void PlaySoundDefault()
    {
        if(DefaultSound == null)
        {
            return;
        }

        PlaySound(DefaultSound);
    }
    #endregion
}
