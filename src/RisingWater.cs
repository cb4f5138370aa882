/*
 * Raises this object by 0.1 units per second in local space, without end.
 */
using UnityEngine;

public class RisingWater : MonoBehaviour
{
    void Update()
    {
        transform.localPosition += Vector3.up *Time.deltaTime * .1f ;
    }
}
