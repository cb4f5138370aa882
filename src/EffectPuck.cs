/*
 * Shows an effect icon whose fill tracks TeaController.TeaTimer as a fraction of the value
 * captured when Engage last ran.
 */
using Tweener;
using UnityEngine;
using UnityEngine.UI;

public class EffectPuck : MonoBehaviour
{
    public Image Icon;
    public Image Fill;
	float totalTime = 1f;

    public void Engage(Sprite sprite)
    {
        Icon.sprite = sprite;
		totalTime = TeaController.TeaTimer;
		Fill.fillAmount = 1f;
        gameObject.SetActive(true);
    }

    public void Disengage()
    {
        gameObject.SetActive(false);
    }
	
	void Update()
	{
		Fill.fillAmount = TeaController.TeaTimer / totalTime;
	}
}
