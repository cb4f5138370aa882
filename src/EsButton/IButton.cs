/*
 * Contract for UI buttons that expose a RectTransform and a navigation filter, take selection
 * callbacks and provide Use.
 */
using UnityEngine;

namespace EsButton {
    public interface IButton {
        RectTransform rectTransform { get; }
        ButtonNavigationFiler NavigationFilter { get; }
        void OnSelected();
        void OnDeselected();
        void Use();

    }
}
