/*
 * Named tree of audio events and samples addressed by slash paths: GetNodeByName walks down
 * through the children one path segment at a time, and GetNodePath builds the path back up through
 * Parent links.
 */
using System;
using System.Collections.Generic;


namespace Audio
{
    public class AudioTreeNode
    {
        public AudioTreeNode()
        {
        }

        public AudioTreeNode(string name)
        {
            Name = name;
        }

        public AudioEvent Event;
        public AudioSample Sample;
        public AudioTreeNode Parent;
        public string Name = "New Audio Node";
        public static char[] PathSeparators = { '/', '\\' };

        public List<AudioTreeNode> Children = new List<AudioTreeNode>();

        public AudioTreeNode GetNodeByName(string name)
        {
            // Splitting into at most two parts keeps the rest of the path whole, so "A/B/C" finds
            // child A and recurses with "B/C"; either slash or backslash separates, and the first
            // child with a matching name wins.
            string[] split = name.Split(PathSeparators, 2);
            foreach (var node in Children)
            {
                if (node.Name == split[0])
                {
                    if (split.Length > 1)
                    {
                       return node.GetNodeByName(split[1]); 
                    }
                    else
                    {
                        return node;
                    }
                }
            }

            return null;
        }

        public string GetNodePath()
        {
            if (Parent == null)
            {
                return Name;
            }
            else
            {
                return string.Format("{0}/{1}", Parent.GetNodePath(), Name);
            }
        }
    }
}
