// The scene's part for the mounts and the bead bowl, a row of stations at z 1640 reached with the
// console's WarpToGameObject <name>Spot: a raft on a strip of river water (E mounts, E dismounts
// ashore), a zipline whose wire runs 26 units down -z (E rides it to the end) and a bowl of beads
// to stir (E, hold the mouse to pull, any key leaves).
using System.Linq;
using UnityEngine;
using static Start.SceneKit;

namespace Start
{
    public static partial class Scenes
    {
        static void BuildMounts(Transform managers, Transform world)
        {
            MtRaft(world, new Vector3(1172f, 62f, 1640f));
            MtZipLine(world, new Vector3(1160f, 62f, 1640f));
            MtBeadBowl(world, new Vector3(1148f, 62f, 1640f));

            // The zipline plays its detach sound by name: the manager learns it as it learns the rest.
            var audio = managers.GetComponentInChildren<AudioManager>();
            var first = audio.Sounds[0];
            audio.Sounds = audio.Sounds.Concat(new[] { new AudioManager.SoundItem { name = "ZipLineDetach", source = first.source, clips = first.clips } }).ToArray();
            audio.SendMessage("Awake");
        }

        /// <summary>A raft floating two units ahead of its spot, half on the water; it leaves the player ashore.</summary>
        static void MtRaft(Transform world, Vector3 playerPos)
        {
            PwSpot("Raft", world, playerPos);
            var water = Obj("River", world);
            water.layer = LayerMask.NameToLayer("Water");
            water.transform.position = new Vector3(playerPos.x, 61f, playerPos.z - 7.25f);
            var box = water.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(8f, 1f, 10.5f);
            water.AddComponent<WaterVolume>().WATERTYPE = WaterVolume.WaterType.River;

            var go = Obj("Raft", world, false, false);
            go.transform.position = new Vector3(playerPos.x, 61.5f, playerPos.z - 2f);
            go.AddComponent<BoxCollider>().size = new Vector3(2f, 0.4f, 2f);
            var body = go.AddComponent<Rigidbody>();
            body.mass = 100f;
            body.constraints = RigidbodyConstraints.FreezeRotation;
            go.AddComponent<Buoyancy>().waterMask = 1 << water.layer;
            var it = go.AddComponent<Interactive>();
            it.IconPrefab = pwIcon;
            it.IconPosition = new Vector3(0, 1.2f, 0);
            var raft = go.AddComponent<Raft>();
            raft.MountPosition = new Vector3(0, 1f, 0);
            raft.DismountPosition = new Vector3(0, 0.5f, 2.5f);
            go.SetActive(true);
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
            it.IconPrefab = pwIcon;
            it.IconPosition = Vector3.zero;
            go.SetActive(true);
        }

        /// <summary>A wide bowl of beads with the close-up camera 1.2 units above it, looking down.</summary>
        static void MtBeadBowl(Transform world, Vector3 playerPos)
        {
            PwSpot("BeadBowl", world, playerPos);
            var go = Obj("BeadBowl", world, false, false);
            go.transform.position = new Vector3(playerPos.x, 61.5f, playerPos.z - 2f);
            var it = go.AddComponent<Interactive>();
            it.IconPrefab = pwIcon;
            it.IconPosition = new Vector3(0, 1.2f, 0);
            var bead = Obj("Bead");
            bead.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
            var beadBody = bead.AddComponent<Rigidbody>();
            beadBody.mass = 0.05f;
            beadBody.useGravity = false;
            var bowl = go.AddComponent<BeadBowl>();
            bowl.BeadPrefab = Asset(bead);
            bowl.BeadCount = 16;
            bowl.BeadSize = 0.1f;
            bowl.SpawnPos = new Vector3(0, 0.2f, 0);
            bowl.BowlPhys = Obj("BowlPhys", go.transform).AddComponent<BoxCollider>();
            ((BoxCollider)bowl.BowlPhys).size = new Vector3(3f, 0.2f, 3f);
            bowl.PlayCam = Obj("PlayCam", go.transform).transform;
            bowl.PlayCam.localPosition = new Vector3(0, 1.2f, 0);
            bowl.PlayCam.eulerAngles = new Vector3(90f, 180f, 0);
            bowl.AudioSource1 = Add<AudioSource>("BeadAudio1", go.transform);
            bowl.AudioSource2 = Add<AudioSource>("BeadAudio2", go.transform);
            go.SetActive(true);
        }
    }
}
