/*
 * Scene-wide manager holding menu, HUD and UI references, reached through the static instance
 * property. Awake resets static registries and stored prefs state, copies the camera's
 * post-processing profile and makes sure a fishing manager exists. Start then either opens the
 * main menu behind a fade or hands control to the player. Opening the menu is split: OpenMainMenu
 * locks the player and loads the menu shot, FinishOpenMenu shows the menu objects, and
 * CloseMainMenu hides the main menu again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Quarirex;
public class GameManager : MonoBehaviour {

    public enum SceneLoadingDistanceMode
    {
        Regular,
        Far,
        Extreme
    }

    #region Menu
    public bool openMainMenuAfterLoad;

    public bool SceneLoading = false;

    public bool LoadPiggybackSceneOnly;

    public SceneLoadingDistanceMode SceneLoadingDistance = SceneLoadingDistanceMode.Regular;

    bool m_isMainMenuOpen;
    public static bool isMainMenuOpen
    {
        get { return instance.m_isMainMenuOpen; }
    }

    public bool StartMenu = true;
    public static string SaveName = "Default";

    public Player player;

    public Hud hud;

    public InventoryUi inventoryUi;

    public GuiMenu menu;

    public EventSystem eventSystemRef;

    public DialogueInterpreter guiDia;

    public MainMenuContainer mainMenu;
    public PauseMenu pauseMenu;
    public OptionsMenu optionsMenu;
    public GameObject LanguageSelect;
    public GameObject Credits;
    public GameObject QuestLog;
    #endregion
    
    public SaveLoadUi SaveLoadUi;
    public GameObject SleepUi;
    public GameObject FishingBaitUi;
    public GameObject NoBuildImage;
    public GameObject ExcavatorLightOpening;
    AFishingManager fishingManager;

    [SerializeField]
    AFishingManager fishingManagerPrefab;

    public GameObject[] DreamDeactivate;

    static GameManager m_instance;

    public AFishingManager GetFishingManager()
    {
        return fishingManager;
    }

    public static EventSystem eventSystem;

    private float m_UnpausedTimeScale = 1;

    public static float UnpausedTimeScale
    {
        get { return instance.m_UnpausedTimeScale; }
        set
        {
            // Only a drop back to exactly 1 from a scale above 5 triggers this, for example 10 to
            // 1; each NPC following its schedule then has InitializeFromSchedule called before the
            // new scale is stored.
            if(value == 1 && instance.m_UnpausedTimeScale > 5)
            {

                foreach (var n in FindObjectsOfType<NpcMotor>())
                {
                    if (n.Behaviour == NpcMotor.BEHAVIOUR.FollowSchedule)
                    {
                        n.InitializeFromSchedule();
                    }
                }
            }
            instance.m_UnpausedTimeScale = value;
        }
    }

    [UnityEngine.HideInInspector]
	public string[] SerializedAutoCompletes;

	public static bool SkipIntro = false;

    public static GameManager instance
    {
        get
        {
            if (m_instance == null)
            {
                // The search runs only while the cache is null; Awake clears the cache, so the
                // next read searches again.
                m_instance = FindObjectOfType<GameManager>();
            }

            return m_instance;
        }
    }
    
    public static string LastSave
    {
        get { return PlayerPrefs.GetString("LastSave"); }
        set { PlayerPrefs.SetString("LastSave", value); }
    }

    void Awake()
    {
        if (Application.isPlayer)
        {
            EsAutocomplete.AutoCompletes = new List<string>(SerializedAutoCompletes);
        }

        NpcDestination.Destinations.Clear();

        // The registry is emptied and reseeded with a "null" name that maps to no destination.
        NpcDestination.Destinations.Add("null", null);

        m_instance = null;

        SequenceManager.Awake();
        ConversationManager.Awake();

        eventSystem = eventSystemRef;

        if(Application.isEditor)
        {
            // In the editor all stored prefs are wiped at each Awake, including LastSave and
            // MainMenuShot.
            PlayerPrefs.DeleteAll();
        }

        // A missing key or a stored 1 becomes 0; any other stored value, such as 2, is kept and
        // picks the shot OpenMainMenu loads.
        if (!PlayerPrefs.HasKey("MainMenuShot") || (PlayerPrefs.GetInt("MainMenuShot") == 1))
        {
            PlayerPrefs.SetInt("MainMenuShot", 0);
        }

        /// Change profiles
        var postFX = Camera.main.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
        // Swapping in an instantiated copy means later profile edits change this copy, not the
        // shared profile asset.
        var profile = Instantiate(postFX.profile);
        postFX.profile = profile;

        // A fishing manager already in the scene is reused; the prefab is instantiated and kept
        // across scene loads only when none is found and a prefab is assigned.
        if (fishingManager == null)
        {
            fishingManager = FindObjectOfType<AFishingManager>();
        }
        if (fishingManagerPrefab != null && fishingManager == null)
        {
            fishingManager = Instantiate(fishingManagerPrefab, Vector3.zero, Quaternion.identity);
            GameObject.DontDestroyOnLoad(fishingManager);
        }
        
    }

	void Start ()
    {
        if(StartMenu)
        {
            // The menu start mutes master volume and fades in from black over two seconds before
            // opening the menu.
            AudioManager.MasterVolume = 0;

            Player.hud.Fade(Color.black, Color.clear, 2, true);

            OpenMainMenu();
        }
        else
        {
            Player.mouseLook.DisableMouseInput = false;
            Player.mouseLook.enabled = true;

            EsInput.CursorLock = true;
        }

        Shader.SetGlobalFloat("GlobalWind", 1);       

        EsPlayerPrefs.ApplyPrefs();
    }
    
    void SelectTopIfXmode()
    {
        if (EsInput.Xmode)
        {
            UiInput.SelectTopMostButton();
        }
    }

	public static void OpenMainMenu()
	{
		// Only sets state, locks the player and loads the shot; the menu objects stay hidden until
		// FinishOpenMenu. In controller mode the cursor lock is left as it is.
		instance.openMainMenuAfterLoad = true;

        instance.m_isMainMenuOpen = true;

        Player.motor.enabled = false;
		EsInput.PlayerLock = true;

		if (!EsInput.Xmode)
		{
			EsInput.CursorLock = false;
		}

        SaveLoad.LoadMainMenuShot(PlayerPrefs.GetInt("MainMenuShot"));

        Player.mouseLook.Settle();

        AudioManager.EnterIndoors(false);
    }

	void Update()
	{
        if(isMainMenuOpen)
        {
            // Any mouse movement while the menu is open releases the cursor lock.
            if (Input.GetAxis("mouse x") != 0 || Input.GetAxis("mouse y") != 0)
            {
                EsInput.CursorLock = false;
            }
        }
	}
	public static void FinishOpenMenu()
	{
		instance.menu.gameObject.SetActive(true);
		instance.mainMenu.gameObject.SetActive(true);        
		// The topmost button is selected for controllers 0.2 s later, after both menu objects are
		// active.
		EsInvoke.Invoke(instance.SelectTopIfXmode, 0.2f);
	}
	public static void CloseMainMenu()
	{
        // Hides only the main menu container; the player motor, input lock and the menu object
        // stay as they were.
        instance.mainMenu.gameObject.SetActive(false);

        instance.m_isMainMenuOpen = false;
    } 
}
