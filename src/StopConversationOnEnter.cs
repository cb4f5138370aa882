using UnityEngine;
using Quarirex;

public class StopConversationOnEnter : MonoBehaviour {

    public string BarkSet = "BarkSet Name";
    public string RequireBoolToken;

    /// <summary>
    /// Only player colliders that also pass the required token, if one is set, stop the named bark set.
    /// </summary>
    private void OnTriggerEnter(Collider col) {
        if(col.GetComponent<Player>() != null) {
            if(string.IsNullOrEmpty(RequireBoolToken) || Tokens.GetBool(RequireBoolToken)) {
                BarkManager.StopConversation(BarkSet);
            }

        }
    }

}
