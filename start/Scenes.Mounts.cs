// The scene's part for the mounts and the bead bowl, a row of stations at z 1640 reached with the
// console's WarpToGameObject <name>Spot: a raft on a strip of river water (E mounts, E dismounts
// ashore), a zipline whose wire runs 26 units down -z (E rides it to the end), the pilot's air
// balloon (armed by the quest's PilotQuest.PrepareForJoyTakeoff and PilotQuest.JoyTakeoff events,
// E boards it, its flight lands it 80 units away) and a bowl of beads to stir (E, hold the mouse to
// pull, any key leaves).
using System.Linq;
using UnityEngine;
using static Start.SceneKit;

namespace Start
{
    /// <summary>
    /// What the balloon's "Joy" animation clip does, which the stand-in does not play: on the
    /// trigger it flies the balloon up and over to its landing place, where the clip's event calls
    /// OnLandOrTakeoff.
    /// </summary>
    public class BalloonFlightClip : MonoBehaviour
    {
        public Animator Anim;
        public Vector3 Landing;
        public float Length = 20f;
        public float Height = 30f;
        bool flying;

        void Update()
        {
            if (flying || !Anim.GetBool("Joy")) return;
            Anim.ResetTrigger("Joy");
            StartCoroutine(Fly());
        }

        System.Collections.IEnumerator Fly()
        {
            flying = true;
            var from = transform.position;
            for (float t = 0; t < Length; t += Time.deltaTime)
            {
                transform.position = Vector3.Lerp(from, Landing, t / Length) + Vector3.up * Mathfx.Hump(0, Height, t / Length);
                yield return null;
            }
            transform.position = Landing;
            flying = false;
            SendMessage("OnLandOrTakeoff");
        }
    }

    public static partial class Scenes
    {
        static void BuildMounts(Transform managers, Transform world)
        {
            MtRaft(world, new Vector3(1172f, 62f, 1640f));
            MtZipLine(world, new Vector3(1160f, 62f, 1640f));
            MtBeadBowl(world, new Vector3(1148f, 62f, 1640f));
            MtBalloon(managers, world, new Vector3(1136f, 62f, 1640f));
        }

        /// <summary>A raft floating two units ahead of its spot, half on the water; it leaves the player ashore.</summary>
        static void MtRaft(Transform world, Vector3 playerPos)
        {
            PwSpot("Raft", world, playerPos);
            var water = Obj("River", world);
            water.layer = LayerMask.NameToLayer("Water");
            water.transform.position = new Vector3(playerPos.x, 61f, playerPos.z - 6f);
            var box = water.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(8f, 1f, 10f);
            water.AddComponent<WaterVolume>().WATERTYPE = WaterVolume.WaterType.River;

            var go = MtRaftBody("Raft", world, 1 << water.layer);
            go.transform.position = new Vector3(playerPos.x, 61.5f, playerPos.z - 2f);
            go.SetActive(true);
        }

        /// <summary>A raft, left inactive, that floats on the given water: E mounts it there, E again leaves it (the construction's Raft too).</summary>
        static GameObject MtRaftBody(string name, Transform parent, int waterMask)
        {
            var go = Obj(name, parent, false, false);
            go.AddComponent<BoxCollider>().size = new Vector3(2f, 0.4f, 2f);
            var body = go.AddComponent<Rigidbody>();
            body.mass = 100f;
            body.constraints = RigidbodyConstraints.FreezeRotation;
            go.AddComponent<Buoyancy>().waterMask = waterMask;
            var it = go.AddComponent<Interactive>();
            it.IconPrefab = InteractIcon();
            it.IconPosition = new Vector3(0, 1.2f, 0);
            var raft = go.AddComponent<Raft>();
            raft.MountPosition = new Vector3(0, 1f, 0);
            raft.DismountPosition = new Vector3(0, 0.5f, 2.5f);
            return go;
        }

        /// <summary>A wire from the spot's handle 26 units down -z, sagging one unit, ending at standing height.</summary>
        static void MtZipLine(Transform world, Vector3 playerPos)
        {
            PwSpot("ZipLine", world, playerPos);
            var go = Obj("ZipLine", world, false, false);
            go.transform.position = new Vector3(playerPos.x, 64.2f, playerPos.z - 2f);
            var wire = go.AddComponent<HangingWire>();
            wire.Start = Obj("WireStart", go.transform).transform;
            wire.Start.position = new Vector3(playerPos.x, 65f, playerPos.z - 2f);
            wire.End = Obj("WireEnd", go.transform).transform;
            wire.End.position = new Vector3(playerPos.x, 64.2f, playerPos.z - 28f);
            var zip = go.AddComponent<ZipLine>();
            zip.Slider = Obj("Slider", go.transform).transform;
            zip.ZipSound = Add<AudioSource>("ZipSound", go.transform);
            var handle = Obj("Handle", go.transform);
            handle.transform.position = new Vector3(playerPos.x, 62.7f, playerPos.z - 2f);
            var it = handle.AddComponent<Interactive>();
            it.IconPrefab = InteractIcon();
            it.IconPosition = Vector3.zero;
            go.SetActive(true);
        }

        /// <summary>
        /// The balloon two units past its boarding point, the pilot beside it (who speaks once it has
        /// landed) and the schedule that sends the pilot to it.
        /// </summary>
        static void MtBalloon(Transform managers, Transform world, Vector3 playerPos)
        {
            PwSpot("AirBalloon", world, playerPos);
            var go = Obj("AirBalloon", world, false, false);
            go.transform.position = new Vector3(playerPos.x, 61f, playerPos.z - 4f);
            var balloon = go.AddComponent<AirBalloon>();
            balloon.anim = go.AddComponent<Animator>();
            balloon.InteractivePoint = Obj("BoardingPoint", go.transform, false, false);
            balloon.InteractivePoint.transform.position = new Vector3(playerPos.x, 62.7f, playerPos.z - 2f);
            var it = balloon.InteractivePoint.AddComponent<Interactive>();
            it.IconPrefab = InteractIcon();
            it.IconPosition = Vector3.zero;
            balloon.MountPoint = Obj("MountPoint", go.transform).transform;
            balloon.MountPoint.localPosition = new Vector3(0, 1f, 0);
            balloon.DismountPoint = Obj("DismountPoint", go.transform).transform;
            balloon.DismountPoint.localPosition = new Vector3(0, 1f, 3f);
            var helm = Obj("Helm", go.transform).transform;
            helm.localPosition = new Vector3(0, 0f, -0.7f);
            var clip = go.AddComponent<BalloonFlightClip>();
            clip.Anim = balloon.anim;
            clip.Landing = new Vector3(playerPos.x - 26f, 61f, playerPos.z + 20f);
            go.SetActive(true);

            var quest = managers.GetComponentInChildren<PilotQuest>();
            quest.anim = balloon.anim;
            quest.airBalloon = balloon;
            quest.airBalloonTrans = go.transform;
            quest.Helm = helm;
            // The balloon is painted as the commissions name it, and as "air_balloon_sky" once it flies.
            quest.paintingObj = go.AddComponent<PaintingObject>();
            quest.paintingObj.ObjectName = "air_balloon";

            var pilot = Npc("Pilot", new Vector3(playerPos.x - 2f, 61f, playerPos.z - 3f), InteractIcon(), "Pilot On The Mountain");
            Obj("Pilot Takeoff", helm).AddComponent<NpcDestination>();
            var schedule = ScriptableObject.CreateInstance<EsScheduler2.Schedule>();
            schedule.name = "Pilot Takeoff";
            schedule.tasks.Add(new EsScheduler2.Task { time = 0f, destinationId = "Pilot Takeoff" });
            var manager = managers.GetComponentInChildren<ScheduleManager2>();
            manager.Schedules.Add(schedule);
            // The pilot, new since the player's part gave every NPC a schedule, gets one too.
            PwStaySchedules(managers);
            pilot.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
            pilot.TaskTransitions = true;
        }

        /// <summary>A wide bowl of beads with the close-up camera 1.2 units above its side, looking down.</summary>
        static void MtBeadBowl(Transform world, Vector3 playerPos)
        {
            PwSpot("BeadBowl", world, playerPos);
            var go = Obj("BeadBowl", world, false, false);
            go.transform.position = new Vector3(playerPos.x, 61.5f, playerPos.z - 2f);
            var it = go.AddComponent<Interactive>();
            it.IconPrefab = InteractIcon();
            it.IconPosition = new Vector3(0, 1.2f, 0);
            var bead = Obj("Bead");
            bead.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
            var beadBody = bead.AddComponent<Rigidbody>();
            beadBody.mass = 0.5f;
            beadBody.useGravity = false;
            var bowl = go.AddComponent<BeadBowl>();
            bowl.BeadPrefab = Asset(bead);
            bowl.BeadCount = 16;
            bowl.BeadSize = 0.1f;
            bowl.SpawnPos = new Vector3(0, 0.2f, 0);
            bowl.BowlPhys = Obj("BowlPhys", go.transform).AddComponent<BoxCollider>();
            ((BoxCollider)bowl.BowlPhys).size = new Vector3(3f, 0.2f, 3f);
            bowl.PlayCam = Obj("PlayCam", go.transform).transform;
            bowl.PlayCam.localPosition = new Vector3(0.8f, 1.2f, 0);
            bowl.PlayCam.eulerAngles = new Vector3(90f, 180f, 0);
            bowl.AudioSource1 = Add<AudioSource>("BeadAudio1", go.transform);
            bowl.AudioSource2 = Add<AudioSource>("BeadAudio2", go.transform);
            go.SetActive(true);
        }
    }
}
