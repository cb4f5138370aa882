/*
 * Sets the animator's Recoil bool while a collider carrying a Player component is inside this
 * object's trigger, and clears it when such a collider leaves.
 */
using Quarirex;
using UnityEngine;

public class AchraRecoil : MonoBehaviour
{
    private Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.GetComponent<Player>() == null) return;
        anim.SetBool("Recoil", true);
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.GetComponent<Player>() == null) return;
        anim.SetBool("Recoil", false);
    }
}
