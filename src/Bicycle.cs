/*
 * Puts the player on a bicycle and keeps the bike under them while riding. Mount locks the
 * inventory and player motor, then MountCo glides the player onto the bike, creates the guide
 * transform and re-enables the motor with OnBicycle set. While OnBicycle is set, Update moves the
 * bike toward the guide, tilts it, spins the wheels and turns the handlebar. Dismount reverses the
 * locks and destroys the guide. JustMounted and JustDismounted last only until LateUpdate of the
 * frame they are set in.
 */
using System.Collections;
using UnityEngine;

public class Bicycle : MonoBehaviour
{

    public GameObject BikeMountMenu;
    public GameObject BicycleModelPrefab;

    public AudioSource PedalingSource;
    public AudioSource TurningSource;

    public Interactive myInteractive;

    public Transform Handlebar;
    public Transform Wheel;
    public Transform BackWheel;
    public LayerMask AlignGroundMask;

    bool forwardPressed;
    float seekSpeed = 2;

    Transform myBicycleModel;

    [HideInInspector]
    public bool JustDismounted;
    [HideInInspector]
    public bool JustMounted;
    protected bool Mounted;

    public bool lowPriorityDoubleBike = false;

    Transform guide;

    void Start()
    {
        // Mount sets this token, so a bike flagged low priority removes itself once any bike has
        // been ridden away.
        if (lowPriorityDoubleBike && Tokens.GetBool("drove_away_bike")) {
            Destroy(gameObject);
        }

        var bikes = FindObjectsOfType<Bicycle>();

        // With more than one bike present, a low-priority bike destroys itself; any other bike
        // destroys all the rest.
        if (bikes.Length > 1) {
            Debug.LogWarning("Somehow there are two bicycles in the world. That's bad news bears.");

            for (int i = 0; i < bikes.Length; i++) {
                if (lowPriorityDoubleBike) {
                    Destroy(gameObject);
                } else if (bikes[i] != this) {
                    var otherBike = bikes[i];
                    Destroy(otherBike.gameObject);
                }
            }
        }
    }

    void Update()
    {
        
        if (Quarirex.Player.motor.OnBicycle) {
            InputDismount();

            // BicycleStart plays once per forward press; forwardPressed rearms when forward input
            // drops below 0.1.
            if (EsInput.MoveDirectionVector.z > 0.1f) {
                if (!forwardPressed) {
                    AudioManager.Play("BicycleStart", Quarirex.Player.position);
                    forwardPressed = true;
                }
            } else if (EsInput.MoveDirectionVector.z < 0.1f) {
                forwardPressed = false;
            }

            PedalingSource.volume = Quarirex.Player.motor.Speed * 0.2f;
            TurningSource.volume = Mathf.Abs(BobController.Lean) * 0.4f;

            // The guide leads the player by velocity times 0.03, for example 0.3 units at 10
            // units/s, then snaps to ground found within 1.5 units below a point one unit above
            // it.
            guide.position = Quarirex.Player.position + (Quarirex.Player.charController.velocity * 0.03f);

            var align = new Ray(guide.position + Vector3.up, Vector3.down);
            if (Physics.Raycast(align, out RaycastHit hit, 1.5f, AlignGroundMask)) {
                guide.position = hit.point;
                guide.up = hit.normal;
            }

            guide.forward = Quarirex.Player.charController.velocity;

            // Turning toward the guide waits until horizontal speed exceeds 1, so the bike keeps
            // its heading when it is nearly still.
            if (Quarirex.Player.charController.velocity.NoY().magnitude > 1) {
                transform.rotation = Quaternion.Lerp(transform.rotation, guide.rotation, Time.deltaTime * 5);
            }

            // Position follows more tightly than rotation, with a lerp factor of 15 against 5 per
            // second.
            transform.position = Vector3.Lerp(transform.position, guide.position, Time.deltaTime * 15);

            var eu = transform.eulerAngles;
            // Roll is the camera lean doubled.
            eu.z = BobController.Lean * 2;
            transform.eulerAngles = eu;

            Wheel.Rotate(Vector3.forward, 1.5f * Quarirex.Player.motor.Speed);
            BackWheel.Rotate(Vector3.forward, 1.5f * Quarirex.Player.motor.Speed);

            var h = Vector3.zero;
            // Handlebar yaw is the flat angle between the camera and bike forward directions, made
            // positive when a point one unit ahead of the bike lies left of the camera.
            h.y = Vector3.Angle(Quarirex.Player.camTrans.forward.NoY(), transform.forward.NoY());
            h.y *= Quarirex.Player.camTrans.InverseTransformPoint(transform.position + (transform.forward)).x < 0 ? 1 : -1;

            Handlebar.localEulerAngles = h;
        } else {
            PedalingSource.volume = 0;
            TurningSource.volume = Mathf.Abs(BobController.Lean) * 0.4f;
        }
    }

    public void Mount()
    {
        Tokens.SetBool("drove_away_bike", true);

        myInteractive.enabled = false;

        EsInput.InvLock = true;
        Quarirex.Player.motor.enabled = false;

        InteractHandler.instance.enabled = false;

        Mounted = true;
        JustMounted = true;

        transform.parent = Quarirex.Player.charController.transform.parent;

        if (!Tokens.GetBool("NotFirstMount")) {
            if (EsInput.Xmode) {
                DialogueInterpreter.ShowTutorialButtonLocalized("Dismount", "xboxControllerButtonA");
            }
            else {
                DialogueInterpreter.ShowTutorialButtonLocalized("Dismount", "mouse0");
            }
            Tokens.SetBool("NotFirstMount", true);
        }

        StartCoroutine(MountCo());
    }

    IEnumerator MountCo()
    {
        guide = new GameObject("bicycle guide").GetComponent<Transform>();

        // Eases the player toward the bike until they are within 0.05 units, turning them only
        // about the vertical axis toward the bike's heading.
        while (Vector3.Distance(Quarirex.Player.position, transform.position) > 0.05f) {
            Quarirex.Player.position = Vector3.Lerp(Quarirex.Player.position, transform.position, Time.deltaTime * seekSpeed);

            Vector3 lookPoint = Vector3.Lerp(Quarirex.Player.position + Quarirex.Player.t.forward * 50, transform.position + transform.forward * 50, Time.deltaTime * 5);
            Quarirex.Player.t.LookAt(lookPoint);

            Vector3 newEuler = Quarirex.Player.t.eulerAngles;
            newEuler.x = newEuler.z = 0;
            Quarirex.Player.t.eulerAngles = newEuler;

            Quarirex.Player.mouseLook.Settle();

            yield return null;
        }

        EsInput.InvLock = false;
        Quarirex.Player.footstepManager.enabled = true;
        Quarirex.Player.motor.enabled = true;
        // OnBicycle is set only after guide exists, so Update can rely on it from here on.
        Quarirex.Player.motor.OnBicycle = true;

        Quarirex.Player.motor.SetVelocity(Vector3.zero);
    }

    public void Dismount()
    {
        myInteractive.enabled = true;

        Quarirex.Player.motor.OnBicycle = false;
        EsInput.InvLock = false;
        Quarirex.Player.footstepManager.enabled = true;
        Quarirex.Player.motor.enabled = true;
        InteractHandler.instance.enabled = true;
        Mounted = false;
        JustDismounted = true;

        Destroy(guide.gameObject);

        EsInput.Mounted = false;

        ConstructionsRegistry.Register(gameObject);
    }

    void InputDismount()
    {
        if (EsInput.ConvoMode || EsInput.InvToggle) {
            return;
        }

        // JustMounted blocks dismount input in the frame Mount ran, since LateUpdate clears it
        // afterwards.
        if (!JustMounted) {
            if (Input.GetButtonDown("Accept") || Input.GetKeyDown(KeyCode.E)) {
                Dismount();
            }
        }
    }

    void LateUpdate()
    {
        JustDismounted = false;
        JustMounted = false;
    }

    public static Bicycle lastBikeInteractedWith = null;

    public void OnInteract()
    {
        // Records which bike opened the mount menu.
        lastBikeInteractedWith = this;

        DialogueInterpreter.OpenCustomWindow(BikeMountMenu, null);
    }
}
