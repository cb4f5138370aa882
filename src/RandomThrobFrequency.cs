/*
 * Gives this renderer's material instance a random _ThrobFrequency between 6 and 25.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RandomThrobFrequency : MonoBehaviour
{

    void Awake()
    {
        GetComponent<Renderer>().material.SetFloat("_ThrobFrequency", Random.Range(6f, 25f));
    }
}
