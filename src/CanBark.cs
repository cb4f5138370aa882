/*
 * Runs bark logic for one NPC. Each CanBark loads the bark set named by BarkSetId and, every 30
 * frames after the first 5 scaled seconds of play, tries its armed player barks and armed
 * conversations. Every BarkToPlayer and BarkConversation runs its own chain of checks (distance,
 * cooldowns, tokens, visibility) and hands a bark that passes to BarkManager, which displays it
 * and sets barking while it is shown. Conversations that finish are remembered through a bool
 * token whose key comes from GetConvoHash.
 */
using UnityEngine;
using System.Collections.Generic;

public class CanBark : MonoBehaviour
{

    [System.Serializable]
    public class BarkToPlayer
    {
        /// <summary>
        /// A localization key; BarkManager translates it and also uses it to find a voice clip.
        /// </summary>
        public string say = "DEFAULT BARK";

        /// <summary>
        /// Maximum distance, in units, between the player's camera and this NPC's head.
        /// </summary>
        public float distance = 4f;

        public bool armed;

        public bool highPriority;

        public bool PlayerLoiteringBark;
        /// <summary>
        /// Token names joined by '&amp;', each optionally prefixed with '!'; every one must hold
        /// (see tokenCheck).
        /// </summary>
        public string ifToken;

        /// <summary>
        /// Added to the Tokens topics each time this bark plays.
        /// </summary>
        public string Topic;


        [System.NonSerialized]
        public float timeOfLastSighting = -1000f;
        [System.NonSerialized]
        public int seenByPlayerCount = 0;
        [System.NonSerialized]
        public float loiteringTimer;
        /// <summary>
        /// Time.time of the previous in-range check, or -1 after the player was out of range.
        /// </summary>
        [System.NonSerialized]
        float lastInRangeTime = -1f;
        [System.NonSerialized]
        public Transform myHead;
        [System.NonSerialized]
        public CanBark myCanBark;

        /// <summary>
        /// Each early return skips only this check; Update calls again on a later 30-frame tick.
        /// </summary>
        public void TryBark()
        {
            if (myCanBark.npcMotor != null && !myCanBark.npcMotor.isVisible)
            {
                return;
            }

            if (myCanBark.barking) { // Don't enter a new conversation while already barking
                return; 
            }

            if (EsInput.ConvoMode)
            {
                return;
            }

            if (myHead == null)
            {
                myHead = myCanBark.head;
            }
            if (Vector3.Distance(Quarirex.Player.camTrans.position,myHead.position) > distance) // Too far
            {
                loiteringTimer = 0;
                lastInRangeTime = -1f;
                return;
            }
            // Loitering adds up the gaps between consecutive in-range checks, so checks at 10.0,
            // 10.5 and 11.0 s give 1.0 s; going out of range resets both. This runs before the
            // cooldown checks, so time spent in range while they fail still counts.
            if (lastInRangeTime >= 0)
            {
                loiteringTimer += Time.time - lastInRangeTime;
            }
            lastInRangeTime = Time.time;
                
            // Don't repeat yourself too soon
            var gameDays = TimeCycler.GameDaysPlayed;
            // Measured in game days, so a bark repeats at most once every two in-game days.
            if (gameDays - timeOfLastSighting < 2)
            {
                return;
            }

            // Not a high priority quote
            if (!highPriority && Time.realtimeSinceStartup - myCanBark.timeOfLastSpeakToPlayer < 9)
            {
                return;
            }

            if (myCanBark.npcMotor != null && DialogueInterpreter.speakingMotor == myCanBark.npcMotor)
            {
                return;
            }

            if (!string.IsNullOrEmpty(ifToken) && !tokenCheck(ifToken))
            {
                return;
            }

            if (PlayerLoiteringBark && loiteringTimer < 3.5f)
            {
                return;
            }

            if (EsInput.InvToggle)
            {
                return;
            }

            // Stamping both clocks starts the 9-second realtime cooldown for this NPC's
            // normal-priority barks and this bark's own two-day cooldown.
            myCanBark.timeOfLastSpeakToPlayer = Time.realtimeSinceStartup;
            timeOfLastSighting = TimeCycler.GameDaysPlayed;

            BarkManager.BarkAtPlayer(this);

            if (!string.IsNullOrEmpty(Topic))
            {
                Tokens.AddTopic(Topic, 1);

            }
        }
    }

    [System.Serializable]
    public class BarkConversation
    {
        [System.NonSerialized]
        public float timeOfLastSighting = -1000f;
        public bool armed;

        /// <summary>
        /// Localization keys spoken in turn: the owner on even stages, the other NPC on odd ones.
        /// </summary>
        public List<string> conversation = new List<string>();
        public bool engageWithOther = true;
        /// <summary>
        /// GameObject name looked up by FindOther; that object must exist and carry CanBark and
        /// NpcMotor.
        /// </summary>
        public string other;

        [System.NonSerialized]
        public int currentStage = 0;
        [System.NonSerialized]
        public int seenByPlayerCount = 0;
        [System.NonSerialized]
        public Transform myHead;
        [System.NonSerialized]
        public Transform otherHead;
        [System.NonSerialized]
        public CanBark otherCanBark;
        [System.NonSerialized]
        public CanBark myCanBark;

        public void FindOther()
        {
            otherCanBark = GameObject.Find(other).GetComponent<CanBark>();
            otherHead = otherCanBark.GetComponent<NpcMotor>().HeadBone;
        }

        /// <summary>
        /// Starts only when the owner is not barking, the other NPC was found and both heads are
        /// within 4 units, two game days have passed, the conversation has not been heard, and the
        /// owner's head is in the main camera's view with the player's camera within 10 units.
        /// index must be this conversation's position in the set, so that BarkManager picks the
        /// same one.
        /// </summary>
        public void TryStartConversation(string barkID, int index)
        {
            if (myCanBark.barking) { // Don't enter a new conversation while already barking
                return;
            }            
            if (otherHead == null) {
                return;
            }        
            if (Vector3.Distance(otherHead.position, myHead.position) > 4) { // Not close enough
                return;
            }   

            // Don't repeat yourself too soon
            var gameDays = TimeCycler.GameDaysPlayed;
            if (gameDays - timeOfLastSighting < 2)
            {
                return;
            }
            if (Tokens.GetBool(GetConvoHash()))
            {
                return;
            }

            if (Camera.main.isPointInView(myHead.position) && Vector3.Distance(Quarirex.Player.camTrans.position, myHead.position) < 10)
            {
                timeOfLastSighting = TimeCycler.GameDaysPlayed;
                BarkManager.StartConversation(barkID, index);
            }
        }

        /// <summary>
        /// Key for the "heard" token: other "Fisherman", first line "fish_1" and 3 lines give
        /// "Fishermanfish_13 conversation heard". Requires at least one line.
        /// </summary>
        public string GetConvoHash()
        {
            return other + conversation[0] + conversation.Count + " conversation heard";
        }
    }

    [System.Serializable]
    public class BarkSet
    {
        public string nameId;
        public List<BarkToPlayer> BarksToPlayer = new List<BarkToPlayer>();
        public List<BarkConversation> BarkConversations = new List<BarkConversation>();
    }

    /// <summary>
    /// The nameId of the set that RetrieveBarkSet asks BarkManager for.
    /// </summary>
    public string BarkSetId;
    private Transform head;

    [System.NonSerialized] public bool barking;
    [System.NonSerialized] public NpcMotor npcMotor;

    [System.NonSerialized] public float timeOfLastSpeakToPlayer = -1000;

    List<BarkToPlayer> BarksToPlayer = new List<BarkToPlayer>();
    List<BarkConversation> BarkConversations = new List<BarkConversation>();

    /// <summary>
    /// Adds a high-priority player bark with a 30-unit range; it stays armed, so it repeats
    /// whenever the two-game-day cooldown allows.
    /// </summary>
    public void SimpleAddBark(string say)
    {
        BarkToPlayer bark = new BarkToPlayer();
        bark.armed = true;
        bark.myHead = head;
        bark.myCanBark = this;
        bark.say = say;
        bark.highPriority = true;
        bark.distance = 30;
        BarksToPlayer.Add(bark);
    }


    /// <summary>
    /// The lists are assigned by reference, so this CanBark works on the BarkSet's own objects:
    /// SimpleAddBark later adds to that shared list, and the owner fields point to whichever
    /// CanBark most recently retrieved the set.
    /// </summary>
    public void RetrieveBarkSet()
    {
        if (string.IsNullOrEmpty(BarkSetId))
        {
            return;
        }

        BarkSet barkSet = BarkManager.GetBarkSet(BarkSetId);

        BarksToPlayer = barkSet.BarksToPlayer;
        BarkConversations = barkSet.BarkConversations;

        foreach (var barkConversation in BarkConversations)
        {
            // FindOther runs for every conversation, so each named other NPC must already be in
            // the scene.
            barkConversation.myHead = head;
            barkConversation.FindOther();
            barkConversation.myCanBark = this;
        }

        foreach (var barkToPlayer in BarksToPlayer)
        {
            barkToPlayer.myHead = head;
            barkToPlayer.myCanBark = this;
        }
    }

    public void ClearBarkSet()
    {
        BarksToPlayer = new List<BarkToPlayer>();
        BarkConversations = new List<BarkConversation>();
    }

    // Use this for initialization
    void Start()
    {
        // The head is the motor's head bone, or else the object found by FindAll("Head_0").
        npcMotor = GetComponent<NpcMotor>();
        if (npcMotor != null)
        {
            head = npcMotor.HeadBone;
        }
        else
        {
            head = transform.FindAll("Head_0");
        }

        RetrieveBarkSet();
    }

    // Update is called once per frame
    void Update()
    {
        // No barks during the first 5 scaled seconds of play.
        if (TimeCycler.ScaledSecondsPlayed < 5)
        {
            return;
        }
        if (Time.frameCount % 30 == 0) // Once a half-second
        {
            if (barking) { // Don't enter a new conversation while already barking
                return; 
            } 
            
            if (BarksToPlayer.Count > 0)
            {
                foreach (var barkToPlayer in BarksToPlayer)
                {
                    // Player barks are suppressed while this NPC is listed in
                    // BarkManager.Conversants.
                    if (barkToPlayer.armed && !BarkManager.Conversants.Contains(this)) 
                    { 
                        barkToPlayer.TryBark();
                    }
                }
            }

            // The loop index is passed on as the conversation index for
            // BarkManager.StartConversation.
            for (int i = 0; i < BarkConversations.Count; i++)
            {                    
                if (BarkConversations[i].armed)
                {
                    BarkConversations[i].TryStartConversation(BarkSetId, i);
                }
            }
        }
    }

    /// <summary>
    /// Resets the 9-second cooldown that TryBark applies to normal-priority barks.
    /// </summary>
    void OnSpeakEnded()
    {
        timeOfLastSpeakToPlayer = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Combines '&amp;'-separated token names with AND, a leading '!' inverting one; "a &amp; !b"
    /// is true only when a is set and b is not. Each part must be non-empty after trimming.
    /// </summary>
    static bool tokenCheck(string str)
    {
        var tokens = str.Split('&');
        bool value = true;
        foreach (var individualToken in tokens)
        {
            var trimmedToken = individualToken.Trim();
            bool invert = false;
            if (trimmedToken[0] == '!') {
                trimmedToken = trimmedToken.Remove(0, 1);
                invert = true;
            }
            // True when the token's value differs from invert.
            var tokenValue = (Tokens.GetBool(trimmedToken) && invert == false) || (!Tokens.GetBool(trimmedToken) && invert == true);
            if (!tokenValue)
            {
                value = false;
            }
        }
        return value;
    }
}
