// The scene's part for painting, commissions, construction and the map: the painting manager's
// prefabs and menu, the inspiration meter, a painting place and object (the chicken yard), the
// commissions book and slots, the art dealer, hang spots, mother's memories to paint, the
// structures the player builds, two camp terraces (one in a no-build zone), and the map with its
// points of interest and fast travel spots. Each spot stands ahead (-z) of a marker that the
// console's WarpToGameObject lands beside.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Start.SceneKit;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>Where a painter stands to paint the chicken yard (WarpToGameObject lands 2 units to -x).</summary>
        static readonly Vector3 ChickenYard = new Vector3(1200f, 61f, 1620f);
        /// <summary>The art shop: the commissions book and the hang spot, in front of a warp to "ArtShop".</summary>
        static readonly Vector3 ArtShop = new Vector3(1230f, 61f, 1620f);
        /// <summary>The first of mother's memories (the great tree); the others follow to +x.</summary>
        static readonly Vector3 MomsMemories = new Vector3(1200f, 61f, 1660f);

        static partial void BuildPainting(Transform canvas, Transform managers)
        {
            var dia = canvas.GetComponentInChildren<DialogueInterpreter>(true);
            int terrace = LayerMask.NameToLayer("Terrain"), terrain = 1 << terrace;
            // The dialogue canvas is hidden while a painting is captured.
            if (dia.GetComponent<Canvas>() == null) dia.gameObject.AddComponent<Canvas>();

            var pm = managers.GetComponentInChildren<PaintingManager>();
            pm.CanvasPrefab = PaintCanvasPrefab();
            pm.HungCanvasPrefabSquare = PaintHungPrefab("HungCanvasSquare");
            pm.HungCanvasPrefabWide = PaintHungPrefab("HungCanvasWide");
            pm.HungCanvasPrefabDoubleWide = PaintHungPrefab("HungCanvasDoubleWide");
            pm.HungCanvasPrefabTall = PaintHungPrefab("HungCanvasTall");
            pm.HungCanvasPrefabDoubleTall = PaintHungPrefab("HungCanvasDoubleTall");
            pm.PaintingFramePrefab = Asset(Obj("PaintingFrame"));
            pm.EaselPrefab = Asset(Obj("Easel"));
            pm.CanvasOnlyPrefab = Asset(PaintMesh("EaselCanvas", null, 1).gameObject);
            pm.ScrollCanvas = PaintMenuPrefab();
            pm.EaselDropMask = terrain;
            pm.ObjectBlockingMask = terrain;
            var icon = Obj("EaselIcon");
            PaintMesh("Quad", icon.transform, 1);
            icon.AddComponent<ItemIconBillboard>();
            pm.IconPrefab = Asset(icon);
            pm.EaselIconTexture = new Texture2D(4, 4);

            // The inspiration meter (it reads its images in Awake, so it wakes once they are set).
            var insp = Obj("Inspiration", canvas, true, false);
            insp.AddComponent<AudioSource>();
            var meter = insp.AddComponent<Inspiration>();
            meter.BackgroundImage = Add<Image>("Background", insp.transform, true);
            meter.Fill = Add<Image>("Fill", insp.transform, true);
            meter.AdditionalFill = Add<Image>("AdditionalFill", insp.transform, true);
            meter.RedStar = Add<Image>("RedStar", insp.transform, true);
            meter.RedStar.gameObject.SetActive(false);
            meter.text = Add<TMPro.TextMeshProUGUI>("Amount", insp.transform, true);
            meter.SwirlMesh = PaintMesh("Swirl", insp.transform, 2);
            meter.SwirlMesh.gameObject.SetActive(false);
            meter.SwirlParticle = Add<ParticleSystem>("SwirlParticle", insp.transform);
            meter.SwirlParticle.gameObject.AddComponent<MeshRenderer>();
            var tut = Obj("InspirationTutorial", null, true);
            tut.AddComponent<CustomUi>();
            Add<Text>("Title", tut.transform, true).text = "Inspiration";
            Add<Text>("Body", tut.transform, true).text = "Inspiration grows as you explore, talk and drink tea. You need it to paint.";
            Button("InspirationTutorialClose", tut.transform, MultiPurposeButton.Purpose.CloseCustomUI);
            FillAll(tut);
            meter.InspirationTutUiPrefab = Asset(tut);
            insp.SetActive(true);

            // The commissions window: one slot a commission, hidden until drawn.
            var pc = canvas.GetComponentInChildren<PaintingCommissions>(true);
            pc.CommissionSlots = Enumerable.Range(0, 8).Select(i =>
            {
                var slot = Add<CommissionSlot>("CommissionSlot" + i, pc.transform, true);
                slot.Button = Button("CommissionButton" + i, slot.transform, MultiPurposeButton.Purpose.None);
                slot.Button.text = slot.Button.GetComponentInChildren<Text>();
                slot.Title = Add<Text>("Title", slot.transform, true);
                slot.Description = Add<Text>("Description", slot.transform, true);
                slot.Price = Add<Text>("Price", slot.transform, true);
                slot.GreyedText = Add<Text>("Greyed", slot.transform, true);
                slot.FullfilledText = Add<Text>("Fulfilled", slot.transform, true);
                slot.FullfilledText.text = "Fulfilled";
                slot.gameObject.SetActive(false);
                return slot;
            }).ToArray();
            Button("CloseCommissions", pc.transform, MultiPurposeButton.Purpose.CloseCommissionsMenu);
            pc.gameObject.SetActive(false);

            // The chicken yard: a place and a chicken to paint, 4 units ahead (-z) of a warp there.
            var yard = Obj("ChickenYard");
            yard.transform.position = ChickenYard;
            var place = yard.AddComponent<PaintingPlace>();
            place.Place = "chicken_yard";
            place.Size = 15;
            var chicken = Obj("Chicken", yard.transform);
            chicken.transform.position = ChickenYard + new Vector3(-2f, 0.5f, -4f);
            var po = chicken.AddComponent<PaintingObject>();
            po.ObjectName = "chicken";
            po.Size = 10;

            // The art shop: the commissions book 2 units ahead of a warp there, a hang spot for
            // chicken paintings, and no building inside.
            var shop = Obj("ArtShop");
            shop.transform.position = ArtShop;
            var book = Obj("CommissionsBook", shop.transform);
            book.transform.position = ArtShop + new Vector3(-2f, 1f, -2f);
            book.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.1f, 0.3f);
            var it = book.AddComponent<Interactive>();
            it.IconPrefab = pm.IconPrefab;
            it.IconPosition = new Vector3(0, 0.3f, 0);
            book.AddComponent<CommissionsBook>();
            var spot = Obj("HangSpot-chicken", shop.transform);
            spot.transform.position = ArtShop + new Vector3(0f, 2f, 3f);
            var hang = spot.AddComponent<PaintingHangSpot>();
            hang.SpotId = "chicken";
            // The bare wall that a hung painting covers (the spot itself holds only the painting).
            hang.DisableObject = Obj("ChickenWallBare", shop.transform);
            hang.DisableObject.transform.position = spot.transform.position;
            // The walls mother's paintings hang on, one a memory (the menu's memory buttons name them).
            foreach (var id in new[] { "Mom Great Tree", "Mom Tiffmoor", "Mom Mountain", "Mom Top Floor" })
                Add<PaintingHangSpot>("HangSpot-" + id, shop.transform).SpotId = id;
            // The art dealer takes commissioned paintings (she talks through "Art Dealer" in data/Conversations),
            // 2 units ahead of a warp to "ArtCounter".
            var counter = Obj("ArtCounter", shop.transform);
            counter.transform.position = ArtShop + new Vector3(0f, 0f, 10f);
            var dealer = Npc("Art Dealer", ArtShop + new Vector3(-2f, 0f, 8f), pm.IconPrefab, "Art Dealer");
            dealer.canBark.BarkSetId = "";

            // The icons of the notices for mother's paintings.
            var sprites = Object.FindObjectOfType<Sprites>();
            var have = new System.Collections.Generic.HashSet<string>(sprites.sprites.Select(s => s.name));
            sprites.sprites = sprites.sprites.Concat(new[] { "mom_great_tree", "mom_tiffmoor", "mom_mountain", "mom_nava" }.Where(have.Add).Select(Blank)).ToArray();
            // Mother's memories, each ahead (-z) of a warp to its marker: the great tree to
            // paint, and the moor, the peak and the top floor to paint from.
            var greatTree = Obj("GreatTree");
            greatTree.transform.position = MomsMemories;
            var tree = Obj("Tree", greatTree.transform);
            tree.transform.position = MomsMemories + new Vector3(-2f, 0.5f, -4f);
            var treeObject = tree.AddComponent<PaintingObject>();
            treeObject.ObjectName = "greatTree";
            treeObject.Size = 10;
            foreach (var (name, id, x) in new[] { ("Moor", "tiffmoor", 20f), ("Peak", "peak", 40f), ("TopFloor", "top_floor", 60f) })
            {
                var memory = Obj(name);
                memory.transform.position = MomsMemories + new Vector3(x, 0f, 0f);
                var memoryPlace = memory.AddComponent<PaintingPlace>();
                memoryPlace.Place = id;
                memoryPlace.Size = 5;
            }

            // Two camp grounds, each a flat terrace ahead (-z) of its warp marker, level with the
            // ground a standing player looks at; nothing may be built in the shrine garden.
            PaintTerrace("Campsite", new Vector3(1180f, 61f, 1700f), terrace, 1.3f);
            var garden = PaintTerrace("ShrineGarden", new Vector3(1160f, 61f, 1700f), terrace, 1.3f);
            // A cliff face: too steep for a tent, a wall for a flyer, where a flyer put up is recorded.
            var cliff = PaintTerrace("CliffFace", new Vector3(1140f, 61f, 1700f), terrace, 6f);
            var flyers = Obj("CliffFaceFlyers", cliff);
            flyers.transform.position = cliff.position + new Vector3(-2f, 3f, -9f);
            var wall = flyers.AddComponent<BoxCollider>();
            wall.isTrigger = true;
            wall.size = new Vector3(8, 8, 12);
            flyers.AddComponent<FlyerPlacementVolume>().PlaceName = "CliffFace";
            var zone = Obj("NoBuildZone", garden);
            zone.transform.position = garden.position + new Vector3(-2f, 0f, -9f);
            var box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(8, 6, 12);
            zone.AddComponent<NoBuildZone>().boxCol = box;

            // What the player builds from items and schematics: previews are placed on terrain within reach.
            var construction = Object.FindObjectOfType<Construction>();
            construction.prefabs = new[] { "Tent", "Raft", "ReedBoat", "Bicycle", "AirBalloonFlyer", "FirePit" }.Select(PaintStructure).ToArray();
            construction.mask = terrain;

            BuildMapAndTravel(dia, managers);
        }

        /// <summary>The map window, its points of interest and the fast travel prompt.</summary>
        static void BuildMapAndTravel(DialogueInterpreter dia, Transform managers)
        {
            var pois = new[] { ("Lyndow", new Vector3(1300f, 61f, 1700f)), ("Tiffmoor", new Vector3(900f, 61f, 1300f)) };
            var window = Obj("MapWindow");
            var board = Obj("MapBoard", window.transform);
            board.transform.localPosition = new Vector3(0, 0, 0.7f);
            var container = board.AddComponent<MapPOIIconObjectContainer>();
            container.MapMesh = PaintMesh("MapMesh", board.transform, 1);
            container.POIIconObjects = pois.Select((p, i) =>
            {
                var ico = Obj(p.Item1, board.transform);
                ico.transform.localPosition = new Vector3(i * 0.2f - 0.1f, 0, 0);
                return ico;
            }).ToArray();
            Add<Text>("MapTitle", window.transform, true).text = "Map";
            var map = Add<Map>("Map", managers);
            map.UI = Asset(window);

            var drawer = Obj("MapPOIs", dia.transform, true, false).AddComponent<MapPOIs>();
            drawer.POIs = pois.Select(p =>
            {
                var spawn = Obj("FastTravel-" + p.Item1);
                spawn.transform.position = p.Item2;
                var button = Add<POIButton>("POI-" + p.Item1, drawer.transform, true);
                var label = Add<Text>("Label", button.transform, true);
                label.text = p.Item1;
                label.gameObject.SetActive(false);
                var drop = Add<Image>("Drop", button.transform, true);
                drop.gameObject.SetActive(false);
                return new MapPOIs.POI { Id = p.Item1, boolToken = "Discovered" + p.Item1, Button = button, Text = label, Drop = drop, Spawn = spawn.transform };
            }).ToArray();
            dia.mapPOIDrawer = drawer;

            var travel = Obj("FastTravelWindow", null, true);
            travel.AddComponent<CustomUi>();
            Add<Text>("Question", travel.transform, true).text = "Travel there? It costs one mountainwort tea.";
            Button("FastTravelConfirm", travel.transform, MultiPurposeButton.Purpose.FastTravelConfirm);
            Button("FastTravelCancel", travel.transform, MultiPurposeButton.Purpose.CloseCustomUI);
            FillAll(travel);
            map.FastTravelUI = Asset(travel);
        }

        /// <summary>
        /// A structure as its game code uses it: rafts and the bicycle as the scene's own stations, a
        /// tent whose menu sleeps or packs it up, a flyer that records its place and is taken down
        /// again (E), a fire pit that warms.
        /// </summary>
        static GameObject PaintStructure(string name)
        {
            if (name == "Raft" || name == "ReedBoat")
            {
                var raft = MtRaftBody(name, null, 1 << LayerMask.NameToLayer("Water"));
                raft.GetComponent<Raft>().KayakStyleMovement = name == "ReedBoat";
                return PaintAsset(raft);
            }
            if (name == "Bicycle") return PaintAsset(PwBicycleBody(null));
            var s = PaintMesh(name, null, 1).gameObject;
            s.SetActive(false);
            s.AddComponent<BoxCollider>();
            if (name == "FirePit")
            {
                s.AddComponent<HeatSource>();
                return PaintAsset(s);
            }
            var it = s.AddComponent<Interactive>();
            it.IconPrefab = InteractIcon();
            it.IconPosition = new Vector3(0, 1.2f, 0);
            if (name == "AirBalloonFlyer")
                s.AddComponent<AirBalloonFlyer>().text = Add<TMPro.TextMeshPro>("Name", s.transform);
            else
            {
                s.AddComponent<Tent>();
                var menu = Obj("TentMenu", null, true);
                menu.AddComponent<CustomUi>();
                Button("Sleep", menu.transform, MultiPurposeButton.Purpose.Sleep);
                Button("PackTent", menu.transform, MultiPurposeButton.Purpose.PackTent);
                Button("TentCancel", menu.transform, MultiPurposeButton.Purpose.CloseCustomUI);
                FillAll(menu);
                s.AddComponent<CustomUIOnInteract>().UI = Asset(menu);
            }
            return PaintAsset(s);
        }

        /// <summary>A prefab of an object built inactive: its copies wake, the prefab does not.</summary>
        static GameObject PaintAsset(GameObject go)
        {
            Asset(go).SetActive(true);
            return go;
        }

        /// <summary>A warp marker with a terrace of the given height 4 to 14 units ahead of where a warp lands.</summary>
        static Transform PaintTerrace(string name, Vector3 at, int layer, float height)
        {
            var marker = Obj(name).transform;
            marker.position = at;
            var t = Obj(name + "Terrace", marker);
            t.layer = layer;
            t.transform.position = at + new Vector3(-2f, height / 2f, -9f);
            t.AddComponent<BoxCollider>().size = new Vector3(6f, height, 10f);
            return marker;
        }

        /// <summary>An object with a renderer holding the given number of material slots.</summary>
        static MeshRenderer PaintMesh(string name, Transform parent, int materials)
        {
            var r = Add<MeshRenderer>(name, parent);
            r.sharedMaterials = new Material[materials];
            return r;
        }

        /// <summary>A canvas in the painting menu: clicked through its collider, the count label on the first.</summary>
        static GameObject PaintCanvasPrefab()
        {
            var go = Obj("MenuCanvas");
            PaintMesh("CanvasMesh", go.transform, 1);
            go.AddComponent<BoxCollider>();
            var count = Add<TextMesh>("CanvasCount", go.transform);
            count.gameObject.SetActive(false);
            go.AddComponent<CanvasCount>().CanvasCountText = count;
            return Asset(go);
        }

        /// <summary>A hung canvas: the frame's renderer holds the picture in its second slot.</summary>
        static GameObject PaintHungPrefab(string name)
        {
            var go = Obj(name);
            PaintMesh("Frame", go.transform, 2);
            return Asset(go);
        }

        /// <summary>The painting menu's screen part: scroll buttons, counts, selection arrow.</summary>
        static GameObject PaintMenuPrefab()
        {
            var go = Obj("PaintingMenuUI", null, true);
            go.AddComponent<Canvas>();
            var ui = go.AddComponent<PaintingMenuUI>();
            Add<PaintingMenuScrollButton>("LeftButton", go.transform, true).Direction = -1;
            Add<PaintingMenuScrollButton>("RightButton", go.transform, true).Direction = 1;
            var select = Add<Text>("Select", go.transform, true);
            select.text = "Pick a canvas";
            select.gameObject.SetActive(false);
            ui.BoardsAmount = Add<Text>("BoardsAmount", go.transform, true);
            ui.FabricAmount = Add<Text>("FabricAmount", go.transform, true);
            ui.CanvasAmount = Add<Text>("CanvasAmount", go.transform, true);
            ui.SelectionArrow = Add<Image>("SelectionArrow", go.transform, true);
            ui.MomSelectText = Obj("MomSelectText", go.transform, true, false);
            ui.MemoryPaintingButtons = Obj("MemoryPaintingButtons", go.transform, true);
            foreach (var (commission, spot) in new[] { ("greatTree", "Mom Great Tree"), ("tiffmoor", "Mom Tiffmoor"), ("peak", "Mom Mountain"), ("top_floor", "Mom Top Floor") })
            {
                var image = Add<Image>(spot, ui.MemoryPaintingButtons.transform, true);
                image.gameObject.AddComponent<Flash>().Graphic = image;
                var memory = image.gameObject.AddComponent<PaintingMenuMomMemoryButton>();
                memory.CommissionId = commission;
                memory.MomHangSpot = spot;
            }
            ui.QuickCraft = (RectTransform)Obj("QuickCraft", go.transform, true).transform;
            ui.CommissionsMenuButton = (RectTransform)Button("CommissionsMenuButton", go.transform, MultiPurposeButton.Purpose.OpenCommissionsMenu).transform;
            ui.XmodeStuff = Obj("XmodeStuff", go.transform, true);
            ui.XmodeStuff.AddComponent<XmodePaintingDummy>();
            ui.XmodeStuff.SetActive(false);
            FillAll(go);
            return Asset(go);
        }
    }
}
