/*
 * An asset created from the Emotion menu that stores twitch settings, expression keys and weights,
 * and a blend duration; the default expression is key 6 at 50.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Unnamed", menuName = "Emotion", order = 1)]
public class Emotion : ScriptableObject
{
    public bool HoldAfterSpeak;
    public int TwitchKey = 5;
    public float TwitchWeight = 30f;
    public float TwitchThreshold = 25;
    public float TwitchDuration = 0.5f;
    
    public int[] ExpressionKeys = new int[1]{6};
    public float[] ExpressionWeights = new float[1]{50f};
    public float ExpressionBlendDuration = 0.5f;
}
