/*
 * Every 30th frame, once the vine is poisoned and the player is outside RootsTrigger, switches the
 * roots area to its dead state and moves the leader to a sad schedule. It then sets a token so the
 * switch happens only once. isPlayerWithinVine checks the player against every vine trigger
 * through the static instance.
 */
using UnityEngine;

public class ShezQuest : MonoBehaviour
{
    static ShezQuest instance;

    public BoxCollider[] VineTriggers;
    public BoxCollider RootsTrigger;

    private void Awake()
    {
        instance = this;
    }

    public static bool isPlayerWithinVine()
    {
        for (int i = 0; i < instance.VineTriggers.Length; ++i) {
            if (instance.VineTriggers[i].IsPointInBox(Quarirex.Player.position))
                return true;
        }
        return false;
    }

    private void Update()
    {
        if (Time.frameCount % 30 != 0) return;

        if ((!RootsTrigger.IsPointInBox(Quarirex.Player.position))
            && Tokens.GetBool("poisoned_vine") && !Tokens.GetBool("dead_state_active")) {
            RootsStateObjects.instance.LivelyState.SetActive(false);
            RootsStateObjects.instance.DeadState.SetActive(true);
            NpcMotor leader = NpcMotor.GetNpc("Roots Leader");
            leader.SetSchedule("Roots Leader Sad");
            leader.RefreshSchedule();
            Tokens.SetBool("dead_state_active", true);
        }
    }
}
