using UnityEngine;

/// <summary>
/// This is an attribute used for inspectors.  Add it to any AudioEvent fields to see whether the select is
/// for Music channels.
/// </summary>
public class AudioEventAttribute : PropertyAttribute
{
    /// <summary>
    /// Both are on by default, so the plain attribute accepts music and sound effect events alike.
    /// </summary>
    public AudioEventAttribute(bool allowSFX = true, bool allowMusic = true)
    {
        AllowSFX = allowSFX;
        AllowMusic = allowMusic;
    }

    public bool AllowSFX { get; set; }
    public bool AllowMusic { get; set; }
}
