/*
 * Fills one commission row in a commission menu, choosing from the commission's state and the menu
 * type which of the action button, greyed label and fulfilled marker to show. The first matching
 * branch wins; title, description and the button's stringId are always set afterwards, and the
 * slot is then made active.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommissionSlot : MonoBehaviour
{
	public MultiPurposeButton Button;

	public UnityEngine.UI.Text GreyedText;

	public UnityEngine.UI.Text FullfilledText;

	public UnityEngine.UI.Text Title;

	public UnityEngine.UI.Text Description;

	public UnityEngine.UI.Text Price;

	/// <summary>
	/// Cases in order: an accepted commission in the player log shows no button and shows the
	/// fulfilled marker when at least one qualifying painting exists; an available one gets an
	/// Accept button; an accepted one in the available list shows the greyed "accepted" label; an
	/// accepted one in the turn-in menu gets a Turn In button only when a qualifying painting
	/// exists.
	/// </summary>
	public void Draw(PaintingCommissions.Commission commission, PaintingCommissions.MenuType menuType)
	{
		if (menuType == PaintingCommissions.MenuType.PlayerLog && commission.state == PaintingCommissions.CommissionState.Accepted)
		{
			this.Button.gameObject.SetActive(false);
			this.GreyedText.gameObject.SetActive(false);
			this.FullfilledText.gameObject.SetActive(commission.GetQualifyingPaintings(null).Count > 0);
			this.Price.text = commission.Price.ToString();
		}
		else if (commission.state == PaintingCommissions.CommissionState.Unaccepted)
		{
			this.Button.text.text = Localization.GetTranslation("accept");
			this.Button.purpose = MultiPurposeButton.Purpose.CommissionAccept;
			this.Button.gameObject.SetActive(true);
			this.GreyedText.gameObject.SetActive(false);
			this.FullfilledText.gameObject.SetActive(false);
			this.Price.text = commission.Price.ToString();
		}
		else if (commission.state == PaintingCommissions.CommissionState.Accepted && menuType == PaintingCommissions.MenuType.StoreBook)
		{
			this.Button.gameObject.SetActive(false);
			this.GreyedText.text = Localization.GetTranslation("accepted");
			if (menuType == PaintingCommissions.MenuType.StoreBook)
			{
				this.GreyedText.gameObject.SetActive(true);
			}
			else
			{
				this.GreyedText.gameObject.SetActive(false);
			}
			this.FullfilledText.gameObject.SetActive(false);
			this.Price.text = commission.Price.ToString();
		}
		else if (commission.state == PaintingCommissions.CommissionState.Accepted && menuType == PaintingCommissions.MenuType.TurnIn && commission.GetQualifyingPaintings(null).Count > 0)
		{
			this.Button.text.text = Localization.GetTranslation("turnin");
			this.Button.purpose = MultiPurposeButton.Purpose.CommissionTurnIn;
			if (menuType == PaintingCommissions.MenuType.TurnIn)
			{
				this.Button.gameObject.SetActive(true);
			}
			this.GreyedText.gameObject.SetActive(false);
			this.FullfilledText.gameObject.SetActive(false);
			this.Price.text = commission.Price.ToString();
		}
		this.Title.text = Localization.GetTranslation(commission.TitleId);
		this.Description.text = Localization.GetTranslation(commission.DescriptionId);
		// The button carries the title id as its stringId whatever its purpose.
		this.Button.stringId = commission.TitleId;
		base.gameObject.SetActive(true);
	}
}
