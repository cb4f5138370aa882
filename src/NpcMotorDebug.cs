/*
 * Turns off the player's character controller and motor, locks player input and frees the cursor,
 * then casts each mouse click into the scene: a left click walks npcMotor to the hit point and a
 * right click turns it to face it.
 */
using UnityEngine;

public class NpcMotorDebug : MonoBehaviour
{
	public LayerMask Mask;
	public NpcMotor npcMotor;

	void Start () 
	{
		Quarirex.Player.charController.enabled = false;
		Quarirex.Player.motor.enabled = false;
		EsInput.PlayerLock = true;
		EsInput.CursorLock = false;
	}

	void Update ()
	{
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{
			var ray = (Camera.main.ScreenPointToRay(Input.mousePosition));
			RaycastHit hit;
			// The ray reaches 500 units, hits only layers in Mask and passes through triggers, so
			// clicks on trigger volumes reach the ground behind them.
			if (Physics.Raycast(ray, out hit, 500f, Mask, QueryTriggerInteraction.Ignore))
			{
				if (Input.GetMouseButtonDown(0))
				{
					npcMotor.WalkTo(hit.point);
				}
				else if (Input.GetMouseButtonDown(1))
				{
					npcMotor.TurnToFace(hit.point);
				}
			}
		}
	}
}
