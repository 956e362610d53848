/*
 * Drives the lobby's friend UI: pending friend-add requests, the friend list, per-friend chat
 * bubbles, play-together invitations and user search. Button handlers read user IDs from UI Text
 * labels and send requests through the GameNet.CGPLobbyMission singleton, and Start hands this
 * component to that singleton. Display methods rebuild rows by cloning a template child of a
 * scroll view's Content and stacking the clones at fixed vertical steps. Friend data comes from
 * the mission's m_listFriendShipInfo, while this class keeps its own row clones, the selected chat
 * partner and the chat bubbles for each friend ID. Update re-requests friendship info every 180
 * seconds.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LobbyFriendSystem : MonoBehaviour {

    #region SystemMessage
    /// <summary>
    /// Root of the friend-add request window; its Scroll View/Viewport/Content holds the
    /// UserBackImage1 template and the clones made from it.
    /// </summary>
    public GameObject FriendRequestWindows;
    /// <summary>
    /// Clones of the request row template currently shown, in display order;
    /// UpdateFriendAddRequestListPos restacks them in this order and ClearFriendAddRequestList
    /// destroys them.
    /// </summary>
    private List<GameObject> m_friendAddRequestObjList = null;
    /// <summary>
    /// Creates the row and chat collections and clears both coroutine handles, so the list methods
    /// can run before Start.
    /// </summary>
    public LobbyFriendSystem()
    {
        m_listFriendsChatTextObj = new Dictionary<uint, List<GameObject>>();
        m_friendAddRequestObjList = new List<GameObject>();
        m_friendAddRequestObjList.Clear();
        m_friendShipInfoList = new List<GameObject>();
        m_friendShipInfoList.Clear();
        m_friendPlayTogetherRequestWaitCoroutine = null;
        m_friendPlayTogetherHandleWaitCoroutine = null;
    }
    private void OnEnable()
    {
        Debug.LogError("FriendWindow OnEnable");
    }
    // Use this for initialization
    void Start () {

        Debug.LogError("FriendWindow Start");
        // Clears the chat selection and the refresh timer, then hands this component to the lobby
        // mission singleton when it exists; the display methods read their friend data from that
        // same singleton.
        m_dwPreChoosedFriendUserID = 0;
        m_dwCurChoosedFriendUserID = 0;
        m_fTimeSinceSendGetFriendShip = 0.0f;
        if (GameNet.CGPLobbyMission.GetInstance() != null)
        {
            GameNet.CGPLobbyMission.GetInstance().setLobbyFriendSystem(this);
        }
    }

    /// <summary>
    /// Handles of the waits started through HNGameManager: one for an outgoing invitation and one
    /// for answering an incoming one. Each handle is stopped and nulled before it is replaced, so
    /// at most one handle of each kind is stored.
    /// </summary>
    private Coroutine m_friendPlayTogetherRequestWaitCoroutine = null;
    private Coroutine m_friendPlayTogetherHandleWaitCoroutine = null;
    // Update is called once per frame
    void Update()
    {
        // Accumulates frame time; once it passes 180 seconds the timer restarts at zero and
        // friendship info is requested again, so the list refreshes about every three minutes
        // while this component is enabled. SendGetFriendShipInfo also resets the timer, which
        // pushes the next automatic request back.
        m_fTimeSinceSendGetFriendShip += Time.deltaTime;
        if (m_fTimeSinceSendGetFriendShip > 180.0f)
        {
            m_fTimeSinceSendGetFriendShip = 0.0f;
            GameNet.CGPLobbyMission.GetInstance().sendGetFriendShipInfo();
        }
    }
    /// <summary>
    /// Reads the target ID from the Text label and asks the server to add that user as a friend;
    /// uint.Parse throws on empty text or on text that is not a non-negative number, so the label
    /// must hold only digits.
    /// </summary>
    public void SendFriendAddRequest(Text txtReceiveUserID)
    {
        string strReceiveUserID = txtReceiveUserID.text;
        uint dwReceiveUserID = uint.Parse(strReceiveUserID);
        if (GameNet.CGPLobbyMission.GetInstance() != null)
        {
            GameNet.CGPLobbyMission.GetInstance().sendFriendAddRequest(dwReceiveUserID);
        }
        else
        {
            Debug.LogError("SendFriendAddRequest error: CGPLobbyMission.GetInstance() == null");
        }
    }

    /// <summary>
    /// Accepts a pending request: sends the agreement, then removes the request row locally without
    /// waiting for a reply.
    /// </summary>
    public void SendAgreeFriendAddRequest(Text txtSendUserID)
    {
        string strSendUserID = txtSendUserID.text;
        uint dwSendUserID = uint.Parse(strSendUserID);
        if (GameNet.CGPLobbyMission.GetInstance() != null)
        {
            GameNet.CGPLobbyMission.GetInstance().sendHandleFriendAddRequest(dwSendUserID, true);
        }
        else
        {
            Debug.LogError("SendAgreeFriendAddRequest error: CGPLobbyMission.GetInstance() == null");
        }

        // The Text sits three levels below the cloned request row, so its great-grandparent is the
        // row itself. The row is removed from the tracking list before DestroyImmediate, so
        // UpdateFriendAddRequestListPos restacks only rows that still exist and closes the gap
        // left behind.
        GameObject userItem = txtSendUserID.transform.parent.parent.parent.gameObject;
        if (userItem != null)
        {
            m_friendAddRequestObjList.Remove(userItem);
            GameObject.DestroyImmediate(userItem);
            UpdateFriendAddRequestListPos();
        }
    }

    /// <summary>
    /// Works like SendAgreeFriendAddRequest but sends a refusal; the row is removed and the list
    /// restacked in the same way.
    /// </summary>
    public void SendRefuseFriendAddRequest(Text txtSendUserID)
    {
        string strSendUserID = txtSendUserID.text;
        uint dwSendUserID = uint.Parse(strSendUserID);
        if (GameNet.CGPLobbyMission.GetInstance() != null)
        {
            GameNet.CGPLobbyMission.GetInstance().sendHandleFriendAddRequest(dwSendUserID, false);
        }
        else
        {
            Debug.LogError("SendRefuseFriendAddRequest error: CGPLobbyMission.GetInstance() == null");
        }

        GameObject userItem = txtSendUserID.transform.parent.parent.parent.gameObject;
        if (userItem != null)
        {
            m_friendAddRequestObjList.Remove(userItem);
            GameObject.DestroyImmediate(userItem);
            UpdateFriendAddRequestListPos();
        }
    }

    public void SendGetFriendAddRequestList()
    {
        if (GameNet.CGPLobbyMission.GetInstance() != null)
        {
            GameNet.CGPLobbyMission.GetInstance().sendGetFriendAddRequestList();
        }
        else
        {
            Debug.LogError("SendGetFriendAddRequestList error: CGPLobbyMission.GetInstance() == null");
        }
    }

    /// <summary>
    /// Rebuilds the request rows from the server result. Its kUserID, kHeadIndex, kNickName,
    /// kCurLevel and kGender lists are read with the same index i, so they must be of equal length.
    /// Rows are stacked 100 units apart starting at the template's y, and Content's height becomes
    /// count × 100; for example, 3 requests with the template at y = -50 give rows at -50, -150 and
    /// -250 and a height of 300.
    /// </summary>
    public void ShowFriendAddRequestList(GameNet.CMD_GP_GetFriendAddRequestInfoResult pNetInfo)
    {
        if (FriendRequestWindows == null){
            Debug.LogError("ShowFriendAddRequestList: return because FriendRequestWindows == null");
            return;
        }
        GameObject Content = FriendRequestWindows.transform.Find("Scroll View/Viewport/Content").gameObject;
        if (Content == null)
        {
            Debug.LogError("ShowFriendAddRequestList: return because Content == null");
            return;
        }

        GameObject UserItemTemplate = Content.transform.Find("UserBackImage1").gameObject;
        if (UserItemTemplate == null)
        {
            Debug.LogError("ShowFriendAddRequestList: return because UserBackImage == null");
            return;
        }

        // Old clones are destroyed first, so repeated calls replace rows instead of appending
        // them; the template itself is never in the list and is left untouched.
        ClearFriendAddRequestList();
        float y = UserItemTemplate.GetComponent<RectTransform>().anchoredPosition.y;

        int requestCount = pNetInfo.kUserID.Count;
        for (int i = 0; i < requestCount; i++)
        {
            GameObject userItem = GameObject.Instantiate(UserItemTemplate);
            if (userItem != null)
            {
                m_friendAddRequestObjList.Add(userItem);
                userItem.transform.SetParent(Content.transform, false);

                RectTransform userItemRectTrans = userItem.GetComponent<RectTransform>();
                Vector3 pos = userItemRectTrans.anchoredPosition;
                pos.y = y;
                userItemRectTrans.anchoredPosition = pos;
                y = y - 100;

                int headIndex = pNetInfo.kHeadIndex[i];
                userItem.transform.Find("User/UserMask/UserImage").GetComponent<Image>().sprite = UserInfoWin.GetHeadPic(headIndex);
                userItem.transform.Find("User/UserFrame").GetComponent<Image>().sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(headIndex));
                userItem.transform.Find("User/UserInfo/NickName").GetComponent<Text>().text = pNetInfo.kNickName[i];
                userItem.transform.Find("User/UserInfo/UserID").GetComponent<Text>().text = pNetInfo.kUserID[i].ToString();
                userItem.transform.Find("User/UserInfo/LVText").GetComponent<Text>().text = pNetInfo.kCurLevel[i].ToString();
                // A gender value of 1 shows the boy icon; any other value shows the girl icon.
                if (pNetInfo.kGender[i] == 1)
                {
                    userItem.transform.Find("User/UserInfo/Distinction_Boy").gameObject.SetActive(true);
                    userItem.transform.Find("User/UserInfo/Distinction_Girl").gameObject.SetActive(false);
                }
                else
                {
                    userItem.transform.Find("User/UserInfo/Distinction_Girl").gameObject.SetActive(true);
                    userItem.transform.Find("User/UserInfo/Distinction_Boy").gameObject.SetActive(false);
                }
                // Activating each clone makes it visible whatever the template's own active state
                // is.
                userItem.SetActive(true);
            }
        }

        RectTransform contentRectTrans = Content.transform.GetComponent<RectTransform>();
        contentRectTrans.sizeDelta = new Vector2(contentRectTrans.sizeDelta.x, requestCount * 100);
    }

    /// <summary>
    /// Restacks the remaining request rows at 100-unit steps from the template's y, in list order,
    /// and returns at once when no rows are left. Content's height is not changed here.
    /// </summary>
    public void UpdateFriendAddRequestListPos()
    {
        if (m_friendAddRequestObjList.Count == 0)
        {
            return;
        }
        if (FriendRequestWindows == null)
        {
            Debug.LogError("FriendRequestWindows: return because FriendRequestWindows == null");
            return;
        }
        GameObject Content = FriendRequestWindows.transform.Find("Scroll View/Viewport/Content").gameObject;
        if (Content == null)
        {
            Debug.LogError("UpdateFriendAddRequestListPos: return because Content == null");
            return;
        }

        GameObject UserItemTemplate = Content.transform.Find("UserBackImage1").gameObject;
        if (UserItemTemplate == null)
        {
            Debug.LogError("UpdateFriendAddRequestListPos: return because UserBackImage == null");
            return;
        }

        float y = UserItemTemplate.GetComponent<RectTransform>().anchoredPosition.y;

        int requestCount = m_friendAddRequestObjList.Count;
        for (int i = 0; i < requestCount; i++)
        {
            GameObject userItem = m_friendAddRequestObjList[i];
            if (userItem != null)
            {
                RectTransform userItemRectTrans = userItem.GetComponent<RectTransform>();
                Vector3 pos = userItemRectTrans.anchoredPosition;
                pos.y = y;
                userItemRectTrans.anchoredPosition = pos;
                y = y - 100;
            }
        }
    }

    public bool IsInFriendRequestWindow()
    {
        if (FriendRequestWindows != null)
        {
            return FriendRequestWindows.activeSelf;
        }
        return false;
    }

    /// <summary>
    /// Destroys every cloned request row and empties the list; DestroyImmediate removes the rows
    /// from Content at once, so a rebuild in the same frame does not find old children.
    /// </summary>
    public void ClearFriendAddRequestList()
    {
        Debug.LogError("ClearFriendAddRequestList");
        int itemCount = m_friendAddRequestObjList.Count;
        for (int i = 0; i < itemCount; i++)
        {
            GameObject.DestroyImmediate(m_friendAddRequestObjList[i]);
        }
        m_friendAddRequestObjList.Clear();
    }

    /// <summary>
    /// The red badge is cleared only after every request row has been handled; closing the window
    /// while rows remain keeps the badge shown.
    /// </summary>
    public void CloseFriendAddRequestListWin()
    {
        if (m_friendAddRequestObjList.Count == 0)
        {
            ShowRedPointOfFriendAddRequestListWin(false);
        }
    }

    public GameObject RedPointOfFriendBtnInHall;
    /// <summary>
    /// Shows or hides two badges: the one on the hall's friend button and the InfoNum marker under
    /// Friends/FriendApply in FriendWindow. The hall badge is set even when FriendWindow is
    /// missing.
    /// </summary>
    public void ShowRedPointOfFriendAddRequestListWin(bool bShow)
    {
        if (RedPointOfFriendBtnInHall != null)
        {
            RedPointOfFriendBtnInHall.SetActive(bShow);
        }

        if (FriendWindow == null)
        {
            Debug.LogError("ShowRedPointOfFriendAddRequestListWin: FriendWindow==null cause return");
            return;
        }

        Transform redPointTrans = FriendWindow.transform.Find("Friends/FriendApply/InfoNum");
        if (redPointTrans == null)
        {
            Debug.LogError("ShowRedPointOfFriendAddRequestListWin: redPointTrans==null cause return");
            return;
        }
        redPointTrans.gameObject.SetActive(bShow);
    }
    #endregion

    #region FriendList
    public void SendGetFriendShipInfo(bool bToggleValue)
    {
        // Hooked to a toggle: only a change to on sends a request, and that request restarts the
        // 180-second timer used by Update.
        if (bToggleValue && GameNet.CGPLobbyMission.GetInstance() != null)
        {
            m_fTimeSinceSendGetFriendShip = 0.0f;
            GameNet.CGPLobbyMission.GetInstance().sendGetFriendShipInfo();
        }
    }

    public bool IsInFriendWindow()
    {
        if (FriendWindow != null)
        {
            return FriendWindow.activeSelf;
        }
        return false;
    }

    /// <summary>
    /// Seconds since friendship info was last requested; Update and SendGetFriendShipInfo reset it.
    /// </summary>
    private float m_fTimeSinceSendGetFriendShip;
    /// <summary>
    /// Root of the friend list panel; holds the Scroll View with the UserItem1 template and the
    /// FriendsNum/Text counter.
    /// </summary>
    public GameObject FriendBackImage;
    /// <summary>
    /// Clones of the friend row template. After sorting, this list is reordered to match the
    /// on-screen order.
    /// </summary>
    private List<GameObject> m_friendShipInfoList = null;
    /// <summary>
    /// Rebuilds the friend list from the mission's m_listFriendShipInfo dictionary. Rows are
    /// created in dictionary order and given status text from cbUserState. They are then sorted
    /// idle, in-game, offline and restacked 80 units apart, after which the counter and the Content
    /// height are updated.
    /// </summary>
    public void ShowFriendShipInfoList()
    {
        if (FriendBackImage == null)
        {
            Debug.LogError("ShowFriendShipInfoList: return because FriendBackImage == null");
            return;
        }

        GameObject Content = FriendBackImage.transform.Find("Scroll View/Viewport/Content").gameObject;
        if (Content == null)
        {
            Debug.LogError("ShowFriendShipInfoList: return because Content == null");
            return;
        }

        GameObject UserItemTemplate = Content.transform.Find("UserItem1").gameObject;
        if (UserItemTemplate == null)
        {
            Debug.LogError("ShowFriendShipInfoList: return because UserItem1 == null");
            return;
        }

        if (GameNet.CGPLobbyMission.GetInstance() == null)
        {
            Debug.LogError("ShowFriendShipInfoList: CGPLobbyMission.GetInstance() == null");
            return;
        }

        Text friendNum = FriendBackImage.transform.Find("FriendsNum/Text").GetComponent<Text>();
        if (friendNum != null)
        {
            // The counter is reset to zero first, so it shows 0/0 when the list turns out to be
            // empty.
            friendNum.text = "好友：0/0";
        }

        Dictionary<uint, GameNet.CGPLobbyMission.FriendShipItemInfo> friendShipItemList = GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo;
        // With no friends, the old rows are removed and the method stops; the chat placeholder is
        // refreshed only if a friend is still selected.
        if (friendShipItemList.Count == 0)
        {
            Debug.LogError("ShowFriendShipInfoList: friendShipItemList.Count == 0");
            ClearFriendShipInfoList();
            UpdateCurChatFriendNameInChatInputBox();
            return;
        }

        // When nobody is selected yet, the first dictionary key becomes the chat partner so the
        // chat send methods have a target. An existing selection is kept even if that friend is no
        // longer in the dictionary.
        if (m_dwCurChoosedFriendUserID == 0)
        {
            m_dwPreChoosedFriendUserID = m_dwCurChoosedFriendUserID;
            m_dwCurChoosedFriendUserID = friendShipItemList.Keys.First();
            UpdateCurChatFriendNameInChatInputBox();
        }

        ClearFriendShipInfoList();

        int nFriendNum = 0;
        float y = UserItemTemplate.GetComponent<RectTransform>().anchoredPosition.y;
        int nUserItemIndex = 0;
        foreach (var friendShipItem in friendShipItemList)
        {
            GameNet.CGPLobbyMission.FriendShipItemInfo item = friendShipItem.Value;

            GameObject userItem = GameObject.Instantiate(UserItemTemplate);
            if (userItem != null)
            {
                m_friendShipInfoList.Add(userItem);
                userItem.transform.SetParent(Content.transform, false);
                // Rows are named by their creation index (0, 1, 2 …) and not by user ID; handlers
                // get the ID from the UserInfo/UserID text.
                userItem.name = nUserItemIndex.ToString();
                nUserItemIndex++;

                RectTransform userItemRectTrans = userItem.GetComponent<RectTransform>();
                Vector3 pos = userItemRectTrans.anchoredPosition;
                pos.y = y;
                userItemRectTrans.anchoredPosition = pos;
                y = y - 80;

                int headIndex = item.wHeadIndex;
                userItem.transform.Find("UserMask/UserImage").GetComponent<Image>().sprite = UserInfoWin.GetHeadPic(headIndex);
                userItem.transform.Find("UserFrame").GetComponent<Image>().sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(headIndex));
                userItem.transform.Find("UserInfo/NickName").GetComponent<Text>().text = item.strNickName;
                userItem.transform.Find("UserInfo/UserID").GetComponent<Text>().text = friendShipItem.Key.ToString();
                userItem.transform.Find("UserInfo/LVText").GetComponent<Text>().text = item.cbCurLevel.ToString();
                if (item.cbGender == 1)
                {
                    userItem.transform.Find("UserInfo/Distinction_Boy").gameObject.SetActive(true);
                    userItem.transform.Find("UserInfo/Distinction_Girl").gameObject.SetActive(false);
                }
                else
                {
                    userItem.transform.Find("UserInfo/Distinction_Girl").gameObject.SetActive(true);
                    userItem.transform.Find("UserInfo/Distinction_Boy").gameObject.SetActive(false);
                }
                // State 0 shows the 空闲 label, enables the PlayTogetherRequest button and is the
                // only state counted in nFriendNum. State 1 shows 离线, and states 2 and 3 both show
                // 游戏中. Any other value keeps the template's text and button state.
                switch (item.cbUserState)
                {
                    case 0:
                        userItem.transform.Find("UserInfo/GameStateText").GetComponent<Text>().text = "<color=#0cf177>空闲</color>";
                        userItem.transform.Find("PlayTogetherRequest").gameObject.SetActive(true);
                        nFriendNum = nFriendNum + 1;
                        break;
                    case 1:
                        userItem.transform.Find("UserInfo/GameStateText").GetComponent<Text>().text = "<color=#adadad>离线</color>";
                        userItem.transform.Find("PlayTogetherRequest").gameObject.SetActive(false);
                        break;
                    case 2:
                    case 3:
                        userItem.transform.Find("UserInfo/GameStateText").GetComponent<Text>().text = "<color=#ffb636>游戏中</color>";
                        userItem.transform.Find("PlayTogetherRequest").gameObject.SetActive(false);
                        break;
                }
                userItem.SetActive(true);
            }
        }

        //按空闲、游戏中、离线排序
        m_friendShipInfoList.Sort(delegate (GameObject e1, GameObject e2)
        {
            // Ranks each row by the label the switch above wrote: text containing 空闲 ranks 1, 游戏中
            // ranks 2, and 离线 ranks 3; anything else also ranks 3 after being logged. If those
            // labels change, these checks must change with them. List.Sort is not stable, so
            // friends of equal rank need not keep dictionary order.
            string strState1 = e1.transform.Find("UserInfo/GameStateText").GetComponent<Text>().text;
            string strState2 = e2.transform.Find("UserInfo/GameStateText").GetComponent<Text>().text;
            int nSortValue1 = 3;
            if (strState1.Contains("空闲"))
            {
                nSortValue1 = 1;
            }
            else if (strState1.Contains("游戏中"))
            {
                nSortValue1 = 2;
            }
            else if (strState1.Contains("离线"))
            {
                nSortValue1 = 3;
            }
            else
            {
                Debug.LogError("m_friendShipInfoList.Sort incorrect state1=" + strState1);
            }
            int nSortValue2 = 3;
            if (strState2.Contains("空闲"))
            {
                nSortValue2 = 1;
            }
            else if (strState2.Contains("游戏中"))
            {
                nSortValue2 = 2;
            }
            else if (strState2.Contains("离线"))
            {
                nSortValue2 = 3;
            }
            else
            {
                Debug.LogError("m_friendShipInfoList.Sort incorrect state2=" + strState2);
            }
            return nSortValue1.CompareTo(nSortValue2);
        });

        // A second pass makes the sibling index and y follow the sorted order. For example, four
        // friends with states 1, 0, 2, 0 end up as idle, idle, in-game, offline at the template's
        // y, y-80, y-160 and y-240, and the counter reads 2/4.
        y = UserItemTemplate.GetComponent<RectTransform>().anchoredPosition.y;
        for (int i = 0; i < m_friendShipInfoList.Count; i++)
        {
            GameObject userItem = m_friendShipInfoList[i];
            userItem.transform.SetSiblingIndex(i);
            RectTransform userItemRectTrans = userItem.GetComponent<RectTransform>();
            Vector3 pos = userItemRectTrans.anchoredPosition;
            pos.y = y;
            userItemRectTrans.anchoredPosition = pos;
            y = y - 80;
        }

        if (friendNum != null)
        {
            friendNum.text = string.Format("好友：{0}/{1}", nFriendNum, friendShipItemList.Count);
        }

        RectTransform contentRectTrans = Content.transform.GetComponent<RectTransform>();
        // Content's height is the friend count × 80, so the scroll range covers every row.
        contentRectTrans.sizeDelta = new Vector2(contentRectTrans.sizeDelta.x, friendShipItemList.Count * 80);
    }

    /// <summary>
    /// Destroys every friend row clone and empties the tracking list; the template is never in the
    /// list.
    /// </summary>
    public void ClearFriendShipInfoList()
    {
        Debug.LogError("ClearFriendShipInfoList");
        int itemCount = m_friendShipInfoList.Count;
        for (int i = 0; i < itemCount; i++)
        {
            GameObject.DestroyImmediate(m_friendShipInfoList[i]);
        }
        m_friendShipInfoList.Clear();
    }

    /// <summary>
    /// Team panel showing both players of an invitation the local user sent; DOTween slides its
    /// Windows child in and out.
    /// </summary>
    public GameObject FriendPlayInfoWin;
    /// <summary>
    /// Panel for an invitation received from a friend, with Yes and Refuse buttons under
    /// Windows/UserItem1.
    /// </summary>
    public GameObject FriendPlayInviteWin;
    public void ShowTeamInfo()
    {
        // Tweens the Windows child's anchored position to (0, -120) over 1 second; HideTeamInfo
        // tweens it to (0, -52) instead.
        FriendPlayInfoWin.transform.Find("Windows").GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -120), 1);
    }
    public void HideTeamInfo()
    {
        FriendPlayInfoWin.transform.Find("Windows").GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -52), 1);
    }
    public void HideFriendInvite()
    {
        // Slides the invitation panel to x = -650 over 1 second and hides its answer buttons.
        FriendPlayInviteWin.transform.Find("Windows").GetComponent<RectTransform>().DOAnchorPos(new Vector2(-650, 0), 1);
        FriendPlayInviteWin.transform.Find("Windows/UserItem1/YesBtn").gameObject.SetActive(false);
        FriendPlayInviteWin.transform.Find("Windows/UserItem1/RefuseBtn").gameObject.SetActive(false);
    }

    /// <summary>
    /// Entry point for the head button of a friend row; the row passed in must contain
    /// UserInfo/UserID.
    /// </summary>
    public void ClickFriendHeadButton(GameObject userItem)
    {
        ShowUserInfo(userItem);
    }

    public GameObject UserInfoWindow;
    /// <summary>
    /// Fills UserInfoWindow from the mission's friend entry whose ID matches the row's UserID
    /// label. If that ID is not a current friend, nothing is filled and the window opens showing
    /// its previous content.
    /// </summary>
    private void ShowUserInfo(GameObject obj)
    {
        if (UserInfoWindow == null)
        {
            Debug.LogError("ShowUserInfo: UserInfoWindow == null");
            return;
        }
        if (GameNet.CGPLobbyMission.GetInstance() == null)
        {
            Debug.LogError("ShowUserInfo: CGPLobbyMission.GetInstance() == null");
            return;
        }
        string strUserID = obj.transform.Find("UserInfo/UserID").GetComponent<Text>().text;
        uint dwUserID = uint.Parse(strUserID);
        Dictionary<uint, GameNet.CGPLobbyMission.FriendShipItemInfo> friendShipItemList = GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo;
        if (friendShipItemList.ContainsKey(dwUserID))
        {
            GameNet.CGPLobbyMission.FriendShipItemInfo item = friendShipItemList[dwUserID];

            UserInfoWindow.transform.Find("HeadImageMask/HeadImage").GetComponent<Image>().overrideSprite = UserInfoWin.GetHeadPic(item.wHeadIndex);
            Transform headMaskTrans = UserInfoWindow.transform.Find("Headmask");
            if (headMaskTrans != null)
            {
                int headFrameIndex = UserInfoWin.ReturnFrameIndex(item.wHeadIndex);
                headMaskTrans.GetComponent<Image>().overrideSprite = UserInfoWin.GetHeadPicFrame(headFrameIndex);
            }
            else
            {
                Debug.LogError("ShowUserInfo: HeadMask==null");
            }
            if (item.cbGender == 1)
            {
                UserInfoWindow.transform.Find("Distinction_Boy").gameObject.SetActive(true);
                UserInfoWindow.transform.Find("Distinction_Girl").gameObject.SetActive(false);
            }
            else
            {
                UserInfoWindow.transform.Find("Distinction_Girl").gameObject.SetActive(true);
                UserInfoWindow.transform.Find("Distinction_Boy").gameObject.SetActive(false);
            }
            UserInfoWindow.transform.Find("UserName").GetComponent<Text>().text = item.strNickName;
            UserInfoWindow.transform.Find("ID").GetComponent<Text>().text = strUserID;
            UserInfoWindow.transform.Find("LV").GetComponent<Text>().text = string.Format("Lv.{0}", item.cbCurLevel);
            UserInfoWindow.transform.Find("Love/LoveVar").GetComponent<Text>().text = item.dwLoveLiness.ToString();
            switch (item.cbUserState)
            {
                case 0:
                    UserInfoWindow.transform.Find("OffLine").GetComponent<Text>().text = "<color=green>空闲</color>";
                    break;
                case 1:
                    UserInfoWindow.transform.Find("OffLine").GetComponent<Text>().text = "<color=grey>离线</color>";
                    break;
                case 2:
                case 3:
                    UserInfoWindow.transform.Find("OffLine").GetComponent<Text>().text = "<color=red>游戏中</color>";
                    break;
            }
            UserInfoWindow.transform.Find("Records/TotalNum/Text").GetComponent<Text>().text = item.dwTotalPlayCount.ToString();
            UserInfoWindow.transform.Find("Records/WinNum/Text").GetComponent<Text>().text = item.dwWinCount.ToString();
            // dwPlayTimeCount is treated as seconds and shown as hours:minutes'seconds"; for
            // example, 3725 gives 1 hour with 125 seconds left, which is 2 minutes and 5 seconds,
            // shown as 1:2'5".
            int gameTimeHour = item.dwPlayTimeCount / 3600;
            int gameTimeHourLeftSecond = item.dwPlayTimeCount % 3600;
            int gameTimeMinute = gameTimeHourLeftSecond / 60;
            int gameTimeSecondLeft = gameTimeHourLeftSecond % 60;
            UserInfoWindow.transform.Find("Records/GameTime/Text").GetComponent<Text>().text = string.Format("{0}:{1}'{2}\"", gameTimeHour, gameTimeMinute, gameTimeSecondLeft);
            // The win rate stays 0 when no games were played, which avoids dividing by zero; 7
            // wins out of 20 games gives 35.00%.
            float winRate = 0.0f;
            if (item.dwTotalPlayCount > 0)
            {
                winRate = (float)item.dwWinCount / (float)item.dwTotalPlayCount * 100.0f;
            }
            UserInfoWindow.transform.Find("Records/WinPercentage/Text").GetComponent<Text>().text = string.Format("{0:N2}%", winRate);
        }

        UserInfoWindow.SetActive(true);
    }
    
    /// <summary>
    /// Overwrites only the LoveVar label of the user info window with the new value; no other field
    /// is refreshed.
    /// </summary>
    public void UpdateLovelinessOfCurFriendInfo(uint dwLoveLiness)
    {
        if (UserInfoWindow == null)
        {
            Debug.LogError("UpdateLovelinessOfCurFriendInfo: UserInfoWindow == null");
            return;
        }
        UserInfoWindow.transform.Find("Love/LoveVar").GetComponent<Text>().text = dwLoveLiness.ToString();
    }

    /// <summary>
    /// Switches the chat partner to the clicked row's user. When the new partner differs from the
    /// previous one, the old partner's bubbles are hidden and the new partner's are shown and
    /// restacked. Clicking the current partner again does nothing.
    /// </summary>
    public void ClickFriendItemButton(GameObject userItem)
    {
        string strUserID = userItem.transform.Find("UserInfo/UserID").GetComponent<Text>().text;
        m_dwPreChoosedFriendUserID = m_dwCurChoosedFriendUserID;
        m_dwCurChoosedFriendUserID = uint.Parse(strUserID);
        if (m_dwPreChoosedFriendUserID != m_dwCurChoosedFriendUserID)
        {
            if (m_listFriendsChatTextObj.ContainsKey(m_dwPreChoosedFriendUserID))
            {
                for (int j = m_listFriendsChatTextObj[m_dwPreChoosedFriendUserID].Count - 1; j >= 0; j--)
                {
                    m_listFriendsChatTextObj[m_dwPreChoosedFriendUserID][j].SetActive(false);
                }
            }
            ShowUserChatList(m_dwCurChoosedFriendUserID);

            //刷新聊天面板
            UpdateCurChatFriendNameInChatInputBox();
        }
    }
    #endregion

    #region FriendChat
    public Text ChatPreview;
    public GameObject FriendWindow;
    /// <summary>
    /// Position markers: a new bubble takes MyUser's anchored position for the local user's
    /// messages and User's for the friend's, and ShowUserChatList later restacks the bubbles from
    /// the newest one's y.
    /// </summary>
    public GameObject MyUser;
    public GameObject User;
    public GameObject m_chatInputField = null;
    /// <summary>
    /// Previous and current chat partner IDs; 0 means no partner is selected, and all three send
    /// methods refuse to send while it is 0.
    /// </summary>
    private uint m_dwPreChoosedFriendUserID = 0;
    private uint m_dwCurChoosedFriendUserID = 0;
    /// <summary>
    /// Chat bubble objects for each partner ID, oldest first. Bubbles of partners that are not
    /// selected stay in this map until they are recycled or destroyed through it.
    /// </summary>
    private Dictionary<uint, List<GameObject>> m_listFriendsChatTextObj = new Dictionary<uint, List<GameObject>>();
    /// <summary>
    /// Cap on stored bubbles per partner. AddChatText creates a new bubble while the count is at
    /// most this value, so a list grows to 31 before its oldest bubble is recycled.
    /// </summary>
    private const int MaxFriendChatDataLenght = 30;
    /// <summary>
    /// Sends the input field's text to the selected friend. The checks run in this order: a partner
    /// is selected, the mission exists, there is at least one friend, the partner is not offline,
    /// and the text has 1 to 20 characters. For an offline partner no network message is sent;
    /// onSubGLFriendChat shows a local notice instead, and the input is not checked.
    /// </summary>
    public void SendFriendChatData()
    {
        if (HNGameManager.GetInstance != null)
        {
            HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SEND_MESSAGE);
        }
        if (m_dwCurChoosedFriendUserID == 0)
        {
            Debug.LogError("incorrect m_dChoosedFriendUserID=" + m_dwCurChoosedFriendUserID);

            GameSceneUIHandler.ShowLog("没有可发送的好友", 3);
            return;
        }

        if (GameNet.CGPLobbyMission.GetInstance() == null)
        {
            Debug.LogError("SendFriendChatData: CGPLobbyMission.GetInstance() == null");
            return;
        }

        if (GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo.Count == 0)
        {
            Debug.LogError("SendFriendChatData: 当前无好友");
            GameSceneUIHandler.ShowLog("当前无好友！", 3);
            return;
        }

        if (GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo.ContainsKey(m_dwCurChoosedFriendUserID))
        {
            GameNet.CGPLobbyMission.FriendShipItemInfo curChatUserInfo = GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo[m_dwCurChoosedFriendUserID];
            if (curChatUserInfo.cbUserState == 1)
            {
                // The notice is built with the local user's ID as sender and the partner as
                // receiver, so AddChatText files it under the partner and draws it as the local
                // user's own bubble.
                GameNet.CMD_GL_FriendChat pNetInfo;
                pNetInfo = new GameNet.CMD_GL_FriendChat();
                pNetInfo.dwUserID = GameNet.GlobalUserInfo.getUserID();
                pNetInfo.dwToUserID = m_dwCurChoosedFriendUserID;
                onSubGLFriendChat(pNetInfo, true);
                return;
            }
        }

        string strInput = m_chatInputField.GetComponent<InputField>().text;
        if (strInput.Length == 0)
        {
            GameSceneUIHandler.ShowLog("输入信息不能为空！", 3);
            return;
        }

        // The limit is 20 characters, which is separate from the 30-bubble cap in
        // MaxFriendChatDataLenght.
        if (strInput.Length > 20)
        {
            GameSceneUIHandler.ShowLog("文字长度过长，请重新输入！", 3);
            return;
        }

        GameNet.CGPLobbyMission.GetInstance().SendFriendChatData(strInput, m_dwCurChoosedFriendUserID);
    }

    /// <summary>
    /// Runs the same checks and send as the parameterless overload, but the text is the phrase
    /// passed in and the input field is left unchanged.
    /// </summary>
    public void SendFriendChatData(string convenientDialog)
    {
        if (HNGameManager.GetInstance != null) {
            HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SEND_MESSAGE);
        }

        if (m_dwCurChoosedFriendUserID == 0) {
            Debug.LogError("incorrect m_dChoosedFriendUserID=" + m_dwCurChoosedFriendUserID);
            GameSceneUIHandler.ShowLog("没有可发送的好友", 3);
            return;
        }
        if (GameNet.CGPLobbyMission.GetInstance() == null) {
            Debug.LogError("SendFriendChatData: CGPLobbyMission.GetInstance() == null");
            return;
        }
        if (GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo.Count == 0) {
            Debug.LogError("SendFriendChatData: 当前无好友");
            GameSceneUIHandler.ShowLog("当前无好友！", 3);
            return;
        }
        if (GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo.ContainsKey(m_dwCurChoosedFriendUserID))
        {
            GameNet.CGPLobbyMission.FriendShipItemInfo curChatUserInfo = GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo[m_dwCurChoosedFriendUserID];
            if (curChatUserInfo.cbUserState == 1) {
                GameNet.CMD_GL_FriendChat pNetInfo;
                pNetInfo = new GameNet.CMD_GL_FriendChat();
                pNetInfo.dwUserID = GameNet.GlobalUserInfo.getUserID();
                pNetInfo.dwToUserID = m_dwCurChoosedFriendUserID;
                onSubGLFriendChat(pNetInfo, true);
                return;
            }
        }

        string strInput = convenientDialog;
        if (strInput.Length == 0)
        {
            GameSceneUIHandler.ShowLog("输入信息不能为空！", 3);
            return;
        }

        if (strInput.Length > 20)
        {
            GameSceneUIHandler.ShowLog("文字长度过长，请重新输入！", 3);
            return;
        }

        GameNet.CGPLobbyMission.GetInstance().SendFriendChatData(strInput, m_dwCurChoosedFriendUserID);
    }

    /// <summary>
    /// Sends an emote index instead of text. It uses the same partner, friend-list and offline
    /// checks but no length check, and an offline partner again gets the local notice.
    /// </summary>
    public void SendFriendChatExpression(byte cbExpressionIndex)
    {
        if (HNGameManager.GetInstance != null)
        {
            HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SEND_MESSAGE);
        }
        if (m_dwCurChoosedFriendUserID == 0)
        {
            Debug.LogError("incorrect m_dChoosedFriendUserID=" + m_dwCurChoosedFriendUserID);
            GameSceneUIHandler.ShowLog("没有可发送的好友", 3);
            return;
        }
        if (GameNet.CGPLobbyMission.GetInstance() == null)
        {
            Debug.LogError("SendFriendChatData: CGPLobbyMission.GetInstance() == null");
            return;
        }
        if (GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo.Count == 0)
        {
            Debug.LogError("SendFriendChatData: 当前无好友");
            GameSceneUIHandler.ShowLog("当前无好友！", 3);
            return;
        }
        if (GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo.ContainsKey(m_dwCurChoosedFriendUserID))
        {
            GameNet.CGPLobbyMission.FriendShipItemInfo curChatUserInfo = GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo[m_dwCurChoosedFriendUserID];
            if (curChatUserInfo.cbUserState == 1)
            {
                GameNet.CMD_GL_FriendChat pNetInfo;
                pNetInfo = new GameNet.CMD_GL_FriendChat();
                pNetInfo.dwUserID = GameNet.GlobalUserInfo.getUserID();
                pNetInfo.dwToUserID = m_dwCurChoosedFriendUserID;
                onSubGLFriendChat(pNetInfo, true);
                return;
            }
        }
        
        GameNet.CGPLobbyMission.GetInstance().SendFriendExpression(cbExpressionIndex, m_dwCurChoosedFriendUserID);
    }

    /// <summary>
    /// Sets the chat input's placeholder to a line naming the selected partner's nickname, or to an
    /// empty string when that ID is no longer in the friend dictionary. Does nothing while no
    /// partner is selected.
    /// </summary>
    private void UpdateCurChatFriendNameInChatInputBox()
    {
        if (m_dwCurChoosedFriendUserID == 0)
        {
            Debug.LogError("SetCurChatFriendNameInChatInputBox: incorrect m_dChoosedFriendUserID=" + m_dwCurChoosedFriendUserID);
            return;
        }

        if (FriendWindow == null)
        {
            Debug.LogError("SetCurChatFriendNameInChatInputBox: FriendWindow==null");
            return;
        }

        Text placeHolderText = FriendWindow.transform.Find("FriendChatBox/InputField/Placeholder").GetComponent<Text>();
        if (placeHolderText != null)
        {
            Dictionary<uint, GameNet.CGPLobbyMission.FriendShipItemInfo> friendShipItemList = GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo;
            if (friendShipItemList.ContainsKey(m_dwCurChoosedFriendUserID))
            {
                GameNet.CGPLobbyMission.FriendShipItemInfo item = friendShipItemList[m_dwCurChoosedFriendUserID];
                placeHolderText.text = string.Format("与好友 \"{0}\" 聊天中", item.strNickName);
            }
            else
            {
                placeHolderText.text = string.Empty;
            }
        }
    }
    /// <summary>
    /// Turns a chat packet into a bubble. When bIsUserOfSendToOffline is set, the local user's
    /// head, nickname and a fixed can't-deliver notice replace the packet's content; otherwise the
    /// sender's head, nickname and text come from the packet. The values are captured in locals,
    /// and the bubble is built in AddChatText through Loom.QueueOnMainThread.
    /// </summary>
    public void onSubGLFriendChat(GameNet.CMD_GL_FriendChat pNetInfo, bool bIsUserOfSendToOffline)
    {
        uint dwFromUserID = pNetInfo.dwUserID;
        int headindex = 0;
        string szNickName;
        string szChatData;
        if (bIsUserOfSendToOffline)
        {
            headindex = GameNet.GlobalUserInfo.getHeadIndex();
            szNickName = GameNet.GlobalUserInfo.getNickName();
            szChatData = string.Format("<color=red>消息:</color> 对方不在线，无法发送信息");
            Debug.LogError("onSubGLFriendChat:接收到来自dwUserID=" + dwFromUserID + ", szNickName=" + szNickName + "的聊天信息: " + szChatData + ", dwToUserID=" + pNetInfo.dwToUserID);
        }
        else
        {
            headindex = pNetInfo.wHeadIndex;
            szNickName = pNetInfo.strNickName;
            szChatData = pNetInfo.strChatData;
        }
        
        Loom.QueueOnMainThread(delegate()
        {
            AddChatText(dwFromUserID, headindex, szNickName, szChatData, pNetInfo.dwToUserID);
        });
    }

    /// <summary>
    /// Emote version of onSubGLFriendChat. The offline notice uses index 255, which AddChatText
    /// draws as plain text; a received emote keeps its index and has empty text.
    /// </summary>
    public void onSubGLFriendChatExpression(GameNet.CMD_GL_FriendChatExpression pNetInfo, bool bIsUserOfSendToOffline)
    {
        uint dwFromUserID = pNetInfo.dwUserID;
        int headindex = 0;
        string szNickName;
        string szChatData;
        byte cbExpressionIndex;
        if (bIsUserOfSendToOffline)
        {
            headindex = GameNet.GlobalUserInfo.getHeadIndex();
            szNickName = GameNet.GlobalUserInfo.getNickName();
            szChatData = string.Format("<color=red>消息:</color> 对方不在线，无法发送信息");
            cbExpressionIndex = 255;
            Debug.LogError("onSubGLFriendChat:接收到来自dwUserID=" + dwFromUserID + ", szNickName=" + szNickName + "的聊天信息: " + szChatData + ", dwToUserID=" + pNetInfo.dwToUserID);
        }
        else
        {
            headindex = pNetInfo.wHeadIndex;
            szNickName = pNetInfo.strNickName;
            szChatData = string.Empty;
            cbExpressionIndex = pNetInfo.cbExpressionIndex;
        }

        Loom.QueueOnMainThread(delegate ()
        {
            AddChatText(dwFromUserID, headindex, szNickName, szChatData, pNetInfo.dwToUserID, cbExpressionIndex);
        });
    }

    public void InputFieldClear()
    {
        m_chatInputField.GetComponent<InputField>().text = string.Empty;
    }

    /// <summary>
    /// Destroys all bubbles stored for the given friend and removes the entry; does nothing when no
    /// chat with that ID exists.
    /// </summary>
    public void RemoveFriendChat(uint dwFriendUserID)
    {
        if (!m_listFriendsChatTextObj.ContainsKey(dwFriendUserID))
        {
            return;
        }
        for (int i = m_listFriendsChatTextObj[dwFriendUserID].Count - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(m_listFriendsChatTextObj[dwFriendUserID][i]);
        }
        m_listFriendsChatTextObj.Remove(dwFriendUserID);
    }
    /// <summary>
    /// Creates or recycles a bubble for one message and files it under the chat partner: the
    /// receiver when the sender is the local user, otherwise the sender. A cbExpressionIndex of
    /// 255, the default, means a text message; any other value indexes
    /// ExpressionAndConvenientDialog.Emotes. The bubble is restacked and shown only if it belongs
    /// to the currently selected partner.
    /// </summary>
    private void AddChatText(uint dwFromUserID, int fromUserHeadIndex, string szFromUserName, string szChatData, uint dwToUserID, byte cbExpressionIndex = 255)
    {
        GameObject Message = null;
        if (FriendWindow == null)
        {
            return;
        }
        uint dwChatFriendUserID = 0;
        uint dwMyUserID = GameNet.GlobalUserInfo.GetInstance().GetGlobalUserData().dwUserID;
        if (dwFromUserID == dwMyUserID)
        {
            dwChatFriendUserID = dwToUserID;
        }
        else
        {
            dwChatFriendUserID = dwFromUserID;
        }
        
        GameObject ViewPort = FriendWindow.transform.Find("Scroll View/Viewport").gameObject;
        GameObject Content = FriendWindow.transform.Find("Scroll View/Viewport/Content").gameObject;
        if (!m_listFriendsChatTextObj.ContainsKey(dwChatFriendUserID))
        {
            List<GameObject> copiedChatTextList = new List<GameObject>();
            m_listFriendsChatTextObj.Add(dwChatFriendUserID, copiedChatTextList);
        }
        
        // Until the list exceeds MaxFriendChatDataLenght, a new bubble is cloned from the
        // Viewport's Message template. After that, the oldest bubble (index 0) is reused and moved
        // to the end, so the list stays at 31 bubbles.
        if (m_listFriendsChatTextObj[dwChatFriendUserID].Count <= MaxFriendChatDataLenght)
        {
            Message = UnityEngine.Object.Instantiate(ViewPort.transform.Find("Message").gameObject);
            if (dwFromUserID == dwMyUserID)
            {
                // The local user's bubbles are mirrored horizontally with x scale -1 and start at
                // MyUser's position, while the friend's keep scale 1 and start at User's. A
                // recycled bubble is reset the same way because it may have belonged to the other
                // side.
                Message.transform.localScale = new Vector3(-1f, 1f, 1f);
                Message.GetComponent<RectTransform>().anchoredPosition = MyUser.GetComponent<RectTransform>().anchoredPosition;
            }
            else
            {
                Message.transform.localScale = new Vector3(1f, 1f, 1f);
                Message.GetComponent<RectTransform>().anchoredPosition = User.GetComponent<RectTransform>().anchoredPosition;
            }

            m_listFriendsChatTextObj[dwChatFriendUserID].Add(Message);
        }
        else
        {
            Message = m_listFriendsChatTextObj[dwChatFriendUserID][0];
            if (dwFromUserID == dwMyUserID)
            {
                Message.transform.localScale = new Vector3(-1f, 1f, 1f);
                Message.GetComponent<RectTransform>().anchoredPosition = MyUser.GetComponent<RectTransform>().anchoredPosition;
            }
            else
            {
                Message.transform.localScale = new Vector3(1f, 1f, 1f);
                Message.GetComponent<RectTransform>().anchoredPosition = User.GetComponent<RectTransform>().anchoredPosition;
            }
            m_listFriendsChatTextObj[dwChatFriendUserID].RemoveAt(0);
            m_listFriendsChatTextObj[dwChatFriendUserID].Add(Message);
        }

        float y = Message.GetComponent<RectTransform>().anchoredPosition.y;
        // worldPositionStays is false, so the anchored position set above is kept relative to
        // Content.
        Message.transform.SetParent(Content.transform, false);
        if (dwFromUserID == dwMyUserID)
        {
            // A child's scale combines with the bubble's own scale, so under a mirrored bubble a
            // child with x scale -1 displays unmirrored. HeadImage, Text/Text and TextName get -1
            // and right alignment here; the friend branch sets them back to 1 with left alignment,
            // which also resets recycled bubbles.
            Message.transform.Find("HeadImageMask/HeadImage").localScale = new Vector3(-1f, 1f, 1f);
            if (cbExpressionIndex == 255)
            {
                Message.transform.Find("Text").localScale = new Vector3(1, 1, 1);
                Message.transform.Find("Text/Text").localScale = new Vector3(-1, 1, 1);
                Message.transform.Find("Text").GetComponent<Text>().alignment = TextAnchor.MiddleRight;
                Message.transform.Find("Text/Text").GetComponent<Text>().alignment = TextAnchor.MiddleRight;
                Message.transform.Find("Text").gameObject.SetActive(true);
                Message.transform.Find("Expression").gameObject.SetActive(false);
            }
            else
            {
                Message.transform.Find("Expression").localScale = new Vector3(1, 1, 1);
                Message.transform.Find("Expression").GetComponent<Image>().sprite = ExpressionAndConvenientDialog.Emotes[cbExpressionIndex];
                Message.transform.Find("Text").gameObject.SetActive(false);
                Message.transform.Find("Expression").gameObject.SetActive(true);
            }
            Message.transform.Find("TextName").localScale = new Vector3(-1, 1, 1);
            Message.transform.Find("TextName").GetComponent<Text>().alignment = TextAnchor.MiddleRight;
            Message.transform.Find("Headmask").GetComponent<Button>().interactable = false;
        }
        else
        {
            Message.transform.Find("HeadImageMask/HeadImage").localScale = new Vector3(1f, 1f, 1f);
            if (cbExpressionIndex == 255)
            {
                Message.transform.Find("Text").localScale = new Vector3(1, 1, 1);
                Message.transform.Find("Text/Text").localScale = new Vector3(1, 1, 1);
                Message.transform.Find("Text").GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
                Message.transform.Find("Text/Text").GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
                Message.transform.Find("Text").gameObject.SetActive(true);
                Message.transform.Find("Expression").gameObject.SetActive(false);
            }
            else
            {
                Message.transform.Find("Expression").localScale = new Vector3(1, 1, 1);
                Message.transform.Find("Expression").GetComponent<Image>().sprite = ExpressionAndConvenientDialog.Emotes[cbExpressionIndex];
                Message.transform.Find("Text").gameObject.SetActive(false);
                Message.transform.Find("Expression").gameObject.SetActive(true);
            }
            Message.transform.Find("TextName").localScale = new Vector3(1, 1, 1);
            Message.transform.Find("TextName").GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
        }
        Message.transform.Find("HeadImageMask/HeadImage").GetComponent<Image>().sprite = UserInfoWin.GetHeadPic(fromUserHeadIndex);
        Message.transform.Find("Headmask").GetComponent<Image>().sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(fromUserHeadIndex));
        // TextUserID holds the partner's ID, even on the local user's own bubbles.
        Message.transform.Find("TextUserID").GetComponent<Text>().text = dwChatFriendUserID.ToString();
        Message.transform.Find("TextName").GetComponent<Text>().text = szFromUserName;
        Message.transform.Find("Text").GetComponent<Text>().text = szChatData;
        Message.transform.Find("Text/Text").GetComponent<Text>().text = szChatData;
        // This method does not change the active state of bubbles for other partners;
        // ShowUserChatList activates them once ClickFriendItemButton selects that partner.
        if (dwChatFriendUserID != m_dwCurChoosedFriendUserID)
        {
            return;
        }
        ShowUserChatList(dwChatFriendUserID);
    }

    /// <summary>
    /// Activates every bubble of the partner and stacks them upward from the newest: the last
    /// bubble keeps its y and each older one sits 78 units higher. For example, three bubbles with
    /// the newest at y = Y are placed at Y+156, Y+78 and Y. Returns when the partner has no stored
    /// bubbles.
    /// </summary>
    private void ShowUserChatList(uint UserID)
    {
        if (!m_listFriendsChatTextObj.ContainsKey(UserID))
        {
            return;
        }
        int chatTextListCount = m_listFriendsChatTextObj[UserID].Count;
        int lastIndex = chatTextListCount - 1;
        float y = m_listFriendsChatTextObj[UserID][lastIndex].GetComponent<RectTransform>().anchoredPosition.y;
        for (int j = m_listFriendsChatTextObj[UserID].Count - 1; j >= 0; j--)
        {
            m_listFriendsChatTextObj[UserID][j].SetActive(true);
            RectTransform rectTrans = m_listFriendsChatTextObj[UserID][j].transform.GetComponent<RectTransform>();
            Vector3 pos = rectTrans.anchoredPosition;
            pos.y = y;
            rectTrans.anchoredPosition = pos;
            y += 78f;
        }
        GameObject ViewPort = FriendWindow.transform.Find("Scroll View/Viewport").gameObject;
        GameObject Content = FriendWindow.transform.Find("Scroll View/Viewport/Content").gameObject;
        RectTransform RT_Content = Content.transform.GetComponent<RectTransform>();
        // Content's height is 78 per bubble; when that is less than the Scroll View's own height,
        // it is set to that height plus 78 instead. For example, in a 500-high view 3 bubbles
        // (234) give 578, while 10 bubbles give 780.
        if (78 * m_listFriendsChatTextObj[UserID].Count < ViewPort.transform.parent.GetComponent<RectTransform>().sizeDelta.y)
        {
            RT_Content.sizeDelta = new Vector3(RT_Content.sizeDelta.x, ViewPort.transform.parent.GetComponent<RectTransform>().sizeDelta.y + 78f, 0f);
        }
        else
        {
            RT_Content.sizeDelta = new Vector3(RT_Content.sizeDelta.x, 78 * m_listFriendsChatTextObj[UserID].Count, 0f);
        }
    }
    #endregion

    #region FindFriends
    /// <summary>
    /// Invites a friend to play: sends the request, then opens the team panel with the local user
    /// in slot 1 and the friend in slot 2. Finally it restarts the outgoing wait through
    /// HNGameManager, passing 12 and the friend's ID.
    /// </summary>
    public void SendFriendPlayTogetherRequest(Text txtReceiveUserID)
    {
        Debug.LogError("SendFriendPlayTogetherRequest to:" + txtReceiveUserID.text);
        string strReceiveUserID = txtReceiveUserID.text;
        uint dwReceiveUserID = uint.Parse(strReceiveUserID);
        GameNet.CGPLobbyMission.GetInstance().sendFriendPlayTogetherRequest(dwReceiveUserID);

        if (FriendPlayInfoWin != null)
        {
            FriendPlayInfoWin.SetActive(true);
            FriendPlayInfoWin.transform.Find("Windows").GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -120), 1);
            
            GameNet.GlobalUserInfo globalUserInfo = GameNet.GlobalUserInfo.GetInstance();
            GameNet.tagGlobalUserData globalUserData = globalUserInfo.GetGlobalUserData();

            Transform UserItem1 = FriendPlayInfoWin.transform.Find("Windows/UserItem1");
            if (UserItem1 != null)
            {
                // The local nickname is passed through GBToUtf8 before it is displayed.
                string szMyNickName = GameNet.GlobalUserInfo.GBToUtf8(globalUserData.szNickName);
                SetFriendPlayInfoUI(UserItem1, szMyNickName, globalUserData.wHeadPicIdx, globalUserData.cbGender, globalUserData.cbCurLevel, globalUserData.dwUserID);
            }

            Transform UserItem2 = FriendPlayInfoWin.transform.Find("Windows/UserItem2");
            if (UserItem2 != null)
            {
                if (GameNet.CGPLobbyMission.GetInstance() == null)
                {
                    Debug.LogError("SendFriendPlayTogetherRequest: CGPLobbyMission.GetInstance() == null");
                    return;
                }

                Dictionary<uint, GameNet.CGPLobbyMission.FriendShipItemInfo> friendShipItemList = GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo;
                // Slot 2 is filled only when the invitee is in the friend dictionary; otherwise it
                // keeps its previous content.
                if (friendShipItemList.ContainsKey(dwReceiveUserID))
                {
                    GameNet.CGPLobbyMission.FriendShipItemInfo item = friendShipItemList[dwReceiveUserID];
                    SetFriendPlayInfoUI(UserItem2, item.strNickName, item.wHeadIndex, item.cbGender, item.cbCurLevel, dwReceiveUserID);
                }
            }

            // Any wait left from an earlier invitation is stopped first, so only the newest handle
            // is stored.
            if (m_friendPlayTogetherRequestWaitCoroutine != null)
            {
                StopCoroutine(m_friendPlayTogetherRequestWaitCoroutine);
                m_friendPlayTogetherRequestWaitCoroutine = null;
            }

            m_friendPlayTogetherRequestWaitCoroutine = HNGameManager.GetInstance.FriendPlayTogetherRequestWait(12, dwReceiveUserID);
        }
    }

    /// <summary>
    /// Writes the nickname, head image, frame, gender icon, level and ID into one player slot.
    /// LVText and UserID are optional in the slot layout and are skipped when missing; this method
    /// sets overrideSprite, whereas the list rows set sprite.
    /// </summary>
    private void SetFriendPlayInfoUI(Transform UserItem, string strNickName, int headIdx, byte cbGender, uint dwLevel, uint dwUserID)
    {
        if (UserItem != null)
        {
            GameNet.GlobalUserInfo globalUserInfo = GameNet.GlobalUserInfo.GetInstance();
            GameNet.tagGlobalUserData globalUserData = globalUserInfo.GetGlobalUserData();

            UserItem.Find("UserInfo/NickName").GetComponent<Text>().text = strNickName;
            UserItem.Find("UserMask/UserImage").GetComponent<Image>().overrideSprite = UserInfoWin.GetHeadPic(headIdx);
            UserItem.Find("UserFrame").GetComponent<Image>().overrideSprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(headIdx));
            if (cbGender == 1)
            {
                UserItem.Find("UserInfo/Distinction_Boy").gameObject.SetActive(true);
                UserItem.Find("UserInfo/Distinction_Girl").gameObject.SetActive(false);
            }
            else
            {
                UserItem.Find("UserInfo/Distinction_Girl").gameObject.SetActive(true);
                UserItem.Find("UserInfo/Distinction_Boy").gameObject.SetActive(false);
            }

            Transform LVTextTrans = UserItem.Find("UserInfo/LVText");
            if (LVTextTrans != null)
            {
                LVTextTrans.GetComponent<Text>().text = dwLevel.ToString();
            }

            Transform UserIDTextTrans = UserItem.Find("UserInfo/UserID");
            if (UserIDTextTrans != null)
            {
                UserIDTextTrans.GetComponent<Text>().text = dwUserID.ToString();
            }
        }
    }

    /// <summary>
    /// Shows an incoming invitation: slides the invite panel to (0, 0) over 1 second and enables
    /// Yes and Refuse. It restarts the answer wait with the countdown Text and the sender's ID, and
    /// fills the slot when the sender is in the friend dictionary.
    /// </summary>
    public void OnReceiveFriendPlayTogetherRequest(GameNet.CMD_GL_FriendPlayTogetherRequest pNetInfo)
    {
        if (FriendPlayInviteWin != null)
        {
            FriendPlayInviteWin.SetActive(true);
            FriendPlayInviteWin.transform.Find("Windows").GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 1);
            FriendPlayInviteWin.transform.Find("Windows/UserItem1/YesBtn").gameObject.SetActive(true);
            FriendPlayInviteWin.transform.Find("Windows/UserItem1/RefuseBtn").gameObject.SetActive(true);
            
            Text timeText = FriendPlayInviteWin.transform.Find("Windows/TimeCircle/Time").GetComponent<Text>();

            if (m_friendPlayTogetherHandleWaitCoroutine != null)
            {
                StopCoroutine(m_friendPlayTogetherHandleWaitCoroutine);
                m_friendPlayTogetherHandleWaitCoroutine = null;
            }

            m_friendPlayTogetherHandleWaitCoroutine = HNGameManager.GetInstance.FriendPlayTogetherHandleWait(timeText, pNetInfo.dwSendUserID);

            Transform UserItem1 = FriendPlayInviteWin.transform.Find("Windows/UserItem1");
            if (UserItem1 != null)
            {
                if (GameNet.CGPLobbyMission.GetInstance() == null)
                {
                    Debug.LogError("OnReceiveFriendPlayTogetherRequest: CGPLobbyMission.GetInstance() == null");
                    return;
                }

                Dictionary<uint, GameNet.CGPLobbyMission.FriendShipItemInfo> friendShipItemList = GameNet.CGPLobbyMission.GetInstance().m_listFriendShipInfo;
                if (friendShipItemList.ContainsKey(pNetInfo.dwSendUserID))
                {
                    GameNet.CGPLobbyMission.FriendShipItemInfo item = friendShipItemList[pNetInfo.dwSendUserID];
                    SetFriendPlayInfoUI(UserItem1, item.strNickName, item.wHeadIndex, item.cbGender, item.cbCurLevel, pNetInfo.dwSendUserID);
                }
            }
        }
    }

    /// <summary>
    /// Accepts an incoming invitation whose sender ID is in the label, then stops the answer wait.
    /// TryParse means text that is not a number is only logged and nothing is sent.
    /// </summary>
    public void SendAgreeFriendPlayTogetherRequest(Text txtSendUserID)
    {
        string strSendUserID = txtSendUserID.text;
        uint dwSendUserID = 0;
        if (uint.TryParse(strSendUserID, out dwSendUserID))
        {
            GameNet.CGPLobbyMission.GetInstance().sendHandleFriendPlayTogetherRequest(dwSendUserID, true);

            if (m_friendPlayTogetherHandleWaitCoroutine != null)
            {
                StopCoroutine(m_friendPlayTogetherHandleWaitCoroutine);
                m_friendPlayTogetherHandleWaitCoroutine = null;
            }
        }
        else
        {
            Debug.LogError("SendAgreeFriendPlayTogetherRequest:incorrect txtSendUserID=" + txtSendUserID);
        }
    }

    /// <summary>
    /// Refuses an invitation by ID and stops the answer wait; the Text overload below parses the ID
    /// and calls this method.
    /// </summary>
    public void SendRefuseFriendPlayRequest(uint dwSendUserID)
    {
        GameNet.CGPLobbyMission.GetInstance().sendHandleFriendPlayTogetherRequest(dwSendUserID, false);

        if (m_friendPlayTogetherHandleWaitCoroutine != null)
        {
            StopCoroutine(m_friendPlayTogetherHandleWaitCoroutine);
            m_friendPlayTogetherHandleWaitCoroutine = null;
        }
    }

    public void SendRefuseFriendPlayTogetherRequest(Text txtSendUserID)
    {
        string strSendUserID = txtSendUserID.text;
        uint dwSendUserID = 0;
        if (uint.TryParse(strSendUserID, out dwSendUserID))
        {
            SendRefuseFriendPlayRequest(dwSendUserID);
        }
        else
        {
            Debug.LogError("SendRefuseFriendPlayTogetherRequest:incorrect txtSendUserID=" + txtSendUserID);
        }
    }

    /// <summary>
    /// Handles the invitee's answer, stopping both waits first. When cbAgreed is 1, the team panel
    /// is shown with slot 2's OutBtn, unless the mission's IsPlayTogetherCanceled returns true, in
    /// which case nothing is shown. Any other value slides the team panel to (0, 0) and hides the
    /// invite panel.
    /// </summary>
    public void OnReceiveHandleFriendPlayTogetherRequest(GameNet.CMD_GL_HandleFriendPlayTogetherRequest pNetInfo)
    {
        if (FriendPlayInfoWin != null)
        {
            if (m_friendPlayTogetherRequestWaitCoroutine != null)
            {
                StopCoroutine(m_friendPlayTogetherRequestWaitCoroutine);
                m_friendPlayTogetherRequestWaitCoroutine = null;
            }
            if (m_friendPlayTogetherHandleWaitCoroutine != null)
            {
                StopCoroutine(m_friendPlayTogetherHandleWaitCoroutine);
                m_friendPlayTogetherHandleWaitCoroutine = null;
            }

            if (pNetInfo.cbAgreed == 1)
            {
                bool bCanBePlayedTogether = false;
                if (GameNet.CGPLobbyMission.GetInstance() != null)
                {
                    if (GameNet.CGPLobbyMission.GetInstance().IsPlayTogetherCanceled())
                    {
                        bCanBePlayedTogether = true;
                    }
                }

                if (bCanBePlayedTogether == false)
                {
                    FriendPlayInfoWin.SetActive(true);
                    FriendPlayInfoWin.transform.Find("Windows").GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -120), 1);

                    Transform UserItem2 = FriendPlayInfoWin.transform.Find("Windows/UserItem2");
                    if (UserItem2 != null)
                    {
                        UserItem2.Find("OutBtn").gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                FriendPlayInfoWin.transform.Find("Windows").GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 1);
                HideFriendInvite();
            }
        }
    }

    /// <summary>
    /// Cancels the outgoing invitation on the mission side, stops its wait and slides the team
    /// panel to (0, 0) over 1 second.
    /// </summary>
    public void CancelFriendPlayTogether()
    {
        if (GameNet.CGPLobbyMission.GetInstance() != null)
        {
            GameNet.CGPLobbyMission.GetInstance().CancelFriendPlayTogether();
        }

        if (m_friendPlayTogetherRequestWaitCoroutine != null)
        {
            StopCoroutine(m_friendPlayTogetherRequestWaitCoroutine);
            m_friendPlayTogetherRequestWaitCoroutine = null;
        }

        if (FriendPlayInfoWin != null)
        {
            FriendPlayInfoWin.transform.Find("Windows").GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 1);
        }
    }

    /// <summary>
    /// Calls sendDianZanFriend with 1 for the friend whose ID is in the label;
    /// SendDianZanFriendDown passes 0. Both pass false as the third argument and do nothing when
    /// there is no mission instance.
    /// </summary>
    public void SendDianZanFriendUp(Text txtFriendUserID)
    {
        if (GameNet.CGPLobbyMission.GetInstance() == null)
        {
            return;
        }
        string strFriendUserID = txtFriendUserID.text;
        uint dwFriendUserID = uint.Parse(strFriendUserID);
        GameNet.CGPLobbyMission.GetInstance().sendDianZanFriend(dwFriendUserID, 1, false);
    }

    public void SendDianZanFriendDown(Text txtFriendUserID)
    {
        if (GameNet.CGPLobbyMission.GetInstance() == null)
        {
            return;
        }
        string strFriendUserID = txtFriendUserID.text;
        uint dwFriendUserID = uint.Parse(strFriendUserID);
        GameNet.CGPLobbyMission.GetInstance().sendDianZanFriend(dwFriendUserID, 0, false);
    }

    /// <summary>
    /// Asks the mission to remove the friend whose ID is in the label; uint.Parse throws on text
    /// that is not a number.
    /// </summary>
    public void SendRemvoeFriend(Text txtFriendUserID)
    {
        if (GameNet.CGPLobbyMission.GetInstance() == null)
        {
            return;
        }
        string strFriendUserID = txtFriendUserID.text;
        uint dwFriendUserID = uint.Parse(strFriendUserID);
        GameNet.CGPLobbyMission.GetInstance().sendRemvoeFriend(dwFriendUserID);
    }

    /// <summary>
    /// Searches by ID when the whole input parses as a uint and by nickname otherwise. For example,
    /// "10086" is searched as an ID and "abc" as a nickname, so a nickname made only of digits is
    /// searched as an ID. Empty input is ignored, and after sending, the InputField that owns the
    /// Text is cleared.
    /// </summary>
    public void SendSearchUser(Text txtInput)
    {
        if (GameNet.CGPLobbyMission.GetInstance() == null)
        {
            return;
        }
        if (txtInput.text == string.Empty)
        {
            return;
        }
        string strInput = txtInput.text;
        uint dwInput = 0;
        if (uint.TryParse(strInput, out dwInput))
        {
            GameNet.CGPLobbyMission.GetInstance().sendSearchUserByID(dwInput);
        }
        else
        {
            GameNet.CGPLobbyMission.GetInstance().sendSearchUserByNickName(strInput);
        }

        InputField inputField = txtInput.transform.parent.GetComponent<InputField>();
        if (inputField != null)
        {
            inputField.text = string.Empty;
        }
    }

    /// <summary>
    /// Search result window; its Content holds the UserItem1 template, and its clones are the
    /// result rows.
    /// </summary>
    public GameObject SearchListWin;
    /// <summary>
    /// Opens the result window and rebuilds its rows from the parallel result lists, placed 100
    /// units apart from the template's y, with Content's height set to count × 100. The rows are
    /// not kept in a list; CloseSearchUserResultWin finds them by name.
    /// </summary>
    public void ShowSearchUserResultList(GameNet.CMD_GL_SearchUserResult pNetInfo)
    {
        if (SearchListWin == null)
        {
            Debug.LogError("ShowSearchUserResultList: return because SearchListWin == null");
            return;
        }

        SearchListWin.SetActive(true);

        GameObject Content = SearchListWin.transform.Find("Scroll View/Viewport/Content").gameObject;
        if (Content == null)
        {
            Debug.LogError("ShowSearchUserResultList: return because Content == null");
            return;
        }

        GameObject UserItemTemplate = Content.transform.Find("UserItem1").gameObject;
        if (UserItemTemplate == null)
        {
            Debug.LogError("ShowSearchUserResultList: return because UserItem1 == null");
            return;
        }

        // Old result rows are removed first, so a new search replaces them.
        CloseSearchUserResultWin();
        float y = UserItemTemplate.GetComponent<RectTransform>().anchoredPosition.y;

        int requestCount = pNetInfo.kUserID.Count;
        for (int i = 0; i < requestCount; i++)
        {
            GameObject userItem = GameObject.Instantiate(UserItemTemplate);
            if (userItem != null)
            {
                userItem.transform.SetParent(Content.transform, false);

                RectTransform userItemRectTrans = userItem.GetComponent<RectTransform>();
                Vector3 pos = userItemRectTrans.anchoredPosition;
                pos.y = y;
                userItemRectTrans.anchoredPosition = pos;
                y = y - 100;

                int headIndex = pNetInfo.kHeadIndex[i];
                userItem.transform.Find("UserMask/UserImage").GetComponent<Image>().sprite = UserInfoWin.GetHeadPic(headIndex);
                userItem.transform.Find("UserFrame").GetComponent<Image>().sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(headIndex));
                userItem.transform.Find("UserInfo/NickName").GetComponent<Text>().text = pNetInfo.kNickName[i];
                userItem.transform.Find("UserInfo/UserID").GetComponent<Text>().text = pNetInfo.kUserID[i].ToString();
                userItem.transform.Find("UserInfo/LVText").GetComponent<Text>().text = pNetInfo.kCurLevel[i].ToString(); ;
                if (pNetInfo.kGender[i] == 1)
                {
                    userItem.transform.Find("UserInfo/Distinction_Boy").gameObject.SetActive(true);
                    userItem.transform.Find("UserInfo/Distinction_Girl").gameObject.SetActive(false);
                }
                else
                {
                    userItem.transform.Find("UserInfo/Distinction_Girl").gameObject.SetActive(true);
                    userItem.transform.Find("UserInfo/Distinction_Boy").gameObject.SetActive(false);
                }
                userItem.SetActive(true);
            }
        }

        RectTransform contentRectTrans = Content.transform.GetComponent<RectTransform>();
        contentRectTrans.sizeDelta = new Vector2(contentRectTrans.sizeDelta.x, requestCount * 100);
    }

    public void CloseSearchUserResultWin()
    {
        if (SearchListWin == null)
        {
            Debug.LogError("CloseSearchUserResultWin: return because SearchListWin == null");
            return;
        }

        GameObject Content = SearchListWin.transform.Find("Scroll View/Viewport/Content").gameObject;
        if (Content == null)
        {
            Debug.LogError("CloseSearchUserResultWin: return because Content == null");
            return;
        }
        // Destroys only children named UserItem1(Clone), the default name Instantiate gives copies
        // of UserItem1, so the template remains and the window itself stays active. Iterating from
        // the last child down keeps the indices of children not yet visited valid while
        // DestroyImmediate removes them.
        int childCount = Content.transform.GetChildCount();
        Debug.LogError("CloseSearchUserResultWin called: ChildCount=" + childCount);

        for (int i = childCount - 1; i >= 0; i--)
        {
            Transform childTrans = Content.transform.GetChild(i);
            if (childTrans.name == "UserItem1(Clone)")
            {
                GameObject.DestroyImmediate(childTrans.gameObject);
            }
        }
    }
    #endregion
}
