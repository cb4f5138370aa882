/*
 * The first time the player enters this trigger, shows the zoom tutorial for mouse or controller,
 * then sets a token so it is not shown again.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TutorialOnTriggerEnter : MonoBehaviour {

  void OnTriggerEnter( Collider col )
  {
    if( col.GetComponent<Quarirex.Player>() != null) {
    		if(!Tokens.GetBool("shown_zoom_tut")) {
					if(!EsInput.Xmode) {
    				DialogueInterpreter.ShowTutorialButtonLocalized("zoom", "mouse2", false);
					} else {
						DialogueInterpreter.ShowTutorialButtonLocalized("zoom", "xboxControllerLeftTrigger", false);
					}
					Tokens.SetBool("shown_zoom_tut", true);
    		}
    }
  }
}
