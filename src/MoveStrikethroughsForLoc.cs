/*
 * Moves this object to a per-language local position when enabled. English resets it to the
 * parent's origin, and any other unlisted language leaves it where it is.
 */
using UnityEngine;

public class MoveStrikethroughsForLoc : MonoBehaviour 
{
    public Vector3 FrenchPos;
    public Vector3 GermanPos;
    public Vector3 RussianPos;

    void OnEnable () 
	{
		if (PlayerPrefs.GetString("Language") == "English")
			transform.localPosition = Vector3.zero;
		else if (PlayerPrefs.GetString("Language") == "French")
			transform.localPosition = FrenchPos;
		else if (PlayerPrefs.GetString("Language") == "German")
			transform.localPosition = GermanPos;
		else if (PlayerPrefs.GetString("Language") == "Russian")
			transform.localPosition = RussianPos;
    }
}
