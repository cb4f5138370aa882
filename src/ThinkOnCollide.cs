/*
 * Holds a thought string for other code to read; it has no behaviour of its own.
 */
using UnityEngine;

public class ThinkOnCollide : MonoBehaviour {
  public string Think;
}
