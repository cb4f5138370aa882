/*
 * One node of a conversation as read from the conversation files: its id (also the localization
 * key and voice clip name), the body, the body metadata script, and the choices with their ids,
 * metadata and the node id each choice leads to (Outputs pair with Choices by index; "" ends the
 * conversation).
 */
using System;
using System.Collections.Generic;

namespace Conversations
{
    [Serializable]
    public class Node
    {
        public string Id;
        public string Body;
        public string BodyMetadata;
        public List<string> Choices = new List<string>();
        public List<string> ChoiceIds = new List<string>();
        public List<string> ChoiceMetadatas = new List<string>();
        public List<string> Outputs = new List<string>();

        /// <summary>
        /// A copy with its own lists, so hiding choices on the copy leaves this node as it is.
        /// </summary>
        public Node Copy()
        {
            Node copy = (Node)MemberwiseClone();
            copy.Choices = CopyList(Choices);
            copy.ChoiceIds = CopyList(ChoiceIds);
            copy.ChoiceMetadatas = CopyList(ChoiceMetadatas);
            copy.Outputs = CopyList(Outputs);
            return copy;
        }

        static List<string> CopyList(List<string> list)
        {
            return list == null ? new List<string>() : new List<string>(list);
        }
    }
}
