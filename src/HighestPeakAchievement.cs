/*
 * Entering this trigger with a Player collider unlocks the HighestPeak Steam achievement and
 * stores stats, when Steam is initialized.
 */
using Quarirex;
using UnityEngine;

public class HighestPeakAchievement : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<Player>() != null && SteamManager.Initialized)
		{
            Steamworks.SteamUserStats.SetAchievement("HighestPeak");
            Steamworks.SteamUserStats.StoreStats();
		}
	}
}
