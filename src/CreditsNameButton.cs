/*
 * Data for one credits name: the art shown while engaged, its two title texts, and the multi-line
 * text CreditsUI shows on engagement.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsNameButton : MonoBehaviour
{
	public GameObject EngagedArt;

	public UnityEngine.UI.Text Title;

	public UnityEngine.UI.Text TitleEngaged;

	[Multiline]
	public string Description;
}
