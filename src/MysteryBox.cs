/*
 * While the mystery box is being inspected, isInspected is set, and Escape leaves the pause menu
 * alone (EsInput.InputEscape).
 */
using UnityEngine;

public class MysteryBox : MonoBehaviour
{
    public static bool isInspected = false;
}
