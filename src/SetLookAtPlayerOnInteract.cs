/*
 * Interacting with this object makes its NpcMotor look at nearby players.
 */
using UnityEngine;

public class SetLookAtPlayerOnInteract : MonoBehaviour {
  void OnInteract() {
    GetComponent<NpcMotor>().LookAtPlayerIfNear = true;
  }
}
