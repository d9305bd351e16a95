// Stand-in for the Unity engine: UnityEngine.Audio.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
