/*
 * Reads keyboard, mouse and gamepad input each frame and turns it into player movement, menu
 * toggles, painting, construction, save and console actions, sharing state with the rest of the
 * game through static flags that other systems set and read. Awake resets every static, Update
 * runs the handlers in a fixed order, and LateUpdate clears the one-frame flags such as Running
 * and CreatedPaintingThisFrame. Console and escape handling run before the pause check so they
 * still work while paused. Everything else stops when paused, and movement, interaction, painting
 * and zoom input also stops while PlayerLock is set.
 */
using UnityEngine;
using InControl;
using UnityEngine.UI;
using TMPro;
using Quarirex;
using UnityEngine.SocialPlatforms;
//quarirex input
public class EsInput : MonoBehaviour {
	/// <summary>
	/// Mode flags shared across the game; menus and systems set them as they open or close, and the
	/// handlers below read them to decide which input to ignore.
	/// </summary>
	public static bool PauseMenuToggle = false;
	public static bool OptionsMenuToggle = false;
	public static bool PaintingMenuToggle = false;
	public static bool InvToggle = false;
	public static bool Lifting = false;
	public static bool Mounted = false;
	public static bool FlyMode = false;
	public static bool PaintMode = false;
	public static bool ModalToggle = false;
	public static bool isInspecting = false;
	public static bool isPlayingInstrument = false;
	public static bool SaveLock = false;
	public static bool Running = false;
	public static bool PauseMenuLock = false;
	public static bool m_SmoothWalkMode = false;
	public GameObject ConsoleObject;
	public static bool ConsoleOpen = false;
	public static bool InvLock = false;
	public static bool playRecorderExists  = false;
	/// <summary>
	/// Toggled by R in InputAutorun; cleared when a WASD key is held or the left stick moves past
	/// 0.1. While set, MoveDirectionVector pushes forward.
	/// </summary>
	bool autorun = false;

	public static bool SmoothWalkMode {
		get { return m_SmoothWalkMode; }
	}

	/// <summary>
	/// Statics survive scene reloads, so every flag, including private backing fields and the
	/// cached instance, is reset here. playRecorderExists is sampled once, so a PlayRecorder added
	/// later is not seen.
	/// </summary>
	void Awake(){
		PauseMenuToggle 			= false;
		OptionsMenuToggle 			= false;
		PaintingMenuToggle 			= false;
		InvToggle 					= false;  
		Lifting 					= false; 
		Mounted 					= false; 
		FlyMode 					= false; 
		PaintMode 					= false; 
		ModalToggle 				= false; 
		isInspecting 				= false;
		isPlayingInstrument			= false;
		SaveLock 					= false;
		Running						= false;
		PauseMenuLock				= false;
		InvLock						= false;
		PlayerMenusLock				= false;
		m_SmoothWalkMode			= false;
		ConsoleOpen					= false;
		m_CursorLock				= false;
		m_Xmode						= false;
		m_instance					= null;
		ConvoMode					= false;
		TopicMenuMode				= false;
		ChoiceListMode				= false;
		m_Paused					= false;
		m_LockPlayer				= false;
		PaintingOfferingMenuToggle	= false;
		PickCanvasToggle			= false;
		overPaintingScrollButton	= false;
		JournalJustClosed			= false;
		playRecorderExists			= FindObjectOfType<PlayRecorder>() != null ? true : false;
		smoothWalkSpeed				= 1.5f;
		CommissionsToggle			= false;
	}


	[HideInInspector] public static bool ConvoMode;
	[HideInInspector] public static bool TopicMenuMode;
	[HideInInspector] public static bool ChoiceListMode;
	[HideInInspector] public static bool PlayerMenusLock;

	/// <summary>
	/// Builds a stick vector and a key vector and returns whichever has the larger squared length.
	/// Example: stick (0.3,0,0.4) has sqrMagnitude 0.25 while W alone gives (0,0,1) with 1, so the
	/// keys win. Reading it has side effects: it can clear autorun and it updates lastKeysVector,
	/// so each read advances the smoothing.
	/// </summary>
	public static Vector3 MoveDirectionVector {
		get {
			Vector3 vec = new Vector3 ((float)InputManager.ActiveDevice.LeftStickX, 0, (float)InputManager.ActiveDevice.LeftStickY);
			if (vec.magnitude > 0.1f) {
				instance.autorun = false;
			}
			Vector3 keysVec = Vector3.zero;
			// D takes priority over A or Q when both are held; W likewise takes priority over S
			// below.
			if (Input.GetKey (KeyCode.D)) {
				keysVec.x = 1;
			} else {
				if (Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.Q)) {
					keysVec.x = -1;
				}
			}

			// Holding the right mouse button walks forward, but only while BlueDreamTea.isInWorld
			// is false.
			if (Input.GetKey (KeyCode.W) || ( !BlueDreamTea.isInWorld && Input.GetMouseButton(1) ) || Input.GetKey(KeyCode.Z) || instance.autorun ) { 
					keysVec.z = 1;
				} else {
					if (Input.GetKey (KeyCode.S)) {
						keysVec.z = -1;
					}
				}
				
				
				// Eases toward the target by deltaTime*2 per frame; at 60 fps that is about 3.3%
				// of the remaining gap each frame, roughly 86% of the way after one second.
				if (SmoothWalkMode) {
					keysVec = Vector3.Lerp(instance.lastKeysVector, keysVec, Time.deltaTime * 2);
				}
				instance.lastKeysVector = keysVec;
			
	

			if (vec.sqrMagnitude > keysVec.sqrMagnitude) {
				return vec;
			}
			
			return keysVec;
		}
	}

	Vector3 lastKeysVector = Vector3.zero;
	 
	/// <summary>
	/// Held WASD keys cancel autorun before R is checked, so pressing R while holding a movement
	/// key still turns autorun on.
	/// </summary>
	void InputAutorun () {
		if(Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D) ) {
			autorun = false; 
		}

		if(Input.GetKeyDown(KeyCode.R)) {
			autorun = !autorun;
		}
	}


			
	static bool m_CursorLock = false;
	/// <summary>
	/// The setter returns early on an unchanged value, so the Cursor state is only touched on
	/// transitions; Update sets it true every unlocked frame at little cost.
	/// </summary>
	public static bool CursorLock {
		get { 
			return m_CursorLock; 
		} 
		set { 
			if (value == m_CursorLock) { return; } 

			if (value) {
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
			} else {
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
			}

			m_CursorLock = value;
		}
	}

	static bool m_Xmode = false;
	/// <summary>
	/// True after gamepad input. Turning it on locks the cursor; turning it off unlocks only when
	/// the inventory, a conversation or the main menu is open, otherwise the cursor stays locked
	/// for mouse look.
	/// </summary>
	public static bool Xmode {
		get { 
			return m_Xmode;
		} 
		set { 
			if (value == m_Xmode) { return; } 

			if (value) {
				CursorLock = true;
			} else {
				if (InvToggle == true || ConvoMode == true || GameManager.isMainMenuOpen) {
					CursorLock = false; 
				}
			}
			
			m_Xmode = value;
		}
	}

	static EsInput m_instance;
	/// <summary>
	/// Finds the scene's EsInput on first use; Awake clears m_instance so a reloaded scene looks it
	/// up again.
	/// </summary>
	public static EsInput instance { 
		get { 
			if (m_instance == null) { 
				m_instance = FindObjectOfType<EsInput>();
			}			
			return m_instance; 
		} 
	}

	bool capsLock = false;

	static bool m_Paused = false;
	/// <summary>
	/// Has no early return, so every set re-applies its effects. Pausing disables the motor and
	/// sets timeScale 0; unpausing restores GameManager.UnpausedTimeScale and re-enables the motor
	/// only if not mounted, flying or in the main menu.
	/// </summary>
	public static bool Pause {
		get { 
			return m_Paused; 
		} 
		set { 
			if (value) {
				Player.motor.enabled = false;
				Time.timeScale = 0f;
			} else {
				if (!Mounted && !FlyMode && !GameManager.isMainMenuOpen) {
					Player.motor.enabled = true;
				}

				Time.timeScale = GameManager.UnpausedTimeScale;
			}

			m_Paused = value;
		}
	}
 
 
	static bool m_LockPlayer = false;
	/// <summary>
	/// Locking disables mouse look, movement control, interaction and the crosshair. Unlocking
	/// while the main menu is open returns before m_LockPlayer is changed, so the lock stays on.
	/// </summary>
	public static bool PlayerLock {
		get {
			return m_LockPlayer;
		}
		set {
			if (value == m_LockPlayer) { return; } 

			if (value) {
				m_LockPlayer = true;
				Player.mouseLook.enabled = false; 
				Player.motor.canControl = false;
				InteractHandler.InteractionLock = true;
				Player.hud.CrosshairEnabler.SetActive(false);
			} else {		
				if (GameManager.isMainMenuOpen) { return; }				
				m_LockPlayer = false;
				Player.mouseLook.enabled = true;
				Player.motor.canControl = true;
				InteractHandler.InteractionLock = false;
				Player.hud.CrosshairEnabler.SetActive(true);
			}

			m_LockPlayer = value;
		}
	}

	public LayerMask WaterAnticrouchMask;

	/// <summary>
	/// Each check is independent, so one call can close several open menus and modes.
	/// </summary>
	public static void ClosePlayerMenus () {
		if (InvToggle)   { InventoryUi.Close(); }
		if (DialogueInterpreter.instance.CustomUiInstance) { Destroy (DialogueInterpreter.instance.CustomUiInstance); }
		if (PaintingMenuToggle) { PaintingManager.Close (true, true); }		
		if (PaintMode)   { PaintingManager.ExitPaintMode (); }
		if (ModalToggle) { DialogueInterpreter.CloseModalWindow (); }
		if (Player.construction.ConstructionMode) {  Player.construction.CancelConstruction();  }
	}
	 
	public static bool PaintingOfferingMenuToggle = false;
	public static bool PickCanvasToggle = false;
	public static bool overPaintingScrollButton = false;

	public static bool CommissionsToggle = false;
 
	void OnEnable () {
		SaveLoad.OnLoadGame += OnLoad;
	}

	void OnDisable () {
		SaveLoad.OnLoadGame -= OnLoad;
	}

	void OnLoad () {

	}

	/// <summary>
	/// F5 is refused with the cantsave thought while mounted or while SaveLock is set; otherwise it
	/// quicksaves. F6 loads GameManager.LastSave. Neither acts while the player is locked or the
	/// main menu is open.
	/// </summary>
	static void InputSaveLoad () {
		if (PlayerLock || GameManager.isMainMenuOpen) { return; }
		if (Mounted && Input.GetKeyDown (KeyCode.F5)) { DialogueInterpreter.ThinkLocalized("cantsave"); return; }
		if (SaveLock && Input.GetKeyDown (KeyCode.F5)) { DialogueInterpreter.ThinkLocalized("cantsave"); return; }
		if (Input.GetKeyDown (KeyCode.F5))  { SaveLoad.Quicksave(); DialogueInterpreter.ThinkLocalized("saved"); }
		if (Input.GetKeyDown (KeyCode.F6))  { SaveLoad.LoadFromDisk (GameManager.LastSave); }
	}

	/// <summary>
	/// Stick deflection or a face-button press switches to gamepad mode; mouse look movement or a
	/// click switches back. The checks run in this order, so in a frame with both, the gamepad
	/// wins.
	/// </summary>
	static void InputXmode () {
		if ((float)InputManager.ActiveDevice.RightStickX != 0 || (float)InputManager.ActiveDevice.RightStickY != 0  || (float)InputManager.ActiveDevice.LeftStickY != 0  || (float)InputManager.ActiveDevice.LeftStickX != 0) {
			Xmode = true;
		 } else if (InputManager.ActiveDevice.Action1.WasPressed || InputManager.ActiveDevice.Action2.WasPressed || InputManager.ActiveDevice.Action3.WasPressed) {
			 Xmode = true;
		 } else if (Input.GetAxis("Look X") != 0 || Input.GetAxis("Look Y") != 0) {
			 Xmode = false;
		 } else if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
			 Xmode = false;
		 }
	}

	/// <summary>
	/// J opens the quest log. JournalJustClosed, cleared in LateUpdate, stops the frame that closed
	/// the journal from reopening it.
	/// </summary>
	static void InputJournal () {
		if (Player.fishingComponent && Player.fishingComponent.IsFishing()) {return;}
		if (GameManager.isMainMenuOpen) { return; }
		if (InvToggle) { return; }
		if (ChoiceListMode) { return; }
		if (ModalToggle) { return; }
		if (JournalJustClosed) { return; }

		if (Input.GetKeyDown (KeyCode.J)) {
			DialogueInterpreter.OpenCustomWindow(GameManager.instance.QuestLog, null); 
		}
	}

	public static bool JournalJustClosed = false;

	/// <summary>
	/// Escape or the gamepad Command button closes one layer per press, in order: fishing, painting
	/// menu, inventory, then save/load UI or options, and finally toggles the pause menu. The
	/// save/load case has no return, so the same press can go on to toggle the pause menu.
	/// </summary>
	static void InputEscape () {
		if (GameManager.isMainMenuOpen) { return; }
		if (ConvoMode) { return; }
		if (PaintingManager.ShowingTheatrics) { return; }
		if (ChoiceListMode) { return; }
		if (isInspecting)   { return; }
		if (ModalToggle)    { return; }
		
		if (Input.GetKeyDown (KeyCode.Escape) || InputManager.ActiveDevice.CommandWasPressed) {

			if (Player.fishingComponent && Player.fishingComponent.IsFishing()) {
				Player.fishingComponent.StopFishing();
				return;
			}
			if (isPlayingInstrument) { return; }
			if (EsSceneManager.showingLoadingScreen) { return; }
			if (PaintingMenuToggle) { PaintingManager.Close (true, true); return; }			
			if (InvToggle) { InventoryUi.Close(); return; }			
			if (GameManager.instance.SaveLoadUi.gameObject.activeInHierarchy) { SaveLoadUi.Close (); }
			else if (OptionsMenuToggle) { OptionsMenu.Close(); return; }			
			if (MysteryBox.isInspected) { return; }			
			if (!PaintMode && !Player.charController.GetComponent<Construction>().ConstructionMode && !PauseMenuLock) {
				if (PauseMenuToggle) {
					PauseMenu.Close ();
				} else {
					PauseMenu.Open ();
				}
			}
		}

		// While the pause menu is open, right click or B also closes it, unless the options menu
		// is on top.
		if (PauseMenuToggle) {
			if (Input.GetMouseButtonDown(1) || InputManager.ActiveDevice.Action2.WasPressed) { if (!OptionsMenuToggle) { PauseMenu.Close (); } return;
		}
		}
	}

	/// <summary>
	/// Normalizes the input, clamps its length to 1 and squares it for finer control near the stick
	/// centre. Example: half tilt (length 0.5) gives a speed factor of 0.25. The result is rotated
	/// into the player's facing before it reaches the motor.
	/// </summary>
	static void InputMove () {
		Vector3 input = MoveDirectionVector;
		if (input != Vector3.zero) {
			float inputMagnitude = input.magnitude;
			input /= inputMagnitude;
			// Diagonal keys give length about 1.41; clamping to 1 keeps diagonal movement from
			// being faster.
			inputMagnitude = Mathf.Min(1, inputMagnitude);

			inputMagnitude *= inputMagnitude;

			input *= inputMagnitude;
		}
		Player.motor.inputMoveDirection = Player.t.rotation * input;
	}
	
	/// <summary>
	/// Jump is a one-frame press and crouch toggles. Afterwards a linecast from one unit above to
	/// 0.15 below the camera against WaterAnticrouchMask, counting trigger colliders, forces crouch
	/// off when it hits.
	/// </summary>
	static void InputJumpCrouch () {
		if (Player.fishingComponent && Player.fishingComponent.IsFishing()) {return;}
		Player.motor.inputJump = Input.GetKeyDown (KeyCode.Space) || InputManager.ActiveDevice.Action4.WasPressed;
		
		if (Input.GetKeyDown(KeyCode.LeftControl) || InputManager.ActiveDevice.LeftStickButton.WasPressed)
			Player.mouseLook.Crouched = !Player.mouseLook.Crouched;

		var playerPos = Player.cam.transform.position;

		if (Physics.Linecast (playerPos + Vector3.up, playerPos + Vector3.down * 0.15f, instance.WaterAnticrouchMask, 
			QueryTriggerInteraction.Collide)) {
				Player.mouseLook.Crouched = false;
			}
	}

	/// <summary>
	/// Set by InputPaintMode when a painting is created and cleared in LateUpdate;
	/// InputPaintingMenu runs later in the same Update and ignores P or Action3 while it is set.
	/// </summary>
	bool CreatedPaintingThisFrame = false;
	
	static void InputInteract () {
		if (Player.fishingComponent && Player.fishingComponent.IsFishing()) {return;}
		if (PaintMode) { return; } 

		// Left click, E and gamepad A all interact, and each attempt is logged to PlayRecorder.
		if (Input.GetMouseButtonDown (0) || Input.GetKeyDown(KeyCode.E) || InputManager.ActiveDevice.Action1.WasPressed) {
			InteractHandler.AttemptInteract();
			PlayRecorder.AddEvent(PlayRecorder.EVENTTYPE.Interact, null);
		}
	}
	
	/// <summary>
	/// Tab or B opens the radial menu, or closes the player menus if the inventory, a modal or the
	/// painting menu is open; InvLock blocks both.
	/// </summary>
	static void InputRadialMenu () {
		if (GameManager.isMainMenuOpen) { return; }
		// Can't do anything else when any of the below menus are open.
		if (ConvoMode) { return; }
		if (PaintingManager.ShowingTheatrics) { return; }
		if (ChoiceListMode) { return; }
		if (PlayerMenusLock) { return; }

		// But if the painting menu is open, then close it.
 		if (PaintingMenuToggle) { if (Input.GetKeyDown (KeyCode.Tab) || InputManager.ActiveDevice.Action4.WasPressed || InputManager.ActiveDevice.Action2.WasPressed) { PaintingManager.Close (true, true); } return; }

		// At last, the radial menu.
		 
		if (InputManager.ActiveDevice.Action2.WasPressed && Player.fishingComponent && Player.fishingComponent.IsFishing()) {
			// B while fishing only stops fishing and consumes the press; Tab while fishing stops
			// it and still goes on to the menu below.
			Player.fishingComponent.StopFishing();
			return;
		}

		if (Input.GetKeyDown (KeyCode.Tab) || InputManager.ActiveDevice.Action2.WasPressed) {

			if (Player.fishingComponent && Player.fishingComponent.IsFishing()) {
				Player.fishingComponent.StopFishing();
			 }
			
			if (!InvLock)  {
				if (InvToggle || ModalToggle || PaintingMenuToggle) {
					ClosePlayerMenus();
				} else { 
					DialogueInterpreter.OpenRadialMenu();
				}			
			}			
		}

	}
	

	/// <summary>
	/// Left click or A places the current ghost structure.
	/// </summary>
	static void InputPlaceConstruction () {
		if (Input.GetMouseButtonDown (0) || InputManager.ActiveDevice.Action1.WasPressed) {
			Player.construction.PlaceStructure();
		}
	}

	/// <summary>
	/// Rotates the ghost around Y by the scroll delta times 150 degrees; a delta of 0.1 turns it 15
	/// degrees.
	/// </summary>
	static void InputRotateStructure () {
		if (Input.GetAxis ("Mouse ScrollWheel") != 0) {
			PlayRecorder.AddEvent(PlayRecorder.EVENTTYPE.ConstructRotate, Input.GetAxis ("Mouse ScrollWheel").ToString());
			GameObject ghostCopy = Player.construction.GetStructure();
 
		 	Vector3 euler = ghostCopy.transform.localRotation.eulerAngles;
			euler.y += Input.GetAxis ("Mouse ScrollWheel") * 10 * 15;
			ghostCopy.transform.localRotation = Quaternion.Euler (euler);
		}
	}

	static void InputMainMenu () {
		if (!GameManager.isMainMenuOpen) { return; }
	}


	/// <summary>
	/// Right click calls AttemptLift when not lifting, and Escape calls it whether or not lifting.
	/// While lifting, left click or A calls it again.
	/// </summary>
	static void InputLift () {
		if (!Lifting && Input.GetMouseButtonDown (1) || Input.GetKeyDown (KeyCode.Escape)) { 
			InteractHandler.AttemptLift();
		} else if (Lifting ) {
			if (Input.GetMouseButtonDown (0) || InputManager.ActiveDevice.Action1.WasPressed) { 
				InteractHandler.AttemptLift();
			}	
		}	
	}
	
 

	/// <summary>
	/// Clicks in the offering and pick-canvas menus are handled before the conversation and
	/// theatrics checks, so they still work then, while opening with P or Action3 is blocked. With
	/// a PlayRecorder present, P enters paint mode directly instead of opening the view menu.
	/// </summary>
	static void InputPaintingMenu () {
		if (Player.fishingComponent && Player.fishingComponent.IsFishing()) {return;}
		if (GameManager.isMainMenuOpen) { return; }
		if (InvToggle) { return; }
		if (ChoiceListMode) { return; }
		if (ModalToggle) { return; }
		if (InvLock) { return; }

		if (PaintingOfferingMenuToggle) { if (Input.GetMouseButtonDown (0) || InputManager.ActiveDevice.Action1.WasPressed) {  if (PaintingManager.PaintingUnderCursor != null) { PaintingManager.OfferPainting ();  } } } 
		if (PickCanvasToggle && !overPaintingScrollButton) { if (Input.GetMouseButtonDown (0) || InputManager.ActiveDevice.Action1.WasPressed) { if (PaintingManager.PaintingUnderCursor != null) { PaintingManager.PickCanvas (); } } } 

		if (ConvoMode) { return; }
		if (PaintingManager.ShowingTheatrics) { return; }
 
		if (Input.GetKeyDown (KeyCode.P) || InputManager.ActiveDevice.Action3.WasPressed) {
			if (instance.CreatedPaintingThisFrame) { return; }
			if (!PaintingMenuToggle && !PickCanvasToggle) { 

				if (playRecorderExists) {
					PaintingManager.EnterPaintMode();
					PlayRecorder.AddEvent(PlayRecorder.EVENTTYPE.Paint, null);
					return;
				} else {
					PaintingManager.Open (PaintingManager.MenuType.View);
				}
			}
			else if (PaintingMenuToggle || PickCanvasToggle) { 
				PaintingManager.Close(true,true);  
			}
		}

		// C opens the commissions log once the has_commissions token is set;
		// PaintingCommissions.justClosed, cleared in LateUpdate, stops the closing press from
		// reopening it.
		if (Input.GetKeyDown(KeyCode.C) && Tokens.GetBool("has_commissions") && PaintingCommissions.justClosed == false) {
			PaintingCommissions.Open(PaintingCommissions.MenuType.PlayerLog);
		}
	}


	/// <summary>
	/// Dragging with the left mouse adds look-axis deltas to the frame size. The D-pad does the
	/// same, scaled by screen width: full right on a 1920-wide screen adds 0.2 * 1.92 = 0.384 per
	/// frame. Releasing the mouse resets frameDimsInitialized.
	/// </summary>
	static void InputPaintMode () {
		if (!PaintMode) {return;}

		if (Input.GetMouseButton(0)) {	
			Vector2 frameSize = new Vector2 (Input.GetAxis("Look X"), Input.GetAxis("Look Y") );
			PaintingManager.AddFrameSizeVector (frameSize );
		} 
		
		else if ( InputManager.ActiveDevice.DPad.IsPressed ) {
			Vector2 frameSize = new Vector2 (InputManager.ActiveDevice.DPadX.Value, InputManager.ActiveDevice.DPadY.Value) * 0.2f * (Screen.width * 0.001f);
			PaintingManager.AddFrameSizeVector (frameSize );
		}
		
		else if (Input.GetMouseButtonUp(0)) { 
			PaintingManager.frameDimsInitialized = false;
		}

		if (Input.GetKeyDown (KeyCode.E) || InputManager.ActiveDevice.Action1.WasPressed) { 
				if (!ModalToggle) {	
					PaintingManager.CreatePainting();
					PlayRecorder.AddEvent(PlayRecorder.EVENTTYPE.Paint, null);
					instance.CreatedPaintingThisFrame = true;
				}
			}
	}

	/// <summary>
	/// Dismisses the tutorial prompt when the pressed input matches the prompt sprite's name;
	/// StartedShowingTutorial suppresses this while the prompt is appearing. Finishing a
	/// construction also dismisses the right-click and B prompts, given any key press.
	/// </summary>
	static void InputTutorialButton () {
		if (!DialogueInterpreter.ShowingTutorial) { return; }
		if (!Input.anyKeyDown) { return; }
		if (DialogueInterpreter.StartedShowingTutorial) { return; }

		if (DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "xboxControllerButtonY" && InputManager.ActiveDevice.Action4.WasPressed) {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "TabButton" && Input.GetKeyDown(KeyCode.Tab)) {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "xboxControllerButtonA" && InputManager.ActiveDevice.Action1.WasPressed) {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "mouse0" && Input.GetMouseButtonDown(0)) {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "xboxControllerButtonB" && InputManager.ActiveDevice.Action2.WasPressed) {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "mouse1" && Input.GetMouseButtonDown(1)) {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "xboxControllerButtonA" && InputManager.ActiveDevice.Action1.WasPressed) {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "xboxControllerLeftShoulder" && InputManager.ActiveDevice.LeftBumper.WasPressed) {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (Player.construction.JustConstructed && DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "mouse1") {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (Player.construction.JustConstructed && DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "xboxControllerButtonB") {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "xboxControllerButtonX" && InputManager.ActiveDevice.Action3.WasPressed) {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "EButton" && Input.GetKeyDown(KeyCode.E)) {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "SpaceButton" && Input.GetKeyDown(KeyCode.Space)) {
			DialogueInterpreter.FinishShowTutorialButton ();
		} else if (DialogueInterpreter.instance.TutorialButtonImg.sprite.name == "CButton" && Input.GetKeyDown(KeyCode.C)) {
			DialogueInterpreter.FinishShowTutorialButton ();
		}

	}

	
	public static GameObject ConsoleInstance;

	/// <summary>
	/// Debug builds only. The bracket keys nudge time of day by 0.05 game days per second held,
	/// about 72 game minutes, when the EnableTimeOfDayNudge pref is positive. Backquote toggles the
	/// console, pausing while it is open and settling mouse look on close.
	/// </summary>
	static void InputConsole () {
		if (!Debug.isDebugBuild) return;

		if (Input.GetKey (KeyCode.LeftBracket)) {
			if (PlayerPrefs.GetInt("EnableTimeOfDayNudge") > 0) {
				TimeCycler.GameDaysPlayed -= 0.05f * Time.deltaTime;
			}

		} else if (Input.GetKey (KeyCode.RightBracket)) {
			if (PlayerPrefs.GetInt("EnableTimeOfDayNudge") > 0) {
				TimeCycler.GameDaysPlayed += 0.05f * Time.deltaTime;
			}
	
		}

		if (Input.GetKeyDown(KeyCode.BackQuote)) {
			if (ConsoleOpen == false) {
				EsInput.Pause = true;
				ConsoleInstance   = Instantiate(instance.ConsoleObject) as GameObject;
				ConsoleOpen = true;
			} else {
				DestroyImmediate(ConsoleInstance);
				EsInput.Pause = false;
				ConsoleOpen = false;
				Player.mouseLook.Settle();
			}
		}
	}

	/// <summary>
	/// Middle mouse or left trigger tweens field of view to 45 over 0.75 seconds; releasing tweens
	/// back to the FoV pref. Both tweens use the "zoom" key.
	/// </summary>
	void InputZoom () {
		if (EsFlyMotor.SmoothFlyActive) { return; }
		if (Input.GetMouseButtonDown(2) || InputManager.ActiveDevice.LeftTrigger.WasPressed) {
			TweenManager.Tween("zoom", this,(float f)=>{Player.cam.fieldOfView = f;},Player.cam.fieldOfView,45f,0.75f);
		}
		else if (Input.GetMouseButtonUp(2) || InputManager.ActiveDevice.LeftTrigger.WasReleased) {
			TweenManager.Tween("zoom", this,(float f)=>{Player.cam.fieldOfView = f;},Player.cam.fieldOfView,(float)PlayerPrefs.GetInt("FoV"),0.75f);		
		}
	}
					
	/// <summary>
	/// Caps Lock toggles a persistent run state, and Shift inverts it while held, so with caps on
	/// Shift walks, even with the left bumper held. The toggle is read before it flips, so it takes
	/// effect next frame.
	/// </summary>
	void InputRun () {
		Running = capsLock;
		if (InputManager.ActiveDevice.LeftBumper.IsPressed)
            Running = true;
		if (Input.GetKey(KeyCode.LeftShift)) 
			Running = !(capsLock); 
		
		if (Input.GetKeyDown(KeyCode.CapsLock)) {
			capsLock = !(capsLock);
		}
	}

	void Update () { 
		InputConsole();
		InputEscape();
		
		if (m_Paused) { return; } 
		
		if (!PlayerLock) { 
			CursorLock = true;
			
			
			if (Player.construction.ConstructionMode) {
				InputPlaceConstruction();
				InputRotateStructure();
				
			} else if (Lifting) {
				InputLift();
			} else {
				InputLift();
				InputInteract();
				InputPaintMode();
				InputZoom();
			}
			InputMove();
			InputRun();
			
			InputJumpCrouch();
			InputAutorun();
		}

		InputRadialMenu();
		InputPaintingMenu();
		
		InputJournal();

		// Escape also closes the player menus after InputEscape has run, and B closes the
		// inventory.
		if (Input.GetKeyDown (KeyCode.Escape)) { ClosePlayerMenus(); }
		if (InputManager.ActiveDevice.Action2.WasPressed && InvToggle){ InventoryUi.Close(); }
		
		InputSaveLoad ();
		InputXmode ();
		InputTutorialButton();
		InputMainMenu();
	}

	public static float smoothWalkSpeed = 1.5f;

	/// <summary>
	/// Off restores speed 3.3 on every axis and mouse smoothing 0.3; on uses the given speed on
	/// every axis and smoothing 10. The flag also switches MoveDirectionVector to eased key input.
	/// </summary>
	public static void SetSmoothWalk (bool value, float speed = 1.5f) {
		
		if (value == false) {
			Player.motor.movement.maxForwardSpeed 			= 3.3f;
			Player.motor.movement.maxSidewaysSpeed			= 3.3f;
			Player.motor.movement.maxBackwardsSpeed			= 3.3f;
			Player.mouseLook.smoothing 						= 0.3f;
			
		}	else {
		Player.motor.movement.maxForwardSpeed 			= speed;
		Player.motor.movement.maxSidewaysSpeed			= speed;
		Player.motor.movement.maxBackwardsSpeed			= speed;
		Player.mouseLook.smoothing 						= 10;
		}
		
		m_SmoothWalkMode = value;
	}

	/// <summary>
	/// Clears per-frame flags after all Updates have read them. InputRun only runs when not paused
	/// or locked, so Running reads false in those states.
	/// </summary>
	void LateUpdate (){
		JournalJustClosed = false;
		Running = false; 
		CreatedPaintingThisFrame = false;
		PaintingCommissions.justClosed = false;
	}
}
