/*
 * On start, the CanvasScaler matches height on screens whose width/height ratio is above 1.7786666
 * and matches width otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasAdaption : MonoBehaviour {


	// Use this for initialization
	void Start () {

        if ( (float)Screen.width / Screen.height > 1.7786666f)
        {
            this.gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
        }else
        {
            this.gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
        }
        
	}
}
