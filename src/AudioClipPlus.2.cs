using System;
using UnityEngine;

/// <summary>
/// Serializable so a clip and its volume are set together in the Inspector.
/// </summary>
[System.Serializable]
public class AudioClipPlus
{
    public AudioClip audio;
    public float volume;
}
