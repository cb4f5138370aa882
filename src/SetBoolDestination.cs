/*
 * Keeps the BoolToken token true while an NPC is at this destination and sets it false when the
 * NPC leaves.
 */
using UnityEngine;

public class SetBoolDestination : MonoBehaviour
{
    public string BoolToken;

    void OnArrive(NpcMotor motor)
    {
        Tokens.SetBool(BoolToken, true);
    }
    
    void OnDepart(NpcMotor motor)
    {
        Tokens.SetBool(BoolToken, false);
    }
}
