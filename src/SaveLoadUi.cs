/*
 * Save/load screen that lists the save files in Application.persistentDataPath as buttons.
 * OpenLoad switches to load mode, hides the main or pause menu, shows the pad or pointer back
 * button and rebuilds the list. Close hides the screen, brings the covered menu back and destroys
 * the buttons. Files are read through SaveLoad.ReadFromDisk, sorted newest first by their stored
 * date and stacked from the top of FileList. All static methods act on the instance set in Awake.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quarirex;
using Quarirex.SaveLoad;
using InControl;
using UnityEngine;
using UnityEngine.UI;

public partial class SaveLoadUi : MonoBehaviour
{
    public GameObject       FileButtonPrefab;
    public GameObject       FileList;
    public GameObject       BackButton;
    public GameObject       XmodeBack;

    static SaveLoadUi instance;
    /// <summary>
    /// Buttons this screen created; emptied by Close and at the start of PopulateFileList.
    /// </summary>
    List<GameObject> FileButtons = new List<GameObject>();
    public enum MODE { Save, Load }
    /// <summary>
    /// Pairs a file name, without its extension, with the save data read from it.
    /// </summary>
    public struct SaveFile
    {
        public string fileName;
        public SaveData data;

        public SaveFile(string fileName, SaveData data)
        {
            this.fileName = fileName;
            this.data = data;
        }
    }
    /// <summary>
    /// OpenLoad sets it to Load; it starts as Save.
    /// </summary>
    public static MODE Mode = MODE.Save;


    void Awake()
    {
        instance = this;
    }

    public static void OpenLoad()
    {
        Mode = MODE.Load;

        if (GameManager.isMainMenuOpen) { GameManager.instance.mainMenu.gameObject.SetActive(false); }
        GameManager.instance.SaveLoadUi.gameObject.SetActive(true);

        // Pad mode shows XmodeBack instead of BackButton.
        if (EsInput.Xmode)
        {
            instance.BackButton.SetActive(false);
            instance.XmodeBack.SetActive(true);
        }
        else
        {
            instance.BackButton.SetActive(true);
            instance.XmodeBack.SetActive(false);
        }

        PopulateFileList();

        // The pause menu is hidden only after the list is built; Close shows it again while the
        // pause toggle is on.
        GameManager.instance.pauseMenu.gameObject.SetActive(false);
        if (EsInput.Xmode)
        {
            // With a pad, selection starts at the topmost button.
            UiInput.SelectTopMostButton();
        }
    }

    public static void Close(bool back = false)
    {
        // Returns at once when already hidden, so repeated calls, such as Update's while Action2
        // stays held, do nothing.
        if (!GameManager.instance.SaveLoadUi.gameObject.activeInHierarchy) { return; }
        GameManager.instance.SaveLoadUi.gameObject.SetActive(false);
        // Closing without back also closes the pause menu; with back, the pause menu is shown
        // again below.
        if (EsInput.PauseMenuToggle && !back) { PauseMenu.Close(); }
        if (GameManager.isMainMenuOpen) { GameManager.instance.mainMenu.gameObject.SetActive(true); }
        if (EsInput.PauseMenuToggle) { GameManager.instance.pauseMenu.gameObject.SetActive(true); }

        // Destroyed from the end so each RemoveAt takes the last element.
        while (instance.FileButtons.Count > 0)
        {
            int i = instance.FileButtons.Count - 1;
            Destroy(instance.FileButtons[i]);
            instance.FileButtons.RemoveAt(i);
        }

        // Going back with a pad moves the selection to the topmost button of the menu now showing.
        if (back && EsInput.Xmode)
        {
            UiInput.SelectTopMostButton();
        }
    }

    public void OnScroll(ScrollRect scroll)
    {
    }


    // ------------------------------------------------------------------------
    // monobehaviour methods
    // ------------------------------------------------------------------------

    void Update()
    {
        // The pad's Action2 goes back rather than fully closing.
        if (InputManager.ActiveDevice.Action2)
        {
            Close(back: true);
        }
    }
    static DateTime GetSaveDate(SaveFile sf) { return sf.data.GetDateTime(); }

    /// <summary>
    /// Fills FileList with one file button per save in the save folder (its *.BIN files), newest
    /// first. A button's stringId is the file name without ".BIN", which LoadFromDisk takes back.
    /// Files that cannot be read as a save are left out.
    /// </summary>
    static void PopulateFileList()
    {
        // Buttons left from an earlier opening go first, from the end as in Close.
        while (instance.FileButtons.Count > 0)
        {
            int i = instance.FileButtons.Count - 1;
            Destroy(instance.FileButtons[i]);
            instance.FileButtons.RemoveAt(i);
        }

        List<SaveFile> saves = new List<SaveFile>();
        string saveDir = Application.persistentDataPath;
        if (Directory.Exists(saveDir))
        {
            foreach (string path in Directory.GetFiles(saveDir, "*.BIN"))
            {
                // The pattern may match other cases of the extension; saves are written as .BIN.
                if (Path.GetExtension(path) != ".BIN") { continue; }
                // Unreadable files come back null and are skipped.
                SaveData data = ReadSave(path);
                if (data == null) { continue; }
                saves.Add(new SaveFile(Path.GetFileNameWithoutExtension(path), data));
            }
        }

        // Compares b with a, so later dates come first; saves without a usable date sort to the
        // end.
        saves.Sort((a, b) => SortDate(b).CompareTo(SortDate(a)));

        float y = 0f;
        foreach (SaveFile save in saves)
        {
            GameObject button = Instantiate(instance.FileButtonPrefab, instance.FileList.transform, false);
            button.SetActive(true);

            MultiPurposeButton fileButton = button.GetComponent<MultiPurposeButton>();
            fileButton.purpose = MultiPurposeButton.Purpose.FileButton;
            fileButton.stringId = save.fileName;
            // The title is the save's name plus its SaveType string; the details are the formatted
            // date and the completion percentage.
            string title = save.data.SaveName + "  " + save.data.GetString("SaveType");
            string details = FormatDate(save) + "  " + save.data.GetCompletionPercentage() + "%";
            if (fileButton.amount != null) { fileButton.amount.text = details; }
            // Without a title text the button's own label shows both.
            if (fileButton.text != null) { fileButton.text.text = title; }
            else { button.GetComponentInChildren<Text>().text = title + "  " + details; }

            // Stacked top to bottom in list order.
            RectTransform rect = button.GetComponent<RectTransform>();
            // Buttons without a positive height count as 40 units. With two buttons 50 high, the
            // centers land at -25 and -75 and y ends at 100.
            float height = rect.sizeDelta.y > 0f ? rect.sizeDelta.y : 40f;
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -y - height * 0.5f);
            y += height;

            // Tracked so Close and the next PopulateFileList can destroy it.
            instance.FileButtons.Add(button);
        }
    }

    static SaveData ReadSave(string path)
    {
        try
        {
            // Any exception while reading is logged as a warning and turned into null, which
            // PopulateFileList skips.
            return SaveLoad.ReadFromDisk(path);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Skipping unreadable save " + path + ": " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// The save's date, or the oldest possible date when the save holds none that parses, so it
    /// sorts last.
    /// </summary>
    static DateTime SortDate(SaveFile sf)
    {
        try { return GetSaveDate(sf); }
        catch (Exception) { return DateTime.MinValue; }
    }

    static string FormatDate(SaveFile sf)
    {
        DateTime date = SortDate(sf);
        // No date gives an empty string; otherwise the result is year-month-day with 24-hour time.
        return date == DateTime.MinValue ? string.Empty : date.ToString("yyyy-MM-dd HH:mm");
    }
}
