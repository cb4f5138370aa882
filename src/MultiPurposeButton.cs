/*
 * A single UI button component whose behaviour is chosen by its purpose field. Use plays a click
 * sound and then calls, through MonoBehaviour.Invoke, the private method whose name equals the
 * purpose value's name, so enum member names and handler method names have to match. While
 * enabled, the button is registered with UiInput. Selection changes from hovering or navigation
 * arrive through OnSelected and OnDeselected, which update the inventory context box, bait arrows
 * and schematic highlights. Most handlers read stringId as their argument, and many of them
 * destroy the enclosing CustomUi and close the modal window before changing game state.
 */
using System;
using System.Collections.Generic;
using Quarirex;
using EasyFeedback;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MultiPurposeButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, EsButton.IButton
{
	/// <summary>
	/// Use turns a member into a method call by its name, so renaming a member without its method
	/// breaks the link. Unity serializes enum fields as integers in declaration order, so inserting
	/// a member shifts the stored value of every later one.
	/// </summary>
	public enum Purpose
	{
		Item,
		Schematic,
		Menu,
		NewGame,
		LoadGame,
		Options,
		Credits,
		CreditsBack,
		Exit,
		None,
		MoreItemsArrow,
		PaintingsMenu,
		ModalOk,
		ModalCancel,
		Resume,
		Save,
		OptionsBack,
		ToDoClose,
		LanguageSelect,
		ExitToMain,
		CloseCustomUI,
		QuestLogQuest,
		Sleep,
		PackTent,
		Purchase,
		FileButton,
		SaveLoadBack,
		BaitItem,
		SetBait,
		ContinueLastSave,
		ExitToMainMenu,
		Sell,
		Rest,
		DepositTea,
		RadialInventory,
		RadialPaintMenu,
		RadialQuestLog,
		RadialMap,
		CommissionAccept,
		CommissionTurnIn,
		OpenCommissionsMenu,
		CloseCommissionsMenu,
		FishBaitConfirm,
		FastTravelConfirm,
		PurchaseMarkedUp,
		Mount,
		PackRaft,
		SellOneGlowstone,
		AddTeaIngredient,
		RemoveTeaIngredient,
		Brew,
		PackBike,
		MountBike,
		KeepOldPops,
		ReleaseOldPops,
		InventoryTab,
		ReportBug,
		ExitConfirmMenu,
		CreditName
	}

	/// <summary>
	/// Only the more-items arrow, inventory tabs and the options back button are limited to mouse
	/// and keyboard navigation; every other purpose reports Both.
	/// </summary>
	public EsButton.ButtonNavigationFiler NavigationFilter {
		get {
			if (this.purpose == MultiPurposeButton.Purpose.MoreItemsArrow) {
				return EsButton.ButtonNavigationFiler.MouseAndKeyboard;
			} else if (this.purpose == MultiPurposeButton.Purpose.InventoryTab) {
				return EsButton.ButtonNavigationFiler.MouseAndKeyboard;
			} else if (this.purpose == MultiPurposeButton.Purpose.OptionsBack) {
				return EsButton.ButtonNavigationFiler.MouseAndKeyboard;
			}
			return EsButton.ButtonNavigationFiler.Both;
		}
	}

	/// <summary>
	/// Looks up the RectTransform once on first access and reuses the cached reference after that.
	/// </summary>
	public RectTransform rectTransform {
		get {
			if (this.m_rectTransform == null) {
				this.m_rectTransform = base.GetComponent<RectTransform>();
			}
			return this.m_rectTransform;
		}
	}

	/// <summary>
	/// Picks the handler Use invokes, and the branches taken in OnSelected, OnDeselected and Start.
	/// </summary>
	public MultiPurposeButton.Purpose purpose;

	/// <summary>
	/// Per-button argument whose meaning depends on purpose: an item or schematic id, a language
	/// code, a save file name, a commission id, an ItemType name, or the words "up" and "remove".
	/// </summary>
	public string stringId;

	public Image icon;

	public Text text;

	public Text amount;

	private RectTransform m_rectTransform;

	private void OnEnable()
	{
		// Registration lasts only while the button is enabled; OnDisable undoes it.
		UiInput.Register(this);
	}

	private void OnDisable()
	{
		// Selection is cleared before unregistering, so UiInput never keeps a disabled button as
		// its current selection.
		if (UiInput.Selected == this) {
			UiInput.Selected = null;
		}
		UiInput.Unregister(this);
	}

	public void OnPointerEnter(PointerEventData data)
	{
		// Hovering selects the button only when EsInput.Xmode is false.
		if (!EsInput.Xmode) {
			UiInput.Selected = this;
		}
	}

	public void OnPointerExit(PointerEventData data)
	{
		// The selection is cleared only if this button still holds it, so leaving one button after
		// another was selected keeps the newer selection.
		if (UiInput.Selected == this) {
			UiInput.Selected = null;
		}
	}

	public void OnSelected()
	{
		// SendMessage reaches other components on the same GameObject; DontRequireReceiver keeps
		// it silent when none of them implements OnButtonSelected.
		base.SendMessage("OnButtonSelected", SendMessageOptions.DontRequireReceiver);
		if (this.purpose == MultiPurposeButton.Purpose.Item) {
			InventoryUi.SetContextBox(Inventory.GetItem(this.stringId));
			if (EsInput.Xmode) {
				InventoryUi.FocusItem(this);
			}
		} else if (this.purpose == MultiPurposeButton.Purpose.SellOneGlowstone) {
			if (EsInput.Xmode) {
				OneGlowstoneShopUi.FocusItem(this);
			}
		} else if (this.purpose == MultiPurposeButton.Purpose.Schematic) {
			Schematic schematic = Inventory.GetSchematic(this.stringId);
			InventoryUi.SetContextBox(schematic);
			// A newly learned schematic loses its highlight the first time it is selected: it
			// leaves NewSchematics, its flash tween keyed by "NewSchemaFlash" plus stringId is
			// removed, and the background gets a fixed dark colour.
			if (Inventory.NewSchematics.Contains(schematic)) {
				Inventory.NewSchematics.Remove(schematic);
				TweenManager.Remove("NewSchemaFlash" + this.stringId);
				base.GetComponent<Image>().color = new Color(0.082f, 0.082f, 0.082f, 1f);
			}
		} else if (this.purpose == MultiPurposeButton.Purpose.BaitItem) {
			// Bait buttons serve either the critter trap or the fishing bait window; the trap
			// takes priority whenever its instance exists.
			if (CritterTrapUI.instance != null) {
				CritterTrapUI.instance.Arrow.SetActive(true);
			} else {
				FishingBaitUI.instance.Arrow.SetActive(true);
			}
		}
	}

	public void OnDeselected()
	{
		base.SendMessage("OnButtonDeselected", SendMessageOptions.DontRequireReceiver);
		// A null stringId becomes empty so the ToLower call below cannot throw.
		if (this.stringId == null) {
			this.stringId = string.Empty;
		}
		// Case-insensitive match, so a title "Raft" matches stringId "raft"; the context box is
		// cleared only when it is showing this button's entry.
		if (InventoryUi.instance.contextBox.title.text.ToLower() == this.stringId.ToLower()) {
			InventoryUi.SetContextBoxNothing();
		}
		if (this.purpose == MultiPurposeButton.Purpose.Schematic) {
			this.icon.sprite = Sprites.GetSprite(Inventory.GetSchematic(this.stringId).sprite);
		}
		if (this.purpose == MultiPurposeButton.Purpose.BaitItem) {
			if (CritterTrapUI.instance != null) {
				CritterTrapUI.instance.Arrow.SetActive(false);
			} else {
				FishingBaitUI.instance.Arrow.SetActive(false);
			}
		}
	}

	public void Use()
	{
		AudioManager.Play("button_click1");
		// Invoke finds the method on this MonoBehaviour by name, so Purpose.Sell runs Sell().
		// OnButtonClicked is sent after the call is scheduled.
		base.Invoke(this.purpose.ToString(), 0f);
		base.SendMessage("OnButtonClicked", SendMessageOptions.DontRequireReceiver);
	}

	private void Item()
	{
		// The position is captured before the rebuild so the selection can move to whatever button
		// now sits at the same spot, since RebuildAll may replace this one.
		Vector3 position = base.transform.position;
		Inventory.UseItem(this.stringId);
		InventoryUi.RebuildAll(false);
		UiInput.SelectAtPosition(position);
	}

	private void Schematic()
	{
		Vector3 position = base.transform.position;
		Inventory.AttemptCraft(this.stringId);
		UiInput.SelectAtPosition(position);
	}

	private void Menu()
	{
	}

	private void NewGame()
	{
		// Hides the menu box, shows and focuses the name field, and sets the cursor lock so typing
		// can begin at once.
		GameManager.instance.mainMenu.MenuBox.SetActive(false);
		GameManager.instance.mainMenu.NameInputField.SetActive(true);
		GameManager.instance.mainMenu.NameInputField.GetComponent<InputField>().ActivateInputField();
		EsInput.CursorLock = true;
	}

	private void LoadGame()
	{
		SaveLoadUi.OpenLoad();
	}

	private void Options()
	{
		OptionsMenu.Open();
	}

	private void Credits()
	{
		GameManager.instance.mainMenu.gameObject.SetActive(false);
		GameManager.instance.Credits.SetActive(true);
		// In Xmode the top-most button is selected after a delay, which gives a controller user a
		// selection in the credits panel that was just shown.
		if (EsInput.Xmode) {
			UiInput.DelayedSelectTopMostButton();
		}
	}

	private void CreditsBack()
	{
		GameManager.instance.Credits.SetActive(false);
		GameManager.instance.mainMenu.gameObject.SetActive(true);
		if (EsInput.Xmode) {
			UiInput.DelayedSelectTopMostButton();
		}
	}

	private void Exit()
	{
		Application.Quit();
	}

	private void ExitToMainMenu()
	{
		// Loads the same "Main" scene as ExitToMain, but through the older Application.LoadLevel
		// call.
		Application.LoadLevel("Main");
	}

	private void None()
	{
	}

	/// <summary>
	/// The value "up" lowers anchored y by 400 and any other value raises it by 400, then y is
	/// clamped at 0. For example, y = 300 with "up" gives -100, which clamps to 0. The move is
	/// tweened over 0.5 seconds, and a second tween calls ClampItemListBottom on every step of
	/// those same 0.5 seconds to hold the bottom limit during the animation.
	/// </summary>
	private void MoreItemsArrow()
	{
		RectTransform scroller = InventoryUi.instance.ItemScroller;
		Vector2 b = scroller.anchoredPosition;
		if (this.stringId == "up") {
			b.y -= 400f;
		} else {
			b.y += 400f;
		}
		b.y = Mathf.Max(b.y, 0f);
		TweenManager.Tween("ItemScrollerUp", this, delegate(Vector2 v2) {
			scroller.anchoredPosition = v2;
		}, scroller.anchoredPosition, b, 0.5f);
		TweenManager.Tween("ItemScrollBottomClamp", this, delegate(float f) {
			InventoryUi.ClampItemListBottom();
		}, 0f, 1f, 0.5f);
	}

	private void PaintingsMenu()
	{
		InventoryUi.Close();
		PaintingManager.Open(PaintingManager.MenuType.View);
	}

	private void ModalOk()
	{
		// Runs the stored OK callback only if one is set; the window closes in either case.
		if (DialogueInterpreter.ModalOkAction != null) {
			DialogueInterpreter.ModalOkAction();
		}
		DialogueInterpreter.CloseModalWindow();
	}

	private void ModalCancel()
	{
		if (DialogueInterpreter.ModalCancelAction != null) {
			DialogueInterpreter.ModalCancelAction();
		}
		DialogueInterpreter.CloseModalWindow();
	}

	private void Resume()
	{
		PauseMenu.Close();
	}

	private void Save()
	{
		// The pause menu closes before the check, so it is gone whether the save succeeds or is
		// refused while mounted or save-locked.
		PauseMenu.Close();
		if (EsInput.Mounted || EsInput.SaveLock) {
			DialogueInterpreter.ThinkLocalized("cantsave");
			return;
		}
		SaveLoad.ManualSave();
		DialogueInterpreter.ThinkLocalized("saved");
	}

	private void OptionsBack()
	{
		OptionsMenu.Close();
	}

	private void LanguageSelect()
	{
		// Stores stringId under the "Language" PlayerPrefs key, fades in from black over 4
		// seconds, and swaps the language panel for the main menu.
		PlayerPrefs.SetString("Language", this.stringId);
		Player.hud.Fade(Color.black, Color.clear, 4f, true);
		GameManager.instance.mainMenu.gameObject.SetActive(true);
		GameManager.instance.LanguageSelect.SetActive(false);
	}

	private void ExitToMain()
	{
		SceneManager.LoadScene("Main");
	}

	private void CloseCustomUI()
	{
		if (DialogueInterpreter.ModalCancelAction != null) {
			DialogueInterpreter.ModalCancelAction();
		}
		// Bait already placed in a critter trap is returned to the inventory before the window is
		// destroyed, so closing does not lose it.
		CritterTrapUI instance = CritterTrapUI.instance;
		if (instance != null && !string.IsNullOrEmpty(instance.BaitItem)) {
			Debug.Log("gave item back to player");
			Inventory.GiveItem(instance.BaitItem);
		}
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
	}

	private void FastTravelConfirm()
	{
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
		MusicManager.FadeOut(1f);
		Item item = Inventory.GetItem("MountainwortTea");
		// Checks run in this order: DayTime outside 0.2 to 0.8 with zero coats, then the save lock
		// or either blocking token, then a Mountainwort tea count above zero. For example, DayTime
		// 0.9 with one coat passes the first check.
		if (!TimeCycler.DayTime.Between(0.2f, 0.8f) && Inventory.GetItem("Coat").amount == 0) {
			DialogueInterpreter.ThinkLocalized("nightfasttravel");
		} else if (EsInput.SaveLock || Tokens.GetBool("lockFastTravel") || Tokens.GetBool("cant_leave_mystery")) {
			DialogueInterpreter.ThinkLocalized("cntdothrnw");
		} else if (item.amount > 0) {
			// The player is locked and the screen fades to black over 1 second. The teleport runs
			// after 1.1 seconds so the fade finishes first. One tea is used up right away rather
			// than when the teleport happens.
			EsInput.PlayerLock = true;
			Player.hud.Fade(Color.clear, Color.black, 1f, true);
			EsInvoke.Invoke(delegate
			{
				teleport(POIButton.lastFastTravelSpawnClicked);
			}, 1.1f);
			item.amount--;
			Tokens.SetBool("used any fast travel", true);
		} else {
			DialogueInterpreter.ThinkLocalized("nomountain");
		}
	}

	/// <summary>
	/// Dismounts any raft, advances GameDaysPlayed by 0.1 and refreshes the day cycle, runs the
	/// load callbacks, unloads unused assets unless a scene is loading, then moves the player and
	/// turns them to face the target's yaw.
	/// </summary>
	private void teleport(Transform t)
	{
		if (EsInput.Mounted) {
			Raft.GetPlayerMountedRaft().Dismount(true);
		}
		TimeCycler.GameDaysPlayed += 0.1f;
		TimeCycler.UpdateDayCycler();
		SaveLoad.CallOnLoad();
		if (!EsSceneManager.isLoading) {
			Resources.UnloadUnusedAssets();
		}
		Player.position = t.position;
		Player.mouseLook.SetFacing(15f, t.eulerAngles.y, true);
		MusicManager.Stop();
		AudioManager.ExitIndoors();
		Raft[] rafts = UnityEngine.Object.FindObjectsOfType<Raft>();
		Bicycle[] bikes = UnityEngine.Object.FindObjectsOfType<Bicycle>();
		bool spawnedRaft = false;
		bool spawnedBike = false;
		// Every raft and bicycle in the scene is packed back into the inventory: kayak-style rafts
		// give ReedBoat and others give Raft. Each is unregistered before it is destroyed. The
		// flags make sure each message appears once, however many were packed.
		for (int i = 0; i < rafts.Length; i++) {
			spawnedRaft = true;
			if (rafts[i].KayakStyleMovement) {
				Inventory.GiveItem("ReedBoat");
			} else {
				Inventory.GiveItem("Raft");
			}
			ConstructionsRegistry.Unregister(rafts[i].gameObject);
			UnityEngine.Object.Destroy(rafts[i].gameObject);
		}
		for (int i = 0; i < bikes.Length; i++) {
			spawnedBike = true;
			Inventory.GiveItem("Bicycle");
			ConstructionsRegistry.Unregister(bikes[i].gameObject);
			UnityEngine.Object.Destroy(bikes[i].gameObject);
		}
		if (spawnedRaft) {
			DialogueInterpreter.WaitForLoadThinkLocalized("packedRaftft");
		}
		if (spawnedBike) {
			DialogueInterpreter.WaitForLoadThinkLocalized("packedBikeft");
		}
	}

	private void QuestLogQuest()
	{
		// Needs a QuestLogQuestButton on the same GameObject, which supplies the quest.
		QuestLogUI.EngageQuest(base.GetComponent<QuestLogQuestButton>().Quest);
	}

	private void CreditName()
	{
		CreditsUI.EngageName(base.GetComponent<CreditsNameButton>());
	}

	private void Sleep()
	{
		// Closes the current window before opening the sleep window in its place.
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
		DialogueInterpreter.OpenCustomWindow(GameManager.instance.SleepUi, null);
	}

	private void Mount()
	{
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
		Raft.lastRaftInteractedWith.Mount();
	}

	private void PackRaft()
	{
		ConstructionsRegistry.Unregister(Raft.lastRaftInteractedWith.gameObject);
		UnityEngine.Object.Destroy(Raft.lastRaftInteractedWith.gameObject);
		// Object.Destroy takes effect at the end of the frame, so reading KayakStyleMovement after
		// the call still sees the raft.
		if (Raft.lastRaftInteractedWith.KayakStyleMovement) {
			Inventory.GiveItem("ReedBoat");
		} else {
			Inventory.GiveItem("Raft");
		}
		AudioManager.Play("zip attach");
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
	}

	private void PackTent()
	{
		// LastTentInteractedWith is passed straight to Unregister and Destroy, the same pattern
		// used for the raft's and bike's GameObjects.
		ConstructionsRegistry.Unregister(Tent.LastTentInteractedWith);
		UnityEngine.Object.Destroy(Tent.LastTentInteractedWith);
		Inventory.GiveItem("Tent");
		AudioManager.Play("zip attach");
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
	}

	private void PackBike()
	{
		ConstructionsRegistry.Unregister(Bicycle.lastBikeInteractedWith.gameObject);
		UnityEngine.Object.Destroy(Bicycle.lastBikeInteractedWith.gameObject);
		Inventory.GiveItem("Bicycle");
		AudioManager.Play("zip attach");
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
	}

	private void MountBike()
	{
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
		Bicycle.lastBikeInteractedWith.Mount();
	}

	private void Purchase()
	{
		Item item = Inventory.GetItem(this.stringId);
		// Charges the item's worth, the same value Start writes into the sibling "cost" label, so
		// the shown price matches the charge.
		Inventory.Money -= item.worth;
		Inventory.GiveItem(this.stringId);
		ShopUi.instance.Refresh();
		AudioManager.Play("Coinage");
	}

	private void Sell()
	{
		Item item = Inventory.GetItem(this.stringId);
		// Credits the item's full worth and removes the item.
		Inventory.Money += item.worth;
		Inventory.RemoveItem(this.stringId);
		ShopUi.instance.Refresh();
		AudioManager.Play("Coinage");
	}

	private void PurchaseMarkedUp()
	{
		Item item = Inventory.GetItem(this.stringId);
		// Same as Purchase, but charges MarkedUpWorth, the value Start shows for marked-up
		// buttons.
		Inventory.Money -= item.MarkedUpWorth;
		Inventory.GiveItem(this.stringId);
		ShopUi.instance.Refresh();
		AudioManager.Play("Coinage");
	}

	private void FileButton()
	{
		SaveLoadUi.Close(false);
		// Only Load mode acts here. Loading is refused while any dream world is present; otherwise
		// master volume is muted and music stopped before the file named by stringId loads.
		if (SaveLoadUi.Mode == SaveLoadUi.MODE.Load) {
			if (BlueDreamTea.isInWorld || SilverDreamTea.isInWorld || ExcavatorDream.isInWorld) {
				DialogueInterpreter.WaitForLoadThinkLocalized("cntdothrnw");
				return;
			}
			AudioManager.MasterVolume = 0f;
			MusicManager.Stop();
			SaveLoad.LoadFromDisk(this.stringId);
		}
	}

	private void SaveLoadBack()
	{
		SaveLoadUi.Close(true);
	}

	private void BaitItem()
	{
		if (CritterTrapUI.instance != null) {
			// Passes false in both branches, so the chosen bait is only previewed; the SetBait
			// purpose commits it.
			CritterTrapUI.instance.SetBaitIcon(this.stringId, false);
		} else {
			FishingBaitUI.instance.SetBait(this.stringId, false);
		}
	}

	private void SetBait()
	{
		// "remove" clears the bait and leaves the window open; any other value commits the bait
		// and closes the window.
		if (this.stringId == "remove") {
			CritterTrapUI.instance.UnsetBait();
			return;
		}
		CritterTrapUI.instance.SetBait();
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
	}

	private void ContinueLastSave()
	{
		// Master volume fades from 1 to 0 over 5 seconds and music stops when the fade ends, while
		// the load starts at once.
		TweenManager.Tween("master vol", AudioManager.instance, delegate(float f)
		{
			AudioManager.MasterVolume = f;
		}, 1f, 0f, 5f);
		EsInvoke.Invoke(delegate
		{
			MusicManager.Stop();
		}, 5f);
		SaveLoad.LoadFromDisk(GameManager.LastSave);
	}

	private void Rest()
	{
		base.GetComponentInParent<SleepUi>().Rest();
	}

	private void DepositTea()
	{
		Item silverTea = Inventory.GetItem("SilverDreamTea");
		Item blueTea = Inventory.GetItem("BlueDreamTea");
		string str = Localization.GetTranslation("removed") + " ";
		// Each dream tea with a positive amount gets a notification such as "removed 3 <name>", is
		// set to zero, and fires the remove event so listeners can react.
		if (silverTea.amount > 0) {
			DialogueInterpreter.Notify(string.Concat(new object[] { str, silverTea.amount, " ", Localization.GetTranslation(silverTea.nameId) }), silverTea.sprite, "Grab");
			silverTea.amount = 0;
			Inventory.InvokeRemoveItemEvent();
		}
		if (blueTea.amount > 0) {
			DialogueInterpreter.Notify(string.Concat(new object[] { str, blueTea.amount, " ", Localization.GetTranslation(blueTea.nameId) }), blueTea.sprite, "Grab");
			blueTea.amount = 0;
			Inventory.InvokeRemoveItemEvent();
		}
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
	}

	private void RadialInventory()
	{
		// The radial menu closes before the chosen screen opens.
		DialogueInterpreter.CloseRadialMenu();
		InventoryUi.Open();
	}

	private void RadialPaintMenu()
	{
		DialogueInterpreter.CloseRadialMenu();
		PaintingManager.Open(PaintingManager.MenuType.PickCanvas);
	}

	private void RadialQuestLog()
	{
		DialogueInterpreter.CloseRadialMenu();
		DialogueInterpreter.OpenCustomWindow(GameManager.instance.QuestLog, null);
	}

	private void RadialMap()
	{
		DialogueInterpreter.CloseRadialMenu();
		Map.OpenMap();
	}

	private void CommissionAccept()
	{
		PaintingCommissions.GetCommission(this.stringId).state = PaintingCommissions.CommissionState.Accepted;
		// Closing and reopening the store book redraws the list with the new Accepted state.
		PaintingCommissions.Close();
		PaintingCommissions.Open(PaintingCommissions.MenuType.StoreBook);
	}

	private void CommissionTurnIn()
	{
		PaintingCommissions.Commission commission = PaintingCommissions.GetCommission(this.stringId);
		commission.state = PaintingCommissions.CommissionState.TurnedIn;
		// Pays the commission's Price in Glowstones, then opens the offering menu filled with the
		// paintings that qualify for the commission.
		Inventory.GiveItem("Glowstones", commission.Price, false);
		Item item = Inventory.GetItem("Glowstones");
		DialogueInterpreter.Notify(string.Concat(new object[] { Localization.GetTranslation("received"), " ", commission.Price, " ", Localization.GetTranslation(item.nameId) }), item.sprite, "Coinage");
		PaintingCommissions.Close();
		PaintingManager.ClearOfferings();
		PaintingManager.Offerings = commission.GetQualifyingPaintings(null);
		PaintingManager.Open(PaintingManager.MenuType.Offering);
		if (SteamManager.Initialized) {
			int commissionCount = 0;
			string token = string.Concat(commission.TitleId, "_c_turned_in");
			// The Steam stat goes up at most once per commission title, tracked by a TitleId plus
			// "_c_turned_in" token. For example, a stat of 4 is stored as 5. The token is set only
			// after GetStat succeeds, so a failed read leaves the increment for a later turn-in.
			if (!Tokens.GetBool(token) && SteamUserStats.GetStat("GalleryCommissions", out commissionCount)) {
				commissionCount++;
				SteamUserStats.SetStat("GalleryCommissions", commissionCount);
				SteamUserStats.StoreStats();
				Tokens.SetBool(token, true);
			}
		}
	}

	private void OpenCommissionsMenu()
	{
		PaintingCommissions.Open(PaintingCommissions.MenuType.PlayerLog);
	}

	private void CloseCommissionsMenu()
	{
		if (DialogueInterpreter.ModalCancelAction != null) {
			DialogueInterpreter.ModalCancelAction();
		}
		DialogueInterpreter.CloseModalWindow();
		// The commissions tutorial modal appears only on the first close; the has_commissions
		// token stops it from appearing again.
		if (!Tokens.GetBool("has_commissions")) {
			string translation = Localization.GetTranslation("commissions_tut_title");
			string translation2 = Localization.GetTranslation("commissions_tut");
			DialogueInterpreter.OpenModalWindow(translation, translation2, 24, "Close", "Okay", null, null, null, false, null);
			Tokens.SetBool("has_commissions", true);
		}
	}

	private void FishBaitConfirm()
	{
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
		// Both outcomes close the inventory and play the same tick sound.
		if (StartFishing(FishingBaitUI.LastUsedRod, FishingBaitUI.lastSelectedBait)) {
			InventoryUi.Close();
			AudioManager.Play("Tick");
			return;
		}
		InventoryUi.Close();
		AudioManager.Play("Tick");
	}

	/// <summary>
	/// Returns true only when a fishing manager exists, the player has a FishingComponent in its
	/// children, and data for the rod is found. The area used is the one closest to the player's
	/// head within 35 units.
	/// </summary>
	private static bool StartFishing(string rod, string bait)
	{
		AFishingManager fishingManager = GameManager.instance.GetFishingManager();
		if (fishingManager != null) {
			FishingComponent componentInChildren = Player.instance.GetComponentInChildren<FishingComponent>();
			if (componentInChildren) {
				FishingPoleData fishingPoleData = null;
				if (fishingManager.GetRodData(rod, out fishingPoleData)) {
					FishingArea closestArea = fishingManager.GetClosestArea(Player.headTrans.position, 35f);
					Debug.Log("Closest Area : " + closestArea);
					componentInChildren.StartFishing(fishingPoleData, closestArea, bait);
					return true;
				}
			}
		}
		return false;
	}

	private void SellOneGlowstone()
	{
		Vector3 position = base.transform.position;
		// Takes one unit of the item and pays 1, or 2 when the id is "Mountainwort". The list is
		// then rebuilt and the selection restored by position.
		Inventory.GetItem(this.stringId).amount--;
		Inventory.Money++;
		if (this.stringId == "Mountainwort") {
			Inventory.Money++;
		}
		OneGlowstoneShopUi.RebuildAll();
		UiInput.SelectAtPosition(position);
	}

	private void AddTeaIngredient()
	{
		TeaBrewingUi.AddIngredient(this.stringId, this);
		AudioManager.Play("Tick");
	}

	private void RemoveTeaIngredient()
	{
		// The sibling index is used as the slot index, so the order of these buttons in the
		// hierarchy must match the ingredient order.
		TeaBrewingUi.RemoveIngredientAt(base.transform.GetSiblingIndex(), this.icon);
		AudioManager.Play("Grab");
	}

	private void Brew()
	{
		TeaBrewingUi.Brew();
	}

	private void KeepOldPops()
	{
		// Keeping and releasing both set the caught token, stop fishing and give the ring.
		// Releasing also removes OldPops and opens the release window. The quest log entry is
		// added only if the quest was accepted.
		Tokens.SetBool("caught_old_pops", true);
		Player.fishingComponent.StopFishing();
		Inventory.GiveItem("AysunRing");
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
		if (Tokens.GetBool("q_pops_quest_accepted")) {
			QuestLog.Log("OldPopsTitle", "OldPopsLog2", false);
		}
	}

	private void ReleaseOldPops()
	{
		Tokens.SetBool("caught_old_pops", true);
		Player.fishingComponent.StopFishing();
		Inventory.GiveItem("AysunRing");
		Inventory.RemoveItem("OldPops");
		UnityEngine.Object.Destroy(base.GetComponentInParent<CustomUi>().gameObject);
		DialogueInterpreter.CloseModalWindow();
		AudioManager.Play("LargeSplash");
		DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.OldPopsReleaseUI, null);
		if (Tokens.GetBool("q_pops_quest_accepted")) {
			QuestLog.Log("OldPopsTitle", "OldPopsLog3", false);
		}
	}

	public void InventoryTab()
	{
		// The tab's position among its siblings becomes the tab index.
		InventoryUi.TabIndex = base.transform.GetSiblingIndex();
		InventoryUi.RebuildAll(true);
	}

	public void EngageTab()
	{
		// Enum.Parse ignores case here and throws if stringId names no ItemType. The icon marks
		// the engaged tab.
		InventoryUi.ItemTypeFilter = (ItemType)Enum.Parse(typeof(ItemType), this.stringId, true);
		this.icon.gameObject.SetActive(true);
	}

	public void DisengageTab()
	{
		this.icon.gameObject.SetActive(false);
	}

	private void ReportBug()
	{
		// FindObjectOfType returns the first active FeedbackForm it finds.
		FindObjectOfType<FeedbackForm>().Show();
	}

	private void ExitConfirmMenu()
	{
		DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.ExitMenuUI, null);
	}

	private void Start()
	{
		// Only purchase buttons run this, and they need a sibling named "cost" with a Text
		// component under the same parent.
		if (this.purpose == MultiPurposeButton.Purpose.Purchase) {
			base.transform.parent.Find("cost").GetComponent<Text>().text = Inventory.GetItem(this.stringId).worth.ToString();
		} else if (this.purpose == MultiPurposeButton.Purpose.PurchaseMarkedUp) {
			base.transform.parent.Find("cost").GetComponent<Text>().text = Inventory.GetItem(this.stringId).MarkedUpWorth.ToString();
		}
	}
}
