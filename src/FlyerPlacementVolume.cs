/*
 * Pairs a place name with its required BoxCollider, which is cached in Awake and not serialized.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class FlyerPlacementVolume : MonoBehaviour
{
    public string PlaceName;

    [NonSerialized]
    public BoxCollider boxCol;

    void Awake()
    {
        boxCol = GetComponent<BoxCollider>();
    }
}
