/*
 * When enabled with no save present, greys this text, stops it taking raycasts and disables the
 * parent's MultiPurposeButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class GreyOutContinue : MonoBehaviour
{
	void OnEnable()
	{
		if (!SaveLoad.HasSave())
		{
			var t = GetComponent<Text>();
			t.raycastTarget = false;
			t.color = new Color(0.45f, 0.45f, 0.45f, 1);
			((MultiPurposeButton)transform.parent.GetComponent(typeof(MultiPurposeButton))).enabled = false;
		}
	}
}
