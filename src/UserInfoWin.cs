/*
 * The player-info window's head pictures. A head index below 0x8000 is one of the standard heads, in frame 1;
 * a packed index 1 << 15 | (rarity - 1) << 13 | mapID << 6 | itemIndex (Head.cs packs it) is a hide model's
 * picture, in the frame of its rarity. The window itself comes with the player panel.
 */
using UnityEngine;

public class UserInfoWin : MonoBehaviour
{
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
