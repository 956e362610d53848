/*
 * Widens the camera's view once at start on screens narrower than the design shape, so at least a
 * design width stays visible.
 */
using UnityEngine;

public class CameraAdaptation : MonoBehaviour {
    float devHeight=1.8f;
    float devWidth=3.2f;
	// Use this for initialization
	void Start () {

        if (GetComponent<Camera>().orthographic )
        {
            
            float orthographicSize = GetComponent<Camera>().orthographicSize;
            float screenRatio = Screen.width * 1.0f / Screen.height;
            float width = orthographicSize * 2 * screenRatio;
            // Visible width is 2 × size × aspect; e.g. size 1 at 4:3 gives 2.67, below 3.2, so
            // size becomes 3.2 / (2 × 1.333) = 1.2.
            if (width < devWidth)
            {
                orthographicSize = (devWidth / (2 * screenRatio));
                GetComponent<Camera>().orthographicSize = orthographicSize;
            }
        }

       
        if (!GetComponent<Camera>().orthographic )
        {
            float screenRatio = Screen.width * 1.0f / Screen.height;
            // Only screens narrower than 3.2:1.8 (16:9) change; e.g. at 4:3 the field of view
            // becomes 1.778 × 40 / 1.333 ≈ 53.3 degrees.
            if (screenRatio < (devWidth / devHeight))
            {
                float devScreenRatio = 16f/9f;
                float fieldOfView = devScreenRatio * 40 / GetComponent<Camera>().aspect;
                GetComponent<Camera>().fieldOfView = fieldOfView;
            }
        }
	}
}
