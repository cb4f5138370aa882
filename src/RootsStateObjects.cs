/*
 * Stores itself statically on Awake so ShezQuest can toggle LivelyState and DeadState.
 */
using UnityEngine;

public class RootsStateObjects : MonoBehaviour
{
    public static RootsStateObjects instance;

    public GameObject LivelyState;
    public GameObject DeadState;

    private void Awake()
    {
        instance = this;
    }
}
