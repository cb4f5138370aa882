using System;
using System.Collections.Generic;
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
    List<GameObject> FileButtons = new List<GameObject>();
    public enum MODE { Save, Load }
    /// <summary>
    /// Pairs a file name with its parsed data.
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
    public static MODE Mode = MODE.Save;


    void Awake()
    {
        instance = this;
    }

    public static void OpenLoad()
    {
        Mode = MODE.Load;

        // The main menu is hidden while this screen is open; Close shows it again.
        if (GameManager.isMainMenuOpen) { GameManager.instance.mainMenu.gameObject.SetActive(false); }
        GameManager.instance.SaveLoadUi.gameObject.SetActive(true);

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

        // Hidden after the list is built; Close shows it again while PauseMenuToggle is on.
        GameManager.instance.pauseMenu.gameObject.SetActive(false);
        if (EsInput.Xmode)
        {
            UiInput.SelectTopMostButton();
        }
    }

    /// <summary>
    /// Does nothing if already hidden. With back false it also closes the pause menu, so a finished
    /// load returns straight to play.
    /// </summary>
    public static void Close(bool back = false)
    {
        if (!GameManager.instance.SaveLoadUi.gameObject.activeInHierarchy) { return; }
        GameManager.instance.SaveLoadUi.gameObject.SetActive(false);
        if (EsInput.PauseMenuToggle && !back) { PauseMenu.Close(); }
        if (GameManager.isMainMenuOpen) { GameManager.instance.mainMenu.gameObject.SetActive(true); }
        if (EsInput.PauseMenuToggle) { GameManager.instance.pauseMenu.gameObject.SetActive(true); }

        // Removes buttons from the end so each RemoveAt does not shift the rest of the list.
        while (instance.FileButtons.Count > 0)
        {
            int i = instance.FileButtons.Count - 1;
            Destroy(instance.FileButtons[i]);
            instance.FileButtons.RemoveAt(i);
        }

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
        // Checked every frame, so controller B backs out of this screen from any state.
        if (InputManager.ActiveDevice.Action2)
        {
            Close(back: true);
        }
    }
    static DateTime GetSaveDate(SaveFile sf) { return sf.data.GetDateTime(); }
}
