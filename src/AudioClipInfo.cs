using UnityEngine;

/// <summary>
/// A clip a scene plays as it opens (SceneAudioManager), looping or once.
/// </summary>
[System.Serializable]
public class AudioClipInfo {
    public AudioClip clip;
    public bool loop;
}
