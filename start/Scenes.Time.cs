// The "Main" scene's objects for time of day, sleep, storms and NPC schedules: the TodEvents names
// on the day cycler's entries, a bed with its sleep window, the storms StormManager starts, a storm
// zone, the schedules, destinations and walking of the scheduled NPC, the pilot's regular schedule and
// the ending messenger's way out.
using System.Collections.Generic;
using System.Linq;
using EsScheduler2;
using IxviVel;
using UnityEngine;
using UnityEngine.UI;
using static Start.SceneKit;

namespace Start
{
    /// <summary>
    /// Stands in for every NPC's walk clip's root motion (animation art the scene lacks): while its
    /// animator has Walking on, the NPC goes forward through its CharacterController at a walking
    /// pace (a running pace with Running on). The turn clip's: Turn To Face turns the NPC by its
    /// Steering Angle.
    /// </summary>
    public class WalkRootMotion : MonoBehaviour
    {
        public float WalkSpeed = 1.4f, RunSpeed = 3.5f;

        void Update()
        {
            var animator = GetComponent<Animator>();
            var controller = GetComponent<CharacterController>();
            if (animator.GetBool("Turn To Face"))
            {
                animator.ResetTrigger("Turn To Face");
                transform.Rotate(0f, animator.GetInteger("Steering Angle"), 0f);
            }
            if (!animator.GetBool("Walking") || !controller.enabled) return;
            float speed = animator.GetBool("Running") ? RunSpeed : WalkSpeed;
            controller.Move(transform.forward * speed * Time.deltaTime);
        }
    }

    /// <summary>
    /// The sleep window's earlier/later buttons, as the mouse drags the time slider: a click moves
    /// the slider by Step (a fraction of a day).
    /// </summary>
    public class SliderStep : MonoBehaviour
    {
        public Slider Slider;
        public float Step;

        void OnButtonClicked() => Slider.value += Step;
    }

    /// <summary>A slider's value-changed call wired by method name, so a copy calls its own receiver.</summary>
    public class SliderChangedCall : MonoBehaviour
    {
        public string Method;
        void Awake() => GetComponent<Slider>().onValueChanged.AddListener(_ => SendMessageUpwards(Method));
    }

    public static partial class Scenes
    {
        static partial void BuildTimeAndNpcs(Transform canvas, Transform managers)
        {
            NameTods(managers.Find("Time").GetComponent<DayCycler>());
            BuildSleep();
            BuildStorms(managers);
            BuildSchedules(managers);
        }

        /// <summary>The entry names TodEvents acts on: midnight event, dawn autosave, day and night lights.</summary>
        static void NameTods(DayCycler cycler)
        {
            var names = new Dictionary<string, string> { { "Midnight", "Night Eclipse End" }, { "Sunrise", "Dawn Start" }, { "Day", "Dawn Apex" } };
            foreach (var tod in cycler.TodEntries)
                if (names.TryGetValue(tod.name, out string name)) tod.name = name;
            // The night eclipse starts just before midnight, with the first entry's values; the first entry's name takes over at 0.
            var first = cycler.TodEntries[0];
            cycler.TodEntries.Add(new TimeOfDay("Night Eclipse Start", 0.99f, first.TodValues));
        }

        static void BuildSleep()
        {
            var ui = Obj("SleepUi", null, true);
            ui.AddComponent<CustomUi>();
            var sleep = ui.AddComponent<SleepUi>();
            sleep.TimeSlider = Add<Slider>("TimeSlider", ui.transform, true);
            sleep.TimeSlider.targetGraphic = Add<Image>("Handle", sleep.TimeSlider.transform, true);
            sleep.TimeSlider.gameObject.AddComponent<SliderChangedCall>().Method = "OnSliderChange";
            sleep.Time = Add<Text>("Time", ui.transform, true);
            sleep.SunAnim = Add<Animator>("SunArc", ui.transform, true);
            sleep.Moon = Add<Image>("Moon", ui.transform, true);
            sleep.SkyImage = Add<Image>("Sky", ui.transform, true);
            sleep.MoonBlock = Add<Image>("MoonBlock", ui.transform, true);
            sleep.Clouds = Add<Image>("Clouds", ui.transform, true);
            sleep.MoonFrames = Enumerable.Range(0, 4).Select(i => Blank("moon" + i)).ToArray();
            sleep.MoonColors = new[] { new Color(0.1f, 0.1f, 0.3f), new Color(1f, 0.7f, 0.5f), new Color(0.6f, 0.8f, 1f), new Color(0.8f, 0.4f, 0.3f) };
            sleep.CurrentTimeIndicator = Obj("CurrentTime", ui.transform, true).transform;
            sleep.Buttons = Obj("Buttons", ui.transform, true);
            sleep.XmodePrompts = Obj("XmodePrompts", ui.transform, true);
            sleep.SleepButton = Button("Rest", sleep.Buttons.transform, MultiPurposeButton.Purpose.Rest);
            Button("Cancel", sleep.Buttons.transform, MultiPurposeButton.Purpose.CloseCustomUI);
            foreach (var (name, step) in new[] { ("Earlier", -1f / 24), ("Later", 1f / 24) })
            {
                var b = Button(name, sleep.Buttons.transform, MultiPurposeButton.Purpose.None).gameObject.AddComponent<SliderStep>();
                b.Slider = sleep.TimeSlider;
                b.Step = step;
            }
            foreach (var b in ui.GetComponentsInChildren<MultiPurposeButton>(true))
                b.gameObject.AddComponent<ClickUse>();
            GameManager.instance.SleepUi = Asset(ui);

            // The bed: the player's interact reaches Sleepable on the bed from its pillow.
            var bed = Obj("Bed");
            bed.transform.position = new Vector3(1190f, 62f, 1600f);
            bed.AddComponent<BoxCollider>().size = new Vector3(1f, 0.5f, 2f);
            bed.AddComponent<Sleepable>();
            var pillow = Obj("Pillow", bed.transform);
            // Two units ahead of a player warped to the bed (console WarpToGameObject Bed), at eye height.
            pillow.transform.localPosition = new Vector3(-2f, 0.8f, -2f);
            var interactive = pillow.AddComponent<Interactive>();
            interactive.IconPosition = Vector3.zero;
            interactive.IconPrefab = InteractIcon();
        }

        static void BuildStorms(Transform managers)
        {
            var thunder = Add<ThunderController>("ThunderController", managers);
            thunder.Lightnings = new[] { new ThunderController.LightningCouplet { Lightning1 = Obj("Lightning1", thunder.transform, false, false), Lightning2 = Obj("Lightning2", thunder.transform, false, false) } };

            var rain = Obj("Rain");
            var controller = rain.AddComponent<RainController>();
            controller.RainEmitters = new[] { Add<ParticleSystem>("RainEmitter", rain.transform) };
            rain.AddComponent<AudioSource>();
            var rainPrefab = Asset(rain);

            var manager = Object.FindObjectOfType<StormManager>();
            manager.Storms = new[]
            {
                Storm(manager.transform, "Medium Rain", rainPrefab, 0.1f, 0f, 0.6f),
                Storm(manager.transform, "Heavy Storm", rainPrefab, 0.15f, 5f, 0.3f),
            };

            // A storm cloud out on the plain starts the heavy storm once, when the player comes near.
            var zone = Obj("StormCloud").AddComponent<StormZone>();
            zone.transform.position = new Vector3(1400f, 62f, 1800f);
            zone.StormName = "Heavy Storm";
            zone.Distance = 30f;
        }

        static Storm Storm(Transform parent, string name, GameObject rain, float length, float thunder, float sun)
        {
            var go = Obj(name, parent, false, false);
            var storm = go.AddComponent<Storm>();
            storm.StormName = name;
            storm.Rain = rain;
            storm.StormLength = length;
            storm.ThunderAmount = thunder;
            storm.SunIntensity = sun;
            storm.OceanWeatherColor = new Color(0.5f, 0.55f, 0.6f);
            var grey = new Color(0.35f, 0.37f, 0.4f);
            storm.TodModify = new List<TodValue>
            {
                new TodValue("Sun Color", LINKTYPE.COLOR, 0, Vector3.zero, grey),
                new TodValue("Fog Color", LINKTYPE.COLOR, 0, Vector3.zero, grey),
                new TodValue("Horizon Color", LINKTYPE.COLOR, 0, Vector3.zero, grey),
                new TodValue("Zenith Color", LINKTYPE.COLOR, 0, Vector3.zero, grey * 0.8f),
            };
            go.SetActive(true);
            return storm;
        }

        static void BuildSchedules(Transform managers)
        {
            // Meira is built with the talk objects.
            var npc = GameObject.Find("Meira")?.GetComponent<NpcMotor>();
            if (npc == null) return;
            const string n = "Meira";
            var at = npc.transform.position;

            // By day the NPC keeps the spot the scene gives her; late in the day she goes to the
            // well, at night home. Before the first task the last one (home) holds.
            Destination(n + " Stand", at, npc.transform.forward);
            var well = Destination(n + " Well", at + new Vector3(10f, 0f, 6f), Vector3.right);
            well.gameObject.AddComponent<SetTokenDestination>().Token = "meira_at_well";
            well.gameObject.AddComponent<LookAtDestination>().Target = Obj("WellBucket", well.transform).transform;
            Destination(n + " Home", at + new Vector3(-12f, 0f, 8f), Vector3.back);
            Destination(n + " Porch", at + new Vector3(-12f, 0f, 4f), Vector3.forward);

            var regular = Schedule("SCHD " + n + " Regular", (0.25f, n + " Stand"), (0.7f, n + " Well"), (0.9f, n + " Home"));
            var porch = Schedule("SCHD " + n + " Porch", (0f, n + " Porch"));
            var manager = managers.GetComponentInChildren<ScheduleManager2>();
            manager.Schedules.Add(regular);
            manager.Schedules.Add(porch);
            // The pilot's day after his flights (PilotQuest): back to where the scene keeps him (see PwStaySchedules).
            manager.Schedules.Add(Schedule("Pilot Regular", (0f, "Pilot Stay")));
            // The ending's messenger leaves for a spot out of the player's sight (see PwEnding).
            manager.Schedules.Add(Schedule("Messenger Leave", (0f, "Messenger Away")));
            // The list a scene file holds is there before Awake, which builds the lookup from it.
            manager.SendMessage("Awake");

            npc.InitialSchedule = regular.name;
            npc.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
            npc.TaskTransitions = true;
        }

        static NpcDestination Destination(string id, Vector3 position, Vector3 forward)
        {
            var go = Obj(id);
            go.transform.position = position;
            go.transform.forward = forward;
            return go.AddComponent<NpcDestination>();
        }

        static Schedule Schedule(string name, params (float time, string destination)[] tasks)
        {
            var schedule = ScriptableObject.CreateInstance<Schedule>();
            schedule.name = name;
            foreach (var (time, destination) in tasks)
                schedule.tasks.Add(new Task { time = time, destinationId = destination });
            return schedule;
        }
    }
}
