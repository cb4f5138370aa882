/*
 * Holds only an inspector-set integer, Thickness, which defaults to 2.
 */
using UnityEngine;

public class GlobalOcclusionDummy : MonoBehaviour 
{
    public int Thickness = 2;
}
