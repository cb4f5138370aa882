// The scene's part for the player's own play: mouse look on the head, and a row of stations
// beside where a new game starts (the camera looks down -z there), each reached with the console's
// WarpToGameObject <name>Spot: a door (and the plate that locks it), a stick to pick up, a dream
// tea bush, a lever, a crate to lift, a seat, a campfire, the inn the cold sends one back to, the
// ending door, a lute, a sunlit mirror and a bicycle; each dream tea's island is a prefab
// DreamSequences instantiates.
using System.Collections.Generic;
using Quarirex;
using UnityEngine;
using UnityEngine.UI;
using static Start.SceneKit;

namespace Start
{
    public static partial class Scenes
    {
        static partial void BuildPlayerWorld(Transform canvas, Transform managers)
        {
            var gm = GameManager.instance ?? Object.FindObjectOfType<GameManager>();

            var world = Obj("PlayerWorld").transform;
            // The door ahead of the start, past the kettle: walk two seconds (R, wait, R) and press E.
            var door = PwDoor("TestDoor", world, new Vector3(1172.08f, 61f, 1581.3f));
            door.gameObject.AddComponent<UnlockDoorOnEsEvent>().EventId = "UnlockTestDoor";
            door.gameObject.SetActive(true);
            var plate = PwSpot("DoorLock", world, new Vector3(1184f, 62f, 1590f));
            var lockBox = plate.AddComponent<BoxCollider>();
            lockBox.isTrigger = true;
            lockBox.center = new Vector3(-2f, 2f, 0f);
            lockBox.size = new Vector3(2f, 3f, 2f);
            plate.AddComponent<LockDoorOnEnter>().door = door;
            PwSpot("Door", world, new Vector3(1172.08f, 62f, 1583.3f));

            var stick = PwStation("FallenStick", world, new Vector3(1160f, 62f, 1590f), 0.3f);
            stick.AddComponent<PickableItem>().item = "Stick";

            var bush = PwStation("DreamTeaBush", world, new Vector3(1148f, 62f, 1590f), 0.8f);
            var blue = PwHarvestable(bush, "BlueDreamTea");
            var silverBush = PwStation("SilverTeaBush", world, new Vector3(1148f, 62f, 1610f), 0.8f);
            var silver = PwHarvestable(silverBush, "SilverDreamTea");
            var replenish = Obj("DreamTeaReplenish", world).AddComponent<CheckForDreamTeaReplenish>();
            replenish.BlueDreamTea = blue;
            replenish.SilverDreamTea = silver;

            var lever = PwStation("Lever", world, new Vector3(1136f, 62f, 1590f), 1f);
            lever.AddComponent<EsEventOnInteract>().Event = "UnlockTestDoor";

            var crate = PwStation("Crate", world, new Vector3(1124f, 62f, 1590f), 1.4f);
            crate.transform.position += Vector3.up * 0.6f;
            crate.GetComponent<Interactive>().IconPosition = new Vector3(0, 0.8f, 0);
            crate.AddComponent<Rigidbody>().useGravity = false;
            crate.AddComponent<Liftable>().LiftOnInteract = true;

            PwSpot("Seat", world, new Vector3(1112f, 62f, 1590f));
            var sit = Obj("SitArea", world);
            sit.transform.position = new Vector3(1112f, 62f, 1590f);
            sit.AddComponent<SitArea>().Inspire = true;

            PwSpot("Campfire", world, new Vector3(1100f, 62f, 1590f));
            var heat = Obj("Fire", world);
            heat.transform.position = new Vector3(1100f, 61.5f, 1588.5f);
            heat.AddComponent<HeatSource>();

            var inn = Obj("Inglenook", world).transform;
            inn.position = new Vector3(1088f, 62f, 1590f);
            inn.eulerAngles = new Vector3(0, 180f, 0);
            var cold = Object.FindObjectOfType<Cold>(true);
            cold.Inglenook = inn;
            cold.Cartographer = inn;
            cold.NavaInn = inn;

            var ending = PwDoor("EndingDoor", world, new Vector3(1076f, 61f, 1588f));
            ending.StartLocked = false;
            ending.AutoClose = false;
            ending.gameObject.AddComponent<EndingDoor>();
            ending.gameObject.SetActive(true);
            PwSpot("EndingDoor", world, new Vector3(1076.5f, 62f, 1590f));
            PwEnding(world);

            PwLute(world, new Vector3(1064f, 62f, 1590f));
            PwLightPuzzle(world, new Vector3(1040f, 63f, 1580f));
            PwBicycle(world, new Vector3(1028f, 62f, 1590f));

            PwDream(gm, canvas, managers, world);
            PwInspiration(gm);

            PwStaySchedules(managers);

            // Every interactive the scene holds shows the same icon.
            foreach (var it in Object.FindObjectsOfType<Interactive>(true))
                if (it.IconPrefab == null) it.IconPrefab = InteractIcon();
            BuildMounts(managers, world);
        }

        /// <summary>
        /// Every NPC of the scene has a schedule (the dream's end places them all by it): one the
        /// scene gives none keeps its place all day.
        /// </summary>
        static void PwStaySchedules(Transform managers)
        {
            var manager = managers.GetComponentInChildren<ScheduleManager2>();
            bool added = false;
            foreach (var npc in Object.FindObjectsOfType<NpcMotor>(true))
            {
                if (!string.IsNullOrEmpty(npc.InitialSchedule)) continue;
                var stay = Obj(npc.name + " Stay");
                stay.transform.position = npc.transform.position;
                stay.transform.forward = npc.transform.forward;
                stay.AddComponent<NpcDestination>();
                var schedule = ScriptableObject.CreateInstance<EsScheduler2.Schedule>();
                schedule.name = "SCHD " + npc.name + " Stay";
                schedule.tasks.Add(new EsScheduler2.Task { time = 0f, destinationId = stay.name });
                manager.Schedules.Add(schedule);
                npc.InitialSchedule = schedule.name;
                added = true;
            }
            if (added) manager.SendMessage("Awake");
        }

        /// <summary>A marker the console's WarpToGameObject lands the player on (it adds (-2, 2, 0)).</summary>
        static GameObject PwSpot(string name, Transform parent, Vector3 playerPos)
        {
            var spot = Obj(name + "Spot", parent);
            spot.transform.position = playerPos + new Vector3(2f, -2f, 0f);
            return spot;
        }

        /// <summary>An interactive thing two units ahead of its spot (facing -z), its icon at eye level.</summary>
        static GameObject PwStation(string name, Transform parent, Vector3 playerPos, float height)
        {
            PwSpot(name, parent, playerPos);
            var go = Obj(name, parent);
            go.transform.position = new Vector3(playerPos.x, 61f + height * 0.5f, playerPos.z - 2f);
            go.AddComponent<BoxCollider>().size = new Vector3(0.6f, height, 0.6f);
            var it = go.AddComponent<Interactive>();
            it.IconPrefab = InteractIcon();
            it.IconPosition = new Vector3(0, 62.7f - go.transform.position.y, 0);
            return go;
        }

        static Harvestable PwHarvestable(GameObject go, string item)
        {
            var h = go.AddComponent<Harvestable>();
            h.item = item;
            h.Notify = true;
            h.Ripe = Obj("Ripe", go.transform);
            h.Plucked = Obj("Plucked", go.transform, false, false);
            return h;
        }

        /// <summary>A door on one hinge with its handle; left inactive for the caller's settings.</summary>
        static DoorBehaviour PwDoor(string name, Transform parent, Vector3 pos)
        {
            var go = Obj(name, parent, false, false);
            go.transform.position = pos;
            var hinge = Obj("Hinge", go.transform);
            hinge.transform.localPosition = new Vector3(-0.5f, 0f, 0f);
            var panel = hinge.AddComponent<BoxCollider>();
            panel.center = new Vector3(0.5f, 1f, 0f);
            panel.size = new Vector3(1f, 2f, 0.1f);
            var handle = Obj("Handle", hinge.transform);
            handle.transform.localPosition = new Vector3(0.5f, 1.2f, 0.1f);
            var it = handle.AddComponent<Interactive>();
            it.IconPrefab = InteractIcon();
            it.IconPosition = new Vector3(0, 0.5f, 0);
            var door = go.AddComponent<DoorBehaviour>();
            door.Hinge = hinge.transform;
            door.InteractivePoints.Add(it);
            door.StartLocked = false;
            return door;
        }

        /// <summary>The ending's events, with the ship the player sails home on.</summary>
        static void PwEnding(Transform world)
        {
            var go = Obj("Ending", world, false, false);
            var ending = go.AddComponent<Ending>();
            ending.ShipSpawn = Obj("ShipSpawn", go.transform).transform;
            ending.ShipSpawn.position = new Vector3(1000f, 62f, 1000f);
            ending.BackHomeSpawn = Obj("BackHomeSpawn", go.transform).transform;
            ending.BackHomeSpawn.position = new Vector3(1172.08f, 62f, 1589.9f);
            ending.ShipAnimator = Add<Animator>("Ship", go.transform);
            ending.SailingAudioSource = Add<AudioSource>("SailingSound", go.transform);
            ending.forwardByVelocity = Add<ForwardByVelocity>("ShipMotion", go.transform);
            // The messenger, inactive until called at a spawn: he runs to the player, speaks, and his
            // line's MessengerLeave sends him off by "Messenger Leave" (see BuildSchedules) to a spot out of sight.
            ending.NavaSpawn = Obj("NavaSpawn", go.transform).transform;
            ending.NavaSpawn.position = new Vector3(1192f, 61f, 1590f);
            ending.LyndowSpawn = Obj("LyndowSpawn", go.transform).transform;
            ending.LyndowSpawn.position = new Vector3(1330f, 61f, 1700f);
            Destination("Messenger Away", new Vector3(1220f, 61f, 1600f), Vector3.right);
            var messenger = Npc("Messenger", ending.NavaSpawn.position, InteractIcon(), "Messenger");
            messenger.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
            messenger.TaskTransitions = true;
            messenger.gameObject.SetActive(false);
            ending.Messenger = messenger.gameObject;
            go.SetActive(true);
        }

        /// <summary>A lute to sit at (E) whose strings answer A, S, D, W and the up arrow.</summary>
        static void PwLute(Transform world, Vector3 playerPos)
        {
            var lute = PwStation("Lute", world, playerPos, 1f);
            var sitSpot = lute.AddComponent<PlayerSitSpot>();
            sitSpot.CamLoc = Obj("CamLoc", lute.transform).transform;
            sitSpot.CamLoc.position = playerPos + new Vector3(0, 0.8f, -1f);
            sitSpot.CamLoc.eulerAngles = new Vector3(0, 180f, 0);
            lute.AddComponent<MusicalInstrument>();
            var keys = new Dictionary<int, InstrumentNote.InControlActionEnum>
            {
                { 2, InstrumentNote.InControlActionEnum.DPadLeft }, { 3, InstrumentNote.InControlActionEnum.DPadDown },
                { 4, InstrumentNote.InControlActionEnum.DPadRight }, { 5, InstrumentNote.InControlActionEnum.DPadUp },
                { 6, InstrumentNote.InControlActionEnum.RightStickUp },
            };
            foreach (var k in keys)
            {
                var s = Obj("String" + k.Key, lute.transform, false, false);
                s.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Note" + k.Key);
                Add<MeshRenderer>("Model", s.transform);
                var note = s.AddComponent<InstrumentNote>();
                note.NoteNumber = k.Key;
                note.XAction = k.Value;
                s.SetActive(true);
            }
        }

        /// <summary>A bicycle: E opens its menu, whose MountBike button mounts; E again dismounts.</summary>
        static void PwBicycle(Transform world, Vector3 playerPos)
        {
            PwSpot("Bicycle", world, playerPos);
            var go = PwBicycleBody(world);
            go.transform.position = new Vector3(playerPos.x, 61.5f, playerPos.z - 2f);
            go.transform.forward = Vector3.back;
            // The scene's own bike gives way to one the player has ridden away (rebuilt from the save).
            go.GetComponent<Bicycle>().lowPriorityDoubleBike = true;
            go.SetActive(true);
        }

        /// <summary>A bicycle, left inactive, with its parts and its menu (the construction's Bicycle too).</summary>
        static GameObject PwBicycleBody(Transform parent)
        {
            var go = Obj("Bicycle", parent, false, false);
            var it = go.AddComponent<Interactive>();
            it.IconPrefab = InteractIcon();
            it.IconPosition = new Vector3(0, 1.2f, 0);
            var bike = go.AddComponent<Bicycle>();
            bike.myInteractive = it;
            var menu = Obj("BikeMountMenu", null, true);
            menu.AddComponent<CustomUi>();
            Button("MountBike", menu.transform, MultiPurposeButton.Purpose.MountBike).gameObject.AddComponent<ClickUse>();
            Button("PackBike", menu.transform, MultiPurposeButton.Purpose.PackBike).gameObject.AddComponent<ClickUse>();
            bike.BikeMountMenu = Asset(menu);
            FillAll(go);
            return go;
        }

        /// <summary>
        /// A window the sun shines through by day (0.3 to 0.7) onto a mirror, whose token says it is lit.
        /// </summary>
        static void PwLightPuzzle(Transform world, Vector3 pos)
        {
            var mirror = PwBeam("LightMirror", world, pos + new Vector3(10f, 0f, 0f), Vector3.back);
            mirror.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 1f);
            mirror.BoolWhenReceiving = "light_puzzle_lit";
            mirror.TargetReceptacle = Obj("Receptacle", world).transform;
            mirror.TargetReceptacle.position = pos + new Vector3(10f, 0f, -6f);
            mirror.gameObject.SetActive(true);
            var window = PwBeam("SunWindow", world, pos, Vector3.right);
            window.ShineWindowStart = 0.3f;
            window.ShineWindowEnd = 0.7f;
            window.TargetReceptacle = mirror.transform;
            window.gameObject.SetActive(true);
        }

        static LightPuzzleBeamController PwBeam(string name, Transform world, Vector3 pos, Vector3 forward)
        {
            var go = Obj(name, world, false, false);
            go.transform.position = pos;
            go.transform.forward = forward;
            var beam = go.AddComponent<LightPuzzleBeamController>();
            beam.Mask = ~0;
            beam.LightBeam = Add<MeshRenderer>("Beam", go.transform).transform;
            beam.MirrorRenderer = Add<MeshRenderer>("Mirror", go.transform);
            beam.MirrorRenderer.sharedMaterials = new[] { new Material(Shader.Find("Standard")) };
            return beam;
        }

        /// <summary>
        /// The dream teas' islands (prefabs named as the teas, instantiated by DreamSequences), the
        /// eyelids, and the area loader the dream asks for the current scene.
        /// </summary>
        static void PwDream(GameManager gm, Transform canvas, Transform managers, Transform world)
        {
            var root = Obj("BlueDreamTea");
            var dream = Obj("Dream", root.transform, false, false);
            var tea = dream.AddComponent<BlueDreamTea>();
            tea.Spawn = PwIsland(root, 1400f);
            tea.MainTree = Obj("Tree", root.transform);
            tea.MainTree.transform.position = new Vector3(1400f, 401f, 1390f);
            tea.TreeMeshRenderer = tea.MainTree.AddComponent<MeshRenderer>();
            tea.TreeBrokenBottom = Obj("TreeBottom", root.transform, false, false);
            tea.TreeBrokenTop = Obj("TreeTop", root.transform, false, false).AddComponent<Rigidbody>();
            dream.SetActive(true);
            // The silver dream's root holds its controller, which destroys itself at the end.
            var silverRoot = Obj("SilverDreamTea", null, false, false);
            silverRoot.AddComponent<SilverDreamTea>().Spawn = PwIsland(silverRoot, 1600f);
            silverRoot.SetActive(true);
            var dreams = Add<DreamSequences>("DreamSequences", managers);
            dreams.Dreams = new[] { Asset(root), Asset(silverRoot) };
            if (gm.DreamDeactivate == null) gm.DreamDeactivate = new[] { world.gameObject };
            // The root the dream's end turns off and on again, so that its parts re-enable.
            if (GameObject.Find("Persistent") == null) Obj("Persistent");

            if (Object.FindObjectOfType<EyeLids>(true) == null)
            {
                var lids = Obj("EyeLids", canvas, true, false);
                var eyes = lids.AddComponent<EyeLids>();
                eyes.TopEyelid = (RectTransform)Add<Image>("TopEyelid", lids.transform, true).transform;
                eyes.BottomEyelid = (RectTransform)Add<Image>("BottomEyelid", lids.transform, true).transform;
                lids.SetActive(true);
            }

            if (Object.FindObjectOfType<EsSceneLoader>(true) == null)
            {
                // The island's area: its inner collider lies under the ground, where the loader's
                // downward ray finds it and no other ray reaches.
                var area = Obj("IslandLoader", world, false, false);
                var loader = area.AddComponent<EsSceneLoader>();
                loader.Scene = "Island";
                loader.Imposter = Obj("Imposter", area.transform, false, false);
                var inner = Obj("Inner", area.transform).AddComponent<BoxCollider>();
                inner.isTrigger = true;
                inner.transform.position = new Vector3(1000f, 50f, 1500f);
                inner.size = new Vector3(2000f, 1f, 2000f);
                loader.InnerCollider = inner;
                loader.OuterCollider = inner;
                area.SetActive(true);
            }
        }

        /// <summary>A dream's island high over the sea and the spawn on it, facing -z.</summary>
        static Transform PwIsland(GameObject root, float x)
        {
            var island = Obj("DreamIsland", root.transform);
            island.transform.position = new Vector3(x, 400f, 1400f);
            island.AddComponent<BoxCollider>().size = new Vector3(4f, 2f, 4f);
            var spawn = Obj("Spawn", root.transform).transform;
            spawn.position = new Vector3(x, 402f, 1400f);
            spawn.eulerAngles = new Vector3(0, 180f, 0);
            return spawn;
        }

        /// <summary>The inspiration meter on the hud, unless another part of the scene built one.</summary>
        static void PwInspiration(GameManager gm)
        {
            if (Object.FindObjectOfType<Inspiration>(true) != null) return;
            var go = Obj("Inspiration", gm.hud.transform, true, false);
            go.AddComponent<AudioSource>();
            var insp = go.AddComponent<Inspiration>();
            insp.Fill = Add<Image>("Fill", go.transform, true);
            insp.AdditionalFill = Add<Image>("AdditionalFill", go.transform, true);
            insp.BackgroundImage = Add<Image>("Background", go.transform, true);
            insp.RedStar = Add<Image>("RedStar", go.transform, true);
            insp.RedStar.gameObject.SetActive(false);
            insp.text = Add<TMPro.TextMeshProUGUI>("Level", go.transform, true);
            insp.SwirlMesh = Add<MeshRenderer>("Swirl", go.transform);
            insp.SwirlMesh.sharedMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
            insp.SwirlMesh.gameObject.SetActive(false);
            insp.SwirlParticle = Add<ParticleSystem>("SwirlParticle", go.transform);
            insp.SwirlParticle.gameObject.AddComponent<MeshRenderer>();
            insp.InspirationTutUiPrefab = Asset(Obj("InspirationTut", null, true));
            go.SetActive(true);
        }
    }
}
