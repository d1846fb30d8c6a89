/*
 * Loaded audio clips by name; an unknown name gives null.
 */
using UnityEngine;

public class AudioManager : DataManager<AudioClip>
{
}
