/*
 * Multiplies the camera's field of view once by 1 + 2 × (height/width − 0.5625), e.g. 1.375 on
 * 4:3.
 */
using UnityEngine;

public class CameraFieldofView : MonoBehaviour {
    float designHeightToWidth=0.5625f;
    float screenHeightToWidth;
	// Use this for initialization
	void Start () {
        screenHeightToWidth = (float)Screen.height / Screen.width;
        var cam = gameObject.GetComponent<Camera>();
        cam.fieldOfView *= 1f+(screenHeightToWidth-designHeightToWidth)*2;
	}
}
