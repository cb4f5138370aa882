using UnityEngine;

public class PranksterQuest : MonoBehaviour {

    private void Awake()
    {
        EsEvents.AddEvent("PranksterQuest.LetsPrank", LetsPrank);
    }

    // Called by Dialogue on Agreeing.
    void LetsPrank()
    {
        // Moving to the stool schedule lets the prankster wait for the prank bark.
        NpcMotor prankster = NpcMotor.GetNpc("Prankster Nava");
        // Just teleport and react to bark that you got pranked.
        prankster.SetSchedule("Prankster Nava To Stool");
        prankster.RefreshSchedule();
    }
}
