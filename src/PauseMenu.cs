/*
 * Shows and hides the pause menu obtained from GameManager, locking the player and setting the
 * pause flags while it is open. Open does nothing during ziplining. Close restores the cursor lock
 * and settles the mouse look.
 */
using Quarirex;
using UnityEngine;

public class PauseMenu : MonoBehaviour 
{
	static PauseMenu m_instance;

	static PauseMenu instance {
		get {
			if (m_instance == null)
				m_instance = GameManager.instance.pauseMenu;
			return m_instance;
		}
	}
	public static void Open () {
		if (ZipLine.Ziplining) return;
		EsInput.PlayerLock = true;
		EsInput.Pause = true;
		instance.gameObject.SetActive(true);
		if (EsInput.Xmode)
			UiInput.SelectTopMostButton();
		else
			EsInput.CursorLock = false;
		EsInput.PauseMenuToggle = true;
	}

	public static void Close() {
		EsInput.PlayerLock = false;
		EsInput.Pause = false;
		EsInput.CursorLock = true;
		instance.gameObject.SetActive(false);
		Player.mouseLook.Settle();
		EsInput.PauseMenuToggle = false;
	}
}
