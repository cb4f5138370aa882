/*
 * Component whose only method, Update, has an empty body, so it adds no behaviour.
 */
using UnityEngine;

public class FoxMotor : MonoBehaviour
{
    void Update()
    {
        
    }
}
