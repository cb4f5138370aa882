/*
 * Writes SaveLoad.Version into this object's Text every time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionTextOnEnable : MonoBehaviour
{
	void OnEnable() 
  {
    GetComponent<Text>().text = SaveLoad.Version;
  }
}
