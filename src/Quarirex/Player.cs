/*
 * Keeps the player's components in static fields so other code can reach them without a reference.
 * Awake fills them from this object and its children and switches on the HUD and dialogue UI taken
 * from GameManager. Start registers the player with GameManager and grants starting inventory
 * unless a start menu is in use. instance falls back to a scene search when Awake has not run yet,
 * and bumping into a ThinkOnCollide object shows its thought.
 */
using Quarirex;
using UnityEngine;

namespace Quarirex {
    public class Player : MonoBehaviour {
        public static CharacterController charController;
        public static EsCharacterMotor motor;
        public static Camera cam;
        public static FootstepManager footstepManager;
        public static SmoothMouseLook mouseLook;
        public static Construction construction;

        public static Transform camTrans;
        public static Transform headTrans;

        public static Hud hud;
        public static DialogueInterpreter dialogueUI;

        static Player m_instance;

        public static Transform t {
            get {
                return instance.transform;
            }
        }
        /// <summary>
        /// True above 0.01 units per second of controller velocity; it reads charController, so
        /// Awake must have run first.
        /// </summary>
        public static bool isMoving {
            get { return charController.velocity.magnitude > .01f; }
        }
        /// <summary>
        /// Found lazily in the scene when Awake has not set it yet.
        /// </summary>
        public static Player instance {
            get {
                if (m_instance == null)
                    m_instance = FindObjectOfType<Player>();
                return m_instance;
            }
        }
        public static Vector3 position {
            get { return instance.transform.position; }
            set {
                instance.transform.position = value;
            }
        }

        void Awake() {
            m_instance = this;
            fishingComponent = GetComponent<FishingComponent>();
            charController = GetComponent<CharacterController>();
            motor = GetComponent<EsCharacterMotor>();
            cam = GetComponentInChildren<Camera>();
            footstepManager = GetComponentInChildren<FootstepManager>();
            mouseLook = GetComponentInChildren<SmoothMouseLook>();
            construction = GetComponent<Construction>();
            camTrans = cam.transform;
            // headTrans is the camera's parent, so the camera is expected to sit directly under
            // the head object.
            headTrans = camTrans.parent;
            if (GameManager.instance == null)
                Debug.Log("GameManager instance is null");
            if (GameManager.instance.hud == null)
                Debug.Log("hud is null");
            hud = GameManager.instance.hud;
            hud.gameObject.SetActive(true);
			dialogueUI = GameManager.instance.guiDia;
			dialogueUI.gameObject.SetActive(true);
        }

        public static FishingComponent fishingComponent=null;

        void Start() {
            EsOccludee.GlobalEnable = true;
            GameManager.instance.player = this;
            Inventory.GetSchematic("Canvas").has = true;
            // Without the start menu, the player begins with an easel, five canvases and a coat,
            // and with the map and inspire tutorial tokens set.
            if (!GameManager.instance.StartMenu) {
                Inventory.GetItem("Easel").amount = 1;
                Inventory.GetItem("Canvas").amount = 5;
                Tokens.SetBool("seen_inspire_tut", true);
                Tokens.SetBool("has_map", true);
                Inventory.GetItem("Coat").amount = 1;
            }
        }

        ThinkOnCollide thinkOnCol;
        /// <summary>
        /// Unity calls this for each hit while the controller moves, so a ThinkOnCollide object can
        /// repeat its thought on every contact.
        /// </summary>
        void OnControllerColliderHit(ControllerColliderHit hit) {
            thinkOnCol = hit.gameObject.GetComponent<ThinkOnCollide>();
            if (thinkOnCol != null) {
                DialogueInterpreter.ThinkLocalized(thinkOnCol.Think);
            }
        }
    }
}
