/*
 * On interaction, asks the player to pay a toll. EndAction, passed to the modal window, removes
 * Toll glowstones, hides this object and sets paid_toll, or shows a thought when the player holds
 * fewer than Toll.
 */
using UnityEngine;

public class PayTollModal : MonoBehaviour 
{
	public int Toll = 15;

	void OnInteract() {
		string title = Localization.GetTranslation("toll_modal_title");
		string body = Localization.GetTranslation("toll_modal_body");
		string canceltext = Localization.GetTranslation("canceltut");
		string confirmtext = Localization.GetTranslation("pay");
		DialogueInterpreter.OpenModalWindow(title, body, 24, canceltext, confirmtext, null, EndAction, null, false, null);
	}

	private void EndAction() {
		if (Inventory.GetItem("Glowstones").amount >= Toll) {
			Inventory.GetItem("Glowstones").amount -= Toll;
			AudioManager.Play("Coinage");
			gameObject.SetActive(false);
			Tokens.SetBool("paid_toll", true);
		}else {
			DialogueInterpreter.ThinkLocalized("not_enough_glowstones");
		}
	}
}
