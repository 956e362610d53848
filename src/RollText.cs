/*
 * Scrolls the public notice from the global user data across its parent, which acts as a mask,
 * showing the loudspeaker icon and background only while the text overlaps that area. Start sets
 * the text and measures half widths. If layout has not sized the text yet, a coroutine remeasures
 * after each frame, and Update does nothing until the width is known.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RollText : MonoBehaviour
{
    public Transform start;
    public Transform end;
    public float speed;
    public Image loudspeaker;
    public Image BackGround;
    Text publicNotice;
    float HalfOfWidth;
    float HalfOfMaskWidth;
    void Start()
    {
        publicNotice = GetComponent<Text>();
        if (publicNotice != null)
        {
            GameNet.GlobalUserInfo userInfo = GameNet.GlobalUserInfo.GetInstance();
            GameNet.tagGlobalUserData info = userInfo.GetGlobalUserData();
            string notice = info.szPublicNotice;
            publicNotice.text = notice;
            // An empty notice hides the icon and background straight away.
            if (notice.Length == 0)
            {
                loudspeaker.gameObject.SetActive(false);
                BackGround.gameObject.SetActive(false);
            }

        }
        HalfOfWidth = this.transform.rectTransform().rect.width/2.0f;
        HalfOfMaskWidth = this.transform.parent.rectTransform().rect.width/2.0f;
        StartCoroutine(GetWidth());
    }

    IEnumerator GetWidth()
    {
        while (HalfOfWidth == 0)
        {
            yield return new WaitForEndOfFrame();
            HalfOfWidth = this.transform.rectTransform().rect.width / 2.0f;
        }
    }
    void Update()
    {
        if (speed!=0&&HalfOfWidth!=0)
        {
            Transform trans = this.transform;
            float pos = trans.localPosition.x + speed * Time.deltaTime;
            // Wrapping only happens when moving toward start; e.g. start -300, end 300 and speed
            // -100 at 50 frames per second moves 2 units a frame and jumps to 300 once below -300.
            if (pos < start.localPosition.x)
            {
                pos = end.localPosition.x;
                trans.localPosition = new Vector3(end.localPosition.x, 0, 1);
            }
            trans.localPosition = new Vector3(pos, start.localPosition.y, 1);
            // Text wholly left or right of the mask hides the icon and background and makes the
            // text transparent.
            if (trans.localPosition.x + HalfOfWidth < -HalfOfMaskWidth)
            {
                loudspeaker.gameObject.SetActive(false);
                BackGround.gameObject.SetActive(false);
                transform.GetComponent<Text>().color = new Color(1f, 1f, 1f, 0);
                return;
            }
            if(trans.localPosition.x-HalfOfWidth> HalfOfMaskWidth)
            {
                loudspeaker.gameObject.SetActive(false);
                BackGround.gameObject.SetActive(false);
                transform.GetComponent<Text>().color = new Color(1f, 1f, 1f, 0);
                return;
            }
            loudspeaker.gameObject.SetActive(true);
            BackGround.gameObject.SetActive(true);
            transform.GetComponent<Text>().color = new Color(1f, 1f, 1f,1f);
        }
        else
        {
            // Zero speed or an unmeasured width keeps the icon and background hidden.
            loudspeaker.gameObject.SetActive(false);
            BackGround.gameObject.SetActive(false);
        }
    }
}
