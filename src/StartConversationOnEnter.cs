/*
 * Starts a bark conversation with a named NPC when the player enters this trigger, optionally
 * gated by a required token and limited to one run through a second token.
 */
using UnityEngine;
using Quarirex;

public class StartConversationOnEnter : MonoBehaviour {
    public string NpcName;
    public string BarkSet = "BarkSet Name";
    public string RequireBoolToken;
    public bool DoOnlyOnce = true;
    public string DoOnlyOnceToken;

    private void OnTriggerEnter(Collider col) {
        if(col.GetComponent<Player>() != null) {
            if(DoOnlyOnce && !string.IsNullOrEmpty(DoOnlyOnceToken) && Tokens.GetBool(DoOnlyOnceToken)) { return; }

            if(string.IsNullOrEmpty(RequireBoolToken) || Tokens.GetBool(RequireBoolToken)) {
                var npc = NpcMotor.GetNpc(NpcName);
                if(npc != null) {
                    npc.canBark.BarkSetId = BarkSet;
                    npc.canBark.RetrieveBarkSet();
                    BarkManager.StartConversation(BarkSet, 0);
                    // The once-token is set only after the NPC was found, so a missing NPC lets a
                    // later entry try again; with an empty token DoOnlyOnce has no effect.
                    if(DoOnlyOnce && !string.IsNullOrEmpty(DoOnlyOnceToken)) { Tokens.SetBool(DoOnlyOnceToken, true); }
                }
            }
        }
    }
}
