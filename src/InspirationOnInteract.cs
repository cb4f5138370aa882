/*
 * Gives inspiration only once per world position, because the token key is built from the position
 * hash.
 */
using UnityEngine;

public class InspirationOnInteract : MonoBehaviour
{
    public float InspirationAmount = 0.22f;

    void OnInteract()
    {
        // A second object at the same position shares this key.
        string inHash = transform.position.ToPosHash() + " interact inspiration given";
        if (Tokens.GetBool(inHash))
            return;

        Inspiration.AddInspiration(InspirationAmount);
        Tokens.SetBool(inHash, true);
    }
}
