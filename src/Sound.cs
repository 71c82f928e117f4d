/*
 * Serializable settings for one sound: type, clip, volume, loop flag and runtime source.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    public AudioType type;
    public AudioClip clip;
	[Range(0f,1f)]
	public float volume;
    [HideInInspector]
	public AudioSource source;
    public bool loop;
}
