/*
 * Pairs an audio clip with a playback volume, which defaults to 1.
 */
using System;
using UnityEngine;

[Serializable]
public partial class AudioClipPlus
{
	public AudioClip audio;
	public float volume;
	
	public AudioClipPlus()
	{
		volume = 1;
	}
	
	public virtual void Main()
	{
	}
}
