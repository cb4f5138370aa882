/*
 * Each frame, while the grandparent's BlueDreamUsable is in use and this point lies inside hitBox,
 * calls BlueDreamTea.KillTree.
 */
using UnityEngine;

public class AxePoint : MonoBehaviour
{
	public BoxCollider hitBox;

	private BlueDreamUsable myUsable;

	private void Start()
	{
		myUsable = base.transform.parent.parent.GetComponent<BlueDreamUsable>();
	}

	private void Update()
	{
		if (hitBox.IsPointInBox(base.transform.position) && myUsable.isUsing)
		{
			BlueDreamTea.KillTree();
		}
	}
}
