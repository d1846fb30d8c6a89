/*
 * Loads every AudioClip in the AudioLibrary Resources folder on first request and serves them
 * keyed by clip name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesAudioLoader {

	protected AudioClip[] _audioClips;
	protected Dictionary<string, AudioClip> _audioDictionary;

	public ResourcesAudioLoader () {
		_audioClips = new AudioClip[0];
	}

	public Dictionary<string, AudioClip> GetAudioClips(){
		// An empty array means not loaded, so if the folder holds no clips LoadAll runs again on
		// every call.
		if(_audioClips.Length == 0){
			LoadAudio ();
		}
		return _audioDictionary;
	}

	protected void LoadAudio () {
		_audioClips = Resources.LoadAll<AudioClip> ("AudioLibrary");
		_audioDictionary = new Dictionary<string, AudioClip> ();

		foreach (AudioClip ac in _audioClips) {
			_audioDictionary.Add (ac.name, ac);
		}
	}

}
