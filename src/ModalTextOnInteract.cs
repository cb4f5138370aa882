/*
 * On interaction, looks up the title and body translations and opens a modal window with localized
 * close and okay labels.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class ModalTextOnInteract : MonoBehaviour
{
    public bool Book;
    public Font CustomFont;
    public Sprite Sprite;

	[FormerlySerializedAs("Title")]
    public string TitleId;
    [FormerlySerializedAs("Body")]
    public string BodyId;

	public bool ShowTitle = true;
	public int FontSize = 24;

	void OnInteract()
    {
		string closeString = Localization.GetTranslation("close");
		string okayString = Localization.GetTranslation("okay");
		string title = Localization.GetTranslation(TitleId);
		string body = Localization.GetTranslation(BodyId);

		if (!ShowTitle) {
			// A hidden title is passed to the window as null.
			title = null;
		}

		// Book mode passes true together with CustomFont; otherwise false and no font are passed.
		if (Book) {
			DialogueInterpreter.OpenModalWindow(title, body, FontSize, closeString, okayString, null, null, Sprite, true, CustomFont);
		} else {
			DialogueInterpreter.OpenModalWindow(title, body, FontSize, closeString, okayString, null, null, Sprite, false, null);
		}
	}
}
