// Stand-in for the 2D Toolkit (tk2d) plug-in (not the real library): tk2dCamera.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    /// <summary>The resolution the game's layout is made for.</summary>
    public int nativeResolutionWidth = 960;
    public int nativeResolutionHeight = 640;

    private static tk2dCamera instance;

    /// <summary>The scene's tk2dCamera (found again once the kept one is destroyed); null when none.</summary>
    public static tk2dCamera Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera;
            return instance;
        }
    }
}
