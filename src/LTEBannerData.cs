/*
 * Holds banner appearance settings for each event name in a ScriptableObject and looks them up by
 * name. OnEnable copies the serialized list into a non-serialized dictionary. The indexer falls
 * back to the default entry for unknown names.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LTEBannerData : ScriptableObject
{
    [Serializable]
    public class BannerData
    {
        public string      ButtonText = "ID_EVENT_BUTTON";
        public string      EventName = "Default";

        public Color       TextColor;
        public Color       BannerColor;

        public Color       ButtonColor;
        public Color       ButtonTextColor;
        public Color       ButtonShineColor;
        public string      ButtonTrigger = "inbox.goto_multiplayer";  
        public Boolean     IsTournament;
    };

    [System.NonSerialized]
    public Dictionary< string, BannerData > BannerEntryData = new Dictionary< string, BannerData >();
    [SerializeField]
    BannerData m_defaultBannerData;
    [SerializeField]
    List< BannerData > m_bannerData = new List< BannerData >();

    void OnEnable()
    {
        // The first entry for an EventName wins and later duplicates are ignored. The dictionary
        // is only added to here, never cleared.
        foreach( var entry in m_bannerData )
        {
            if( !BannerEntryData.ContainsKey( entry.EventName ) )
            {
                BannerEntryData.Add( entry.EventName, entry );
            }
        }
    }

    public BannerData this[string eventName]
    {
        get
        {
            BannerData entry = null;
            if (BannerEntryData.TryGetValue(eventName, out entry))
            {
                return entry;
            }
            return m_defaultBannerData;
        }
    }
}
