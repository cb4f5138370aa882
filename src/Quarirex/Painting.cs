/*
 * Holds one painting as a serializable record: encoded image bytes, the object and place names
 * tied to it, a time value, its size, blank and given flags, and where it hangs. Hang position and
 * rotation are stored as six plain floats and exposed as Vector3 properties. GetCanvasScale and
 * GetTexture turn the stored size and bytes into a scale and a texture.
 */
using UnityEngine;

namespace Quarirex
{
    [System.Serializable]
    public class Painting
    {
        public byte[] Image;
        public string[] PaintingObjects;
        public string[] PaintingPlaces;
        public float Time;
        public float height;
        public float width;

        [SerializeField] private float HungAtPosX;
        [SerializeField] private float HungAtPosY;
        [SerializeField] private float HungAtPosZ;

        [SerializeField] private float HungAtRotX;
        [SerializeField] private float HungAtRotY;
        [SerializeField] private float HungAtRotZ;

        public bool isBlank;
        public bool wasGiven;

        public string HangSpot;

        public Vector3 HungAtPos
        {
            get { return new Vector3(HungAtPosX, HungAtPosY, HungAtPosZ); }
            set
            {
                HungAtPosX = value.x;
                HungAtPosY = value.y;
                HungAtPosZ = value.z;
            }
        }

        public Vector3 HungAtRot
        {
            get { return new Vector3(HungAtRotX, HungAtRotY, HungAtRotZ); }
            set
            {
                HungAtRotX = value.x;
                HungAtRotY = value.y;
                HungAtRotZ = value.z;
            }
        }

        public UnityEngine.Vector3 GetCanvasScale()
        {
            var scale = new Vector3(width, height, 1);
            // Shrinks by 10% per pass, keeping the aspect ratio, until the area is at most 0.18.
            // For example, 0.6×0.4 = 0.24 becomes 0.54×0.36 = 0.1944, then 0.486×0.324 ≈ 0.157,
            // where it stops.
            while (scale.y * scale.x > 0.18f)
            {
                scale *= 0.9f;
            }
            // z was scaled along with x and y, so it is set back to 1.
            scale.z = 1;
            return scale;
        }

        public Texture2D GetTexture()
        {
            Texture2D tex = new Texture2D(1, 1, TextureFormat.RGB24, true);
            // LoadImage replaces the 1×1 size with the decoded image's size; Apply(true) then
            // rebuilds the mipmaps, and every call returns a new texture.
            tex.LoadImage(Image);
            tex.Apply(true);

            return tex;
        }
    }

}
