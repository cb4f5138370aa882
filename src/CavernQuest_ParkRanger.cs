using UnityEngine;

public class CavernQuest_ParkRanger : MonoBehaviour
{
    void Start()
    {
        EsEvents.AddEvent("CavernQuest_ParkRanger.ViktorSpeak", ViktorSpeak);
    }

	public void ViktorSpeak()
	{
		var viktor = NpcMotor.GetNpc("Park Ranger");
		if (viktor != null)
		{
			var canSpeak = viktor.GetComponent<CanSpeak>();
			if (canSpeak != null)
			{
				canSpeak.Speak();
			}
		}
	}
}
