/*
 * Runs the settings screen as a static facade over a scene object taken from GameManager. Open
 * hides the pause and main menus, loads every entry's value and locks player input. Close leaves
 * any category, hides the screen and asks in a modal whether to apply; either answer ends in
 * FinishClose, which brings back whichever menu was underneath. In Xmode the gamepad's Action2
 * backs out, and left or right on a selected slider steps it, repeating while held.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class OptionsMenu : MonoBehaviour
{
	//The singleton
	static OptionsMenu m_instance = null;
	/// <summary>
	/// Fetched lazily, so the static methods work without the object having registered itself.
	/// </summary>
	static OptionsMenu instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = GameManager.instance.optionsMenu;
			}
			return m_instance;
		}
	}

	public SettingsCategoryButton[] CategoryButtons;
	public GameObject[] SettingsEntryGos;
	IOptionsEntry[] SettingsEntries;

	public MultiPurposeButton BackButton;
	public GameObject XmodeBack;

	/// <summary>
	/// Static, so the last engaged category survives between calls and is selected again when
	/// backing out of its panel.
	/// </summary>
	static SettingsCategoryButton lastCatSelected;

	void Awake()
	{
		// Entries are looked up once by interface, so loading and applying treat sliders and
		// checkboxes alike.
		SettingsEntries = new IOptionsEntry[SettingsEntryGos.Length];
		for (int i = 0; i < SettingsEntryGos.Length; i ++)
		{
			SettingsEntries[i] = SettingsEntryGos[i].GetComponent<IOptionsEntry>();
		}
	}

	public static void EngageCategory(SettingsCategoryButton cat)
	{
		// Nothing happens unless the options screen is open.
		if (!EsInput.OptionsMenuToggle) return;

		foreach (var item in instance.CategoryButtons)
		{
			item.MyPanel.SetActive(false);
			item.EngagedGraphic.SetActive(false);
			item.EngagedText.SetActive(false);
			item.text.SetActive(true);
			
			item.OnDeselected();

			// While a panel is engaged with a gamepad, category buttons leave the registry so the
			// stick moves only among that panel's entries; otherwise they stay navigable.
			if (EsInput.Xmode && cat != null)
			{
				UiInput.Unregister( item );
			}
			else
			{
				UiInput.Register( item );
			}
		}

		if (cat != null)
		{
			cat.MyPanel.SetActive(true);
			cat.EngagedGraphic.SetActive(true);
			cat.EngagedText.SetActive(true);
			cat.text.SetActive(false);

			lastCatSelected = cat;

			if (EsInput.Xmode)
			{
				UiInput.SelectTopMostButton();
			}
		}
		else
		{
			// Backing out rebuilds the registry from the category buttons alone and reselects the
			// last engaged one.
			UiInput.ClearRegistry();
			foreach (var item in instance.CategoryButtons)
			{
				UiInput.Register(item);
			}
			UiInput.Selected = lastCatSelected;
		}
	}

	public static void Open()
	{
		// Cleared first so buttons of the menus being hidden stop being navigable.
		UiInput.ClearRegistry();

		GameManager.instance.pauseMenu.gameObject.SetActive(false);
		GameManager.instance.mainMenu.gameObject.SetActive(false);

		instance.gameObject.SetActive(true);
		if (EsInput.Xmode)
		{
			UiInput.SelectTopMostButton();
		}
		else
		{
			EsInput.CursorLock = false;
		}
		// Runs after the object is activated, so on the first open Awake has already filled
		// SettingsEntries.
		GetPrefs();
		EsInput.OptionsMenuToggle = true;

		instance.XmodeBack.SetActive(EsInput.Xmode);
		instance.BackButton.gameObject.SetActive(!EsInput.Xmode);

		EsInput.PlayerLock = true;
	}

	static void ApplyPrefs()
	{
		foreach (var item in instance.SettingsEntries)
		{
			item.ApplyPref();
		}
		// Entries write their values first, then EsPlayerPrefs applies the stored prefs.
		EsPlayerPrefs.ApplyPrefs();
		FinishClose();
	}

	public static void GetPrefs()
	{
		foreach (var item in instance.SettingsEntries)
		{
			item.GetPref();
		}
	}

	static void FinishClose()
	{
		EsInput.PlayerLock = false;
		EsInput.OptionsMenuToggle = false;
		if (EsInput.PauseMenuToggle)
		{
			GameManager.instance.pauseMenu.gameObject.SetActive(true);
		}
		if (GameManager.isMainMenuOpen)
		{
			GameManager.instance.mainMenu.gameObject.SetActive(true);
		}
		if (EsInput.Xmode)
		{
			UiInput.DelayedSelectTopMostButton();
		}
	}

	public static void Close()
	{
		// Resets every panel before the registry is cleared and the screen hidden, so the next
		// open starts with no category engaged.
		EngageCategory(null);

		UiInput.ClearRegistry();

		instance.gameObject.SetActive(false);

		var title = Localization.GetTranslation("savesettings");
		var mess = Localization.GetTranslation("applysettings");
		var busy = Localization.GetTranslation("dontapply");
		var engaged = Localization.GetTranslation("apply");

		// Either choice ends in FinishClose, directly or after ApplyPrefs has written the entries'
		// values.
		DialogueInterpreter.OpenModalWindow(title, mess, 24, busy, engaged, FinishClose, ApplyPrefs, null);
	}

	void Update()
	{
		if (!EsInput.Xmode || !EsInput.OptionsMenuToggle) return;

		// On a category button Action2 closes the menu through BackButton; anywhere else it leaves
		// the current panel.
		if (InControl.InputManager.ActiveDevice.Action2.WasPressed && UiInput.Selected is SettingsCategoryButton)
		{
			BackButton.Use();
			return;
		}

		if (InControl.InputManager.ActiveDevice.Action2.WasPressed)
		{
			EngageCategory(null);
		}

		// stickHeld keeps a second HoldStick from starting while one runs.
		if (UiInput.Selected is OptionsSlider && !stickHeld)
		{
			// The stick must point mostly sideways (x beyond ±0.5 with y within ±0.2), so diagonal
			// pushes don't change values; the d-pad also counts.
			if ((EsInput.MoveDirectionVector.x < -0.5f && EsInput.MoveDirectionVector.y.Between(-0.2f, 0.2f)) ||
				InControl.InputManager.ActiveDevice.DPadLeft.IsPressed)
			{
				if (UiInput.Selected is OptionsSlider)
				{
					StartCoroutine(HoldStick(-1));
				}
			}
			else if ((EsInput.MoveDirectionVector.x > 0.5f && EsInput.MoveDirectionVector.y.Between(-0.2f, 0.2f)) ||
				InControl.InputManager.ActiveDevice.DPadRight.IsPressed)
			{
				if (UiInput.Selected is OptionsSlider)
				{
					StartCoroutine(HoldStick(1));
				}
			}
		}
	}

	bool stickHeld;

	void OnDisable()
	{
		// Deactivation stops HoldStick mid-loop, so the flag is cleared here.
		stickHeld = false;
	}

	/// <summary>
	/// Steps the slider once right away. After half a second it steps again each time more than
	/// 0.04 s has passed, and it stops when the stick is back within ±0.1 and the d-pad is
	/// released. Unscaled time keeps this working while the game is paused.
	/// </summary>
	IEnumerator HoldStick(int leftRight)
	{
		stickHeld = true;
		float timer = 0f;
		float timeSinceLastTick = 0f;
		var slider = UiInput.Selected as OptionsSlider;

		slider.slider.value += leftRight;

		while (stickHeld)
		{
			if (timer > 0.5f && timeSinceLastTick > 0.04f)
			{
				slider.slider.value += leftRight;
				timeSinceLastTick = 0f;
			}

			if (EsInput.MoveDirectionVector.x.Between(-0.1f, 0.1f) && !InControl.InputManager.ActiveDevice.DPad.IsPressed)
			{
				stickHeld = false;
				break;
			}

			timer += Time.unscaledDeltaTime;
			timeSinceLastTick += Time.unscaledDeltaTime;
			yield return null;
		}
	}
}
