/*
 * A list of choice buttons. Open makes one button per label as children of the list, top to
 * bottom; labels and actions pair by index, and a null or empty label is skipped without shifting
 * the pairing. Using a button closes the list and then runs its action, so an action may open the
 * list again. While open, EsInput.ChoiceListMode is on; an empty list (childCount 0) is closed.
 * Buttons are copies of ButtonPrefab (a label object with a Text or TextMeshProUGUI in it) or,
 * without one, a plain Image with a Text child.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChoiceList : MonoBehaviour
{
    public GameObject ButtonPrefab;

    /// <summary>
    /// Height of a button when neither the prefab nor the made button gives one, and the gap
    /// between buttons.
    /// </summary>
    public float ButtonHeight = 40f;
    public float Spacing = 4f;

    Action[] actions = new Action[0];
    readonly List<GameObject> buttons = new List<GameObject>();
    bool isOpen;

    // Player and cursor state from before an Open that took them over, put back on Close.
    bool heldPlayer;
    bool playerLockBefore;
    bool cursorLockBefore;

    public bool IsOpen
    {
        get { return isOpen; }
    }

    /// <summary>
    /// lockPlayer: the player stops and the cursor is freed while the list is open (for lists
    /// opened outside a conversation), and both are put back on Close. translate: labels are
    /// localization keys, shown through Localization.
    /// </summary>
    public void Open(string[] labels, Action[] actions, bool lockPlayer, bool translate)
    {
        Close();

        labels = labels ?? new string[0];
        this.actions = actions ?? new Action[0];

        if (transform.parent != null)
        {
            transform.parent.gameObject.SetActive(true);
        }
        gameObject.SetActive(true);

        float y = 0f;
        for (int i = 0; i < labels.Length; i++)
        {
            if (string.IsNullOrEmpty(labels[i]))
            {
                continue;
            }

            string text = translate ? Localization.GetTranslation(labels[i]) : labels[i];
            GameObject button = MakeButton(text, i);
            RectTransform rect = button.GetComponent<RectTransform>();
            float height = rect != null && rect.sizeDelta.y > 0f ? rect.sizeDelta.y : ButtonHeight;
            if (rect != null)
            {
                rect.anchoredPosition = new Vector2(0f, -y - height * 0.5f);
            }
            y += height + Spacing;
        }

        RectTransform listRect = GetComponent<RectTransform>();
        if (listRect != null)
        {
            listRect.sizeDelta = new Vector2(listRect.sizeDelta.x, Mathf.Max(0f, y - Spacing));
        }

        isOpen = true;
        EsInput.ChoiceListMode = true;

        if (lockPlayer)
        {
            heldPlayer = true;
            playerLockBefore = EsInput.PlayerLock;
            cursorLockBefore = EsInput.CursorLock;
            EsInput.PlayerLock = true;
            if (!EsInput.Xmode)
            {
                EsInput.CursorLock = false;
            }
        }

        if (EsInput.Xmode)
        {
            UiInput.DelayedSelectTopMostButton();
        }
    }

    /// <summary>
    /// Removes the buttons at once (childCount is 0 afterwards) and hides the list. Closing a
    /// closed list does nothing.
    /// </summary>
    public void Close()
    {
        foreach (GameObject button in buttons)
        {
            if (button == null)
            {
                continue;
            }
            button.SetActive(false);
            button.transform.SetParent(null, false);
            Destroy(button);
        }
        buttons.Clear();
        actions = new Action[0];

        if (!isOpen)
        {
            return;
        }
        isOpen = false;
        EsInput.ChoiceListMode = false;
        gameObject.SetActive(false);

        if (heldPlayer)
        {
            heldPlayer = false;
            EsInput.PlayerLock = playerLockBefore;
            EsInput.CursorLock = cursorLockBefore;
        }
    }

    void OnDestroy()
    {
        if (isOpen)
        {
            EsInput.ChoiceListMode = false;
        }
    }

    /// <summary>
    /// Called by the button of label index i.
    /// </summary>
    void Choose(int index)
    {
        Action action = index >= 0 && index < actions.Length ? actions[index] : null;
        Close();
        if (action != null)
        {
            action();
        }
    }

    GameObject MakeButton(string text, int index)
    {
        GameObject button;
        if (ButtonPrefab != null)
        {
            button = Instantiate(ButtonPrefab, transform, false);
            button.SetActive(true);
        }
        else
        {
            button = new GameObject("Choice", typeof(RectTransform));
            button.transform.SetParent(transform, false);
            button.AddComponent<Image>();
            RectTransform rect = button.GetComponent<RectTransform>();
            RectTransform listRect = GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(listRect != null ? listRect.sizeDelta.x : 300f, ButtonHeight);

            GameObject label = new GameObject("Text", typeof(RectTransform));
            label.transform.SetParent(button.transform, false);
            label.AddComponent<Text>();
            label.GetComponent<RectTransform>().sizeDelta = rect.sizeDelta;
        }
        button.name = "Choice " + index;

        Text uiText = button.GetComponentInChildren<Text>();
        if (uiText != null)
        {
            uiText.text = text;
        }
        else
        {
            TextMeshProUGUI tmpText = button.GetComponentInChildren<TextMeshProUGUI>();
            if (tmpText != null)
            {
                tmpText.text = text;
            }
        }

        Choice choice = button.AddComponent<Choice>();
        choice.list = this;
        choice.index = index;
        choice.label = text;

        buttons.Add(button);
        return button;
    }

    /// <summary>
    /// The button behaviour given to each choice: selectable through UiInput like the game's other
    /// buttons, and on Use it hands its index to the list.
    /// </summary>
    public class Choice : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, EsButton.IButton
    {
        [NonSerialized]
        public ChoiceList list;
        [NonSerialized]
        public int index;
        [NonSerialized]
        public string label;

        private RectTransform m_rectTransform;

        public RectTransform rectTransform
        {
            get
            {
                if (m_rectTransform == null)
                {
                    m_rectTransform = GetComponent<RectTransform>();
                }
                return m_rectTransform;
            }
        }

        public EsButton.ButtonNavigationFiler NavigationFilter
        {
            get { return EsButton.ButtonNavigationFiler.Both; }
        }

        private void OnEnable()
        {
            UiInput.Register(this);
        }

        private void OnDisable()
        {
            if (UiInput.Selected == this)
            {
                UiInput.Selected = null;
            }
            UiInput.Unregister(this);
        }

        public void OnPointerEnter(PointerEventData data)
        {
            if (!EsInput.Xmode)
            {
                UiInput.Selected = this;
            }
        }

        public void OnPointerExit(PointerEventData data)
        {
            if (UiInput.Selected == this)
            {
                UiInput.Selected = null;
            }
        }

        public void OnSelected()
        {
            SendMessage("OnButtonSelected", SendMessageOptions.DontRequireReceiver);
        }

        public void OnDeselected()
        {
            SendMessage("OnButtonDeselected", SendMessageOptions.DontRequireReceiver);
        }

        public void Use()
        {
            if (list == null)
            {
                return;
            }
            AudioManager.Play("button_click1");
            SendMessage("OnButtonClicked", SendMessageOptions.DontRequireReceiver);
            list.Choose(index);
        }
    }
}
