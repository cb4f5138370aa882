// What the conversations, barks, story events and the quest journal add to the "Main" scene: the
// two shore NPCs, the choice buttons, the bark bubbles, the journal window and the quest scripts
// whose events need nothing the start lacks.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Start.SceneKit;

namespace Start
{
    public static partial class Scenes
    {
        static partial void BuildTalk(Transform canvas, Transform managers)
        {
            var gm = Object.FindObjectOfType<GameManager>();
            var dia = gm.guiDia;
            // The line and the name tag sit in the boxes that DrawNode shows and hides.
            dia.SpeakBox = Obj("SpeakBox", dia.transform, true, false);
            dia.SpeakText = Add<TextMeshProUGUI>("SpeakText", dia.SpeakBox.transform, true);
            dia.NameTagBox = Obj("NameTagBox", dia.transform, true, false);
            dia.NameTagText = Add<TextMeshProUGUI>("NameTagText", dia.NameTagBox.transform, true);
            // The tutorial prompt's key picture: the input reads its sprite's name even before a prompt sets one.
            dia.TutorialButtonImg = Add<Image>("TutorialButtonImg", dia.transform, true);
            dia.TutorialButtonImg.sprite = Blank("TutorialButton");
            var choice = Asset(Add<Image>("ChoiceButton", null, true).gameObject);
            Add<Text>("Text", choice.transform, true);
            choice.AddComponent<ClickUse>();
            dia.DialogueChoiceList.ButtonPrefab = choice;
            dia.genericCoiceList.ButtonPrefab = choice;

            var barks = Object.FindObjectOfType<BarkManager>();
            barks.barkCanvas = Obj("BarkCanvas", canvas, true);
            barks.barkCanvas.AddComponent<Canvas>();
            var bubble = Add<Bark>("Bark", null, true);
            bubble.text = (RectTransform)Add<Text>("Text", bubble.transform, true).transform;
            bubble.arrow = (RectTransform)Obj("Arrow", bubble.transform, true).transform;
            barks.BarkPrefab = Asset(bubble.gameObject);

            gm.QuestLog = BuildQuestLog();
            // The icons of the topic and quest notices.
            var sprites = Object.FindObjectOfType<Sprites>();
            var have = new HashSet<string>(sprites.sprites.Select(s => s.name));
            sprites.sprites = sprites.sprites.Concat(new[] { "quest_icon", "speech_icon" }.Where(have.Add).Select(Blank)).ToArray();

            var quests = Obj("Quests", managers);
            quests.AddComponent<FeatherQuest>();
            quests.AddComponent<AdmissionIntoNavaQuest>();
            quests.AddComponent<DrugQuest>();

            // Icon billboards the NPCs' interactives show when the player is near.
            var icon = InteractIcon();

            // The new game faces the player down -z: Meira stands two steps ahead, facing back, Fedir beside her.
            var meira = Npc("Meira", new Vector3(1172f, 61f, 1588f), icon, "Meira Hello");
            meira.canBark.BarkSetId = "Meira";
            var fedir = Npc("Fedir", new Vector3(1174.5f, 61f, 1587f), icon, "Fedir Hello");
            fedir.canBark.BarkSetId = "";
            // Fedir's prompt comes on after a bark conversation.
            fedir.interactive.enabled = false;
        }

        /// <summary>
        /// An NPC body: controller, animator, voice source, the walk's root motion, a motor standing idle (a schedule may
        /// change that) with its NavMeshAgent prefab, a head bone, an interactive child at chest height, a CanBark and a
        /// CanSpeak with the NPC's name as its name tag.
        /// </summary>
        static NpcMotor Npc(string name, Vector3 position, GameObject icon, string conversation)
        {
            var go = Obj(name, null, false, false);
            go.transform.position = position;
            var controller = go.AddComponent<CharacterController>();
            controller.center = new Vector3(0, 1, 0);
            go.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>();
            go.AddComponent<WalkRootMotion>();
            var motor = go.AddComponent<NpcMotor>();
            motor.Behaviour = NpcMotor.BEHAVIOUR.Idle;
            // An NPC approaching the player stops 3 units short (NpcMotor's arrival) and speaks from there.
            motor.SpeakDistance = 3.5f;
            motor.AgentPrefab = Asset(Add<NavMeshAgent>(name + " Agent").gameObject);
            motor.animator = go.GetComponent<Animator>();
            var spine = Obj("Spine", Obj("Armature", go.transform).transform).transform;
            spine.localPosition = new Vector3(0, 1.2f, 0);
            motor.HeadBone = Obj("Head", spine).transform;
            motor.HeadBone.localPosition = new Vector3(0, 0.45f, 0);
            motor.HeadMesh = Add<SkinnedMeshRenderer>("HeadMesh", go.transform);
            motor.EyesMesh = Add<SkinnedMeshRenderer>("EyesMesh", go.transform);
            motor.Template = ScriptableObject.CreateInstance<NpcTemplate>();
            motor.interactive = Add<Interactive>("Interactive", go.transform);
            motor.interactive.transform.localPosition = new Vector3(0, 1.2f, 0);
            motor.interactive.IconPrefab = icon;
            motor.canBark = go.AddComponent<CanBark>();
            var speak = go.AddComponent<CanSpeak>();
            speak.NameTag = name;
            speak.Conversation = conversation;
            go.SetActive(true);
            return motor;
        }

        /// <summary>The journal window (a prefab DialogueInterpreter.OpenCustomWindow copies) with its quest rows.</summary>
        static GameObject BuildQuestLog()
        {
            var ui = Add<QuestLogUI>("QuestLog", null, true);
            ui.quests = Obj("Quests", ui.transform, true).transform;
            ui.logsBody = Add<TextMeshProUGUI>("LogsBody", ui.transform, true);
            ui.QuestButtonPrefab = QuestRow("QuestButton");
            ui.CompletedQuestButtonPrefab = QuestRow("CompletedQuestButton");
            return Asset(ui.gameObject);
        }

        static GameObject QuestRow(string name)
        {
            var b = Add<MultiPurposeButton>(name, null, true);
            b.purpose = MultiPurposeButton.Purpose.QuestLogQuest;
            b.gameObject.AddComponent<ClickUse>();
            var row = b.gameObject.AddComponent<QuestLogQuestButton>();
            row.EngagedArt = Obj("EngagedArt", b.transform, true, false);
            row.Title = Add<Text>("Title", b.transform, true);
            row.TitleEngaged = Add<Text>("TitleEngaged", row.EngagedArt.transform, true);
            row.Star = Add<Image>("Star", b.transform, true);
            return Asset(b.gameObject);
        }
    }
}
