/*
 * Lets the player pick up an object by interacting with it, then keeps it seated on the ground in
 * front of the camera each frame until Drop is called.
 */
using UnityEngine;
using Quarirex;
public class Moveable : MonoBehaviour {

	bool Moving;

	public LayerMask DropLayerMask;

    private void OnInteract()
    {
        Moving = true;
        EsInput.Lifting = true;
        InteractHandler.MovingGuy = this;
    }
	
	void Update ()
    {
		if(!Moving)
        {
            return;
        }
		//Handle movement here

		Vector3 dropPoint = Player.camTrans.position + (Player.camTrans.forward);

        DropToTerrain(transform, dropPoint);
	}

    private void DropToTerrain(Transform t, Vector3 dropPoint)
    {
          RaycastHit hit;
           // Casts down from 7 units above a point one unit ahead of the camera. If nothing on
           // DropLayerMask is hit, the object stays where it was.
           if (Physics.Raycast(dropPoint + Vector3.up * 7, Vector3.down, out hit, Mathf.Infinity, DropLayerMask, QueryTriggerInteraction.Ignore))
           {
                t.position = hit.point;

                // The two cross products build a forward axis lying on the hit surface, so the
                // object sits flush with the slope. Its yaw is then copied from the player.
                Vector3 dF = Vector3.Cross(t.forward, hit.normal);
                Vector3 dR = Vector3.Cross(hit.normal, dF);

                Quaternion q = Quaternion.LookRotation(dR, hit.normal);
                

                t.rotation = q;

                Vector3 euler = t.eulerAngles;

                euler.y = Player.t.eulerAngles.y;

                t.eulerAngles = euler;
           }

    }

	public void Drop()
	{
		Moving = false;
		InteractHandler.MovingGuy = null;
	}
}
