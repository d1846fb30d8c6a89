using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public abstract class AbstractAudioSource:MonoBehaviour
{
	/// <summary>
	/// Assigned only in Start, so Play or Pause called earlier hits a null reference.
	/// </summary>
	protected AudioSource _source; 

	public string currentClipName {
		// Returns an empty string, never null, when source or clip is missing.
		get {return (_source && _source.clip)? _source.clip.name : string.Empty;}
	}
	
	/// <summary>
	/// Overrides must call base.Start, or _source stays unassigned.
	/// </summary>
	protected virtual void Start ()
	{
		// Reference the component.
		_source = GetComponent<AudioSource>();
	}
		
	// Use this for playing a given clip if it exists.
	public virtual void Play (AudioClip clip = null)
	{ 
		if(clip != null)
		{
			_source.clip = clip;
		}
		
		// Play clip if it exists. 
		// It may be because include playing clip in a function or source.clip is null, it can make problems, it avoid the warn about no clip is playing.
		if(_source.clip != null)
		{
			// Play clip.
			_source.Play();
		}
	}
	
	// Use this for pausing a music.
	public virtual void Pause ()
	{
		if (_source.isPlaying)
		{
			// Pause music.
			_source.Pause();
		}
	}
}
