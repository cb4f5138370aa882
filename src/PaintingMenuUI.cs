/*
 * Holds inspector references to the painting menu's material counters, selection arrow, mom memory
 * buttons, quick-craft and commissions buttons and pad-only elements; it has no behavior of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PaintingMenuUI : MonoBehaviour
{
    public Text BoardsAmount;
    public Text FabricAmount;
    public Text CanvasAmount;

    public Image SelectionArrow;
    public GameObject MomSelectText;
    public GameObject MemoryPaintingButtons;
    public RectTransform QuickCraft;
    public RectTransform CommissionsMenuButton;
    public GameObject XmodeStuff;
}
