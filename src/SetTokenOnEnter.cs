/*
 * When a collider with a Player component enters the trigger, sets the named token to true, or to
 * false if the name starts with '!', which is stripped first.
 */
using Quarirex;
using System.Collections.Generic;
using UnityEngine;

public class SetTokenOnEnter : MonoBehaviour {

    public string Token;

    void OnTriggerEnter(Collider col)
    {
        if (col.GetComponent<Player>() != null)
        {
            // Token must be non-empty, since its first character is read.
            if (Token[0] == '!')
            {
                Tokens.SetBool(Token.Remove(0, 1), false);
            }
            else 
            {
                Tokens.SetBool(Token, true);
            }
        }
    }

}
