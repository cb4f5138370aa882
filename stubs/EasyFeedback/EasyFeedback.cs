// Stand-in for the Easy Feedback asset (EasyFeedback: Trello-backed bug report form): the API data types and a form that opens; the feedback service is not reached.
using System;
using UnityEngine;

namespace EasyFeedback
{
    public class FeedbackForm : MonoBehaviour
    {
        // The form's panel, shown by Show.
        public GameObject Form;

        public bool IsOpen { get; private set; }

        public void Show()
        {
            IsOpen = true;
            if (Form != null) Form.SetActive(true);
        }
    }
}

namespace EasyFeedback.APIs
{
    [Serializable]
    public struct Board
    {
        public string id;
        public string name;
    }

    [Serializable]
    public struct List
    {
        public string id;
        public string name;
    }

    [Serializable]
    public struct Label
    {
        public string id;
        public string name;
        public string color;
    }
}

namespace EasyFeedback.Core.Serialization
{
    // Marks whether a serialized API property must be present.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PropertyRequirementAttribute : Attribute
    {
        public bool Required { get; private set; }

        public PropertyRequirementAttribute(bool required) { Required = required; }
    }
}
