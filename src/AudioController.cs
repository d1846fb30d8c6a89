/*
 * Applies volume settings and plays audio in response to messages. Volume updates are converted
 * from linear values to decibels, set on exposed mixer parameters, then written back to the player
 * profile along with a save request. Stored profile volumes are reapplied after app load and after
 * the ARGO profile load. Music and sound-effect names are resolved to clips through the audio
 * manager.
 */
using UnityEngine.Audio;
using UnityEngine;

public class AudioController : AbstractMessenger
{
	protected AppConfig _appConfig;
	protected AudioManager _audioManager;
	protected MusicAudioSource _musicSource;
	protected SFXAudioSource _sfxSource;
	protected AudioMixer _mixer;

	public AudioController (MessageManager messageManager, AppConfig appConfig, AudioManager audioManager,
	                        AudioMixer mixer, MusicAudioSource musicSource, SFXAudioSource sfxSource)
	:base(messageManager)
	{
		_appConfig = appConfig;
		_audioManager = audioManager;
		_sfxSource = sfxSource;
		_musicSource = musicSource;
		_mixer = mixer;
		
		AddEventListeners();
		AddMessageSubscriptions();
	}

	protected void AddEventListeners()
	{

	}

	protected void AddMessageSubscriptions()
	{
		Subscribe(GameMessageConfig.APP_LOAD_COMPLETE, SetInitialAudioLevels);
		Subscribe(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE_COMPLETE, SetInitialAudioLevels);
		Subscribe(GameMessageConfig.UPDATE_MASTER_VOLUME, UpdateMasterVolume);
		Subscribe(GameMessageConfig.UPDATE_MUSIC_VOLUME, UpdateMusicVolume);
		Subscribe(GameMessageConfig.UPDATE_SFX_VOLUME, UpdateSFXVolume);
		Subscribe(GameMessageConfig.PLAY_MUSIC, PlayMusic);
		Subscribe(GameMessageConfig.PLAY_SOUND, PlaySoundEffect);
		Subscribe(GameMessageConfig.TOGGLE_MUSIC_FILTER, ToggleMusicFilter);
	}

	/// <summary>
	/// Uses 20 times log10 of the linear gain: 1 gives 0 dB, 0.5 gives about -6.02 dB and 0.1 gives
	/// -20 dB. Zero maps to -144 dB because log10(0) is negative infinity.
	/// </summary>
	protected float LinearToDecibels(float value)
	{
		float dB;
		
		if (value != 0f)
		{
			dB = 20f * Mathf.Log10(value);
		}
		else
		{
			dB = -144f;
		}
			
		return dB;
	}

	protected void SetInitialAudioLevels(object data)
	{
		// Each update call also writes the value back and sends SAVE_PLAYER_PROFILE, so this sends
		// three save requests. The profile values must be boxed floats, since the handlers unbox
		// them with a float cast.
		UpdateMusicVolume(_appConfig.playerProfile.musicVolume);
		UpdateSFXVolume(_appConfig.playerProfile.sfxVolume);
		UpdateMasterVolume(_appConfig.playerProfile.masterVolume);
	}

	protected void UpdateMasterVolume(object data)
	{
		// Unboxing needs a float exactly; a boxed double or int throws InvalidCastException.
		float newVolume = (float) data;
		float tempDb = LinearToDecibels(newVolume);
		_mixer.SetFloat("MasterVolume", tempDb);
		_appConfig.playerProfile.masterVolume = newVolume;
		SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
	}

	protected void StopAllSound(object data)
	{
		_musicSource.Pause();
		_sfxSource.Pause();
	}

	protected void PlayMusic(object data)
	{
		string tempName = (string) data;
		
		// A request for the current clip name is ignored, so repeated PLAY_MUSIC messages don't
		// restart the fade.
		if(_musicSource.currentClipName != tempName)
		{
			AudioClip tempClip = _audioManager.GetValue(tempName);
			_musicSource.FadeTo(tempClip, _appConfig.playerProfile.musicVolume);
		}
	}

	protected void PauseMusic(object data)
	{
		_musicSource.Pause();
	}

	protected void UpdateMusicVolume(object data)
	{
		float newVolume = (float) data;
		float tempDb = LinearToDecibels(newVolume);
		_mixer.SetFloat("MusicVolume", tempDb);
		_appConfig.playerProfile.musicVolume = newVolume;
		SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
	}

	protected void ToggleMusicFilter(object data)
	{
		bool filterOn = (bool)data;
		_musicSource.ToggleFilter(filterOn);
	}

	protected void PlaySoundEffect(object data)
	{
		string tempName = (string) data;
		AudioClip tempClip = _audioManager.GetValue(tempName);

		_sfxSource.Play(tempClip);
	}

	protected void UpdateSFXVolume(object data)
	{
		float newVolume = (float) data;
		float tempDb = LinearToDecibels(newVolume);
		_mixer.SetFloat("SFXVolume", tempDb);
		_appConfig.playerProfile.sfxVolume = newVolume;
		SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
	}
}
