/*
 * Sets prankster_in_nava when the player enters this trigger after PrankAgreement is set.
 */
using UnityEngine;

public class PastryTrigger : MonoBehaviour {


    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Quarirex.Player>() != null && Tokens.GetBool("PrankAgreement"))
        {
            Tokens.SetBool("prankster_in_nava", true);
        }
    }
}
