/*
 * Every 60 frames, regrows each dream tea harvestable whose item the player has none of.
 */
using UnityEngine;

public class CheckForDreamTeaReplenish : MonoBehaviour
{
	public Harvestable SilverDreamTea;

	public Harvestable BlueDreamTea;

	private void Update()
	{
		if (Time.frameCount % 60 != 0)
		{
			return;
		}
		if (Inventory.GetItem("SilverDreamTea").amount == 0)
		{
			SilverDreamTea.Regrow();
		}
		if (Inventory.GetItem("BlueDreamTea").amount == 0)
		{
			BlueDreamTea.Regrow();
		}
	}
}
