// Stand-in for the SteamManager MonoBehaviour that ships with Steamworks.NET (global namespace): Steam counts as running.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    // Stand-in only: a host sets it false to run as if the Steam client were absent.
    public static bool StandInSteamRunning = true;

    public static bool Initialized { get { return StandInSteamRunning; } }
}
