/*
 * Runs a hinged door that the player, NPCs and other scripts can open and close. TryOpenDoor and
 * TryCloseDoor either set an Animator's "Opened" bool and wait a fixed two seconds, or tween the
 * hinge rotation. Both paths end in FinishOpenDoor or FinishCloseDoor, chosen by m_isOpen, which
 * changes only in those two methods. The lock state lives in a SaveStateRegistry entry keyed by
 * the door's position hash and is reread in Start and after a game load. An open door with
 * AutoClose set closes itself silently once the player is more than five units away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quarirex;
using UnityEngine;

public class DoorBehaviour : MonoBehaviour
{
    public bool UseAnimator;

    public bool NpcCanOpen = true;

    public bool OpenOnce;

    public bool StartLocked = true;

    public bool AutoClose = true;

    public Transform Hinge;

    public Transform SecondHinge;

    public bool DontOpenFully;

    public bool NonInteractiveWhileOpen;

    public string CustomOpenSound;

    public string CustomCloseSound;

    private bool m_Locked;

    public List<Interactive> InteractivePoints = new List<Interactive>();

    public GameObject PlayerBlockade;

    public Texture LockedSprite;

    public Texture UnlockedSprite;

    private bool m_isOpen;

    private float TimeSinceStart;

    private Transform _transform;

    private Collider HingeCol;

    /// <summary>
    /// The hinge layer from before the latest open. Both swing paths restore it when they end,
    /// closes included, because TryCloseDoor does not record it again.
    /// </summary>
    private int originalLayer;

    private SaveStateEntry myLockState = new SaveStateEntry();

    /// <summary>
    /// Holds the playSound argument of the latest TryCloseDoor, so that FinishCloseDoor, which runs
    /// after the swing, knows whether to play the close sound.
    /// </summary>
    private bool playSound = true;

    /// <summary>
    /// True from the start of an open until FinishOpenDoor. TryOpenDoor refuses to run while it is
    /// set, so a second open cannot restart a swing already under way.
    /// </summary>
    private bool m_isOpening;
    
    public bool Locked
    {
        get
        {
            return this.m_Locked;
        }
        set
        {
            // Every assignment writes "True" or "False" into the save entry and registers it, so
            // the saved lock follows every change, including the one made in Start.
            this.myLockState.State = Convert.ToString(value);
            SaveStateRegistry.Register(this.myLockState);

            if (value)
            {
                foreach (Interactive current in this.InteractivePoints)
                {
                    current.SetIcon(this.LockedSprite);
                }
            }
            else
            {
                foreach (Interactive current2 in this.InteractivePoints)
                {
                    current2.SetIcon(this.UnlockedSprite);
                }
            }
            this.m_Locked = value;
        }
    }

    public bool isOpen
    {
        get
        {
            return this.m_isOpen;
        }
    }

    /// <summary>
    /// The Y rotation of the open hinge relative to closed: -90 degrees, or only -10 when
    /// DontOpenFully is set.
    /// </summary>
    private Vector3 OpenRot
    {
        get
        {
            if (this.DontOpenFully)
            {
                return new Vector3(0f, -10f, 0f);
            }
            return new Vector3(0f, -90f, 0f);
        }
    }

    private void Awake()
    {
        this._transform = base.transform;
        this.HingeCol = this.Hinge.GetComponent<Collider>();

    }

    private void Start()
    {
        myLockState.PosHash = transform.position.ToPosHash();
        
        // Reuses a saved entry for this position hash if one exists; otherwise StartLocked
        // decides. Assigning Locked then sets the icons and registers the entry.
        if (SaveStateRegistry.Registry.ContainsKey(myLockState.PosHash))
        {
            myLockState = SaveStateRegistry.GetSaveState(transform.position.ToPosHash());
        }
        else
        {
            myLockState.State = Convert.ToString(StartLocked);
        }
        
        
        Locked = Convert.ToBoolean(myLockState.State);
        SaveStateRegistry.Register(myLockState);
    }
    
    /// <summary>
    /// After a load the door is closed with a near-instant 0.01 second swing and no sound, then
    /// Start rereads the lock state saved for this position.
    /// </summary>
    private void OnLoad()
    {
        TryCloseDoor(false, 0.01f);
        
        Start();
    }

    private void OnEnable()
    {
        SaveLoad.OnLoadGame += OnLoad;
    }
    
    private void OnDisable()
    {
        SaveLoad.OnLoadGame -= OnLoad;
        // Clears the opening flag. An open swing that never reaches FinishOpenDoor would otherwise
        // leave TryOpenDoor returning early from then on.
        m_isOpening = false;
    }

    
    /// <summary>
    /// Toggles the door for the player: opening goes through the lock check, and closing plays the
    /// creak.
    /// </summary>
    private void OnInteract()
    {
        if (!this.m_isOpen)
        {
            TryOpenDoor(true);
        }
        else
        {
            TryCloseDoor(true);
        }
    }
    
    /// <summary>
    /// Opens as a non-player, so the lock is ignored and the hinge is moved to the "Block Player"
    /// layer for the swing.
    /// </summary>
    public void ForceOpenDoor(float swingDuration)
    {
        TryOpenDoor(false,swingDuration);
    }
    
    public void ForceCloseDoor(float swingDuration)
    {
        TryCloseDoor(true,swingDuration);
    }

    public void TryOpenDoor(bool wasPlayer = false, float Length = 1f)
    {
        if (isOpen || m_isOpening)
        {
            return;
        }
        // The lock only stops the player; NPC opens and forced opens pass through it.
        if (this.Locked && wasPlayer)
        {
            DialogueInterpreter.ThinkLocalized("itslocked");
            AudioManager.Play("TryDoor");
            return;
        }
        m_isOpening = true;
        // Cancels any running coroutine and any pending TryInconspicuousClose before this swing
        // starts.
        base.StopAllCoroutines();
        CancelInvoke();
        
        if (wasPlayer)
            SendMessage("OnPlayerOpenDoor", SendMessageOptions.DontRequireReceiver);
        
        if (!wasPlayer)
        {
            if (PlayerBlockade != null)
            {
                PlayerBlockade.SetActive(true);
            }
        }


        // The layer is saved here and restored when the swing ends.
        this.originalLayer = this.Hinge.gameObject.layer;
        // For non-player opens, the hinge and the second hinge move to the "Block Player" layer
        // until the swing ends, alongside the optional PlayerBlockade object.
        if (!wasPlayer)
        {
            this.Hinge.gameObject.layer = LayerMask.NameToLayer("Block Player");
            if (this.SecondHinge != null)
            {
                this.SecondHinge.gameObject.layer = this.Hinge.gameObject.layer;
            }
        }
        // Interaction points stay off during the swing. FinishOpenDoor turns them back on unless
        // NonInteractiveWhileOpen or OpenOnce is set.
        foreach (Interactive current in this.InteractivePoints)
        {
            current.enabled = false;
        }
        
        // With an Animator the Length argument is not used; completion comes from the fixed two
        // second wait in FinishDoorSwing.
        if (UseAnimator)
        {
            GetComponentInChildren<Animator>().SetBool("Opened", true);
            StartCoroutine(FinishDoorSwing());
        }
        else
        {
            StartCoroutine(DoorSwingTween(Vector3.zero, OpenRot, Length));            
        }

        if (!string.IsNullOrEmpty(CustomOpenSound))
        {
            AudioManager.Play(CustomOpenSound,_transform.position);
        }
        else
        {
            AudioManager.Play("OpenDoor", this._transform.position);
        }

        if (AutoClose)
        {
            // The auto-close check starts six seconds after the open begins, so the swing time
            // counts toward those six seconds.
            Invoke("TryInconspicuousClose",6f);
        }

    }

    private void FinishOpenDoor()
    {
        if (!this.NonInteractiveWhileOpen && !this.OpenOnce)
        {
            foreach (Interactive current in this.InteractivePoints)
            {
                current.enabled = true;
            }
        }
        if (this.HingeCol != null)
        {
            this.HingeCol.enabled = true;
        }
        this.m_isOpen = true;
        this.m_isOpening = false;
    }

    public void TryCloseDoor(bool playSound = true, float Length = 1.6f)
    {
        // Returns on a door that is closed or still swinging open, since m_isOpen only turns true
        // at the end of the open swing.
        if (!isOpen)
        {
            return;
        }
        StopAllCoroutines();
        CancelInvoke();

        this.playSound = playSound;
        foreach (Interactive current in this.InteractivePoints)
        {
            current.enabled = false;
        }
        // The creak plays at the start of the close. The close sound follows in FinishCloseDoor,
        // and both depend on playSound.
        if (playSound)
        {
            AudioManager.Play("Creak", _transform.position);
        }

        if (UseAnimator)
        {
            GetComponentInChildren<Animator>().SetBool("Opened", false);
            StartCoroutine(FinishDoorSwing());
        }
        else
        {
            StartCoroutine(DoorSwingTween(this.OpenRot, Vector3.zero, Length));            
        }
        
        

    }

    private void FinishCloseDoor()
    {
        // Replaces the inspector list with the Interactive components under the hinge and
        // re-enables them. GetComponentsInChildren without arguments returns only those on active
        // objects.
        this.InteractivePoints = this.Hinge.GetComponentsInChildren<Interactive>().ToList<Interactive>();
        foreach (Interactive current in this.InteractivePoints)
        {
            current.enabled = true;
        }
        // A blockade raised by a non-player open is lowered only once the door is shut.
        if (this.PlayerBlockade != null)
        {
            this.PlayerBlockade.SetActive(false);
        }
        if (this.HingeCol != null)
        {
            this.HingeCol.enabled = true;
        }
        if (playSound)
        {
            if (!string.IsNullOrEmpty(CustomCloseSound))
            {
                AudioManager.Play(CustomCloseSound,_transform.position);
            }
            else
            {
                AudioManager.Play("CloseDoor", this._transform.position);
            }
        }
        
        
        this.m_isOpen = false;
    }

    /// <summary>
    /// Eases the hinge from Euler angles s to e over length seconds using Mathfx.Hermite, with the
    /// hinge collider off meanwhile. The ratio can pass 1 on the last frame, so the end pose is set
    /// exactly afterwards. A length of zero or less skips the loop and snaps straight to e.
    /// </summary>
    private IEnumerator DoorSwingTween(Vector3 s, Vector3 e, float length)
    {
        this.TimeSinceStart = 0f;
        if (this.HingeCol != null)
        {
            this.HingeCol.enabled = false;
        }
        while (this.TimeSinceStart < length)
        {
            this.TimeSinceStart += Time.deltaTime;
            this.Hinge.localRotation = Quaternion.Euler(Mathfx.Hermite(s, e, this.TimeSinceStart / length));
            // The second hinge mirrors the first about 180 degrees. Opening with OpenRot -90, it
            // turns from 180 to 270, the same pose as -90. Closing, it runs from -90 to -180. The
            // end snap below sets it to -e + 180, which is 180 for a closed door.
            if (this.SecondHinge != null && !this.m_isOpen)
            {
                this.SecondHinge.localRotation = Quaternion.Euler(Mathfx.Hermite((s + new Vector3(0f, 180f, 0f)), (-e + new Vector3(0f, 180f, 0f)), this.TimeSinceStart / length));
            }
            else if (this.SecondHinge != null && this.m_isOpen)
            {
                this.SecondHinge.localRotation = Quaternion.Euler(Mathfx.Hermite(s, (e - new Vector3(0f, 180f, 0f)), this.TimeSinceStart / length));
            }
            yield return null;
        }
        this.Hinge.gameObject.layer = this.originalLayer;
        this.Hinge.localRotation = Quaternion.Euler(e);
        if (this.SecondHinge != null)
        {
            this.SecondHinge.localRotation = Quaternion.Euler((-e + new Vector3(0f, 180f, 0f)));
            this.SecondHinge.gameObject.layer = this.originalLayer;
        }
        // m_isOpen still holds the state from before the swing, so true means this swing was a
        // close.
        if (this.m_isOpen)
        {
            this.FinishCloseDoor();
        }
        else
        {
            this.FinishOpenDoor();
        }
        yield break;
    }

    /// <summary>
    /// On the Animator path this waits a fixed two seconds whatever the clip length, then restores
    /// the layers and finishes like the tween. The hinge collider is never disabled on this path.
    /// </summary>
    private IEnumerator FinishDoorSwing()
    {
        yield return new WaitForSeconds(2f);
        this.Hinge.gameObject.layer = this.originalLayer;
        if (this.SecondHinge != null)
        {
            this.SecondHinge.gameObject.layer = this.originalLayer;
        }
        if (this.m_isOpen)
        {
            this.FinishCloseDoor();
        }
        else
        {
            this.FinishOpenDoor();
        }
        yield break;
    }

    private void OnTriggerEnter(Collider col)
    {
        // Any collider carrying an NpcMotor opens the door with a 0.9 second swing, ignoring the
        // lock.
        if (this.NpcCanOpen && col.GetComponent<NpcMotor>() != null)
        {
            TryOpenDoor(false, 0.9f);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (NpcCanOpen && col.GetComponent<NpcMotor>() != null)
        {
            // An NPC leaving the trigger closes the door only when the player is over four units
            // away. A LockDoorBehind component on the NPC locks the door at once, before the close
            // swing finishes.
            if (Vector3.Distance(transform.position, Player.position) > 4f)
            {
                TryCloseDoor(true);
                
                if (col.GetComponent<LockDoorBehind>() != null)
                {
                    Locked = true;
                }
            }
        }
    }
    
    /// <summary>
    /// Closes silently once the player is over five units away; otherwise checks again every five
    /// seconds.
    /// </summary>
    private void TryInconspicuousClose()
    {
        if (Vector3.Distance(transform.position, Player.position) > 5f)
        {
            TryCloseDoor(false);
        }
        else
        {
            Invoke("TryInconspicuousClose",5f);
        }
    }

	private void Update () 
    {
	}
}
