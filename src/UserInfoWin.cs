/*
 * The player-info window's head pictures. A head index below 0x8000 is one of the standard heads, in frame 1;
 * a packed index 1 << 15 | (rarity - 1) << 13 | mapID << 6 | itemIndex (Head.cs packs it) is a hide model's
 * picture, in the frame of its rarity. The window is the player panel: the user's values under "UserInfo", and
 * (Head on the same window) the head and the choice of another, saved when the panel closes.
 */
using GameNet;
using UnityEngine;
using UnityEngine.UI;

public class UserInfoWin : MonoBehaviour
{
    void OnEnable()
    {
        tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
        Transform info = transform.Find("UserInfo");
        info.Find("NickName").GetComponent<Text>().text = GlobalUserInfo.getNickName();
        info.Find("ID").GetComponent<Text>().text = GlobalUserInfo.getUserID().ToString();
        info.Find("Level").GetComponent<Text>().text = userdata.cbCurLevel.ToString();
        info.Find("Exp").GetComponent<Text>().text = UserInfo.getInstance().getExp().ToString();
        info.Find("Gold").GetComponent<Text>().text = GlobalUserInfo.getUserScore().ToString();
        info.Find("Diamond").GetComponent<Text>().text = GlobalUserInfo.getUserInsure().ToString();
    }

    /// <summary>
    /// 关闭: the head chosen in Head, when it changed, is saved
    /// </summary>
    public void CloseWindow()
    {
        if (Head.headIdx != GlobalUserInfo.getHeadIndex())
        {
            UserInfo.getInstance().ModifyHeadPic(Head.headIdx);
        }
        gameObject.SetActive(false);
    }

    public static Sprite GetHeadPic(int headIndex)
    {
        if ((headIndex & 0x8000) == 0)
        {
            return Resources.Load<Sprite>("UI/Head/HeadPic_" + headIndex);
        }
        return Resources.Load<Sprite>(string.Format("UI/Head/HideHeadPic_{0}_{1}", (headIndex >> 6) & 0x7F, headIndex & 0x3F));
    }

    public static Sprite GetHeadPicFrame(int frameIndex)
    {
        return Resources.Load<Sprite>("UI/Head/HeadFrame_" + frameIndex);
    }

    public static int ReturnFrameIndex(int headIndex)
    {
        if ((headIndex & 0x8000) == 0)
        {
            return 1;
        }
        return ((headIndex >> 13) & 0x3) + 1;
    }
}
