/*
 * Builds the avatar picker. OnEnable either sends a store query or rebuilds the list. ResetHeadImg
 * gathers the ten standard avatars plus the unlocked rare models, and RefreshHeadImg lays them out
 * as toggles in a five-column grid. Turning a toggle on calls SetUserHeadImage, which records the
 * choice in the static headIdx and updates the profile picture and frame. Rare avatars are
 * identified by a packed 16-bit index that holds their rarity, map and item position.
 */
using GameNet;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class Head : MonoBehaviour {
    private static Head _instance = null;
    public static Head GetInstance {
        get {
            // Finds the scene's Head on first use and caches it; it stays null if the scene has
            // none.
            if (_instance == null) {
                _instance = GameObject.FindObjectOfType<Head>();
            }
            return _instance;
        }
    }

    public GameObject HeadPicPrefabs;
    public GameObject HeadPicContent;
    public static ushort headIdx=0;

    /// <summary>
    /// Describes one unlocked rare model: its position in HNGameManager.listItem, its bit position
    /// in that entry's mask, and its rarity.
    /// </summary>
    private struct HeadPic {
        public int mapID;
        public int itemIndex;
        public int rarity;
    }
    private List<HeadPic> hideHeadPicList = new List<HeadPic>();
    private List<int> headPicList = new List<int>();
    void Start () {}

    private void OnEnable()
    {
        GlobalUserInfo mGlobalUserInfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData globaluserdata = mGlobalUserInfo.GetGlobalUserData();
        bool needUpdate = false;
        // Any false flag makes OnEnable send a store query instead of rebuilding the grid in this
        // call. The profile picture below is updated in both cases.
        for (int i = 0; i < globaluserdata.IsGetUserHideModel.Length; i++)
        {
            if (!globaluserdata.IsGetUserHideModel[i])
            {
                needUpdate = true;
            }
        }
        if (needUpdate)
        {        
            UserInfo.getInstance().QueryUserStoreItem(0);
        }
        else
        {
            ResetHeadImg();
        }
        SetUserHeadImage((ushort)GlobalUserInfo.getHeadIndex());
    }

    // Update is called once per frame
    void Update () {}
    public void ResetHeadImg()
    {
        hideHeadPicList.Clear();
        //获取卡牌的的头像框
        GlobalUserInfo mGlobalUserInfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData globaluserdata = mGlobalUserInfo.GetGlobalUserData();
        for (int i = 0; i < HNGameManager.listItem.Count; i++)
        {
            // Each entry is a bit mask over that item's model list, where bit j set means model j
            // is unlocked. Bits past the list length are ignored, and only models of rarity 3 or
            // higher become avatars.
            if (globaluserdata.LHideModelIndexs[i] != 0)
            {
                for (int j = 0; j < 64; j++)
                {
                    if ((globaluserdata.LHideModelIndexs[i] >> j & 1) != 0)
                    {
                        if (j < HNGameManager.listItem[i].SchemeItem.ModelNameList.Count)
                        {
                            if (HNGameManager.listItem[i].SchemeItem.ModelNameList[j].Rarity >= 3)
                            {
                                HeadPic hp;
                                hp = new HeadPic();
                                hp.mapID = i;
                                hp.itemIndex = j;
                                hp.rarity = HNGameManager.listItem[i].SchemeItem.ModelNameList[j].Rarity;
                                hideHeadPicList.Add(hp);
                            }
                        }
                    }
                }
            }
        }

        headPicList.Clear();
        // Standard avatars are always indices 0 to 9.
        for (int i = 0; i < 10; i++)
        {
            headPicList.Add(i);
        }
        RefreshHeadImg();
    }



    private void RefreshHeadImg()
    {
        //销毁原先生成的头像，避免再次打开时有残留
        List<Transform> headPicChild = new List<Transform>();
        for (int i = 0; i < HeadPicContent.transform.childCount; i++)
        {
            headPicChild.Add(HeadPicContent.transform.GetChild(i));
        }
        for (int i = 0; i < headPicChild.Count; i++)
        {
            Destroy(headPicChild[i].gameObject);
        }
        headPicChild.Clear();

        int headPicIdx = GlobalUserInfo.getHeadIndex();
        int totalPicsCount = hideHeadPicList.Count + headPicList.Count;

        // Height is one 100-unit row per five pictures, rounded up. For example, 12 pictures give
        // 12 / 5 * 100 + 100 = 300.
        HeadPicContent.transform.rectTransform().sizeDelta = new Vector2(0, totalPicsCount / 5 * 100 + (totalPicsCount % 5 == 0 ? 0 : 100));
        for (int i = 0; i < headPicList.Count; i++)
        {
            GameObject go = GameObject.Instantiate(HeadPicPrefabs, HeadPicContent.transform);
            go.name = string.Format("HeadPic_{0}", headPicList[i]);
            Toggle toggle = go.GetComponent<Toggle>();
            // Position i equals the avatar index because headPicList holds 0 to 9 in order. isOn
            // is set before the listener is added, so marking the current avatar plays no sound
            // and does not set it again.
            if (headPicIdx == i)
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
            toggle.onValueChanged.RemoveAllListeners();

            // Declared inside the loop so each listener captures its own avatar, not the last one.
            int idx = headPicList[i];

            go.transform.Find("Background").GetComponent<Image>().sprite = UserInfoWin.GetHeadPic(idx);
            // Standard avatars always use frame 1, while rare ones below get a frame chosen by
            // rarity.
            go.transform.Find("Frame").GetComponent<Image>().sprite = UserInfoWin.GetHeadPicFrame(1);

            toggle.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {                
                    if(HNGameManager.GetInstance != null)
                    {
                        HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SECOND_LEVEL_MENU_BUTTON);
                    }
                    SetUserHeadImage((ushort)idx);
                }
            });

            // Places pictures in five columns 120 units apart starting at x = -234, with rows 100
            // units apart starting at y = -50. The sixth picture (i = 5) lands at (-234, -150).
            go.transform.rectTransform().anchoredPosition = new Vector2(-234 + (i % 5) * (96 + 24), -50 - (i / 5) * 100);
            go.SetActive(true);
        }

        for (int i = 0; i < hideHeadPicList.Count; i++)
        {
            GameObject go = GameObject.Instantiate(HeadPicPrefabs, HeadPicContent.transform);
            go.name = string.Format("HideHeadPic_{0}_{1}_{2}", hideHeadPicList[i].mapID, hideHeadPicList[i].itemIndex, hideHeadPicList[i].rarity);
            Toggle toggle = go.GetComponent<Toggle>();
            toggle.onValueChanged.RemoveAllListeners();

            //Head: HeadPicType_Rarity_MapID_ItemIndex
            //1 << 15  | (Rarity - 1) << 13   | MapID << 6  | ItemIndex
            int idx = 0b1000_0000_0000_0000;
            // Example: rarity 3, map 2, item 5 gives 32768 + (2 << 13) + (2 << 6) + 5 = 32768 +
            // 16384 + 128 + 5 = 49285. The item index fits in the low 6 bits because the mask has
            // 64 positions.
            idx |= (hideHeadPicList[i].rarity - 1) << 13;
            idx |= hideHeadPicList[i].mapID << 6;
            idx |= hideHeadPicList[i].itemIndex;

            // The saved index is compared against the packed value, so a rare avatar shows as
            // selected only if all three fields match.
            if (headPicIdx == idx)
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
            go.transform.Find("Background").GetComponent<Image>().sprite = UserInfoWin.GetHeadPic(idx);
            go.transform.Find("Frame").GetComponent<Image>().sprite = UserInfoWin.GetHeadPicFrame(hideHeadPicList[i].rarity);

            toggle.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    if(HNGameManager.GetInstance != null)
                    {
                        HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SECOND_LEVEL_MENU_BUTTON);
                    }
                    SetUserHeadImage((ushort)idx);
                }
            });

            // Rare pictures continue the grid after the standard ones. With 10 standard avatars,
            // the first rare one takes slot 10: column 0, third row, at (-234, -250).
            go.transform.rectTransform().anchoredPosition = new Vector2(-234 + ((i + headPicList.Count) % 5) * (96 + 24), -50 - ((i + headPicList.Count) / 5) * 100);
            go.SetActive(true);
        }
    }
    public void SetUserHeadImage(ushort headPicIdx) {
        // Stored statically so the choice can be read after this panel closes.
        Head.headIdx = headPicIdx;

        // Uses overrideSprite, so each Image's base sprite is left unchanged. The frame is derived
        // from the packed index through ReturnFrameIndex.
        gameObject.transform.Find("UserInfo/UserImage/UserFrame/UserImage").GetComponent<Image>().overrideSprite = UserInfoWin.GetHeadPic(headPicIdx);
        gameObject.transform.Find("UserInfo/UserImage/UserFrame2").GetComponent<Image>().overrideSprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(headPicIdx));
    }
}
