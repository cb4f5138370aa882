/*
 * Shows NPC speech bubbles ("barks") on a shared screen-space canvas, either as single lines aimed
 * at the player or as multi-line conversations between two NPCs. ImportBarks loads bark sets from
 * JSON, and GetBarkSet finds them by nameId. BarkAtPlayer and StartConversation take a pooled
 * bubble from CreateBark, fill it with localized text and start the HoldBark coroutine, which
 * keeps the bubble over the speaker's head until its time runs out. For a conversation, HoldBark
 * then calls ContinueConversation for the next line, alternating speakers, until
 * FinishConversation restores both NPCs, marks the conversation heard and raises a finish or
 * interrupt event. Painting events hide and show all bubbles.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class BarkManager : MonoBehaviour
{
    /// <summary>
    /// Handlers receive the conversation object itself, so they can compare it or read its speakers
    /// and lines.
    /// </summary>
    public delegate void ConversationAction(CanBark.BarkConversation barkConversation);
    /// <summary>
    /// Raised by FinishConversation when the last line has been held; StopConversation leads to
    /// OnInterruptedConversation instead.
    /// </summary>
    public static event ConversationAction OnFinishConversation;
    public static event ConversationAction OnInterruptedConversation;

    public GameObject BarkPrefab;
    private static BarkManager m_instance;
    /// <summary>
    /// Resolved lazily with FindObjectOfType on first access and cached; Awake clears the cache so
    /// the next access searches the scene again.
    /// </summary>
    public static BarkManager instance { get { if (m_instance == null) m_instance = FindObjectOfType<BarkManager>(); return m_instance; } }
    public GameObject barkCanvas;
    public List<CanBark.BarkSet> BarkSets = new List<CanBark.BarkSet>();
    /// <summary>
    /// Every bubble ever created; an inactive one is free for reuse, an active one is on screen.
    /// </summary>
    List<GameObject> Pool = new List<GameObject>();
    /// <summary>
    /// NPCs currently engaged in a conversation with each other; CanBark.Update skips their player
    /// barks while they are listed.
    /// </summary>
    public static List<CanBark> Conversants = new List<CanBark>();
    /// <summary>
    /// One entry per running conversation, added by StartConversation and removed by
    /// FinishConversation.
    /// </summary>
    List<ActiveBarkConversationData> activeConversations = new List<ActiveBarkConversationData>();

    private void Awake()
    {
        m_instance = null;
    }

    public static GameObject BarkCanvas { get { return instance.barkCanvas; } }

    /// <summary>
    /// Tracks one running conversation; barkUI and coroutine are replaced for each line, so
    /// StopConversation always stops and hides the line currently on screen.
    /// </summary>
    public class ActiveBarkConversationData
    {
        public GameObject barkUI;
        public string barkSetName = string.Empty;
        public CanBark.BarkConversation barkConvo;
        public Coroutine coroutine;

        public ActiveBarkConversationData(GameObject barkUI, string barkSetName, CanBark.BarkConversation barkConvo)
        {
            this.barkUI = barkUI;
            this.barkSetName = barkSetName;
            this.barkConvo = barkConvo;
        }
    }

    void OnEnable()
    {
        PaintingManager.OnPaint += OnPaint;
        PaintingManager.OnFinishPaint += OnFinishPaint;
    }

    void OnDisable()
    {
        PaintingManager.OnPaint -= OnPaint;
        PaintingManager.OnFinishPaint -= OnFinishPaint;
    }

    void OnPaint()
    {
        // Only the Canvas components are disabled, so bubbles keep their state and position and
        // reappear unchanged in OnFinishPaint.
        Canvas[] canvasesToHide = BarkCanvas.GetComponentsInChildren<Canvas>();
        foreach (Canvas canvas in canvasesToHide)
        {
            canvas.enabled = false;
        }
    }

    void OnFinishPaint()
    {
        Canvas[] canvasesToHide = BarkCanvas.GetComponentsInChildren<Canvas>();
        foreach (Canvas canvas in canvasesToHide)
        {
            canvas.enabled = true;
        }
    }

    /// <summary>
    /// Replaces all loaded sets by parsing every file under the project's data folder, recursively;
    /// sets with no conversations and no player barks are dropped.
    /// </summary>
    public static void ImportBarks()
    {
        instance.BarkSets.Clear();

        string pathToBarks = Application.dataPath;
        foreach (var till in Directory.GetFiles(pathToBarks, "*", SearchOption.AllDirectories))
        {
            // Path.GetExtension keeps the file name's case, so this matches the upper-case
            // extension exactly.
            if (Path.GetExtension(till) != ".JSON") continue;
            CanBark.BarkSet barkSet = JsonUtility.FromJson<CanBark.BarkSet>(File.ReadAllText(till));
            if (barkSet == null || (barkSet.BarkConversations.Count == 0 && barkSet.BarksToPlayer.Count == 0))
            {
                continue;
            }
            else instance.BarkSets.Add(barkSet);
        }
    }

    /// <summary>
    /// Linear search returning the first set whose nameId matches; with no match it logs an error
    /// and returns null, which StartConversation turns into false.
    /// </summary>
    public static CanBark.BarkSet GetBarkSet(string nameId)
    {
        foreach (var barkSet in instance.BarkSets)
        {
            if (nameId == barkSet.nameId) return barkSet;
        }
        Debug.LogError("There is no BarkSet with the nameId " + nameId);
        return null;
    }

    /// <summary>
    /// Returns the first inactive pooled bubble, or instantiates a new one under the bark canvas
    /// and pools it. The result is still inactive; callers activate it, and HoldBark deactivates it
    /// at the end, which hands it back to the pool.
    /// </summary>
    static GameObject CreateBark()
    {
        foreach (var unused in instance.Pool)
        {
            if (!unused.activeSelf)
            {
                return unused;
            }
        }

        GameObject newBark = Instantiate(instance.BarkPrefab, BarkCanvas.transform, false);
        instance.Pool.Add(newBark);
        return newBark;
    }

    public static void BarkAtPlayer(CanBark.BarkToPlayer bark)
    {
        GameObject barkGO = CreateBark();
        RectTransform barkRect = barkGO.GetComponent<RectTransform>();

        barkGO.SetActive(true);
        string barkString = Localization.GetTranslation(bark.say);
        barkGO.GetComponentInChildren<Text>(true).text = barkString;

        // NPCs with a motor turn toward the player's camera and are flagged BarkingToPlayer;
        // HoldBark undoes both when the bubble expires.
        if (bark.myCanBark.npcMotor != null)
        {
            bark.myCanBark.npcMotor.BarkingToPlayer = true;
            bark.myCanBark.npcMotor.LookTarget = Quarirex.Player.camTrans;
        }
        float duration = EstimateHoldTime(bark.say);

        // HoldBark gets no conversation data here, so when it ends it releases the motor instead
        // of continuing a conversation.
        instance.StartCoroutine(instance.HoldBark(bark.myHead, barkRect, duration, bark.myCanBark, bark.say));
    }

    public static bool StartConversation(string conversationName, int index)
    {
        CanBark.BarkConversation barkConvo = null;
        CanBark.BarkSet barkSet = GetBarkSet(conversationName);
        if (barkSet != null)
        {
            if (barkSet.BarkConversations != null && index < barkSet.BarkConversations.Count)
            {
                barkConvo = barkSet.BarkConversations[index];
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        // Reset so that a conversation played again later starts from its first line.
        barkConvo.currentStage = 0;

        // Hack in the quest starting here, because I'm under time constraints
        if (barkConvo.myCanBark.npcMotor != null && barkConvo.myCanBark.npcMotor.name == "Mother" && barkConvo.other == "Fisherman")
        {
            QuestLog.Log("ArchitectOfLyndowQuestTitle", "ArchitectOfLyndowQuestLog4a", false);
        }

        // Feeds the two-game-day repeat cooldown checked by BarkConversation.TryStartConversation.
        barkConvo.timeOfLastSighting = TimeCycler.GameDaysPlayed;

        GameObject barkGO = CreateBark();
        RectTransform barkRect = barkGO.GetComponent<RectTransform>();

        barkGO.SetActive(true);
        string barkKey = barkConvo.conversation[barkConvo.currentStage];
        string barkString = Localization.GetTranslation(barkKey);
        barkGO.GetComponentInChildren<Text>(true).text = barkString;

        // Turn off interactive prompts
        if (barkConvo.engageWithOther)
        {
            // Each call adds one entry per NPC, and List.Remove in FinishConversation drops one,
            // so an NPC in two engaged conversations stays listed until both end.
            Conversants.Add(barkConvo.myCanBark);
            Conversants.Add(barkConvo.otherCanBark);

            // Engaged speakers stop tracking the player, face each other's head bone and lose
            // their interaction prompts until FinishConversation turns them back on.
            NpcMotor myNpcMotor = barkConvo.myCanBark.GetComponent<NpcMotor>();
            NpcMotor otherNpcMotor = barkConvo.otherCanBark.GetComponent<NpcMotor>();

            myNpcMotor.LookAtPlayerIfNear = false;
            myNpcMotor.LookTarget = otherNpcMotor.HeadBone;
            if (myNpcMotor.interactive != null) myNpcMotor.interactive.enabled = false;

            otherNpcMotor.LookAtPlayerIfNear = false;
            otherNpcMotor.LookTarget = myNpcMotor.HeadBone;
            if (otherNpcMotor.interactive != null) otherNpcMotor.interactive.enabled = false;

            Interactive otherInteractive = GetInteractive(barkConvo.otherCanBark);
            if (otherInteractive != null) GetInteractive(barkConvo.otherCanBark).enabled = false;
        }

        ActiveBarkConversationData newConvoData = new ActiveBarkConversationData(barkGO, conversationName, barkConvo);
        float duration = EstimateHoldTime(barkString);

        // The handle is stored so StopConversation can stop this coroutine; ContinueConversation
        // overwrites it for each later line.
        Coroutine convoCoroutine = instance.StartCoroutine(instance.HoldBark(barkConvo.myHead, barkRect, duration, barkConvo.myCanBark, barkKey, newConvoData));
        newConvoData.coroutine = convoCoroutine;
        instance.activeConversations.Add(newConvoData);

        return true;
    }

    /// <summary>
    /// Stops only the first active conversation started under this set name and finishes it as
    /// interrupted; returns false when none is running. Returning straight after FinishConversation
    /// keeps the loop from going on over the list it just shortened.
    /// </summary>
    public static bool StopConversation(string barkSetName)
    {
        for (int i = 0; i < instance.activeConversations.Count; i++)
        {
            if (instance.activeConversations[i].barkSetName == barkSetName)
            {
                instance.StopCoroutine(instance.activeConversations[i].coroutine);
                FinishConversation(instance.activeConversations[i], true);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Called by HoldBark when a line's time runs out. For a three-line conversation:
    /// StartConversation showed stage 0, stage 1 is spoken by the other NPC (odd), stage 2 by the
    /// owner, and stage 3 reaches the count and finishes the conversation.
    /// </summary>
    static void ContinueConversation(ActiveBarkConversationData data)
    {
        // Advance in data
        data.barkConvo.currentStage++;
        if (data.barkConvo.currentStage >= data.barkConvo.conversation.Count)
        {
            FinishConversation(data, false);
            return;
        }
        GameObject barkGO = CreateBark();
        data.barkUI = barkGO;
        RectTransform barkRect = barkGO.GetComponent<RectTransform>();

        // When the line about to be shown is exactly this text, the topic tokens are swapped
        // before it appears.
        if (data.barkConvo.conversation[data.barkConvo.currentStage] == "I saw him strolling around town this morning as if he'd never been gone. I can't believe it!")
        {
            Tokens.RemoveTopic("Architect of Lyndow");
            Tokens.AddTopic("Return of Azad", 0.5f);
        }

        barkGO.SetActive(true);
        string barkKey = data.barkConvo.conversation[data.barkConvo.currentStage];
        string barkValue = Localization.GetTranslation(barkKey);
        barkGO.GetComponentInChildren<Text>(true).text = barkValue;

        // A voice clip found by HoldBark replaces this estimate.
        float duration = EstimateHoldTime(barkValue);

        if (IsOdd(data.barkConvo.currentStage))
            data.coroutine = instance.StartCoroutine(instance.HoldBark(data.barkConvo.otherHead, barkRect, duration, data.barkConvo.otherCanBark, barkKey, data));
        else
            data.coroutine = instance.StartCoroutine(instance.HoldBark(data.barkConvo.myHead, barkRect, duration, data.barkConvo.myCanBark, barkKey, data));
    }

    /// <summary>
    /// Runs for both natural ends and StopConversation. Engaged speakers leave Conversants, return
    /// to their schedules and get their interaction prompts back, visible again.
    /// </summary>
    static void FinishConversation(ActiveBarkConversationData data, bool wasInterrupted)
    {
        NpcMotor myNpcMotor = null;
        NpcMotor otherNpcMotor = null;

        // Turn interactive prompts back on
        if (data.barkConvo.engageWithOther)
        {
            Conversants.Remove(data.barkConvo.myCanBark);
            Conversants.Remove(data.barkConvo.otherCanBark);

            myNpcMotor = data.barkConvo.myCanBark.GetComponent<NpcMotor>();
            otherNpcMotor = data.barkConvo.otherCanBark.GetComponent<NpcMotor>();

            myNpcMotor.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
            myNpcMotor.RefreshSchedule();
            otherNpcMotor.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
            otherNpcMotor.RefreshSchedule();

            Interactive myInteractive = GetInteractive(data.barkConvo.myCanBark);
            Interactive otherInteractive = GetInteractive(data.barkConvo.otherCanBark);
            if (myInteractive != null)
            {
                myInteractive.enabled = true;
                myInteractive.InvisibleIcon = false;
            }
            if (otherInteractive != null)
            {
                otherInteractive.enabled = true;
                otherInteractive.InvisibleIcon = false;
            }
        }

        // Marks the conversation heard; TryStartConversation refuses to start it again while this
        // token is true.
        Tokens.SetBool(data.barkConvo.GetConvoHash(), true);

        if (wasInterrupted)
        {
            if (OnInterruptedConversation != null)
            {
                OnInterruptedConversation(data.barkConvo);
            }

            // On a natural end HoldBark has already hidden the bubble; after a stop, the current
            // line is still showing.
            if (data.barkUI != null)
            {
                data.barkUI.SetActive(false);
            }

            // Undoes what the stopped HoldBark set, on the conversation's own speakers, engaged or not.
            data.barkConvo.myCanBark.barking = false;
            Interactive mySpeakerInteractive = GetInteractive(data.barkConvo.myCanBark);
            if (mySpeakerInteractive != null) mySpeakerInteractive.InvisibleIcon = false;
            if (data.barkConvo.otherCanBark != null)
            {
                data.barkConvo.otherCanBark.barking = false;
                Interactive otherSpeakerInteractive = GetInteractive(data.barkConvo.otherCanBark);
                if (otherSpeakerInteractive != null) otherSpeakerInteractive.InvisibleIcon = false;
            }
        }
        else
        {
            if (OnFinishConversation != null)
            {
                OnFinishConversation(data.barkConvo);
            }
        }

        instance.activeConversations.Remove(data);
    }

    /// <summary>
    /// Keeps a bubble on screen for duration seconds, repositioning it every frame over the
    /// speaker. barking stays true and the speaker's prompt icon stays hidden for the whole hold.
    /// </summary>
    IEnumerator HoldBark(Transform npcTrans, RectTransform barkRect, float duration, CanBark canBark, string translationID , ActiveBarkConversationData convoData = null)
    {
        float timer = 0;
        canBark.barking = true;

        Interactive interactive = GetInteractive(canBark);
        if (interactive != null) interactive.InvisibleIcon = true;

        // Forces a layout pass so that the text rect width read below reflects the text just
        // assigned.
        Canvas.ForceUpdateCanvases();

        Bark bark = barkRect.GetComponent<Bark>();

        // Half the text width is the margin kept between the bubble and the screen edges.
        float barkWidth = bark.text.rect.width * 0.5f;
        Camera cam = Quarirex.Player.cam;

        CanSpeak canSpeak = canBark.GetComponent<CanSpeak>();
        string audioFolder = canSpeak != null ? canSpeak.NameTag : "Misc";
        // Voice clips are loaded from Resources as "<NameTag>/<key>", or "Misc/<key>" for speakers
        // without CanSpeak. A clip that is found sets the hold to its length plus 0.5 s, so a 3 s
        // clip holds 3.5 s.
        AudioClip vo = Resources.Load(audioFolder + "/" + translationID, typeof(AudioClip)) as AudioClip;
        if (vo != null)
        {
            AudioSource audioSource = canBark.GetComponent<AudioSource>();
            audioSource.clip = vo;
            duration = vo.length + 0.5f;
            audioSource.Play();
        }

        while (timer < duration)
        {
            Vector3 worldPos = npcTrans.position + (Vector3.up * 0.25f);
            Vector3 screenPoint = cam.WorldToScreenPoint(worldPos);
            // Maps the absolute pixel x from the range 0–4000 onto 0–1; the result sets how far
            // the bubble is pulled toward its home point below.
            float peripheralFactor = Mathf.Abs(screenPoint.x).Remap(0, 4000f, 0, 1);

            // Behind camera
            if (screenPoint.z < 0)
            {
                // A point behind the camera goes fully to its home point and is flipped to the
                // opposite side: one in the right half goes far left, any other far right.
                peripheralFactor = 1;
                if (screenPoint.x >= cam.pixelWidth * 0.5f)
                    screenPoint.x = -10000;
                else
                    screenPoint.x = 10000;
            }

            screenPoint.z = 0;

            int dir;
            // dir from ClampOutDir selects the arrow rotation and home point: 0 keeps the clamped
            // point, 1 homes at the right edge at mid-height, any other value at the left edge.
            screenPoint.x = PelmeTor.ClampOutDir(screenPoint.x, barkWidth, cam.pixelWidth - barkWidth, out dir);

            // Set arrow
            Vector3 arrowRot = bark.arrow.localEulerAngles;
            Vector3 homePoint = screenPoint;
            if (dir == 0)
                arrowRot.z = 90;
            else if (dir == 1)
            {
                arrowRot.z = 180;
                homePoint = new Vector3(cam.pixelWidth - barkWidth, cam.pixelHeight * 0.5f, 0);
            }
            else
            {
                arrowRot.z = 0;
                homePoint = new Vector3(barkWidth, cam.pixelHeight * 0.5f, 0);
            }
            bark.arrow.eulerAngles = arrowRot;

            // peripheralFactor 0 puts the bubble at the clamped point, 1 at the home point, and
            // values between blend the two.
            barkRect.transform.position = Vector3.Lerp(screenPoint, homePoint, peripheralFactor);

            // Time.deltaTime is scaled, so with Time.timeScale at 0 the hold does not count down.
            timer += Time.deltaTime;
            yield return null;
        }

        barkRect.gameObject.SetActive(false);

        canBark.barking = false;

        // Only a player bark undoes BarkAtPlayer's motor changes and restores the icon; in a
        // conversation the icon stays hidden into the next line, and FinishConversation restores
        // it.
        if (convoData == null && canBark.npcMotor != null)
        {
            canBark.npcMotor.BarkingToPlayer = false;
            if (interactive != null) interactive.InvisibleIcon = false;
            canBark.npcMotor.LookTarget = null;
        }

        if (convoData != null)
        {
            ContinueConversation(convoData);
        }
    }

    /// <summary>
    /// Looks on the CanBark's own GameObject first, then on its children; returns null when neither
    /// has one.
    /// </summary>
    static Interactive GetInteractive(CanBark canBark)
    {
        Interactive interactive = canBark.GetComponent<Interactive>();
        if (interactive == null) interactive = canBark.GetComponentInChildren<Interactive>();

        return interactive;
    }

    static bool IsOdd(int value)
    {
        return value % 2 != 0;
    }

    /// <summary>
    /// Seconds to hold a line: 0.09 per character plus 0.6, never under 4. For example, 50
    /// characters give 5.1 s and 20 characters give 4 s.
    /// </summary>
    static float EstimateHoldTime(string str)
    {
        float time = str.Length * 0.09f;
        return Mathf.Max(4f, time + 0.6f);
    }
}
