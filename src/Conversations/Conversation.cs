/*
 * A conversation as read from a conversation file: its name and its nodes, the first of which is
 * where the conversation starts unless a start node is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Conversations
{
    [Serializable]
    public class Conversation
    {
        public string Name;
        public List<Node> Nodes = new List<Node>();

        /// <summary>
        /// The first node with this id, or null (logged) when there is none.
        /// </summary>
        public Node FindNode(string id)
        {
            foreach (Node node in Nodes)
            {
                if (node != null && node.Id == id)
                {
                    return node;
                }
            }

            Debug.LogError("Conversation " + Name + " has no node " + id);
            return null;
        }

        /// <summary>
        /// The node the conversation starts at: the first in the file, or null when it has none.
        /// </summary>
        public Node FindFirstNode()
        {
            return Nodes != null && Nodes.Count > 0 ? Nodes[0] : null;
        }
    }
}
