/*
 * Scrolls a notice text sideways at speed units per second. Start fills the text with the public
 * notice.
 */
using UnityEngine.UI;
using UnityEngine;

public class RollText_wawaji : MonoBehaviour
{
	public Transform start;
	public Transform end;
	public float speed;
	void Start() {
		GetComponent<Text>().text = BrileZo.GlobalUserInfo_wawaji.GetInstance().PublicNotice;
	}
	// Update is called once per frame
	void Update () {
        if (speed != 0)
        {
            float x = transform.position.x + (speed * Time.deltaTime);
            // When the text passes left of start it wraps back to end, so a negative speed makes a
            // looping ticker. The y position stays pinned to start's y.
            if (x < start.position.x)
            {
                x = end.position.x;
                transform.position = new Vector3(end.position.x, start.position.y, transform.position.z);
            }

            transform.position = new Vector3(x, start.position.y, transform.position.z);
        }
		
	}
}
