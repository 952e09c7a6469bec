using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound effects loaded from Resources by path on first use and kept until ClearCache.
/// </summary>
public class SoundCache
{
    public static readonly SoundCache Instance = new SoundCache();

    readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

    public AudioClip GetClip(string key)
    {
        AudioClip clip;
        if (!_clips.TryGetValue(key, out clip))
        {
            clip = _clips[key] = Resources.Load<AudioClip>(key);
        }
        return clip;
    }

    public void ClearCache()
    {
        _clips.Clear();
    }
}
