/*
 * Runs a bead-bowl toy: the player enters, the camera glides to a fixed viewpoint, and mouse or
 * controller input raycasts onto the bowl collider to pull or push a grid of spawned bead
 * rigidbodies. Enter locks input and starts the glide, exit input unlocks only after it, and Exit
 * glides back before Finish restores input. Start fills the beads array through ResetBeads, and
 * Update, Push and Pull iterate it. The mean squared bead speed sets both audio volumes on every
 * engaged frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeadBowl : MonoBehaviour
{
    public Collider BowlPhys;
    public float PushRadius = 0.2f;
    public float PushForce = 0.1f;

    public float PullRadius = 0.2f;
    public float PullForce = 0.1f;

    public float BeadSize = 0.02f;
    public int BeadCount = 200;
    public Vector3 SpawnPos = Vector3.zero;
    public float BowlCeiling = 1;
    public Transform PlayCam;
    public int SkittleSoundSampling = 4;

    public bool ConformToSurface;
    public GameObject BeadPrefab;

    public AudioSource AudioSource1;
    public AudioSource AudioSource2;

    /// <summary>
    /// Shared by the camera coroutine, the allowExit delay and the Finish delay, so changing it
    /// keeps exit unlock and input restore aligned with the end of the glide.
    /// </summary>
    float camTranitionLerpLength = 1.5f;

    // Inspector end

    public GameObject NpcGroup;

    Rigidbody[] beads;

    bool Engaged;
    float averageVelocity;

    void OnInteract()
    {
        Enter();
    }

    public void Enter()
    {
        Engaged = true;

        EsInput.PlayerLock = true;
        if (!EsInput.Xmode) {
            EsInput.CursorLock = false;
        }

        Quarirex.Player.cam.GetComponent<DofSelect>().Select(AudioSource1.transform);
        Quarirex.Player.mouseLook.GetComponent<BobController>().enabled = false;

        var root = Quarirex.Player.camTrans;
        // PlayCam's pose is turned into camTrans-local values because LerpToLoc writes
        // localPosition and localRotation; multiplying by the inverse parent rotation makes the
        // camera end up facing as PlayCam does.
        StartCoroutine(LerpToLoc(root.InverseTransformPoint(PlayCam.position), Quaternion.Inverse(root.parent.rotation)*PlayCam.rotation, true));

        Invoke("allowExit", camTranitionLerpLength);

        // The tutorial chain runs once per save: the pull hint now, the push hint 7 seconds later,
        // and the leave hint 6 seconds after that.
        if (!Tokens.GetBool("HasPlayedBeads")) {
            if (!EsInput.Xmode) {
                DialogueInterpreter.ShowTutorialButtonLocalized("pulltut", "mouse0");
            } else {
                DialogueInterpreter.ShowTutorialButtonLocalized("pulltut", "xboxControllerLeftThumbstick");
            }

            Invoke("PushTut", 7);
        }

        Tokens.SetBool("HasPlayedBeads", true);
    }

    bool canExit = false;

    void allowExit()
    {
        canExit = true;
    }

    void PushTut()
    {
        if (!EsInput.Xmode) {
            DialogueInterpreter.ShowTutorialButtonLocalized("pushtut", "mouse1");
        } else {
            DialogueInterpreter.ShowTutorialButtonLocalized("pushtut", "xboxControllerButtonA");
        }

        Invoke("ExitTut", 6);
    }

    void ExitTut()
    {
        if (!EsInput.Xmode) {
            DialogueInterpreter.ShowTutorialButtonLocalized("anykeytoleave", "Blank");
        } else {
            DialogueInterpreter.ShowTutorialButtonLocalized("leavetut", "xboxControllerButtonB");
        }
    }

    IEnumerator LerpToLoc(Vector3 pos, Quaternion rot, bool disableNpcs)
    {
        var timer = 0f;
        Transform cam = Quarirex.Player.camTrans;
        Vector3 initialPos = cam.localPosition;
        Quaternion initialRot = cam.localRotation;

        while (timer < camTranitionLerpLength) {
            cam.localPosition = Mathfx.Hermite(initialPos, pos, timer / camTranitionLerpLength);
            cam.localRotation = Quaternion.Slerp(initialRot, rot, Hermit(timer / camTranitionLerpLength));
            timer += Time.deltaTime;
            yield return null;
        }

        if (disableNpcs && NpcGroup != null) {
            NpcGroup.SetActive(false);
        }
    }


    public void Exit()
    {
        canExit = false;

        // Clears every pending Invoke on this component, including allowExit and the tutorial
        // steps, which is why Finish is scheduled after this call.
        CancelInvoke();

        StartCoroutine(LerpToLoc(Vector3.zero, Quaternion.identity, false));

        Quarirex.Player.cam.GetComponent<DofSelect>().Select(null);

        TweenManager.Tween("BeadAudio1", this, f => AudioSource1.volume = f, AudioSource1.volume, 0, 10);
        TweenManager.Tween("BeadAudio2", this, f => AudioSource2.volume = f, AudioSource2.volume, 0, 10);

        if (NpcGroup != null) {
            NpcGroup.SetActive(true);
        }

        // Update sets both audio volumes on every engaged frame, so it has to stop for the fade
        // above to take effect.
        Engaged = false;

        Invoke("Finish", camTranitionLerpLength);
    }

    void Finish()
    {
        EsInput.PlayerLock = false;
        EsInput.CursorLock = true;
        
        Quarirex.Player.mouseLook.GetComponent<BobController>().enabled = true;
    }

    void Start()
    {
        ResetBeads();
    }

    float sqrPushRadius => PushRadius * PushRadius;
    float sqrPullRadius => PullRadius * PullRadius;

    public void Push(Vector3 pos)
    {
        for (int i = 0; i < beads.Length; i++) {
            Rigidbody b = beads[i];

            // Beads higher than BowlCeiling above the bowl's origin are left alone by pushes.
            if (b.position.y > transform.position.y + BowlCeiling) {
                continue;
            }

            // Squared distance over squared radius; with PushRadius 0.2, a bead 0.1 away gives
            // 0.25 and attraction 0.75, and beads at or past the radius get 0.
            float distanceSqr = Vector3.SqrMagnitude(b.position - pos) / sqrPushRadius;
            float attraction = Mathf.Clamp01(1 - distanceSqr);

            var dir = (b.position - pos).normalized;
            b.AddForce(dir * attraction * PushForce);
        }
    }

    public void Pull(Vector3 pos)
    {
        for (int i = 0; i < beads.Length; i++) {
            Rigidbody b = beads[i];
            float distanceSqr = Vector3.SqrMagnitude(b.position - pos) / sqrPullRadius;
            // Unlike Push, strength rises with distance: a bead 0.1 away gets 0.25 of PullForce,
            // and any bead at or beyond PullRadius gets all of it; no ceiling check.
            float attraction = Mathf.Clamp01(distanceSqr);
            var force = (b.position - pos).normalized * -1;
            b.AddForce(force * attraction * PullForce);
        }
    }

    float playTimer = 0;
    bool beadPusherAchieved;

    void Update()
    {
        if (!Engaged) {
            return;
        }

        playTimer += Time.deltaTime;

        if (beadPusherAchieved == false && (playTimer > 300)) {
            beadPusherAchieved = true;
        }

        if (Input.anyKeyDown && !Input.GetMouseButton(0) && !Input.GetMouseButton(1) && canExit && !EsInput.Xmode) {
            Exit();
        }

        if (InControl.InputManager.ActiveDevice.Action2 && canExit && EsInput.Xmode) {
            Exit();
        }

        var move = new Vector3(InControl.InputManager.ActiveDevice.LeftStickX, 0, InControl.InputManager.ActiveDevice.LeftStickY);

        // Controller path: stick deflection beyond 0.05 pulls and Action1 pushes, while the aim
        // ray still comes from the mouse position.
        if (Mathf.Abs(move.x) > 0.05f || Mathf.Abs(move.z) > 0.05f || InControl.InputManager.ActiveDevice.Action1) {
            var ray = Quarirex.Player.cam.ScreenPointToRay(Input.mousePosition);

            if (BowlPhys.Raycast(ray, out RaycastHit hit, 4)) {
                if (Mathf.Abs(move.x) > 0.05f || Mathf.Abs(move.z) > 0.05f) {
                    Pull(hit.point + (Quarirex.Player.t.TransformVector(move) * 0.3f));
                }
                if (InControl.InputManager.ActiveDevice.Action1) {
                    Push(hit.point);
                }
            }
        }

        if (Input.GetKey(KeyCode.Mouse0) || Input.GetKey(KeyCode.Mouse1)) {
            var ray = Quarirex.Player.cam.ScreenPointToRay(Input.mousePosition);

            if (BowlPhys.Raycast(ray, out RaycastHit hit, 4)) {
                if (Input.GetKey(KeyCode.Mouse0)) {
                    Pull(hit.point);
                }

                if (Input.GetKey(KeyCode.Mouse1)) {
                    Push(hit.point);
                }
            }
        }

        // Sums squared speeds, so 200 beads each moving at 0.1 units/s average 0.01, giving
        // volumes 0.015 and 0.01.
        float totalBeadSpeed = 0;

        for (int i = 0; i < beads.Length; i++) {
            totalBeadSpeed += beads[i].velocity.sqrMagnitude;
        }

        averageVelocity = totalBeadSpeed / beads.Length;

        AudioSource1.volume = averageVelocity * 1.5f;
        AudioSource2.volume = averageVelocity;
    }

    void ResetBeads(bool gizmosOnly = false)
    {
        // Lays the beads on a square grid large enough for BeadCount: 200 beads give width 15, 225
        // slots, and an offset of 0.15 at BeadSize 0.02 to centre the grid on SpawnPos.
        int width = Mathf.CeilToInt(Mathf.Sqrt(BeadCount));
        float realWidth = width * BeadSize;
        float offset = realWidth * 0.5f;

        var positions = new Vector3[width * width];

        for (int i = 0; i < positions.Length; i++) {
            float row = i % width;
            float x = row * BeadSize - offset;
            float y = 0;
            // i / width is integer division, so i = 17 gives column 2 and row 1, putting that slot
            // at x = -0.11 and z = -0.13 with the numbers above.
            float z = Mathf.Floor(i / width) * BeadSize - offset;

            if (ConformToSurface) {
                Vector3 pos = transform.position + SpawnPos + new Vector3(x, y, z);
                Ray ray = new Ray(pos, Vector3.down);

                if (BowlPhys.Raycast(ray, out RaycastHit hit, 5)) {
                    // Drops the slot onto the bowl: y becomes the hit depth below the spawn point,
                    // raised by half a bead so the bead rests on the surface; a miss within 5
                    // units leaves y at 0.
                    y = -hit.distance + (BeadSize * 0.5f);
                }
            }

            positions[i] = new Vector3(x, y, z);
        }

        // In gizmo mode the live beads array is untouched, and only the first BeadCount grid slots
        // are used either way.
        if (!gizmosOnly) {
            beads = new Rigidbody[BeadCount];
        }

        for (int i = 0; i < BeadCount; i++) {
            if (gizmosOnly) {
                Gizmos.DrawSphere(transform.position + SpawnPos + positions[i], BeadSize * 0.5f);
            } else {
                Vector3 pos = transform.position + SpawnPos + positions[i];
                var b = Instantiate(BeadPrefab, pos, Quaternion.identity, transform);
                var beadSize = BeadSize * 10;
                b.transform.localScale = new Vector3(beadSize, beadSize, beadSize);

                // Only every SkittleSoundSampling-th bead gets a SkittleSound; a value of 4 gives
                // beads 0, 4, 8 and so on.
                if (i % SkittleSoundSampling == 0) {
                    b.AddComponent<SkittleSound>();
                }

                beads[i] = b.GetComponent<Rigidbody>();
            }
        }
    }

    void OnDrawGizmosSelected() { // Update the editor for drawing spheres
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position + (Vector3.up * BowlCeiling), new Vector3(1, 0.005f, 1));
        ResetBeads(true);
    }

    /// <summary>
    /// Hermite polynomial between [0,1] x ∈ [0, 1] 
    /// </summary>
    /// <param name="t">Independent variable (x)</param>
    /// <returns>Function value y(x)</returns>
    float Hermit(float t){
        // Eases from 0 at t = 0 to 1 at t = 1, with zero slope at both ends; t = 0.25 gives 0.1875
        // - 0.03125 = 0.15625.
        return 3 * t * t - 2 * t * t * t;
    }

}
