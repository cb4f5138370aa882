using UnityEngine;
using Quarirex;
using System.Collections.Generic;
using Steamworks;

//Attach to the player that we want to have the ability so interact
//Manages interactives by keeping a list of all that have been entered
//and determining which one is most likely should be the interactive when a
//command to interact.
[RequireComponent(typeof(Player))]
public class InteractHandler : MonoBehaviour
{
    //Static list that gets created every time an Interactive enters the player radius
    //and removed when it exits the player radius
    public static List<Interactive> EnteredInteractives = new List<Interactive>();
    /// <summary>
    /// Static, so only one lifted object exists at a time, whichever handler instance set it.
    /// </summary>
    static Liftable LiftedGuy;
    public static Moveable MovingGuy;
    const float searchdist = 4f;
    public LayerMask IconObstructionMask;

    static bool m_interactionLock = false;
    /// <summary>
    /// Locking also clears the current candidate, so nothing can be interacted with until it is
    /// unlocked.
    /// </summary>
    public static bool InteractionLock
    {
        get
        {
            return m_interactionLock;
        }
        set
        {
            if (value == true)
            {
                Candidate = null;
            }
            m_interactionLock = value;
        }
    }

    //The Interactive that is going to be targeted
    public static Interactive Candidate = null;
    public static InteractHandler instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Runs the current candidate and consumes the click so UI code does not handle the same press.
    /// </summary>
    public static void AttemptInteract()
    {
        if (!instance.enabled) return;

        //If the interactive candidate's range has been breached, do not allow interaction
        if (Candidate == null) return;
        Candidate.Interact();
        UiInput.ConsumeClickAndRelease();
    }

    public static void AttemptLift(Liftable liftable)
    {
        LiftedGuy = liftable;
        LiftedGuy.OnFirstLift();
        EsInput.Lifting = true;
    }

    static RaycastHit hit;

    /// <summary>
    /// Works as a toggle: when lifting it drops whatever is held, otherwise it picks up a Liftable
    /// straight under the screen centre within 4 units.
    /// </summary>
    public static void AttemptLift()
    {
        if (!instance.enabled) return;

        if (EsInput.Lifting)
        {
            if (LiftedGuy != null)
            {
                // A lifted object takes priority; a moving object is dropped only when nothing is
                // lifted.
                LiftedGuy.OnDrop();
            }
            else if (MovingGuy != null)
            {
                MovingGuy.Drop();
            }
            LiftedGuy = null;
            EsInput.Lifting = false;
        }
        else
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));

            // The inverted mask makes the ray hit everything except the icon obstruction layers.
            if (Physics.Raycast(ray, out hit, searchdist, ~instance.IconObstructionMask))
            {
                var liftable = hit.collider.GetComponent<Liftable>();
                if (liftable != null)
                {
                    LiftedGuy = liftable;
                    LiftedGuy.OnFirstLift();
                    EsInput.Lifting = true;
                }
            }
            else
            {
                return;
            }
        }
    }

    /// <summary>
    /// While lifting, the candidate from the last frame is kept unchanged.
    /// </summary>
    void Update()
    {
        if (EsInput.Lifting)
        {
            return;
        }

        if (InteractionLock == true)
        {
            Candidate = null;
        }
        else if(Player.construction.ConstructionMode)
        {
            Candidate = null;
            if(Player.construction.CanPlace) {
                // Shows the cancel tutorial once, the first time a placement is possible in
                // construction mode.
                if(!Tokens.GetBool("player_has_constructed")) {
                    if(EsInput.Xmode) {
                        DialogueInterpreter.ShowTutorialButtonLocalized("canceltut", "xboxControllerButtonB", false);
                    } else {
                        DialogueInterpreter.ShowTutorialButtonLocalized("canceltut", "mouse1", false);
                    }
                    Tokens.SetBool("player_has_constructed",true);
                }
            }
        }
        else
        {
            CheckForInteractives();
        }
    }

    void CheckForInteractives()
    {
        Interactive interactiveCandidate = null;
        float candidateDist = float.MaxValue;

        //Loop through all the interactives in the list of entered interactives
        //and try to figure out which one is most likely the one the player wants to interact with
        for (int i = EnteredInteractives.Count - 1; i >= 0; i--)
        {
            var cam = Quarirex.Player.cam;
            if (EnteredInteractives[i] == null)
            {
                EnteredInteractives.RemoveAt(i);
                continue;
            }
            var interactiveWorldVec = EnteredInteractives[i].GetWorldIconPos();
            var interactiveScreenVec = cam.WorldToScreenPoint(interactiveWorldVec);

            // Ignore if it's behind the player.
            if (interactiveScreenVec.z < 0 || interactiveScreenVec.z > 3)
                continue;

            var screenCenterVector = new Vector3(cam.pixelWidth * 0.5f, cam.pixelHeight * 0.5f, 0);
            var screenDistToIcon = Vector3.Distance(interactiveScreenVec.NoZ(), screenCenterVector);

            // An icon counts only within a quarter of the screen width from the centre; e.g. 480
            // pixels on a 1920-wide view.
            var distLimit = cam.pixelWidth * 0.25f;

            // Icons hidden behind obstruction geometry are never picked, and triggers do not block
            // them.
            var blocked = Physics.Linecast(Player.camTrans.position, interactiveWorldVec, IconObstructionMask, QueryTriggerInteraction.Ignore);

            // Among the valid icons the one closest to the screen centre wins.
            if (screenDistToIcon < distLimit && screenDistToIcon < candidateDist && !blocked)
            {
                interactiveCandidate = EnteredInteractives[i];
                candidateDist = screenDistToIcon;
            }
        }

        Candidate = interactiveCandidate;

        //if the candidate is null, return
        if (Candidate == null)
        {
            return;
        }

        //The interactive has been inspected
        Candidate.Inspect();

        // Shows the interact tutorial once, the first time anything becomes the candidate.
        if(!Tokens.GetBool("NotFirstInteraction"))
        {
            if(EsInput.Xmode) {
                DialogueInterpreter.ShowTutorialButtonLocalized("interacttut", "xboxControllerButtonA", false);
            } else {
                DialogueInterpreter.ShowTutorialButtonLocalized("interacttut", "mouse0", false);
            }
            Tokens.SetBool("NotFirstInteraction", true);
        }
    }

    /// <summary>
    /// Painting locks interaction from start to finish.
    /// </summary>
    void OnPaint()
    {
        InteractionLock = true;
    }

    void OnFinishPaint()
    {
        InteractionLock = false;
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
}
