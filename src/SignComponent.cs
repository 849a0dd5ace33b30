/*
 * Tags objects with a signage type; SignLocator also carries a rarity, which is set at runtime and
 * not serialized by Unity.
 */
using System;
using UnityEngine;

public class SignComponent : MonoBehaviour
{
    public SignageType Type;
}

public class SignLocator : MonoBehaviour
{
    public SignageType Type;
    public Data.CardRarity Rarity { get; set; }
}
