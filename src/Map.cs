/*
 * Pressing M opens the map as a window parented to the player camera, provided the has_map token
 * is set; the next press closes it. While open, the scroll wheel zooms the map's first child and a
 * left-drag pans it. Zoom and pan only change target values, and the child eases toward them each
 * frame. The static instance set in Awake lets OpenMap and CloseMap be called from elsewhere. The
 * component also listens for item pickups to advance a mushroom quest step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Quarirex;

public class Map : MonoBehaviour
{
    public static Map instance; //< Need this to look up the map variable of itself (a bit cleaner)

    float minScale = 1;
    float maxScale = 2.2f;

    Vector3 lastMousePos = Vector3.zero;

    Vector3 targetScale = Vector3.one;
    /// <summary>
    /// The child's resting local position. Awake copies it into initialPos as the point the map
    /// drifts back to.
    /// </summary>
    Vector3 targetPos = new Vector3(0, 0, .7f);
    Vector3 initialPos;


    public GameObject UI;
    public GameObject FastTravelUI;

    GameObject InstantiatedMap;
    [System.NonSerialized] public Transform childMap;

    void Awake()
    {
        EsEvents.AddEvent("Map.Tutorial", Tutorial);
        instance = this;
        initialPos = targetPos;
    }

    void OnEnable()
    {
        Inventory.OnGotItem += HasMushrooms;
    }

    void OnDisable()
    {
        Inventory.OnGotItem -= HasMushrooms;
    }

    void HasMushrooms()
    {
        // Logs the quest entry once, because got_mushrooms is set alongside it. It needs at least
        // four InkyCap.
        if (Tokens.GetBool("heard_inky_cap_offer") && !Tokens.GetBool("got_mushrooms"))
        {
            Quarirex.Item item = Inventory.GetItem("InkyCap");
            if (item != null && item.amount >= 4)
            {
                QuestLog.Log("MapQuestTitle", "MapQuestLog2");
                Tokens.SetBool("got_mushrooms", true);
            }
        }
    }

    public static void OpenMap()
    {
        // Opening is refused while the painting menu is toggled or player menus are locked.
        if( EsInput.PaintingMenuToggle || EsInput.PlayerMenusLock )
            return;

        EsInput.ClosePlayerMenus();

        DialogueInterpreter.FinishShowTutorialButton(true);
        instance.InstantiatedMap = DialogueInterpreter.OpenCustomWindow(instance.UI);

        GameObject newMapGO = instance.InstantiatedMap;

        // Zoom and pan act on this first child. The window root stays at the camera's local
        // origin.
        instance.childMap = newMapGO.transform.GetChild(0);

        //Parent map gameobject to the player's camera
        newMapGO.transform.SetParent(Player.camTrans);

        newMapGO.transform.localPosition = Vector3.zero;
        newMapGO.transform.localRotation = Quaternion.identity;
        newMapGO.transform.localScale = Vector3.one;
    }

    public static void CloseMap()
    {
        Destroy(instance.InstantiatedMap);
        DialogueInterpreter.CloseModalWindow();
    }

    void Tutorial()
    {
        if (EsInput.Xmode)
        {
        }
        else
        	DialogueInterpreter.ShowTutorialButtonLocalized("map", "MButton");
    }

    void Update()
    {
        //Don't allow the map to open if the player is fishing
        if (Player.fishingComponent && Player.fishingComponent.IsFishing())
            return;

        if (EsInput.PauseMenuToggle || EsInput.ConsoleOpen)
            return;

        // Close
        if (Input.GetKeyDown(KeyCode.M) && InstantiatedMap != null)
        {
            CloseMap();
        }
        // Open
        else if (Input.GetKeyDown(KeyCode.M) && Tokens.GetBool("has_map") && !EsInput.ConvoMode && !EsInput.ConsoleOpen)
        {
            OpenMap();
        }

        if (InstantiatedMap != null)
        {
            if (Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                // The scroll delta is added to every axis, then each axis is clamped to the 1 to
                // 2.2 range. For example, 2.1 plus 0.2 clamps to 2.2.
                targetScale += Vector3.one * Input.GetAxis("Mouse ScrollWheel");
                targetScale.x = Mathf.Clamp(targetScale.x, minScale, maxScale);
                targetScale.y = Mathf.Clamp(targetScale.y, minScale, maxScale);
                targetScale.z = Mathf.Clamp(targetScale.z, minScale, maxScale);                
            }


            if (Input.GetMouseButton(0))
            {
                Vector3 delta = lastMousePos - Input.mousePosition;

                // A lastMousePos of zero is the initial value and means there is no earlier
                // sample, so the first drag frame does not jump.
                if (lastMousePos == Vector3.zero)
                    delta = Vector3.zero;

                // Dividing by screen size makes pan independent of resolution: a drag across the
                // full width moves targetPos by 1.3 units.
                delta.x /= Screen.width;
                delta.y /= Screen.height;

                targetPos -= delta * 1.3f;
            }
            else if (!Camera.main.isPointInView(childMap.position))
            {
                targetPos = Vector3.Lerp(targetPos, initialPos, Time.deltaTime * 2);
            }

            lastMousePos = Input.mousePosition;

            // The lerp factors scale with frame time; position converges twice as fast as scale.
            childMap.localScale = Vector3.Lerp(childMap.localScale, targetScale, Time.deltaTime * 10);
            childMap.localPosition = Vector3.Lerp(childMap.localPosition, targetPos, Time.deltaTime * 20);
        }
    }
}
