/*
 * Watches the day cycler's time-of-day label and acts each time it changes. It switches between
 * day lighting (sun) and night lighting (moon and planet light), and fires phase events: midnight
 * at the night eclipse end, an autosave at dawn start unless saving is locked, and ambient music
 * at pre eclipse if none is playing. It runs in edit mode too, so the lights follow the cycler in
 * the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TodEvents : MonoBehaviour
{
  public delegate void OnMidnightAction();
  public static event OnMidnightAction OnMidnight;
  public DayCycler daycycler;

  /// <summary>
  /// Starts empty so the first label seen triggers its phase and sets the lights.
  /// </summary>
  string LastFramesTod = string.Empty;

  public Light Sun;
  public Light Moon;
  public Light PlanetLight;

  void EngageNightLights()
  {
    Sun.enabled = false;
    Moon.enabled = true;
    PlanetLight.enabled = true;
  }

  void EngageDayLights()
  {
    Sun.enabled = true;
    Moon.enabled = false;
    PlanetLight.enabled = false;
  }

  void TriggerEvents(string _tod)
  {
    // Labels not listed do nothing, so the lights keep their previous state.
    switch(_tod)
    {
      // Night
      case "Post Night Eclipse":
          EngageNightLights();
      break;
      case "Night Eclipse End":
          EngageNightLights();

        // Subscribers such as the tales poster refresh here, once per cycle.
        if(OnMidnight != null) { OnMidnight(); }

      break;
      case "After Hours":
          EngageNightLights();
      break;
      // Day
      case "Dawn Start":
          EngageDayLights();

        if(!EsInput.SaveLock) { SaveLoad.Autosave(); }
      break;
      case "Dawn Apex":
          EngageDayLights();
      break;
      case "Early Afternoon":
          EngageDayLights();
      break;
      case "Pre Eclipse":
          EngageDayLights();

        // The isPlaying check keeps music from starting in the editor.
        if(Application.isPlaying && (!MusicManager.isPlaying)) { MusicManager.Play("Ambient 1",MusicManager.TransitionType.FadeFirst);}
      break;
      case "Day Eclipse Start":
          EngageDayLights();
      break;
      case "Day Eclipse End":
          EngageDayLights();
      break;
      case "Post Eclipse":
          EngageDayLights();
      break;
      case "Late Afternoon":
          EngageDayLights();
      break;
      case "Sunset Apex":
          EngageDayLights();
      break;

      // Back to night
      case "Sunset End":
          EngageNightLights();
      break;
      case "Nightfall":
          EngageNightLights();
      break;
      case "Pre Night Eclipse":
          EngageNightLights();
      break;
      case "Night Eclipse Start":
          EngageNightLights();
      break;
    }
  }

  void Update()
  {
    string tod = daycycler.LatestTod;
    if(tod != LastFramesTod)
    {
      TriggerEvents(tod);
      LastFramesTod = tod;
    }
  }
}
