// Stand-in for the EasyTouch input kit: holds the gesture tolerances; no touch screen here, so no gestures.
using System.Collections.Generic;
using UnityEngine;

public class EasyTouch
{
    public static EasyTouch instance = new EasyTouch();
    public float swipeTolerance = 0.85f;
    public float StationaryTolerance = 15f;
    readonly List<Camera> nguiCameras = new List<Camera>();

    public static void AddCameraNGUI(Camera cam) { if (!instance.nguiCameras.Contains(cam)) instance.nguiCameras.Add(cam); }
    public static void SetSwipeTolerance(float tolerance) { instance.swipeTolerance = tolerance; }
    public static void SetStationaryTolerance(float tolerance) { instance.StationaryTolerance = tolerance; }
}
