/*
 * Gives InspirationAmount once per object name on Start, and records that in a token so later
 * starts skip it.
 */
using Quarirex;
using UnityEngine;

public class BookInspiration : MonoBehaviour
{
	public float InspirationAmount = 0.22f;

	private void Start()
	{
		string text = base.gameObject.name + " book inspiration given";
		if (Tokens.GetBool(text))
		{
			return;
		}
		Inspiration.AddInspiration(InspirationAmount);
		Tokens.SetBool(text, true);
	}
}
