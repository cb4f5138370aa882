/*
 * On interaction opens the assigned window, except on a raft while the cant_leave_mystery token is
 * set, where a localized thought is shown instead.
 */
using UnityEngine;

public class CustomUIOnInteract : MonoBehaviour
{
	public GameObject UI;

	private void OnInteract()
	{
		if (Tokens.GetBool("cant_leave_mystery") && base.GetComponent<Raft>() != null)
		{
			DialogueInterpreter.ThinkLocalized("stormysailing");
			return;
		}
		DialogueInterpreter.OpenCustomWindow(this.UI, null);
	}
}
