/*
 * Eases the fog object's local height toward 158 while the camera is inside any of the listed
 * boxes and toward 128 otherwise, and does nothing while in a dream world or underground.
 */
using UnityEngine;

public class FogBottomAdjuster : MonoBehaviour {

    float OceanHeight = 128;
    float LakeHeight = 158;
    public BoxCollider[] boxCols;
    public Transform Fog;
    private bool isInside;

    private Vector3 pos;

	// Use this for initialization
	void Start () {
        pos = Fog.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
        if (BlueDreamTea.isInWorld || SilverDreamTea.isInWorld || DrummerQuest.isUnderground)
        {
            return;
        }
        
        isInside = false;
        for (int i = 0; i < boxCols.Length; i++)
        {
            if (boxCols[i].IsPointInBox(Quarirex.Player.camTrans.position))
            {
                isInside = true;
            }
        }
        var target = isInside ? LakeHeight : OceanHeight;
        // Moves a deltaTime fraction of the gap each frame: at 0.02 s, going from 128 toward 158,
        // that is 0.6 units.
        pos.y = Mathf.Lerp(pos.y, target, Time.deltaTime);
        
        Fog.localPosition = pos;
    }
}
