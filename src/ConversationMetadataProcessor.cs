/*
 * Interprets the metadata string attached to dialogue nodes and turns it into token writes, token
 * checks, event calls and reflective calls to this class's public static methods. Process splits
 * the string on semicolons and routes each segment by the characters it contains. Checks report
 * through the shared static field pass, which Process resets first and returns at the end,
 * possibly negated. Every reflectively called method takes one string array of trimmed arguments:
 * condition methods set pass, and action methods change inventory, quests, paintings, the speaking
 * NPC or the camera. Several actions defer work with EsInvoke so the dialogue step can finish
 * before menus open or the screen fades.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Conversations;
using Quarirex;
using Steamworks;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Static so that Process can find handlers with typeof(...).GetMethod by name. Every public static
/// method taking string[] becomes callable from metadata as Name(arg1, arg2).
/// </summary>
public static class ConversationMetadataProcessor
{
    /// <summary>
    /// Result slot shared by all checks. Process sets it to true before parsing, and each check
    /// overwrites it. With several checks in one string, only the last check decides the result,
    /// because nothing combines them.
    /// </summary>
    public static bool pass = true;

    /// <summary>
    /// Return point for the back entry that PickTopic builds. These are static, so they keep their
    /// values across PickTopic calls and across conversations until they are overwritten.
    /// </summary>
    private static string saveConversation;
    private static string saveNode;
    
    /// <summary>
    /// Returns whether the node passes. Empty or null metadata passes, and metadata containing '*'
    /// fails. Otherwise each ';' segment is handled as a token assignment, a token check, an event
    /// name or a method call. A result of false only comes from a check, a negation or the star
    /// rule.
    /// </summary>
    public static bool Process(string str)
    {
        pass = true;

        if (string.IsNullOrEmpty(str)) return true;
        
        // for now, we are ignoring body metadata that contains a star
        if (str.Contains("*"))    // power/pick topic uses this guy
        {
            // PickTopic looks for nodes whose metadata starts with this star, so those nodes are
            // never processed as ordinary metadata.
            return false;
        }
        // Example: "met_guard; HasItem(Key)" yields two segments. The first is a token check, and
        // the second is a reflective call after trimming.
        var segs = str.Split(';');
        // A single flag for the whole string: one '!' call anywhere inverts the final pass, not
        // just that call's own result.
        bool negate = false;
        
        foreach( var seg in segs )
        {
            if (seg.Contains( "="))
            {
                // For "door_open = true" the parts are trimmed to ["door_open", "true"] before
                // being stored. Assignments never touch pass.
                var valSegs = seg.Split( '=' );
                for (int i = 0; i < valSegs.Length; i++)
                {
                    valSegs[i] = valSegs[i].Trim();
                }
                SetBoolToken(valSegs);
            }
            else if( !seg.Contains( "(") && !seg.Contains( ")") && !seg.Contains( "."))
            {
                // Both ',' and '&' act as AND here. GetBoolToken fails if any listed token is
                // false, so "a, b" and "a & b" mean the same thing.
                var orSegs = seg.Split( ',', '&' );

                for (int i = 0; i < orSegs.Length; i++)
                {
                    orSegs[i] = orSegs[i].Trim();
                }
                GetBoolToken( orSegs );
            }
            else
            {
                var seg2 = seg.Trim();
                // Splitting "!HasItem(Key)" on both parentheses gives ["!HasItem", "Key", ""], so
                // fn[0] is the name and fn[1] is the argument list.
                var fn = seg2.Split( '(', ')' );
                var methodName = fn[0].Trim();

                // A dotted name is handed to the event system as a whole, and any arguments in
                // parentheses are dropped.
                if (methodName.Contains("."))
                {
                    EsEvents.InvokeEvent(methodName);
                    continue;
                }
                
                var args = (fn[1].Split( ',' ));
                for (int i = 0; i < args.Length; i++ )
                {
                    args[i] = args[i].Trim();
                }

                // Example: "!HasItem(Key)" strips the '!', calls HasItem, and Process returns the
                // opposite of the pass that HasItem set.
                if (methodName[0] == '!')
                {
                    methodName = methodName.Substring( 1 );
                    negate = true;
                }
                
                // GetMethod with no binding flags only finds public methods, so private helpers
                // such as Work1 or FastTravel cannot be reached from metadata.
                var mi = typeof(ConversationMetadataProcessor).GetMethod(methodName);
                if (mi != null)
                {
                    // Wraps args in an object array so reflection passes the whole string[] as the
                    // single parameter. If the handler throws, for example from int.Parse, the
                    // exception surfaces wrapped in a TargetInvocationException.
                    mi.Invoke(null, new object[] { args });    // args needs to be an array of strings (type object) here.
                }
                else
                {
                    Debug.LogError("ConversationMetadataProcessor could not find a function for: " + methodName);
                }
            }
        }

        return negate ? !pass : pass;
    }
    
    /// <summary>
    /// AND over all named tokens, stopping at the first false one. Example: if a is true and b is
    /// false, ["a","b"] sets pass to false.
    /// </summary>
    public static void GetBoolToken( string[] args)
    {
        bool foundtrue = true;
        foreach (var t in args)
        {
            if( !Tokens.GetBool( t ))
            {
                foundtrue = false;
                break;
            }
            
        }

        pass = foundtrue;
    }


    /// <summary>
    /// Only the text "true" in any letter case stores true. Any other value, such as "yes" or "1",
    /// stores false.
    /// </summary>
    public static void SetBoolToken( string[] args)
    {
        bool val = args[1].ToLower() == "true";
        Tokens.SetBool( args[0], val );
    }

    /// <summary>
    /// Builds a topic menu from every known topic that has a start node for the current speaker,
    /// then adds a back or goodbye entry. It always sets pass to false, so the node itself fails
    /// and the menu drives what happens next.
    /// </summary>
    public static void PickTopic(string[] args)
    {
        pass = false;
        DialogueInterpreter.instance.SpeakBox.gameObject.SetActive(false);

        // A node whose metadata begins with '*' marks the conversation as a topic conversation. In
        // that case the earlier return point is kept instead of being overwritten with a point
        // inside that conversation.
        bool back_possible = false;
        foreach (Node node in ConversationManager.CurrentConversation.Nodes)
        {
            if (!string.IsNullOrEmpty(node.BodyMetadata) && node.BodyMetadata[0] == '*')
            {
                back_possible = true;
                break;
            }
        }
        
        if (!back_possible)
        {
            saveConversation = ConversationManager.CurrentConversation.Name;
            // The back entry resumes at the first output of the node that opened the menu.
            saveNode = ConversationManager.CurrentNode.Outputs[0];
        }
        
        List<string> topics = new List<string>();
        List<Action> actions = new List<Action>();

        // add each conversation available, 
        foreach (var topic in Tokens.Topics)
        {
            var conv = ConversationManager.GetConversation(topic);

            string startNodeId = null;
            
            foreach (Node node in conv.Nodes)
            {
                // A node qualifies when its metadata contains the speaking NPC's object name. If
                // several nodes match, the last one in the list wins.
                if ((node.BodyMetadata != null)   && node.BodyMetadata.Contains(DialogueInterpreter.speakingMotor.gameObject.name))
                {
                    startNodeId = node.Id;
                }
            }

            if (startNodeId == null) continue;

            // The menu label is the localized text for the topic name with "_t" appended.
            string str = topic + "_t";
            string bored_topic = Localization.GetTranslation( str);
                
            topics.Add(bored_topic);
            // topic and startNodeId are fresh for each loop pass, so each delegate starts its own
            // topic at its own node.
            actions.Add(delegate
            {
                ConversationManager.StartConversation(topic, startNodeId);
            });
        }

        // add "back" which is determined by the bodymetadata marker
        if (String.IsNullOrEmpty(saveNode))
        {
            topics.Add(Localization.GetTranslation("bye")); // "-- goodbye --"
            actions.Add(delegate
            {
                ConversationManager.EndConversation();
            });
        }
        else
        {
            topics.Add(Localization.GetTranslation("back")); // "-- back --"
            actions.Add(delegate
            {
                ConversationManager.StartConversation(saveConversation, saveNode);
            });
        }
        
        DialogueInterpreter.instance.genericCoiceList.Open(topics.ToArray(), actions.ToArray(),true, false);
    }

    /// <summary>
    /// Swaps the speaking NPC's conversation without starting it, then registers the NPC with
    /// NpcRegistry.
    /// </summary>
    public static void ChangeConversation(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().Conversation = args[0];
        NpcRegistry.Register(DialogueInterpreter.speakingMotor);
    }
    
    /// <summary>
    /// The pause flag is set before the new conversation starts so the start sees it. The coroutine
    /// then clears the pause a frame later.
    /// </summary>
    public static void JumpToConversation(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().Conversation = args[0];
        ConversationManager.PauseAfterContinue = true;
        ConversationManager.StartConversation(args[0]);
        DialogueInterpreter.instance.StartCoroutine(DialogueInterpreter.instance.unpauseNextFrame());
        NpcRegistry.Register(DialogueInterpreter.speakingMotor);
    }
    
    /// <summary>
    /// Takes one argument (the item, quantity 1) or two (the item and a count). Glowstones are
    /// reported as Coinage and anything else as Topic. Example: GiveItem(Glowstones, 10) gives 10
    /// and shows the localized "received" text with 10 and the item name.
    /// </summary>
    public static void GiveItem(string[] args)
    {
        if (args.Length == 2)
        {
            // int.Parse throws on a count that is not a number, so metadata must hold digits here.
            Inventory.GiveItem(args[0], int.Parse(args[1]), false);
        }
        else
        {
            Inventory.GiveItem(args[0]);
        }
            
        var received = Localization.GetTranslation("received");
        var kind = "Topic";

        if( args[0] == "Glowstones")
        {
            kind = "Coinage";
        }
        
        // The item is looked up after giving so the notification can use its name id and sprite.
        Item item = Inventory.GetItem(args[0]);

        if (args.Length == 2)
        {
            DialogueInterpreter.Notify(received + " " + args[1] + " " + Localization.GetTranslation(item.nameId),
                item.sprite, kind);
        }
        else
        {
            DialogueInterpreter.Notify(received + " 1 " + Localization.GetTranslation(item.nameId),
                item.sprite, kind);
        }
    }

    /// <summary>
    /// Same notification as GiveItem, but the count is required. Work2 calls it directly with a
    /// fixed array.
    /// </summary>
    public static void GiveItemCount(string[] args)
    {
        Inventory.GiveItem(args[0], int.Parse(args[1]), false);
        var received = Localization.GetTranslation("received");
        var kind = "Topic";
        if( args[0] == "Glowstones") kind = "Coinage";
        Item item = Inventory.GetItem(args[0]);

        DialogueInterpreter.Notify(received + " " + args[1] + " " +Localization.GetTranslation(item.nameId),
            item.sprite, kind);
    }

    /// <summary>
    /// Removes through Inventory and reports the item name followed by the localized "removed"
    /// word. Glowstones use the Coinage style, and anything else uses Grab.
    /// </summary>
    public static void RemoveItem(string[] args)
    {
        Inventory.RemoveItem(args[0]);
        var kind = Localization.GetTranslation("removed");
        string type = "Grab";
        if (args[0] == "Glowstones")
        {
            type = "Coinage";
        }

        Item item = Inventory.GetItem(args[0]);
        
        DialogueInterpreter.Notify(Localization.GetTranslation(item.nameId) + " "+ kind,
            item.sprite, type);
    }

    /// <summary>
    /// Subtracts directly from the item amount and clamps at zero. Example: amount 3, count 5 gives
    /// -2, which is clamped to 0. The message still shows the requested 5.
    /// </summary>
    public static void RemoveItemCount (string[] args)
    {
        Item item = Inventory.GetItem(args[0]);
        item.amount = item.amount - int.Parse(args[1]);
        if (item.amount < 0) item.amount = 0;
        
        string type = "Grab";
        if (args[0] == "Glowstones")
        {
            type = "Coinage";
        }
        
        var kind = Localization.GetTranslation("removed");

        DialogueInterpreter.Notify(args[1] + " "+ Localization.GetTranslation(item.nameId) + " " + kind,
            item.sprite, type);
    }

    /// <summary>
    /// Same test as HasItem: passes when the named item's amount is above zero.
    /// </summary>
    public static void AreTopicsAvailable(string[] args)
    {
        pass = Inventory.GetItem(args[0]).amount > 0;
    }

    public static void HasItem(string[] args)
    {
        pass = Inventory.GetItem(args[0]).amount > 0;
    }

    public static void HasAnyPaintings(string[] args)
    {
        // Canvas items are subtracted from the showable painting count. Example: 4 showable and 2
        // canvases gives 2, which passes here and fails HasThreePaintings.
        pass = (PaintingManager.GetShowablePaintings() - Inventory.GetItem("Canvas").amount > 0);
    }

    public static void HasThreePaintings(string[] args)
    {
        pass = (PaintingManager.GetShowablePaintings() - Inventory.GetItem("Canvas").amount >= 3);
    }

    /// <summary>
    /// Passes on the first art shop commission that is Accepted and has at least one qualifying
    /// painting.
    /// </summary>
    public static void HasFulfilledCommissions(string[] args)
    {
        foreach (PaintingCommissions.Commission commission in PaintingCommissions.instance.ArtShopCommissions)
        {
            if( commission.state == PaintingCommissions.CommissionState.Accepted
                && commission.GetQualifyingPaintings().Count > 0)
            {
                pass = true;
                return;
            }
        }

        pass = false;
    }

    /// <summary>
    /// NoFarewell is set before the window opens. The menu opens after 0.1 seconds, once the
    /// current dialogue step has returned.
    /// </summary>
    public static void OpenCommissions(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        
        EsInvoke.Invoke(delegate {
                PaintingCommissions.Open( PaintingCommissions.MenuType.TurnIn );
            }, 0.1f);
    }

    /// <summary>
    /// Inclusive check. Example: HasItemCount(Glowstones, 10) passes with exactly 10.
    /// </summary>
    public static void HasItemCount(string[] args)
    {
        pass = Inventory.GetItem(args[0]).amount >= int.Parse(args[1]);
    }
    
    public static void GiveSchematic(string[] args)
    {
        Inventory.GiveSchematic(args[0], true);
    }

    public static void HasSchematic(string[] args)
    {
        pass = Inventory.GetSchematic(args[0]).has;
    }

    /// <summary>
    /// Offerings are cleared before the query so the list never keeps paintings from an earlier
    /// check.
    /// </summary>
    public static void HasPaintingFromPlace(string[] args)
    {
        PaintingManager.ClearOfferings();
        pass = PaintingManager.HasPaintingFromPlace(args[0]);
    }
    
    public static void HasPaintingWithObject(string[] args)
    {
        PaintingManager.ClearOfferings();
        pass = PaintingManager.HasPaintingWithObject(args[0]);
    }

    /// <summary>
    /// Starts a timed work sequence: lock and fade out, then 2.6 seconds later unlock, fade in,
    /// spend 1 inspiration and pay 10 Glowstones.
    /// </summary>
    public static void PeaFarmWork(string[] args)
    {
        EsInvoke.Invoke(Work1, 0.1f);
    }

    private static void Work1()
    {
        EsInput.PlayerLock = true;
        Quarirex.Player.hud
            .Fade(Color.clear, Color.black, 2.5f, true);
        // 2.6 seconds leaves a margin after the 2.5-second fade, so the payout happens on a fully
        // black screen.
        EsInvoke.Invoke(Work2, 2.6f);    
    }

    private static void Work2()
    {
        EsInput.PlayerLock = false;
        Quarirex.Player.hud
            .Fade(Color.black, Color.clear, 2.5f, true);
        Inspiration.AddInspiration( -1 );
        GiveItemCount(new [] {"Glowstones", "10"});
    }
	
    public static void HasInspiration(string[] args)
    {
        pass = Inspiration.InspirationLevel >= 1;
    }

    /// <summary>
    /// Every argument must match a painting. The local pass shadows the static field until the
    /// final assignment.
    /// </summary>
    public static void HasPaintingWithObjects(string[] args)
    {
        PaintingManager.ClearOfferings();
        bool pass = true;
        
        foreach (var arg in args)
        {
            if (!PaintingManager.HasPaintingWithObject(arg))
            {
                pass = false; 
                break;
            }
        }
        
        ConversationMetadataProcessor.pass = pass;
    }
    /// <summary>
    /// Collects every painting not yet given whose objects or places contain "Beach" into
    /// Offerings, and passes if at least one was added.
    /// </summary>
    public static void HasPaintingSandyBeach(string[] args)
    {
        PaintingManager.ClearOfferings();

        bool found = false;
        
        foreach (var painting in PaintingManager.Paintings)
        {
            if (painting.wasGiven)
            {
                continue;
            }
            if (painting.PaintingObjects.Contains("Beach") || painting.PaintingPlaces.Contains("Beach"))
            {
                PaintingManager.Offerings.Add(painting);
                found = true;
            }
        }

        pass = found;
    }
    
    /// <summary>
    /// Both bounds are exclusive. Example: with args 0.25 and 0.5, a painting at Time 0.3 is
    /// offered and one at exactly 0.25 is not. If there are no paintings, the arguments are never
    /// parsed.
    /// </summary>
    public static void HasPaintingAtTime(string[] args)
    {
        PaintingManager.ClearOfferings();
        
        bool pass = false;
        
        foreach (var painting in PaintingManager.Paintings)
        {
            if (painting.wasGiven)
            {
                continue;
            }

            float timeStart = float.Parse(args[0]);
            float timeEnd = float.Parse(args[1]);

            if (painting.Time > timeStart && painting.Time < timeEnd)
            {
                PaintingManager.Offerings.Add(painting);
                pass = true;
            }
        }

        ConversationMetadataProcessor.pass = pass;
    }

    /// <summary>
    /// Initialize runs first so QuestCommissions is populated before it is searched. A matching
    /// commission with qualifying paintings replaces Offerings with its list, so a later match
    /// would overwrite an earlier one.
    /// </summary>
    public static void HasFulfilledQuestPainting(string[] args)
    {
        PaintingManager.ClearOfferings();
        
        PaintingCommissions.instance.Initialize();
        bool pass = false;
        
        foreach (var commission in PaintingCommissions.instance.QuestCommissions)
        {
            if( commission.TitleId == args[0])
            {
                var list = commission.GetQualifyingPaintings();
                if( list.Count > 0)
                {
                    PaintingManager.Offerings = list;
                    pass = true;
                }
            }
        }

        ConversationMetadataProcessor.pass = pass;
    }

    /// <summary>
    /// Marks every quest commission with the given title id as TurnedIn. Unlike the other quest
    /// methods, this one does not call Initialize first.
    /// </summary>
    public static void TurnInQuestPainting(string[] args)
    {
        foreach (var commission in PaintingCommissions.instance.QuestCommissions)
        {
            if( commission.TitleId == args[0])
            {
                commission.state = PaintingCommissions.CommissionState.TurnedIn;
            }
        }
    }
    
    public static void AcceptQuestPainting(string[] args)
    {
        PaintingCommissions.instance.Initialize();
        foreach (var commission in PaintingCommissions.instance.QuestCommissions)
        {
            if( commission.TitleId == args[0])
            {
                commission.state = PaintingCommissions.CommissionState.Accepted;
            }
        }
    }

    /// <summary>
    /// Passes only while the box hand-off was asked for and not yet done, and the box is in the
    /// inventory.
    /// </summary>
    public static void HasViktarsBox(string[] args)
    {
        pass = (Tokens.GetBool("q_cavern_asked_give_box_to_innkeeper") &&
                !Tokens.GetBool("q_cavern_gave_box_to_innkeeper") && Inventory.GetItem("LockedBox").amount > 0);
    }
    
    public static void HasViktarsBoxToViktar(string[] args)
    {
        pass = Inventory.GetItem("LockedBox").amount > 0 && !Tokens.GetBool("q_cavern_gave_box_to_innkeeper");
    }

    /// <summary>
    /// Like HasViktarsBoxToViktar, but it also fails once the quest-completed token is set.
    /// </summary>
    public static void HasViktarsBoxToViktarConditional(string[] args)
    {
        pass = Inventory.GetItem("LockedBox").amount > 0 &&
               !Tokens.GetBool("q_cavern_gave_box_to_innkeeper") &&
               !Tokens.GetBool("q_cavern_quest_completed");
    }
    
    public static void OfferPainting(string[] args)
    {
        PaintingManager.Open( PaintingManager.MenuType.Offering );
    }
    
    /// <summary>
    /// Adds the topic with a weight of 1.0. PickTopic later lists it only if the topic has a start
    /// node for the speaker.
    /// </summary>
    public static void AddTopic( string[] args)
    {
        Tokens.AddTopic( args[0], 1.0f);
    }
    
    public static void HasTopic(string[] args)
    {
        pass = Tokens.Topics.Contains(args[0]);
    }
    
    public static void RemoveTopic( string[] args)
    {
        Tokens.RemoveTopic(args[0]);
    }

    public static void SetBehaviour(string[] args)
    {
        // Enum.Parse is case-sensitive here and throws on an unknown behaviour name.
        DialogueInterpreter.speakingMotor.Behaviour = (NpcMotor.BEHAVIOUR) Enum.Parse(typeof(NpcMotor.BEHAVIOUR), args[0]);
    }
    
    /// <summary>
    /// Spawns the prefab 0.65 units in front of the camera and turns it to face the camera. Depth
    /// of field then focuses on it, and EndShowKidPainting undoes both steps.
    /// </summary>
    public static void ShowKidPainting(string[] args)
    {
        DialogueInterpreter.instance.kidPainting = UnityEngine.Object.Instantiate(Resources.Load("KidPainting1") as GameObject);
        DialogueInterpreter.instance.kidPainting.transform.position = Quarirex.Player.camTrans.position +
                                                                      Quarirex.Player.camTrans.forward * 0.65f;
        DialogueInterpreter.instance.kidPainting.transform.forward = Quarirex.Player.camTrans.forward * -1;
        Quarirex.Player.cam.GetComponent<DofSelect>()
            .Select( DialogueInterpreter.instance.kidPainting.transform, true);
    }

    public static void EndShowKidPainting(string[] args)
    {
        // Relies on the instance stored by ShowKidPainting. Focus then returns to the speaking
        // NPC's head bone.
        UnityEngine.Object.Destroy(DialogueInterpreter.instance.kidPainting);
        Quarirex.Player.cam.GetComponent<DofSelect>()
            .Select( DialogueInterpreter.speakingMotor.HeadBone, true);
    }

    public static void SetSchedule(string[] args)
    {
        // Refresh runs after the set so the NPC applies the new schedule immediately.
        DialogueInterpreter.speakingMotor.SetSchedule(args[0]);
        DialogueInterpreter.speakingMotor.RefreshSchedule();
    }
    
    public static void PlaySong(string[] args)
    {
        MusicManager.Play(args[0], MusicManager.TransitionType.FadeFirst);
    }

    public static void SetAirBalloonName(string[] args)
    {
        PilotQuest.AirBalloonName = args[0];
    }
    
    public static void QuestLogLog(string[] args)
    {
        QuestLog.Log(args[0], args[1]);
    }

    public static void QuestLogComplete(string[] args)
    {
        QuestLog.CompleteQuest(args[0], args[1]);
    }
    
    public static void HasReferences(string[] args)
    {
        pass = Inventory.GetItem("LetterofReference").amount >= 3;
    }

    /// <summary>
    /// The second argument is the delay in seconds before the named sound plays.
    /// </summary>
    public static void PlaySound(string[] args)
    {
        var time = float.Parse(args[1]);

        AudioManager.DelayedPlay(args[0], time);
    }
    
    /// <summary>
    /// Picks the emotion whose name equals the argument. If none matches, the face keeps its
    /// current emotion.
    /// </summary>
    public static void Emote(string[] args)
    {
        var face = DialogueInterpreter.speakingMotor.GetComponent<FacialActing>();
        foreach (var emotion in ConversationManager.instance.Emotions)
        {
            if (args[0] == emotion.name)
            {
                face.emotion = emotion;
            }
        }
    }

    /// <summary>
    /// The animator reference is captured now, so the delayed reset targets the same NPC even if
    /// the speaker changes. The first argument is the duration in seconds.
    /// </summary>
    public static void BodyEmote(string[] args)
    {
        var anim = DialogueInterpreter.speakingMotor.animator;
        anim.SetBool("BodyEmote", true);
        
        EsInvoke.ScaledInvoke(delegate {
            anim.SetBool("BodyEmote", false);
        }, float.Parse(args[0]));
    }
    
    public static void NoFarewell(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
    }
    
    /// <summary>
    /// The target is found by object name, so it must exist in the scene when this runs. The
    /// teleport happens at 3.1 seconds, just after the 3-second fade to black completes.
    /// </summary>
    public static void FastTravelTo(string[] args)
    {
        var t = GameObject.Find(args[0]).transform;
        Quarirex.Player.hud.Fade(Color.clear, Color.black, 3.0f, true);
        EsInvoke.Invoke(delegate { FastTravel(t); }, 3.1f);
    }

    public static void IsThereNews(string[] args)
    {
        pass = ShadianPost.NewsQueue.Count > 0;
    }

    public static void HeardSealant(string[] args)
    {
        pass = Tokens.GetBool("heard_sealant") && Inventory.GetItem("Sealant").amount == 0;
    }
    
    public static void NotHeardSealant(string[] args)
    {
        // Exact complement of HeardSealant, for use as a separate branch condition.
        pass = !(Tokens.GetBool("heard_sealant") && Inventory.GetItem("Sealant").amount == 0);
    }

    public static void CycleResponse(string[] args)
    {
        // Cycles the outputs in turn: with 3 outputs the index goes 0,1,2 and then wraps to 0. The
        // check runs before use, so an index at or past the count is reset.
        if (DialogueInterpreter.speakingMotor.CycleResponseIndex >= ConversationManager.CurrentNode.Outputs.Count)
        {
            DialogueInterpreter.speakingMotor.CycleResponseIndex = 0;
        }
        
        // The index lives on the speaking NPC, so each NPC cycles its own responses.
        ConversationManager.Continue(DialogueInterpreter.speakingMotor.CycleResponseIndex);
        DialogueInterpreter.speakingMotor.CycleResponseIndex++;
        // Set after Continue has already chosen the output, so the manager does not advance again
        // on its own after this metadata.
        ConversationManager.CancelContinueAFterBodyMetadataProcessor = true;
    }
    
    /// <summary>
    /// Assigns the spot to the last given painting, then asks every hang spot to hang its painting
    /// so the scene reflects the new assignment.
    /// </summary>
    public static void HangPaintingAt(string[] args)
    {
        if (PaintingManager.LastPaintingGiven == null)
        {
            Debug.Log("last painting given is null");
            return;
        }
        
        PaintingManager.LastPaintingGiven.HangSpot = args[0];
        
        foreach (PaintingHangSpot spot in PaintingHangSpot.HangSpots)
        {
            spot.HangPainting();
        }
    }
    /// <summary>
    /// Each shop opener follows the same pattern: suppress the farewell line, then open the shop
    /// window 0.1 seconds later, after the dialogue step has returned.
    /// </summary>
    public static void OpenKaisShop(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.KaisShop, null);
        }, 0.1f);
    }

    public static void OpenScragweedShop(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.ScragweedShop, null);
        }, 0.1f);
    }

    public static void OpenFishBuyStore(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.FishBuyShopUi, null);
        }, 0.1f);
    }

    public static void OpenFishSellStore(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.FishSellShopUi, null);
        }, 0.1f);
    }

    public static void OpenArtDealerStore(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.ArtShopUi, null);
        }, 0.1f);
    }

    public static void OpenExperimentalTeaShop(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.ExperimentalTeaShop, null);
        }, 0.1f);
    }

    public static void OpenBlacksmithStore(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate
        {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.BlacksmithShopUi, null);
        }, 0.1f);
    }

    public static void OpenBookSellerStore(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate
        {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.BookSellerStoreUi, null);
        }, 0.1f);
    }

    public static void OpenHomeopathyStore(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate
        {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.HomeopathyShopUi, null);
        }, 0.1f);
    }

    public static void OpenInglenookStore(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate
        {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.InglenookShopUi, null);
        }, 0.1f);
    }

    public static void OpenFeatherStore(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate
        {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.FeatherShopUi, null);
        }, 0.1f);
    }

    public static void OpenCoatStore(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate
        {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.CoatShopUi, null);
        }, 0.1f);
    }

    public static void OpenOneGlowstoneShop(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate
        {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.OneGlowstoneShoptShopUi, null);
        }, 0.1f);
    }

    public static void OpenJunkShop(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<CanSpeak>().NoFarewell = true;
        EsInvoke.Invoke(delegate
        {
            DialogueInterpreter.OpenCustomWindow(DialogueInterpreter.instance.JunkShopUI, null);
        }, 0.1f);
    }
    /// <summary>
    /// The false argument is passed through to StormManager unchanged.
    /// </summary>
    public static void StartStorm(string[] args)
    {
        StormManager.StartStorm(args[0], false);
    }


    /// <summary>
    /// Passes if either jug-head token is set, but the been_dejugged token overrides both and
    /// forces a fail.
    /// </summary>
    public static void MetJugHead(string[] args)
    {
        pass = Tokens.GetBool("jug_head_wait") || Tokens.GetBool("turned_down_jug_head");
        if (Tokens.GetBool("been_dejugged"))
        {
            pass = false;
        }
    }

    public static void SetInteractive(string[] args)
    {
        DialogueInterpreter.speakingMotor.interactive.enabled = args[0].ToBool();
    }
    
    public static void DelayedPlayerLock(string[] args)
    {
        // Locks the player 0.1 seconds later instead of at once.
        EsInvoke.ScaledInvoke(DelayedPlayerLock2, .1f);
    }

    private static void DelayedPlayerLock2()
    {
        EsInput.PlayerLock = true;
    }

    public static void IsAirBalloonFlyerPlacement(string[] args)
    {
        pass = AirBalloonFlyer.Placement == args[0];
    }

    public static void IsLongevityPotionTestingDone(string[] args)
    {
        // Compares elapsed game days against 0.04. Example: a start of 10.00 and a current value
        // of 10.05 gives 0.05, which passes.
        pass = TimeCycler.GameDaysPlayed - HotSpringQuest.PotionTestingStartTime > .04f;
    }

    public static void HasAnyCommissionsFulfilled(string[] args)
    {
        pass = PaintingCommissions.HasAnyQualifyingPaintings();
    }

    /// <summary>
    /// Same condition as AysunRingCheck: has AysunRing and has no OldPops.
    /// </summary>
    public static void HasRingButNotFish(string[] args)
    {
        pass = Inventory.GetItem("AysunRing").amount > 0 && Inventory.GetItem("OldPops").amount == 0;
    }

    public static void SawDrummers(string[] args)
    {
        pass = !Tokens.GetBool("went_with_ranya") && Tokens.GetBool("night_drummers_cleaned_up");
    }

    public static void DelayedNullOutSpeakSource(string[] args)
    {
        // The AudioSource is captured now, so the clip cleared after 1.5 seconds belongs to this
        // NPC.
        var source = DialogueInterpreter.speakingMotor.GetComponent<AudioSource>();
        EsInvoke.ScaledInvoke(delegate {
            source.clip = null;
        }, 1.5f);
    }

    public static void ScheduleDate(string[] args)
    {
        // The entry records the current game day and a null state. It replaces the stored one only
        // while that one is "ripe".
        var entry = new SaveStateEntry("lDate", null, TimeCycler.GameDaysPlayed);

        if (SaveStateRegistry.GetSaveState("lDate").State == "ripe")
        {
            SaveStateRegistry.Register( entry );
        }
    }

    public static void WentOnDate(string[] args)
    {
        var entry = SaveStateRegistry.GetSaveState("lDate");
        if (entry.State == "ripe")
        {
            pass = false;
        }

        // Uses the day after the last change, rounded down. Example: a change at 3.4 gives
        // floor(4.4) = 4, so this passes once GameDaysPlayed exceeds 4.
        if (Mathf.Floor(entry.TimeOfLastChange + 1) < TimeCycler.GameDaysPlayed)
        {
            pass = true;
        }
        else
        {
            pass = false;
        }
    }

    public static void HasZucchinis(string[] args)
    {
        pass = Tokens.GetBool("RitualTuber") && Tokens.GetBool("FoundChatterZuc") && Tokens.GetBool("FoundSickZuc") &&
               Tokens.GetBool("HorfDone");
    }
    
    public static void AysunRingCheck(string[] args)
    {
        pass = (Inventory.GetItem("OldPops").amount == 0 && Inventory.GetItem("AysunRing").amount > 0);
    }
    
    public static void CanAskForSealantCheck(string[] args)
    {
        pass = Tokens.GetBool("has_roots_password") && !Tokens.GetBool("got_sealant");
    }

    public static void AddInspiration(string[] args)
    {
        // Builds a per-NPC token from the object name plus "inspired". For an NPC named Guard the
        // token is "Guardinspired", so each NPC grants inspiration at most once.
        var inspiredCondition = (DialogueInterpreter.speakingMotor.name + "inspired");   
        if(!Tokens.GetBool( inspiredCondition)) 
        {
            Inspiration.AddInspiration( float.Parse(args[0]));
            Tokens.SetBool( inspiredCondition, true);
        }
    }

    public static void FoundChildrenButNotCompletedToma(string[] args)
    {
        pass =  Tokens.GetBool("amosVermin_foundChildren") && !Tokens.GetBool("amosVermin_questComplete");
    }

    public static void StopSpeakClip(string[] args)
    {
        DialogueInterpreter.speakingMotor.GetComponent<AudioSource>().Stop();
    }
    
    /// <summary>
    /// Runs only when Steam is initialized. StoreStats commits the unlocked achievement to Steam.
    /// </summary>
    public static void WellToDoAchievement(string[] args)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetAchievement("Well-to-do");
            SteamUserStats.StoreStats();
        }
    }
    
    public static void DetectiveAchievement(string[] args)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetAchievement("Detective");
            SteamUserStats.StoreStats();
        }
    }

    // utility functions
    private static void FastTravel( Transform t )
    {
        // Moves the player and turns them to the target's yaw, then settles the mouse look so the
        // new facing holds.
        Quarirex.Player.position = t.position;
        Quarirex.Player.mouseLook.SetFacing(15, t.eulerAngles.y, true);
        Quarirex.Player.mouseLook.Settle();
        
        // force dirty save state and then a reload so that we can render
		string saveStateName = SaveLoad.Autosave();
		// Loads the save that Autosave just wrote, then fades back in over one second.
		SaveLoad.LoadFromDisk(saveStateName);
        Quarirex.Player.hud.Fade(Color.black, Color.clear, 1.0f, true);
        
    }
}
