/*
 * When a collider carrying CanBark enters this trigger, queues Say on it as a high-priority bark,
 * optionally only for the NPC whose GameObject is named OnlyNpc and only while RequireBoolToken
 * holds.
 */
using UnityEngine;

public class BarkOnEnter : MonoBehaviour
{
    public string OnlyNpc;
    public string Say = "Rabble, rabble!";

    public string RequireBoolToken;

    void OnTriggerEnter (Collider col)
    {

        if (col.GetComponent<CanBark>() == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(OnlyNpc) && col.gameObject.name != OnlyNpc)
        {
            return;
        }

        // An empty RequireBoolToken skips the check; GetBool reads its first character.
        if (!string.IsNullOrEmpty(RequireBoolToken) && !Tokens.GetBool(RequireBoolToken)) { 
            return;
        }

        // Each entry adds another bark to the NPC's list.
        col.GetComponent<CanBark>().SimpleAddBark(Say);

    }
}
