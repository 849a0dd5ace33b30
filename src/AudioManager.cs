using System;
using Audio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Runs in the editor as well, so channels and libraries also exist outside play mode.
/// </summary>
[ExecuteInEditMode]
public class AudioManager : PersistentObjectComponent<AudioManager>
{
    /// <summary>
    /// Provides all information about an individual channel, not required to play sound, but useful if you want to reference
    /// an audio source for channel stealing etc.
    /// </summary>
    [Serializable]
    public class AudioChannel
    {
        /// <summary>
        /// Audiosource reference
        /// </summary>
        public AudioSource Source;

        /// <summary>
        /// Assigned event for checking playing event, and retrieving pitch and volume information
        /// </summary>
        [NonSerialized]
        public AudioPlayingEvent Event;

        /// <summary>
        /// Determine how long channel has been playing
        /// </summary>
        [NonSerialized]
        public float PlayTime = 0f;
    }


    /// <summary>
    /// allow master volume control of music
    /// </summary>
    public AudioMixer Mixer;
    public AudioMixerGroup MusicMainMixerGroup;
    public AudioMixerGroup SFXMainMixerGroup;

    /// <summary>
    /// Where to look in the resources folder for libraries
    /// </summary>
    public string LibraryPath;

    /// <summary>
    /// Shortcut for loading preloaded assets
    /// </summary>
    public string[] PreloadedLibraries;

    public int NumberOfSFXChannels;
    public int NumberOfMusicChannels;

    /// <summary>
    /// Array full of all the music audiosources
    /// </summary>
    public AudioChannel[] MusicChannels;

    /// <summary>
    /// Array full of all the sound effect audiosources
    /// </summary>
    public AudioChannel[] SFXChannels;




    private Dictionary<string, AudioLibrary> m_libraries;

    private List<AudioPlayingEvent> m_playingEvents = new List<AudioPlayingEvent>();
    private List<AudioPlayingEvent> m_stoppedEvents = new List<AudioPlayingEvent>();

    private float m_musicVolume;
    private float m_sfxVolume;

    private bool m_muteMusic;
    private bool m_muteSFX;

    


    /// <summary>
    /// Storage keys for the player's saved mute and volume choices. Changing them loses previously
    /// saved settings.
    /// </summary>
    static string MusicMuteProfileKey = "MUSMute";
    static string SFXMuteProfileKey = "SFXMute";
    static string MusicVolumeProfileKey = "MUSVol";
    static string SFXVolumeProfileKey = "SFXVol";
    public bool MuteMusic
    {
        get { return m_muteMusic; }
        set 
        {
            m_muteMusic = value;
            MelriLor.Core.Storage.KeyValueStorage.SetValue(MusicMuteProfileKey, m_muteMusic);
            UpdateMusicVolume();
        }
    }

    public bool MuteSFX
    {
        get { return m_muteSFX; }
        set 
        {
            m_muteSFX = value;
            MelriLor.Core.Storage.KeyValueStorage.SetValue(SFXMuteProfileKey, m_muteSFX);
            UpdateSFXVolume();
        }
    }

    /// <summary>
    /// The getter reports 0 while muted but keeps the stored volume, so unmuting restores it. Only
    /// the mute flag reaches the sources.
    /// </summary>
    public float MusicVolume
    {
        get { return m_muteMusic ? 0 : m_musicVolume; }
        set 
        {
            m_musicVolume = value;
            MelriLor.Core.Storage.KeyValueStorage.SetValue(MusicVolumeProfileKey, m_musicVolume);
            UpdateMusicVolume();
        }
    }

    public float SFXVolume
    {
        get { return m_muteSFX ? 0 : m_sfxVolume; }
        set 
        {
            m_sfxVolume = value;
            MelriLor.Core.Storage.KeyValueStorage.SetValue(SFXVolumeProfileKey, m_sfxVolume);
            UpdateSFXVolume();
        }
    }


    /// <summary>
    /// Creates the music channels and loads preloaded assets
    /// </summary>
    void OnEnable()
    {
        #region Music Channels
        // Create music channels if channel array hasn't been created already
        if (MusicChannels == null || MusicChannels.Length < NumberOfMusicChannels)
        {
            MusicChannels = new AudioChannel[NumberOfMusicChannels];
        }

        // Create gameobjects for music channels if they don't exist already
        for (int i = 0; i < NumberOfMusicChannels; i++)
        {
            if (MusicChannels[i] == null)
            {
                GameObject c = new GameObject();

                c.transform.parent = transform;
                c.name = string.Format("Music Channel {0}", i);

                MusicChannels[i] = new AudioChannel();
                MusicChannels[i].Source = c.AddComponent<AudioSource>();
                MusicChannels[i].Source.playOnAwake = false;
            }
        }
        #endregion

        #region SFX Channels
        // Create sound effect channels if channel array hasn't been created already
        if (SFXChannels == null || SFXChannels.Length < NumberOfSFXChannels)
        {
            SFXChannels = new AudioChannel[NumberOfSFXChannels];
        }


        // Create gameobjects for SFX channels if they don't exist already
        for (int i = 0; i < NumberOfSFXChannels; ++i)
        {
            if (SFXChannels[i] == null)
            {
                GameObject c = new GameObject();

                c.transform.parent = transform;
                c.name = string.Format("SFX Channel {0}", i);

                SFXChannels[i] = new AudioChannel();
                SFXChannels[i].Source = c.AddComponent<AudioSource>();
                SFXChannels[i].Source.playOnAwake = false;
            }
        }
        #endregion

        // Initialise library storage.
        if (m_libraries == null) m_libraries = new Dictionary<string, AudioLibrary>();

        // This throws when PreloadedLibraries is null.
        foreach (string libName in PreloadedLibraries)
        {
            LoadLibrary(libName);
        }
    }

    /// <summary>
    /// Saved settings are read in Start, after OnEnable has created the channels that
    /// UpdateMusicVolume and UpdateSFXVolume iterate over.
    /// </summary>
    void Start()
    {
        m_sfxVolume = (float)MelriLor.Core.Storage.KeyValueStorage.GetValue(SFXVolumeProfileKey, 1f);
        m_musicVolume = (float)MelriLor.Core.Storage.KeyValueStorage.GetValue(MusicVolumeProfileKey, 1f);
        m_muteSFX = (bool)MelriLor.Core.Storage.KeyValueStorage.GetValue(SFXMuteProfileKey, false);
        m_muteMusic = (bool)MelriLor.Core.Storage.KeyValueStorage.GetValue(MusicMuteProfileKey, false);
        UpdateMusicVolume();
        UpdateSFXVolume();
    }

    /// <summary>
    /// Updates each of the audio events so fades progress over time.
    /// NOTE: AudioEvents won't work with Time, since Time will be in seconds, which is only useful for X axis of animation.
    /// If we want to match up fade durations to Y axis as well, we need to use DSPTime, which is 0-1 unit. The Y value doesn't
    /// really need to be updated that often anyway
    /// </summary>
    public void Update()
    {
        foreach (var playing in m_playingEvents)
        {
            if (playing.IsPlaying)
            {
                playing.Update();
            }
            else
            {
                // Stopped events are only queued here, because removing from the list being
                // iterated would throw.
                RemovePlayingEvent(playing);
            }
        }

        // RemoveRange is passed a list of items, so it relies on an extension that removes each
        // stopped event.
        m_playingEvents.RemoveRange(m_stoppedEvents);
        m_stoppedEvents.Clear();
    }

    public void AddPlayingEvent(AudioPlayingEvent e)
    {
        // The check avoids adding an event twice when a looping event replays and registers itself
        // again.
        if (!m_playingEvents.Contains(e))
        {
            m_playingEvents.Add(e);
        }
    }

    public void RemovePlayingEvent(AudioPlayingEvent e)
    {
        if (!m_stoppedEvents.Contains(e))
        {
            m_stoppedEvents.Add(e);
        }
    }

    void UpdateMusicVolume()
    {
        foreach (var channel in MusicChannels)
        {
            channel.Source.mute = m_muteMusic;
        }
    }

    void UpdateSFXVolume()
    {
        foreach (var channel in SFXChannels)
        {
            channel.Source.mute = m_muteSFX;
        }
    }

    /// <summary>
    /// Play the sound effect with the given name
    /// </summary>
    public IPlayingAudioEvent PlaySFX(string name)
    {
        var node = FindEvent(name);
        // A missing name or a node without an event returns null rather than throwing.
        if (node == null || node.Event == null) return null;

        return node.Event.Play();
    }

    public IPlayingAudioEvent PlaySFXWithParameter(string name, int param)
    {
        var node = FindEvent(name);
        if (node == null || node.Event == null) return null;

        // The parameter is stored on the shared play mode, so it also affects later plays of this
        // event that are made without a parameter.
        node.Event.PlayMode.SetParameter(param);
        return node.Event.Play();
    }

    public void SetEventParameter(string name, int param)
    {
        var node = FindEvent(name);
        if (node == null || node.Event == null) return;

        node.Event.PlayMode.SetParameter(param);
    }

    public void RestartEvent(string name)
    {
        var node = FindEvent(name);
        if (node == null || node.Event == null) return;

        node.Event.PlayMode.Restart();
    }

    /// <summary>
    /// Reached from m_playingEvents, so a playing event that never registered is not stopped.
    /// </summary>
    public void StopAllSFX(bool immediate = false)
    {
        foreach (var e in m_playingEvents)
        {
            if (!e.IsMusic) e.Stop(immediate);
        }
    }

    /// <summary>
    /// Play a music track with the given name
    /// </summary>
    public IPlayingAudioEvent PlayMusic(string name, bool stopOther = true, bool stopImmediate = false)
    {
        var node = FindEvent(name);

        if (node == null || node.Event == null) return null;

        // stop any other playing music
        AudioPlayingEvent musicAlreadyPlaying = null;

        foreach (var channel in MusicChannels)
        {
            if (channel.Event != null)
            {
                // Finds whether this event is already on a music channel so it can continue
                // instead of starting a second copy.
                if (channel.Event.Event == node.Event) musicAlreadyPlaying = channel.Event;
                if (stopOther) channel.Event.Stop(stopImmediate);
            }
        }

        if (musicAlreadyPlaying != null)
        {
            // When it is already playing, continuePrevious returns early and the music carries on.
            // If it was just given an immediate stop, the same sample restarts.
            musicAlreadyPlaying.Play(true);
            return musicAlreadyPlaying;
        }
        else
        {
            return node.Event.Play();
        }
    }

    public void StopAllMusic(bool immediate = false)
    {
        foreach (var e in m_playingEvents)
        {
            if (e.IsMusic) e.Stop(immediate);
        }
    }

    AudioTreeNode FindEvent(string name)
    {
        // A "library:event" name searches only that library. When the library is not loaded, the
        // unprefixed name falls through to a search of every library.
        string[] split = name.Split(':');

        // if the audio event has a library path, use that otherwise search all libraries
        if (split.Length > 1)
        {
            name = split[1];

            if (m_libraries.ContainsKey(split[0]))
            {
                AudioLibrary lib = m_libraries[split[0]];
                return lib.Events.GetNodeByName(name);
            }
        }

        // search all libraries
        foreach (var lib in m_libraries.Values)
        {
            AudioTreeNode node = lib.Events.GetNodeByName(name);
            if (node != null) return node;
        }

        return null;
    }

    #region Channel management
    /// <summary>
    /// Finds a free audiosource to play audio
    /// </summary>
    public AudioChannel FindFreeChannel(bool isMusic, ChannelSelection selection)
    {
        // A free channel is one whose Event is null. Otherwise, only channels that are not
        // looping-and-playing can be stolen, and FreeOnly never steals.
        AudioChannel[] channels = isMusic ? MusicChannels : SFXChannels;

        AudioChannel priorityChannel = null;

        foreach (var channel in channels)
        {
            if (channel.Event == null)
            {
                // The routing is reset to the main group because a clip's mixer override from an
                // earlier play stays on the source.
                channel.Source.outputAudioMixerGroup = isMusic ? MusicMainMixerGroup : SFXMainMixerGroup;
                return channel;
            }

            if (selection == ChannelSelection.StealOldest)
            {
                if (!channel.Source.isPlaying || !channel.Source.loop)
                {
                    // The longest PlayTime wins, which is the channel that started earliest.
                    if (priorityChannel == null || priorityChannel.PlayTime < channel.PlayTime)
                        priorityChannel = channel;
                }
            }
            else if (selection == ChannelSelection.StealQuietest)
            {
                if (!channel.Source.isPlaying || !channel.Source.loop)
                {
                    // The lowest current source volume wins, which already includes fades.
                    if (priorityChannel == null || priorityChannel.Source.volume > channel.Source.volume)
                        priorityChannel = channel;
                }
            }
        }

        // If no free channel, steal one.
        if (priorityChannel != null)
        {
            // The stolen channel's old event keeps this pair but stops claiming it once the new
            // event reassigns Event.
            priorityChannel.Source.Stop();
            priorityChannel.Source.clip = null;
            priorityChannel.Source.outputAudioMixerGroup = isMusic ? MusicMainMixerGroup : SFXMainMixerGroup;
        }

        // A null result means the clip is skipped.
        return priorityChannel;
    }
    #endregion

    /// <summary>
    /// Loads a library from the resources folder.  Includes the library path.
    /// 
    /// example:
    /// LoadLibrary("Effects");
    /// </summary>
    public void LoadLibrary(string libName)
    {
        // LibraryPath is joined directly, so it needs its own trailing separator. The library is
        // keyed by its asset name, not by libName, and UnloadLibrary and "lib:" lookups use that
        // key.
        AudioLibrary lib = Resources.Load<AudioLibrary>(LibraryPath + libName);
        if (lib == null) return;
        m_libraries[lib.name] = lib;
    }

    /// <summary>
    /// Unloads a library from the audio manager's reference dictionary and also remove it from the resources manager
    /// </summary>
    public void UnloadLibrary(string libName)
    {
        if (m_libraries.ContainsKey(libName))
        {
            Resources.UnloadAsset(m_libraries[libName]);
            m_libraries.Remove(libName);
        }
    }
}
