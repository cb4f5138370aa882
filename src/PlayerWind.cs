using UnityEngine;
using Quarirex;

public class PlayerWind : MonoBehaviour
{
    BoxCollider b;

    public float Wind = 5;

    float lastMove = 0;

    void Awake()
    {
        b = GetComponent<BoxCollider>();
    }

    void Update()
    {
        float move = 0;

        // Wind eases toward Wind while the player is inside the box and back toward 0 outside it,
        // so it never starts or stops abruptly.
        if (b.IsPointInBox(Player.position))
        {
            move = Mathf.Lerp(lastMove, Wind, Time.deltaTime);
        }
        else
        {
            move = Mathf.Lerp(lastMove, 0, Time.deltaTime);
        }

        // The move value is a speed, scaled by frame time and passed to Move along the zone's forward
        // axis.
        Player.charController.Move(transform.forward * move * Time.deltaTime);

        lastMove = move;
    }
}
