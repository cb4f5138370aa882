/*
 * Shows the localized Think thought each time the object is interacted with.
 */
using UnityEngine;

public class ThinkOnInteract : MonoBehaviour
{
  public string Think;

  void OnInteract()
  {
	  DialogueInterpreter.ThinkLocalized(Think);
  }
}
