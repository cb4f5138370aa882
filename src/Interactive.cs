using UnityEngine;
using System;

//Attach to GameObjects that the player can press an "Interactive Key"
//to activate and interact with gameobjects/custom scripts placed on those game objects.
//The range and icon size that triggers icon animation is based on the player and the interactive.
public class Interactive : MonoBehaviour
{
    bool entered = false;
    bool inspected = false;
    bool inspectCalled = false;
    public float customDistance;
    /// <summary>
    /// Default interact range, used whenever customDistance is 0.
    /// </summary>
    const float DefaultDistance = 9.5f;
    public GameObject IconPrefab;
    public float GlobalHeightOffset = 0f;
    [HideInInspector]
    public ItemIconBillboard ico;
    /// <summary>
    /// Static, so changing it changes the range of every interactive without a custom distance.
    /// </summary>
    public static float Distance = DefaultDistance;
    [NonSerialized]
    public Transform _transform;

    public Vector3 IconPosition = new Vector3(0, 0.5f, 0);
    public string RequiredItem;
    public string RequiredBool;
    public Texture IconTexture;
    public bool IconBelowTarget; //Icon should be displayed below instead of above
    public bool InvisibleIcon;
    bool UpdateIcoPosBool = false;

    Color BaseColor = new Color(1.6f, 1.6f, 1.6f, 1f);
    Color OverColor = new Color(2.2f, 1.3f, 0.4f, 1f);

    float myDist
    {
        get
        {
            if (customDistance == 0)
                return Distance;
            else
                return customDistance;
        }
    }

    void Awake()
    {
        _transform = transform;
    }

    /// <summary>
    /// Enabling always resets InvisibleIcon, whatever it was set to before.
    /// </summary>
    void OnEnable()
    {
        InvisibleIcon = false;
    }

    /// <summary>
    /// Leaves the handler's list and removes the icon so a disabled object cannot stay targetable.
    /// </summary>
    void OnDisable()
    {
        InteractHandler.EnteredInteractives.Remove(this);
        if (ico != null)
            Destroy(ico.gameObject);
        entered = false;
    }

    //Sends the 'OnInteract' message to any script attached to the interactive gameobject or its ancestors
    //(usually the parent item gameobject or the interactive gameobject itself).
    //This is the point where one would add custom code to dictate what will happen when the player interacts with the interactive.
    //Ex: Send a console string, add to an inventory, open a border, play a cutscene, etc.
    public void Interact()
    {
        if (!this.enabled) return;

        // A leading '!' inverts the requirement: "!x" allows interaction only while token x is
        // false.
        if (!string.IsNullOrEmpty(RequiredBool))
        {
            if (RequiredBool[0] == '!')
            {
                if (Tokens.GetBool(RequiredBool.Substring(1)))
                    return;
            }
            else
            {
                if (!Tokens.GetBool(RequiredBool))
                    return;
            }
        }

        // Goes up the hierarchy so a parent item script can respond; a missing receiver is not an
        // error.
        gameObject.SendMessageUpwards("OnInteract", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Runs once per targeted frame; the visual change is applied only on the first of them.
    /// </summary>
    public void Inspect()
    {
        inspectCalled = true;
        if (inspected)
        {
            return;
        }
        // Assumes an icon exists, which holds while the object is in the handler's list.
        ico.TargetColor = OverColor;
        ico.TargetSize = 0.8f;
        inspected = true;
    }

    private void Uninspect()
    {
        if (!inspected)
        {
            return;
        }
        ico.TargetColor = BaseColor;
        ico.TargetSize = 0.6f;
        inspected = false;
    }

    void OnPlayerEnter()
    {
        if (entered) return;
        // The item and token checks are repeated every frame while out of the list, so the icon
        // appears as soon as the requirement is met.
        if (!string.IsNullOrEmpty(RequiredItem) && Inventory.GetItem(RequiredItem).amount < 1)
            return;
        if (!string.IsNullOrEmpty(RequiredBool))
        {
            if (RequiredBool[0] == '!')
            {
                if (Tokens.GetBool(RequiredBool.Substring(1)))
                    return;
            }
            else
            {
                if (!Tokens.GetBool(RequiredBool))
                    return;
            }
        }

        // Replaces any leftover icon so only one exists per interactive.
        if (ico != null)
            Destroy(ico.gameObject);
        GameObject instIco = Instantiate(IconPrefab);
        ico = instIco.GetComponent<ItemIconBillboard>();
        ico.MyInteractive = this;
        ico.SetTexture(IconTexture);
        if (InteractHandler.Candidate == this)
        {
            ico.TargetColor = OverColor;
        }
        else
        {
            ico.TargetColor = BaseColor;
        }
        ico.TargetSize = 0.6f;

        if (IconBelowTarget)
        {
            BoxCollider collider = ico.GetComponent<BoxCollider>();
            Vector3 colliderOffset = collider.center;
            // Mirrors the collider offset vertically so the icon sits below its target.
            colliderOffset.y *= -1;
            collider.center = colliderOffset;
        }

        InteractHandler.EnteredInteractives.Add(this);
        entered = true;
    }

    public void OnPlayerExit()
    {
        if (!entered) return;
        // Fades the icon to transparent rather than destroying it, so it can stay around until its
        // next replacement.
        Color fadeColor = BaseColor;
        fadeColor.a = 0;
        ico.TargetColor = fadeColor;
        ico.TargetSize = 0.6f;

        InteractHandler.EnteredInteractives.Remove(this);
        entered = false;
    }

    public void SetIcon(Texture texture)
    {
        if (texture == null) return;

        IconTexture = texture;
        if (ico != null)
        {
            ico.SetTexture(IconTexture);
        }
    }

    public void UpdateIconPos()
    {
        UpdateIcoPosBool = true;
    }

    public void UpdateIconPos(float x, float y, float z)
    {
        IconPosition = new Vector3(x, y, z);
        UpdateIcoPosBool = true;
    }

    void Update()
    {
        if (!GameManager.instance.player.gameObject.activeInHierarchy) {
            return;
        }
        // Lifting, a lock or being mounted destroys the icon, leaves the handler's list and resets
        // entered.
        if (EsInput.Lifting || InteractHandler.InteractionLock || EsInput.Mounted)
        {
            InteractHandler.EnteredInteractives.Remove(this);
            if (ico != null)
            {
                Destroy(ico.gameObject);
            }
            entered = false;
        }
        else
        {
            if (Quarirex.Player.construction.ConstructionMode) {
                OnPlayerExit();
            }
            else if (Vector3.SqrMagnitude(Quarirex.Player.position - _transform.position) < myDist * myDist)
            {
                OnPlayerEnter();
                // No Inspect call since the last LateUpdate means this is no longer the candidate,
                // so the highlight reverts.
                if (!inspectCalled && inspected)
                {
                    Uninspect();
                }
            }
            else
            {
                OnPlayerExit();
            }

            // Applied only once an icon exists; a request made while there is none is cleared
            // without effect.
            if (UpdateIcoPosBool)
            {
                if (ico != null) ico.transform.localPosition = IconPosition;
                UpdateIcoPosBool = false;
            }
        }
    }

    /// <summary>
    /// Runs after every Update, so the next frame can tell whether Inspect was called again.
    /// </summary>
    void LateUpdate()
    {
        inspectCalled = false;
    }

    public Vector3 GetWorldIconPos()
    {
        return transform.TransformPoint(IconPosition);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        var interactiveWorldVec = GetWorldIconPos();
        interactiveWorldVec += Vector3.up * GlobalHeightOffset;
        Gizmos.DrawSphere(interactiveWorldVec, 0.1f);
    }
}
