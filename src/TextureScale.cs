/*
 * Resizes a readable Texture2D in place, sampling the old pixels bilinearly: each new pixel takes
 * the four old pixels around its centre, weighted by distance.
 */
using UnityEngine;

public static class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        newWidth = Mathf.Max(1, newWidth);
        newHeight = Mathf.Max(1, newHeight);

        int oldWidth = tex.width;
        int oldHeight = tex.height;
        Color[] oldPixels = tex.GetPixels();
        Color[] newPixels = new Color[newWidth * newHeight];

        float ratioX = (float)oldWidth / newWidth;
        float ratioY = (float)oldHeight / newHeight;

        for (int y = 0; y < newHeight; y++)
        {
            // Centre of the new pixel in old pixel coordinates, measured between pixel centres.
            float srcY = Mathf.Clamp((y + 0.5f) * ratioY - 0.5f, 0f, oldHeight - 1);
            int y0 = (int)srcY;
            int y1 = Mathf.Min(y0 + 1, oldHeight - 1);
            float fy = srcY - y0;

            for (int x = 0; x < newWidth; x++)
            {
                float srcX = Mathf.Clamp((x + 0.5f) * ratioX - 0.5f, 0f, oldWidth - 1);
                int x0 = (int)srcX;
                int x1 = Mathf.Min(x0 + 1, oldWidth - 1);
                float fx = srcX - x0;

                Color bottom = Color.LerpUnclamped(oldPixels[y0 * oldWidth + x0], oldPixels[y0 * oldWidth + x1], fx);
                Color top = Color.LerpUnclamped(oldPixels[y1 * oldWidth + x0], oldPixels[y1 * oldWidth + x1], fx);
                newPixels[y * newWidth + x] = Color.LerpUnclamped(bottom, top, fy);
            }
        }

        tex.Resize(newWidth, newHeight);
        tex.SetPixels(newPixels);
        tex.Apply();
    }
}
