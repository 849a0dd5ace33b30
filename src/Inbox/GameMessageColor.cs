using System;
using UnityEngine;

namespace Inbox
{
    /// <summary>
    /// How the inbox shows one kind of message: its icon, colour and whether its timer shows.
    /// </summary>
    [Serializable]
    public class GameMessageColor
    {
        /// <summary>Kind of message this applies to.</summary>
        public GameMessageType GameMessageType;

        /// <summary>Icon shown beside the message.</summary>
        public Sprite Icon;

        /// <summary>Colour of the entry.</summary>
        public Color Color;

        /// <summary>Whether the entry hides its expiry timer.</summary>
        public bool DisablesTimer;
    }
}
