/*
 * Ping-pongs a Graphic's color between ColorA and ColorB, each leg lasting Speed seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Flash : MonoBehaviour
{
    public Graphic Graphic;
    float timer;
    [Range(0.001f, 10)]
    public float Speed = 1;
    public Color ColorA = Color.black;
    public Color ColorB = Color.white;
    private bool up = true;

    void Update()
    {
        if(up)
            Graphic.color = Color.Lerp(ColorA, ColorB, timer / Speed);
        else
            Graphic.color = Color.Lerp(ColorB, ColorA, timer / Speed);

        timer += Time.deltaTime;
        // When a leg completes, the direction flips and timer restarts at zero, dropping any
        // overshoot; with Speed 2, a timer of 1 gives the midpoint color.
        if (timer > Speed)
        {
            up = !up;
            timer = 0;
        }
    }
}
