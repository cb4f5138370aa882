/*
 * Every 20th frame, shows or hides each active NPC's renderers by zone. An NPC inside a zone's
 * CullBox is visible only if the camera is inside one of that zone's VisibilityBoxes. An NPC in no
 * zone is always shown.
 */
using Quarirex;
using UnityEngine;

public class NpcCuller : MonoBehaviour
{
    [System.Serializable]public class VisibilityZone
    {
        public BoxCollider CullBox;
        public BoxCollider[] VisibilityBoxes;
    }
    
    public VisibilityZone[] VisibilityZones;

    void Update()
    {
        // At 60 fps this runs three times per second.
        if (Time.frameCount % 20 != 0)
        {
            return;
        }
        
        foreach ( var npc in NpcMotor.ActiveNpcs.Values )
        {
            bool show = false;
            bool foundZone = false;
            

            // Zones are not left early, so for an NPC inside several cull boxes, a camera match in
            // any of those zones shows it.
            for ( int i = 0; i < VisibilityZones.Length; i ++ )
            {
                var zone = VisibilityZones[i];

                if ( zone.CullBox.IsPointInBox( npc.transform.position ) )
                {
                    foundZone = true;

                    for ( int v = 0; v < zone.VisibilityBoxes.Length; v++ )
                    {
                        if ( zone.VisibilityBoxes[v].IsPointInBox( Player.camTrans.position ) )
                        {
                            show = true;
                            break;
                        }
                    }
                }
            }

            if ( foundZone )
            {
                npc.Renderers.SetEnabled ( show );
            }
            else
            {
                npc.Renderers.SetEnabled(true);
            }
        }
    }
}
