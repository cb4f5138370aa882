/*
 * Writes a PNG at three times the screen size for every frame into a new folder, adding 1, 2 and
 * so on to the name until it is unused; Awake clears EsOccludee.GlobalEnable.
 */
using System.IO;
using UnityEngine;

public class ScreenshotMovie : MonoBehaviour
{
    public string folder = "ScreenshotMovieOutput";

    string realFolder = string.Empty;

    void Awake()
    {
        EsOccludee.GlobalEnable = false;
    }

    void Start()
    {
        // Game time advances 1/30 second per frame, whatever the real frame time.
        Time.captureFramerate = 30;

        realFolder = folder;

        var idx = 1;
        while (Directory.Exists(realFolder))
        {
            realFolder = folder + idx;
            idx++;
        }

        Directory.CreateDirectory(realFolder);
    }

    void Update()
    {
        // Files are numbered by Time.frameCount padded to four digits, for example "shot
        // 0042.png".
        string name = string.Format("{0}/shot {1:D04}.png", realFolder, Time.frameCount);
        ScreenCapture.CaptureScreenshot(name, 3);
    }
}
