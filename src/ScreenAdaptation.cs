/*
 * Forces every assigned camera to a fixed 854:480 aspect ratio at start, whatever the screen
 * shape; null slots are skipped.
 */
using UnityEngine;

public class ScreenAdaptation : MonoBehaviour {
    public Camera[] cameras;
    public float width = 854f;
    public float height = 480f;
	// Use this for initialization
	void Start () {
        foreach (var camera in cameras)
        {
            if (camera != null)
                camera.aspect = width/height;
        }
	}
}
