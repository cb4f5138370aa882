using UnityEngine;

/// <summary>
/// Copies the field of view from the player camera
/// </summary>
public class GetFovFromMainCam : MonoBehaviour {

    Camera cam, playerCam;
    void Start()
    {
        cam = GetComponent<Camera>();

        playerCam = Quarirex.Player.cam;
    }
	
	// Update is called once per frame
	void Update () {
        // Copied every frame, so zoom changes on the player camera are followed straight away.
        cam.fieldOfView = playerCam.fieldOfView;
	}
}
