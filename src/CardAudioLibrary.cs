using UnityEngine;

/// <summary>
/// Plays the voice of a card, found by the name of its flavour image.
/// </summary>
public class CardAudioLibrary : ScriptableObject
{
    /// <summary>Audio event path with {0} for the flavour image's name.</summary>
    public string EventFormat = "GlobalAudio:SFX/Cards/{0}";

    /// <summary>Plays the card's voice; a card without one plays nothing.</summary>
    public void PlayCardSFX(string flavourSpriteName)
    {
        if (string.IsNullOrEmpty(flavourSpriteName))
        {
            return;
        }
        PersistentObjectComponent<AudioManager>.Instance.PlaySFX(string.Format(EventFormat, flavourSpriteName));
    }
}
