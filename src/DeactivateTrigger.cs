/*
 * Every tenth frame, checks the camera against the Triggers boxes and activates or deactivates
 * GameObjects, reversed by DeactivateWhenInside, switching only on changes.
 */
using UnityEngine;

using Quarirex;

public class DeactivateTrigger : MonoBehaviour 
{

	public bool DeactivateWhenInside;
	bool Deactivated = false;
	public GameObject[] GameObjects;

	public BoxCollider[] Triggers;
	bool isWithin = false;

	// Update is called once per frame
	void Update () 
	{
		if(Time.frameCount % 10 != 0) {
			return;
		}
		isWithin = false;
		for(int i = 0; i < Triggers.Length; i++) {
			if(Triggers[i].IsPointInBox(Player.camTrans.position)) {
				isWithin = true;
			}
		}

		if(DeactivateWhenInside) {
			if(isWithin) {
				Deactivate();
			} else {
				Activate();
			}
		} else {
			if(isWithin) {
				Activate();
			} else {
				Deactivate();
			}
		}
	}

	void Deactivate() 
	{
		if(Deactivated) return;
		for(int i = 0; i < GameObjects.Length; i++) {
			GameObjects[i].SetActive(false);
		}
		Deactivated = true;
	}

	void Activate() 
	{
		if(!Deactivated) return;
		for(int i = 0; i < GameObjects.Length; i++) {
			GameObjects[i].SetActive(true);
		}
		Deactivated = false;
	}

	/// <summary>
	/// Reactivates the objects, so disabling this component never leaves them off.
	/// </summary>
	void OnDisable() 
	{
		Activate();
	}
}
