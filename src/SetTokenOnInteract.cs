/*
 * Sets the named boolean token to Value when the object receives OnInteract.
 */
using UnityEngine;

public class SetTokenOnInteract : MonoBehaviour {

    public string Token;
    public bool Value;

    private void OnInteract()
    {
        Tokens.SetBool(Token, Value);
    }
}
