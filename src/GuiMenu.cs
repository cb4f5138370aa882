/*
 * Holds scene references for the black overlay, the loading screen widgets and the xmodeContinue
 * object; it has no behaviour.
 */
using UnityEngine.UI;
using UnityEngine;

public class GuiMenu : MonoBehaviour
{
    public GameObject Black;
	
    public GameObject LoadingScreen;
    public Transform LoadingSpinner;
    public Slider LoadingProgressSlider;
    public Text LoadingHintText;
    public RectTransform LoadingBar;
    public RectTransform LoadingContinue;
	
    public GameObject xmodeContinue;
}
