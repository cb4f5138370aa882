/*
 * Turns off every listed Interactive while this component is enabled, and turns them all back on
 * when it is disabled.
 */
using UnityEngine;

public class DouseInteractives : MonoBehaviour
{
    public Interactive[] Interactives;

    private void OnEnable()
    {
        foreach (Interactive interactive in this.Interactives)
        {
            interactive.enabled = false;
        }
    }

    private void OnDisable()
    {
        foreach (Interactive interactive in this.Interactives)
        {
            interactive.enabled = true;
        }
    }
}
