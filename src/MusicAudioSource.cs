using System.Collections;
using UnityEngine;

/// <summary>
/// Music player that cross-fades: the current clip fades out, then the new one starts and fades
/// in, FADE_TIME seconds each.
/// </summary>
[RequireComponent(typeof(AudioLowPassFilter))]
public class MusicAudioSource : AbstractAudioSource
{
    protected const float FADE_TIME = 0.5f;

    public void FadeTo(AudioClip clip, float volume)
    {
        StopAllCoroutines();
        StartCoroutine(Fade(clip, volume));
    }

    public void ToggleFilter(bool on)
    {
        GetComponent<AudioLowPassFilter>().enabled = on;
    }

    /// <summary>
    /// Each step waits a frame first, so a fade asked for before Start still finds the source.
    /// </summary>
    protected IEnumerator Fade(AudioClip clip, float volume)
    {
        yield return null;
        float startVolume = _source.volume;

        for (float t = 0f; t < FADE_TIME; t += Time.deltaTime)
        {
            _source.volume = Mathf.Lerp(startVolume, 0f, t / FADE_TIME);
            yield return null;
        }

        _source.clip = clip;
        _source.Play();

        for (float t = 0f; t < FADE_TIME; t += Time.deltaTime)
        {
            _source.volume = Mathf.Lerp(0f, volume, t / FADE_TIME);
            yield return null;
        }

        _source.volume = volume;
    }
}
