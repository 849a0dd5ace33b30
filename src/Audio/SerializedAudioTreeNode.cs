using System;

namespace Audio
{
    /// <summary>
    /// Flat, serializable form of an AudioTreeNode: its children are indices into the library's
    /// node list.
    /// </summary>
    [Serializable]
    public class SerializedAudioTreeNode
    {
        /// <summary>Name of the node.</summary>
        public string Name;

        /// <summary>Event held by the node, if any.</summary>
        public AudioEvent Event;

        /// <summary>Sample held by the node, if any.</summary>
        public AudioSample Sample;

        /// <summary>Indices of the children in the library's node list.</summary>
        public int[] Children;
    }
}
