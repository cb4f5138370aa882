/*
 * When the Inn2.UnlockRoomDoor event fires, unlocks this object's DoorBehaviour and sets the
 * been_to_inn_2 token.
 */
using UnityEngine;

public class Inn2RoomUnlock : MonoBehaviour
{
    private void Awake()
    {
        EsEvents.AddEvent("Inn2.UnlockRoomDoor", Unlock);
    }

    void Unlock()
    {
        GetComponent<DoorBehaviour>().Locked = false;
        Tokens.SetBool("been_to_inn_2", true);
    }

}
