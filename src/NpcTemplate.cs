/*
 * Defines a ScriptableObject asset, made from the Unity Create menu, that groups a character's
 * settings into serializable sections for movement and animation, interaction icon, speech, barks,
 * appearance and dialog text assets. It holds data only, and each nested class shows in the
 * inspector as its own foldout.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Npc", menuName = "", order = 1)]
public class NpcTemplate : ScriptableObject 
{
	[System.Serializable]
	public class MotorData
	{
		public RuntimeAnimatorController AnimatorController;
		public NpcMotor.BEHAVIOUR InitialBehaviour;
		public bool TaskTransitions;
		public GameObject AgentPrefab;
		public AnimatorOverrideController AnimOverride;
		public string InitialSchedule;

		public bool LookAtPlayerIfNear = true;

		public Vector3 PostHeadLookRotation = new Vector3(0f, 0f, -90f);
	}
	[System.Serializable]
	public class InteractiveData
	{
		public bool isInteractive;
		public GameObject IconPrefab;
		public Texture IconTexture;
	}
	[System.Serializable]
	public class SpeakData
	{
		public bool HasVoice;
		public bool CanSpeak;
		public string NameTag;
		public bool UseMiscVOFolder;
		public string InitialConversation;
		public string[] Farewells;
		public float VoiceVolume = 1f;
	}
	[System.Serializable]
	public class BarkData
	{
		public bool CanBark;
		public string InitialBarkSet;
	}
	[System.Serializable]
	public class AppearanceData
	{
		public GameObject Model;
		public Material HeadMaterial;
		public Material HairMaterial;
		public Material ArmsMaterial;
		public Material EyeMaterial;
		public Material CorneaMaterial;
		public Material BodyMaterial;
		public float BodySize = 1f;
		public float HeadSize = 1f;
    }
	[System.Serializable]
    public class DialogData
    {
        public TextAsset[] BarkSets;
        /// <summary>
        /// Empty arrays rather than null, so code that reads Conversations or ExtraStrings on a new
        /// asset gets a length of zero.
        /// </summary>
        public TextAsset[] Conversations = new TextAsset[0];
        public string[] ExtraStrings = new string[0];
    }

	public string ObjectName;

	public MotorData Motor;
	public InteractiveData Interactive;
	public SpeakData Speak;
	public BarkData Bark;
	public AppearanceData Appearance;

	/// <summary>
	/// Given an instance here, so Dialogs is non-null even on a template built outside Unity's
	/// serializer.
	/// </summary>
	public DialogData Dialogs = new DialogData();

	public string CharacterDescription;
}
