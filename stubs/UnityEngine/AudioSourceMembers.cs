// Stand-in for the Unity engine: the AudioSource members the scripts call (clip, loop, mute, isPlaying, Play, PlayOneShot,
// Stop), as extension members until AudioSource in Components.cs holds them itself (its own members then win).
// Nothing sounds: a source keeps its settings and whether it is playing.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class AudioSourceMembers
    {
        private class State { public AudioClip clip; public bool loop, mute, isPlaying; }
        private static readonly ConditionalWeakTable<AudioSource, State> sStates = new ConditionalWeakTable<AudioSource, State>();

        extension(AudioSource source)
        {
            public AudioClip clip { get { return sStates.GetOrCreateValue(source).clip; } set { sStates.GetOrCreateValue(source).clip = value; } }
            public bool loop { get { return sStates.GetOrCreateValue(source).loop; } set { sStates.GetOrCreateValue(source).loop = value; } }
            public bool mute { get { return sStates.GetOrCreateValue(source).mute; } set { sStates.GetOrCreateValue(source).mute = value; } }
            public bool isPlaying { get { return sStates.GetOrCreateValue(source).isPlaying; } }
            public void Play() { State s = sStates.GetOrCreateValue(source); s.isPlaying = s.clip != null; }
            public void Stop() { sStates.GetOrCreateValue(source).isPlaying = false; }
            public void PlayOneShot(AudioClip clip) { }
        }
    }
}
