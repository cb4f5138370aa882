/*
 * Opens a custom window each time the player moves into this object's box collider.
 */
using UnityEngine;

public class CustomUiOnEnter : MonoBehaviour
{
	public GameObject CustomUi;

	private BoxCollider box;

	/// <summary>
	/// Opens only on an outside-to-inside change; leaving just resets the flag, so the next entry
	/// opens it again. m_isWithin starts false, so a player already inside opens it on the first
	/// Update.
	/// </summary>
	private bool isWithin
	{
		set
		{
			if (value == this.m_isWithin)
			{
				return;
			}
			if (value)
			{
				DialogueInterpreter.OpenCustomWindow(this.CustomUi, null);
			}
			this.m_isWithin = value;
		}
	}

	private void Start()
	{
		this.box = base.GetComponent<BoxCollider>();
	}

	private void Update()
	{
		this.isWithin = ExtensionMethods.IsPointInBox(this.box, Quarirex.Player.position);
	}

	private bool m_isWithin;
}
