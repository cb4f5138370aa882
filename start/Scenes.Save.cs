// The scene's part for saving and loading: the pause menu's Save and Load buttons, the load
// screen's file list and back buttons, Continue greyed out without a save, and a discovery zone
// whose entry autosaves and plays its song.
using UnityEngine;
using static Start.SceneKit;

namespace Start
{
    public static partial class Scenes
    {
        static partial void BuildSaveLoad(Transform canvas, Transform managers)
        {
            var gm = GameManager.instance;
            Button("Save", gm.pauseMenu.transform, MultiPurposeButton.Purpose.Save);
            Button("Load", gm.pauseMenu.transform, MultiPurposeButton.Purpose.LoadGame);

            var ui = gm.SaveLoadUi;
            ui.FileList = Obj("FileList", ui.transform, true);
            // The file buttons it makes are clicked as the scene's buttons are.
            ui.FileButtonPrefab.AddComponent<ClickUse>();
            ui.BackButton = Button("SaveLoadBack", ui.transform, MultiPurposeButton.Purpose.SaveLoadBack).gameObject;
            ui.XmodeBack = Button("XmodeBack", ui.transform, MultiPurposeButton.Purpose.SaveLoadBack).gameObject;

            // The label of the main menu's Continue (its OnEnable runs when the menu opens).
            gm.mainMenu.MenuBox.transform.Find("Continue/Text").gameObject.AddComponent<GreyOutContinue>();

            // A zone a little way from the start (the console's WarpToGameObject Hotspring gets there).
            var zone = Obj("Hotspring");
            zone.transform.position = new Vector3(1300f, 62f, 1700f);
            var box = zone.AddComponent<BoxCollider>();
            box.size = new Vector3(40f, 20f, 40f);
            box.isTrigger = true;
            var discovery = zone.AddComponent<DiscoveryZone>();
            discovery.ZoneName = "Hotspring";
            discovery.Music = "Ambience III";
        }
    }
}
