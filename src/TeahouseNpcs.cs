/*
 * Shows ObjectToActivate only while the player is inside ActivationTrigger and the time of day
 * matches the chosen phase. Day is DayTime between 0.23 and 0.65, and night is any other time.
 */
using UnityEngine;

public class TeahouseNpcs : MonoBehaviour
{
  public enum DayNight { Day, Night }
  public DayNight dayNight;
  public BoxCollider ActivationTrigger;
  public GameObject ObjectToActivate;

  bool isWithin = false;
  /// <summary>
  /// Starts true so the first false value hides the object.
  /// </summary>
  bool m_goActive = true;
  bool GoActive {
    set {
      if(value == m_goActive) return;
      ObjectToActivate.SetActive(value);
      m_goActive = value;
    }
  }
  void Update () {
    isWithin = ActivationTrigger.IsPointInBox(Quarirex.Player.position);
    if(dayNight == DayNight.Day ) {
      GoActive = isWithin && TimeCycler.DayTime.Between(0.23f, 0.65f );
    } else {
      GoActive = isWithin && !TimeCycler.DayTime.Between(0.23f, 0.65f );
    }
  }
}
