using UnityEngine;

public class ActivateChildrenByTime : MonoBehaviour
{
	public enum ActivationMode
	{
		ActivateWhileWithin,
		DeactivateWhileWithin
	}

	public ActivationMode Mode;

	public float FromTime;

	public float ToTime;

	private bool m_isWithin;

	private bool m_applied;

	private bool isWithin
	{
		set
		{
			if (!m_applied || m_isWithin != value)
			{
				m_applied = true;
				m_isWithin = value;
				SetActive(value);
			}
		}
	}

	/// <summary>
	/// Checks every frame, but the setter toggles the children on the first check and when the state changes.
	/// </summary>
	private void LateUpdate()
	{
		isWithin = TimeCycler.DayTime.Between(FromTime, ToTime);
	}

	private void SetActive(bool isWithin)
	{
		// In DeactivateWhileWithin mode the active flag is inverted.
		bool active = ((Mode != ActivationMode.ActivateWhileWithin) ? (!isWithin) : isWithin);
		for (int i = 0; i < base.transform.childCount; i++)
		{
			base.transform.GetChild(i).gameObject.SetActive(active);
		}
	}
}
