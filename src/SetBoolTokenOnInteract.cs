/*
 * Sets the named boolean token to Value when the object receives OnInteract.
 */
using UnityEngine;

public class SetBoolTokenOnInteract : MonoBehaviour {

    public bool Value;
    public string Token;

    void OnInteract()
    {
        Tokens.SetBool(Token, Value);
    }
}
