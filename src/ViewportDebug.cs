/*
 * Lets any code show a debug string in this Text through the static Print, which uses the
 * last-awoken instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewportDebug : MonoBehaviour {
  Text text;

  static ViewportDebug instance;
  void Awake() {
    instance = this;
    text = GetComponent<Text>();
  }

  public static void Print(string s) {
    instance.text.text = s;
  }
}
