/*
 * Stores a serialized list of badge entries, each pairing a badge object and UI sprite with a
 * required tier count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TopTierBadgeData : ScriptableObject
{
    [Serializable]
    public class BadgeData
    {
        public UnityEngine.Object Badge;
        public int RequiredTierCount;
        public Sprite UIBadgeImage;
    }

    public List<BadgeData> Data;
}
