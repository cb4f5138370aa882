/*
 * Shifts an eye material's texture offset each frame so the eyes track Target relative to Head.
 * The target's local direction becomes left-right and up-down angles, which are clamped, remapped
 * to a small UV offset and eased toward.
 */
using UnityEngine;

public class EyeLook : MonoBehaviour
{
    public Transform Head;
    public Transform Target;

    Material mat;

    float LeftRightAngleLimit = 70f;
    float UpDownAngleLimit = 50f;

    float LeftRightLimit = 0.13f;
    float UpDownLimit = 0.1f;

    void Awake()
    {
        // Reading .material gives this renderer its own material instance, so the offset changes
        // only this eye.
        mat = GetComponent<Renderer>().material;
    }

    void Update()
    {
        var localPos = Head.InverseTransformPoint(Target.position);
        // The position is negated before the angles are taken, so a target straight behind Head
        // gives angles near zero.
        localPos *= -1f;

        float leftRightAngle = Mathf.Atan2(localPos.x, localPos.z) * Mathf.Rad2Deg;
        float upDownAngle = Mathf.Atan2(localPos.y, localPos.z) * Mathf.Rad2Deg;

        leftRightAngle = Mathf.Clamp(leftRightAngle, -LeftRightAngleLimit, LeftRightAngleLimit);
        upDownAngle = Mathf.Clamp(upDownAngle, -UpDownAngleLimit, UpDownAngleLimit);

        var offset = new Vector2 ( leftRightAngle.Remap(-LeftRightAngleLimit ,LeftRightAngleLimit, -LeftRightLimit, LeftRightLimit) , upDownAngle.Remap(-UpDownAngleLimit ,UpDownAngleLimit,  -UpDownLimit,UpDownLimit) );

        // The lerp factor deltaTime*4 closes about 4/60, roughly 6.7%, of the remaining gap per
        // frame at 60 fps.
        var newOffset = Vector2.Lerp( mat.GetTextureOffset("_DiffuseSpecA"), offset, Time.deltaTime * 4f );        
        
        mat.SetTextureOffset("_DiffuseSpecA",  newOffset);
    }
}
