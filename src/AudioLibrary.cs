using System;
using Audio;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a persistant resource which stores all the audio events and samples a project needs.  Simply create an audio
/// library resource, and place a Resources folder somewhere in the project folder. Make sure the library has as name which
/// will be the path of the library relative to the Resources folder itself.
/// 
/// Example:
///   BaseAudio -- AudioLibras/Effects.asset
///   
/// Something like this would need to be loaded by playing the effect:
///   AudioManager.Instance.PlaySFX("Effects:boom");
/// 
/// </summary>
public class AudioLibrary : ScriptableObject, ISerializationCallbackReceiver
{
    /// <summary>
    /// Stores the position of the root in Nodes, because the tree itself is rebuilt from that flat
    /// list.
    /// </summary>
    [SerializeField]
    private int eventsIndex; //Used for serialization
    [SerializeField]
    private int samplesIndex; //Used for serialization

    [NonSerialized]
    public AudioTreeNode Events = new AudioTreeNode("Events");
    [NonSerialized]
    public AudioTreeNode Samples = new AudioTreeNode("Samples");

    public List<SerializedAudioTreeNode> Nodes = new List<SerializedAudioTreeNode>();

    /// <summary>
    /// Unity does not serialize the tree, so it is rebuilt from the flat node list after each load.
    /// </summary>
    public void OnAfterDeserialize()
    {
        Events = ReadNodeFromSerialization(eventsIndex);
        Samples = ReadNodeFromSerialization(samplesIndex);
    }

    public void OnBeforeSerialize()
    {
        // The list is cleared first so the written indices start from 0 and match eventsIndex and
        // samplesIndex.
        Nodes.Clear();
        eventsIndex = WriteNodeToSerialization(Events);
        samplesIndex = WriteNodeToSerialization(Samples);
    }

    /// <summary>
    /// Rebuilds a node and its subtree recursively. A missing index is logged and returns null, and
    /// a missing child leaves the null child to be dereferenced when its Parent is set.
    /// </summary>
    AudioTreeNode ReadNodeFromSerialization(int index)
    {
        if (index >= Nodes.Count)
        {
            Debug.Log(string.Format("Error deserializing {0} - Node {1} doesn't exist", name, index));
            return null;
        }

        AudioTreeNode node = new AudioTreeNode(Nodes[index].Name);
        node.Event = Nodes[index].Event;
        node.Sample = Nodes[index].Sample;

        foreach (int index2 in Nodes[index].Children)
        {
            var child = ReadNodeFromSerialization(index2);
            child.Parent = node;
            node.Children.Add(child);
        }

        return node;
    }

    /// <summary>
    /// Children are written before their parent, so a parent's index is always higher than its
    /// children's and the returned index points to the subtree root.
    /// </summary>
    int WriteNodeToSerialization(AudioTreeNode node)
    {
        SerializedAudioTreeNode serNode;
        serNode = new SerializedAudioTreeNode();
        serNode.Name = node.Name;
        serNode.Event = node.Event;
        serNode.Sample = node.Sample;
        serNode.Children = new int[node.Children.Count];
        for (int i = 0; i < node.Children.Count; i++)
        {
            serNode.Children[i] = WriteNodeToSerialization(node.Children[i]);
        }
        Nodes.Add(serNode);
        return Nodes.Count - 1;
    }

}
