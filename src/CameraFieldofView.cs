/*
 * Multiplies the camera's field of view once by 1 + 2 × (height/width − 0.5625), e.g. 1.375 on
 * 4:3.
 */
using UnityEngine;

public class CameraFieldofView : MonoBehaviour {
    float rate1=0.5625f;
    float rate2;
	// Use this for initialization
	void Start () {
        rate2 = (float)Screen.height / (float)Screen.width;
        var tar = gameObject.GetComponent<Camera>();
        tar.fieldOfView *= 1f+(rate2-rate1)*2;
	}
}
