/*
 * Sends the sibling slider's value, read as a percentage, to the master mixer parameter named by
 * that slider's PlayerPrefKey.
 */
using UnityEngine;

[RequireComponent(typeof(OptionsSlider))]
public class OptionsAudioSlider : MonoBehaviour 
{
	void Awake()
	{
		GetComponent<OptionsSlider>().slider.onValueChanged.AddListener(OnValueChanged);
	}

	void OnValueChanged(float f)
	{
		AudioManager.instance.MasterMixer.SetFloat(GetComponent<OptionsSlider>().PlayerPrefKey, (f * 0.01f).ToAudioLevel());
	}
}
