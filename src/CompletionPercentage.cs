/*
 * Reports completion as the average of the quest and location shares, rounded to a whole percent;
 * candles don't count.
 */
using UnityEngine;

public class CompletionPercentage : MonoBehaviour
{
	public static int CompletedQuests = 0;

	public static int DiscoveredLocations;

	public static int CandlesCollected;

	private const int TotalQuests = 37;

	private const int TotalLocations = 42;


	public static int GetPercentage()
	{
		return ToPercentage(CompletedQuests, DiscoveredLocations);
	}

	public static int ToPercentage(int completedQuests, int discoveredLocations)
	{
		float questShare = (float)completedQuests / TotalQuests;
		float locationShare = (float)discoveredLocations / TotalLocations;
		// E.g. all 37 quests and 21 of 42 locations give (1 + 0.5) × 0.5 = 0.75, so 75.
		float share = (questShare + locationShare) * 0.5f;
		return Mathf.RoundToInt(share * 100f);
	}

	private void Awake()
	{
		CompletedQuests = 0;
		DiscoveredLocations = 0;
		CandlesCollected = 0;
	}
}
