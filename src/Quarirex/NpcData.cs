/*
 * Serializable snapshot of an NPC's name, position, facing, schedule, conversation, bark set,
 * behaviour and a response index. Position and forward are stored as separate float fields and
 * exposed through Vector3 properties, so the data serializes as plain floats.
 */
using System;
using UnityEngine;

namespace Quarirex
{
    [Serializable]
    public class NpcData
    {
        public string name;
        [SerializeField] float posX, posY, posZ;
        [SerializeField] float forwardX, forwardY, forwardZ;

        public Vector3 position
        {
            // Each get builds a new Vector3, so changing a component of the returned value leaves
            // the stored fields unchanged.
            get { return new Vector3(posX,posY,posZ); }
            set
            {
                posX = value.x;
                posY = value.y; 
                posZ = value.z;
            }
        }

        public Vector3 forward
        {
            get { return new Vector3(forwardX,forwardY,forwardZ); }
            set
            {
                forwardX = value.x;
                forwardY = value.y; 
                forwardZ = value.z;
            }
        }
        
        public string schedule;
        public string conversation;
        public string barkSet;
        public NpcMotor.BEHAVIOUR behaviour;
        public int CycleResponseIndex;
    }
}
