/*
 * When OnTrapped runs, it moves the Park Ranger to RangerSpawnBehind, gives it the trapped-fox
 * conversation and makes it run toward the player.
 */
using UnityEngine;

public class WaterfoxTrappedCaller : MonoBehaviour
{
    public Transform RangerSpawnBehind;
    
    private void OnTrapped()
    {
        NpcMotor sheriff = NpcMotor.GetNpc("Park Ranger");
        sheriff.TeleportNpc(RangerSpawnBehind.position, Quarirex.Player.position);
        sheriff.GetComponent<CanSpeak>().Conversation = "Park Ranger Trapped Fox";
        sheriff.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
        sheriff.Running = true;
    }
}
