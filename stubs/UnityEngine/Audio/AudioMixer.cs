// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup (engine not present): assets that sources route to; no mixing.
namespace UnityEngine.Audio
{
    /// <summary>An audio mixer asset.</summary>
    public class AudioMixer : Object
    {
    }

    /// <summary>A group of an audio mixer that sources output to.</summary>
    public class AudioMixerGroup : Object
    {
    }
}
