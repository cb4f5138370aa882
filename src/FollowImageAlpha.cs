/*
 * Scales this Image's alpha with a parent Image as InitialAlpha times parent alpha over
 * ParentInitialAlpha, so a parent at 0.4 of 0.8 with InitialAlpha 1 gives 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowImageAlpha : MonoBehaviour
{
    public Image ParentImage;
    public float ParentInitialAlpha;
    public float InitialAlpha;
    private Image _image;

    void Awake()
    {
        _image = GetComponent<Image>();
    }

    void Update()
    {
        float ratio = ParentImage.color.a > 0 ? ParentImage.color.a / ParentInitialAlpha : 0;

        Color newCol = _image.color;
        newCol.a = InitialAlpha * ratio;

        _image.color = newCol;
    }
}
