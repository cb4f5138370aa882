/*
 * Opens a modal window with Title and Body when a Player enters this trigger or collides with it.
 * RequireToken gates it. Empty always opens. A token name opens only when that bool token is true.
 * A name starting with '!' opens only when the token named after the '!' is false.
 */
using Quarirex;
using UnityEngine;

public class ModalOnEnter : MonoBehaviour
{
    public string Title;
    [Multiline]
    public string Body;
    public string CustomCancel;
    public string RequireToken;

    void TryModal()
    {
        if ( string.IsNullOrEmpty ( RequireToken ) )
        {
            DialogueInterpreter.OpenModalWindow ( Title, Body, 24, "Close", "Okay" );

        }
        else
        {
            // For example, "!DoorOpen" checks token "DoorOpen" and shows the window only while it
            // is false.
            if ( RequireToken[0] == '!' )
            {
                if ( !Tokens.GetBool( RequireToken.Remove ( 0, 1 ) ) )
                {
                    DialogueInterpreter.OpenModalWindow( Title, Body, 24, "Close", "Okay" );
                }
            }
            else
            {
                if ( Tokens.GetBool( RequireToken ) )
                {
                    DialogueInterpreter.OpenModalWindow( Title, Body, 24, "Close", "Okay" );
                }
            }
        }
    }
    
    void OnTriggerEnter( Collider col )
    {
        if (col.GetComponent<Player>() != null)
        {
            TryModal();
        }
    }

    void OnCollisionEnter( Collision col )
    {
        
        // Collision checks the collided transform, whereas the trigger path checks the collider
        // itself.
        if (col.transform.GetComponent<Player>() != null)
        {
            TryModal();
        }
    }
}
