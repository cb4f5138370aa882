/*
 * Records gameplay events with level-relative timestamps in Record mode. In Playback mode it loads
 * a JSON session of events and snapshots into queues and keeps the player's look, motor and
 * controller disabled every frame. The static members AddEvent and isPlayingBack reach the
 * recorder through the instance that Start assigns. Start can also load a save file one frame
 * later, turn on smooth walking, and collect every Salsa3D head mesh by object name.
 */
using Quarirex;
using CrazyMinnow.SALSA;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PlayRecorder : MonoBehaviour
{
    public static Snapshot latestSnapshot = null;

    [System.Serializable]
    public class PlaySession
    {
        /// <summary>
        /// JsonUtility fills these by field name, so renaming them breaks existing recorded session
        /// files.
        /// </summary>
        public List<Event> Events;
        public List<Snapshot> Snapshots;
    }

    [System.Serializable]
    public class Snapshot
    {
        public float timeSinceLevelLoad;
        public Vector3 PlayerPos;
        public Vector3 PlayerEulerRot;
        public Vector3 HeadEulerRot;
        public int paintingFrameWidth;
        public int paintingFrameHeight;
        public FaceBlendShapeWeights[] faceBlendShapes;
    }

    [System.Serializable]
    public class FaceBlendShapeWeights
    {
        public string NpcName;
        public float[] BlendShapeWeights;
    }

    [System.Serializable]
    public class Event
    {
        public float timeSinceLevelLoad;
        public EVENTTYPE EventType;
        /// <summary>
        /// Holds the UI position hash for UiSelect and UiUse; for ConstructRotate it holds a
        /// numeric string that is parsed as a rotation amount.
        /// </summary>
        public string PosHash;
    }

    /// <summary>
    /// JsonUtility stores enum values as integers counted from Interact = 0, so reordering or
    /// inserting members changes what recorded files replay.
    /// </summary>
    public enum EVENTTYPE
    {
        Interact = 0,
        Paint,
        UiSelect,
        UiSelectNull,
        UiUse,
        ConvoContinue0,
        SkipDialogue,
        EnterTentConstruct,
        PlaceStructure,
        ConstructRotate,
    }

    public enum MODE
    {
        Playback = 0,
        Record,
        Off
    }

    public MODE Mode = MODE.Off;
    public string PlaybackPath;
    public string RecordPath;

    public string LoadGamePath;

    public bool StartWithSmoothWalk;
    public float SmoothWalkSpeed = 1.5f;

    List<Snapshot> snapshots = new List<Snapshot>();
    List<Event> events = new List<Event>();

    private static PlayRecorder instance;

    Queue<Snapshot> snapshotQueue = new Queue<Snapshot>();
    Queue<Event> eventQueue = new Queue<Event>();

    Dictionary<string, SkinnedMeshRenderer> headMeshes = new Dictionary<string, SkinnedMeshRenderer>();

    public static bool skipDialogue = false;

    /// <summary>
    /// Returns false while EsInput.playRecorderExists is false; otherwise it reads instance, which
    /// only becomes set once Start has run.
    /// </summary>
    public static bool isPlayingBack {
        get {
            if (!EsInput.playRecorderExists) return false;
            return instance.Mode == MODE.Playback;
        }
    }

    void Start()
    {
        // Assigned in Start rather than Awake, so other scripts that call the static members
        // earlier would find instance unset.
        instance = this;

        if (StartWithSmoothWalk)
        {
            EsInput.SetSmoothWalk(true, SmoothWalkSpeed);
            Player.mouseLook.smoothing = 5;
        }

        if (!string.IsNullOrEmpty(LoadGamePath))
        {
            // Deferred one frame through EsInvoke.NextFrame; unlike PlaybackPath, LoadGamePath is
            // read exactly as given.
            EsInvoke.NextFrame(() => SaveLoad.Load(JsonUtility.FromJson<Quarirex.SaveLoad.SaveData>(File.ReadAllText(LoadGamePath)), true));
        }

        if (Mode == MODE.Playback)
        {
            // PlaybackPath is appended directly to Application.dataPath, so it must begin with its
            // own path separator.
            PlaySession ses = JsonUtility.FromJson<PlaySession>(File.ReadAllText(Application.dataPath + PlaybackPath));
            snapshots = ses.Snapshots;
            events = ses.Events;

            for (int i = 0; i != snapshots.Count; i++) snapshotQueue.Enqueue(snapshots[i]);
            for (int i = 0; i != events.Count; i++) eventQueue.Enqueue(events[i]);

            ThwartPlayer();
        }

        Salsa3D[] heads = FindObjectsOfType<Salsa3D>();
        foreach (Salsa3D s in heads)
        {
            if (Mode == MODE.Playback) s.enabled = false;  // this thing overrides our recorded face weights!
            // Dictionary.Add throws on a duplicate key, so two Salsa3D objects with the same name
            // stop Start at this point in either mode.
            headMeshes.Add(s.gameObject.name, s.skinnedMeshRenderer);
        }
    }

    /// <summary>
    /// Repeated in LateUpdate during playback, so these stay off even if other code re-enables them
    /// during the frame.
    /// </summary>
    void ThwartPlayer()
    {
        Player.mouseLook.enabled = false;
        Player.motor.enabled = false;
        Player.charController.enabled = false;
    }

    void Update()
    {

    }

    /// <summary>
    /// Averages the weights index by index; the name and the array length come from the first
    /// entry. The list must not be empty, and no entry may be longer than the first. Example: [0,
    /// 10] and [20, 30] sum to [20, 40], which divided by 2 gives [10, 20].
    /// </summary>
    FaceBlendShapeWeights CombineFaceBlendShapeWeights(List<FaceBlendShapeWeights> fshapes)
    {
        FaceBlendShapeWeights combo = new FaceBlendShapeWeights();
        combo.NpcName = fshapes[0].NpcName;
        combo.BlendShapeWeights = new float[fshapes[0].BlendShapeWeights.Length];
        for (int i = 0; i != fshapes.Count; ++i)
        {
            for (var j = 0; j != fshapes[i].BlendShapeWeights.Length; j++)
            {
                combo.BlendShapeWeights[j] += fshapes[i].BlendShapeWeights[j];
            }
        }

        for (int i = 0; i != combo.BlendShapeWeights.Length; i++)
        {
            combo.BlendShapeWeights[i] /= fshapes.Count;
        }

        return combo;
    }

    void LateUpdate()
    {
        // thwart again
        if (Mode == MODE.Playback) ThwartPlayer();

        // A SkipDialogue event therefore holds the flag true only from the moment it runs until
        // this LateUpdate.
        skipDialogue = false;
    }

    /// <summary>
    /// Replays an event by calling the same game actions that live input would trigger. Paint
    /// enters paint mode first; a second Paint event creates the painting.
    /// </summary>
    void ExecuteEvent(Event e)
    {
        if (e.EventType == EVENTTYPE.Interact)
        {
            InteractHandler.AttemptInteract();
        }
        else if (e.EventType == EVENTTYPE.Paint)
        {
            if (EsInput.PaintMode)
                PaintingManager.CreatePainting();
            else
                PaintingManager.EnterPaintMode();
        }
        else if (e.EventType == EVENTTYPE.UiSelect)
        {
            UiInput.SelectByPosHash(e.PosHash);
        }
        else if (e.EventType == EVENTTYPE.UiSelectNull)
        {
            UiInput.Selected = null;
        }
        else if (e.EventType == EVENTTYPE.UiUse)
        {
            UiInput.UseByPosHash(e.PosHash);
        }
        else if (e.EventType == EVENTTYPE.ConvoContinue0)
        {
            ConversationManager.Continue(0);
        }
        else if (e.EventType == EVENTTYPE.SkipDialogue)
        {
            skipDialogue = true;
        }
        else if (e.EventType == EVENTTYPE.EnterTentConstruct)
        {
            Player.construction.EnterConstructMode("Tent", true);
        }
        else if (e.EventType == EVENTTYPE.PlaceStructure)
        {
            GameManager.instance.player.GetComponent<Construction>().PlaceStructure();
        }
        else if (e.EventType == EVENTTYPE.ConstructRotate)
        {
            GameObject structure = Player.construction.GetStructure();
            Vector3 rot = structure.transform.localRotation.eulerAngles;
            // Each unit of the parsed value turns the structure by 150 degrees; for example "0.1"
            // gives 0.1 × 10 × 15 = 15 degrees about Y.
            rot.y += float.Parse(e.PosHash) * 10 * 15f;
            structure.transform.localRotation = Quaternion.Euler(rot);
        }
    }

    /// <summary>
    /// Returns silently unless a recorder exists and is in Record mode; events are only kept in the
    /// in-memory list.
    /// </summary>
    public static void AddEvent(EVENTTYPE EventType, string PosHash = null)
    {
        if (!EsInput.playRecorderExists) return;

        if (instance.Mode == MODE.Record)
        {
            Event e = new Event();
            e.EventType = EventType;
            e.timeSinceLevelLoad = Time.timeSinceLevelLoad;
            e.PosHash = PosHash;

            instance.events.Add(e);
        }
    }
}
