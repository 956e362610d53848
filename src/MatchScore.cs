/*
 * Shows leaderboards for ten board kinds, each pairing a period (daily, weekly or all-time) with a
 * measure (catches, survive time, popularity or experience). Toggle clicks go to ClickToggle,
 * which maps the selected pair to a RankBoardType and hands it to CheckDate. CheckDate either
 * redraws from the cached result for that board or asks GameNet.UserInfo to query the server. A
 * result passed to SaveTopPlayerInfo is cached per board and drawn by CreateTopPlayersListView,
 * which fills the fixed top-three rows, a pooled list for the rest, and the player's own row.
 * Update keeps the column title pinned while the list scrolls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using DG.Tweening;
using GameNet;

public class MatchScore : MonoBehaviour
{
	/// <summary>
	/// Values are cast to and from the byte cbRankBoardType of each result, so their order must
	/// match the numbering in that field; MaxTypeNum only marks the count.
	/// </summary>
	public enum RankBoardType
	{
		Exp,
		Kill,
		DailyKill,
		WeeklyKill,
		SurviveTime,
		DailySurviveTime,
		WeeklySurviveTime,
		LoveLiness,
		DailyLoveLiness,
		WeeklyLoveLiness,
		MaxTypeNum,
	};
    /// <summary>
    /// Update moves Title between ViewPort and Content; ViewPortPos and ContentPos are its anchored
    /// positions in each of those parents.
    /// </summary>
    private GameObject ViewPort;
    private GameObject Content;
    private GameObject Title;
    private Vector2 ViewPortPos;
    private Vector2 ContentPos;
    /// <summary>
    /// Rank badge sprites: entries 0 to 2 are the top-three badges, and entry 3 is the plain badge
    /// drawn behind a printed rank number.
    /// </summary>
    private Sprite[] NumSprite;
    /// <summary>
    /// Pool of rows for rank four and below. Rows are reused across redraws and the pool only
    /// grows; nothing here destroys them.
    /// </summary>
    private List<GameObject> m_infoItemObjList = new List<GameObject>();
    public GameObject RankingAwardBtn;
    public GameObject RankingRewardTips;
    public Toggle TimeDailyToggle;
    public Toggle TimeWeeklyToggle;
    public Toggle TimeTotalToggle;
    public Toggle TypeExpToggle;
    public Toggle TypeKillToggle;
    public Toggle TypeSurviveToggle;
    public Toggle TypeLoveLinessToggle;
    public Text Type;
    /// <summary>
    /// Last result seen for each board, written by SaveTopPlayerInfo and read by CheckDate as a
    /// cache.
    /// </summary>
    CMD_GP_TopPlayersInfoResult pExpTopPlayersInfoResult;
    CMD_GP_TopPlayersInfoResult pKillTopPlayersInfoResult;
    CMD_GP_TopPlayersInfoResult pDailyKillTopPlayersInfoResult;
    CMD_GP_TopPlayersInfoResult pWeeklyKillTopPlayersInfoResult;
    CMD_GP_TopPlayersInfoResult pSurviveTopPlayersInfoResult;
    CMD_GP_TopPlayersInfoResult pDailySurviveTopPlayersInfoResult;
    CMD_GP_TopPlayersInfoResult pWeeklySurviveTopPlayersInfoResult;
    CMD_GP_TopPlayersInfoResult pLoveLinessTopPlayersInfoResult;
    CMD_GP_TopPlayersInfoResult pDailyLoveLinessTopPlayersInfoResult;
    CMD_GP_TopPlayersInfoResult pWeeklyLoveLinessTopPlayersInfoResult;

    public void QueryAndShow()
    {
    }
    // Start is called before the first frame update
    void Start()
    {
        // Switching each toggle off and then on forces a value change, so onValueChanged listeners
        // run even when the scene already had them on; the starting view is the daily catch board.
        TimeDailyToggle.isOn = false;
        TypeKillToggle.isOn = false;
        TimeDailyToggle.isOn = true;
        TypeKillToggle.isOn = true;
        ViewPort = gameObject.transform.Find("Scroll View/Viewport").gameObject;
        Content = ViewPort.transform.Find("Content").gameObject;
        Title = Content.transform.Find("Title").gameObject;
        // The pinned position keeps the title's x and uses y -21 inside the viewport; ContentPos
        // keeps its layout position inside Content.
        ViewPortPos = new Vector2(Title.GetComponent<RectTransform>().anchoredPosition.x, -21);
        ContentPos = Title.GetComponent<RectTransform>().anchoredPosition;
        // Loads Rank0 to Rank3 from Resources into the four badge slots.
        NumSprite = new Sprite[4];
        for (int i = 0; i < NumSprite.Length; i++)
        {
            NumSprite[i] = Resources.Load<Sprite>("UI/MatchBoard/Rank" + i);
        }
        // The all-time period toggle is shown only when the global user data flag
        // bIsOpenTotalRankBoard is set.
        TimeTotalToggle.gameObject.SetActive(GameNet.GlobalUserInfo.GetInstance().GetGlobalUserData().bIsOpenTotalRankBoard);
    }

    // Update is called once per frame
    void Update()
    {
        // Once Content has scrolled up past 247 units, the title is reparented to the viewport and
        // made opaque so it stays in view. Otherwise it goes back into Content with alpha 0. Its
        // RGB is kept either way.
        Color color = Title.GetComponent<Image>().color;
        if (Content.GetComponent<RectTransform>().anchoredPosition.y > 247)
        {
            Title.transform.SetParent(ViewPort.transform);
            Title.GetComponent<RectTransform>().anchoredPosition = ViewPortPos;
            Title.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1);
        }
        else
        {
            Title.transform.SetParent(Content.transform);
            Title.GetComponent<RectTransform>().anchoredPosition = ContentPos;
            Title.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0);
        }

    }

    /// <summary>
    /// Picks the cached result for the board and decides from its UpdateTime whether to show it
    /// again. Any other value, such as MaxTypeNum, returns without drawing or querying.
    /// </summary>
    public void CheckDate(RankBoardType rankBoardType)
    {
        DateTime tNowTime = DateTime.Now;
        CMD_GP_TopPlayersInfoResult topPlayersInfoResult;
        switch (rankBoardType)
        {
            case RankBoardType.Exp:
                topPlayersInfoResult = pExpTopPlayersInfoResult;
                break;
            case RankBoardType.Kill:
                topPlayersInfoResult = pKillTopPlayersInfoResult;
                break;
            case RankBoardType.DailyKill:
                topPlayersInfoResult = pDailyKillTopPlayersInfoResult;
                break;
            case RankBoardType.WeeklyKill:
                topPlayersInfoResult = pWeeklyKillTopPlayersInfoResult;
                break;
            case RankBoardType.SurviveTime:
                topPlayersInfoResult = pSurviveTopPlayersInfoResult;
                break;
            case RankBoardType.DailySurviveTime:
                topPlayersInfoResult = pDailySurviveTopPlayersInfoResult;
                break;
            case RankBoardType.WeeklySurviveTime:
                topPlayersInfoResult = pWeeklySurviveTopPlayersInfoResult;
                break;
            case RankBoardType.LoveLiness:
                topPlayersInfoResult = pLoveLinessTopPlayersInfoResult;
                break;
            case RankBoardType.DailyLoveLiness:
                topPlayersInfoResult = pDailyLoveLinessTopPlayersInfoResult;
                break;
            case RankBoardType.WeeklyLoveLiness:
                topPlayersInfoResult = pWeeklyLoveLinessTopPlayersInfoResult;
                break;
            default:
                return;
        }

        // Reuse needs the same calendar day as the local clock. In the same hour the cache is
        // shown directly; in the hour before, the minute test applies. Stored at 14:50 and now
        // 15:10 gives 10 + 60 - 50 = 20, which is under 60, so the cache is shown. Stored at 14:10
        // and now 15:20 gives 70, so the server is queried.
        GameNet.systemtime time = topPlayersInfoResult.UpdateTime;
        if (time.wYear == tNowTime.Year && time.wMonth == tNowTime.Month && time.wDay == tNowTime.Day)
        {
            if (time.wHour == tNowTime.Hour)
            {
                CreateTopPlayersListView(topPlayersInfoResult);
                return;
            }
            else if (time.wHour + 1 == tNowTime.Hour && (tNowTime.Minute + 60 - time.wMinute) < 60)
            {
                CreateTopPlayersListView(topPlayersInfoResult);
                return;
            }
        }
        // Reached when the day differs, the hour is neither this one nor the one before, or the
        // minute test fails; the cache slot itself is not changed here.
        GameNet.UserInfo.getInstance().queryTopPlayersInfo(this, rankBoardType);
    }
    /// <summary>
    /// Shared handler for all period and type toggles. It reads the state of every toggle, not
    /// which one fired, so the same pair always selects the same board.
    /// </summary>
    public void ClickToggle(bool isOn)
    {
        // Calls with isOn false are ignored, so turning a toggle off never plays a sound or starts
        // a query.
        if (!isOn)
        {
            return;
        }
        if (HNGameManager.GetInstance != null)
        {
            HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SECOND_LEVEL_MENU_BUTTON);
        }
        if (TimeDailyToggle.isOn || TimeWeeklyToggle.isOn)
        {
            RankingAwardBtn.SetActive(true);
            // Daily and weekly boards have no experience variant in RankBoardType. The experience
            // toggle is therefore hidden, and if it was selected the choice moves to catches.
            if (TypeExpToggle.gameObject.activeSelf)
            {
                TypeExpToggle.gameObject.SetActive(false);
                if (TypeExpToggle.isOn)
                {
                    TypeKillToggle.isOn = true;
                    TypeExpToggle.isOn = false;
                }
            }
            if (TimeDailyToggle.isOn)
            {
                // The award button caption switches between the daily and weekly reward labels.
                RankingAwardBtn.transform.Find("Text").GetComponent<Text>().text = "日榜奖励";
                if (TypeKillToggle.isOn)
                {
                    CheckDate(RankBoardType.DailyKill);
                }
                else if (TypeSurviveToggle.isOn)
                {
                    CheckDate(RankBoardType.DailySurviveTime);
                }
                else if (TypeLoveLinessToggle.isOn)
                {
                    CheckDate(RankBoardType.DailyLoveLiness);
                }
            }
            else if (TimeWeeklyToggle.isOn)
            {
                RankingAwardBtn.transform.Find("Text").GetComponent<Text>().text = "周榜奖励";
                if (TypeKillToggle.isOn)
                {
                    CheckDate(RankBoardType.WeeklyKill);
                }
                else if (TypeSurviveToggle.isOn)
                {
                    CheckDate(RankBoardType.WeeklySurviveTime);
                }
                else if (TypeLoveLinessToggle.isOn)
                {
                    CheckDate(RankBoardType.WeeklyLoveLiness);
                }
            }
        }
        else if (TimeTotalToggle.isOn)
        {
            // The all-time period has no reward button and brings the experience toggle back.
            RankingAwardBtn.SetActive(false);
            TypeExpToggle.gameObject.SetActive(true);
            if (TypeKillToggle.isOn)
            {
                CheckDate(RankBoardType.Kill);
            }
            else if (TypeSurviveToggle.isOn)
            {
                CheckDate(RankBoardType.SurviveTime);
            }
            else if (TypeLoveLinessToggle.isOn)
            {
                CheckDate(RankBoardType.LoveLiness);
            }
            else if (TypeExpToggle.isOn)
            {
                CheckDate(RankBoardType.Exp);
            }
        }
    }
    /// <summary>
    /// Stores the result in the cache slot named by its own cbRankBoardType, then redraws from it.
    /// A type outside the enum is still drawn but is not cached.
    /// </summary>
    public void SaveTopPlayerInfo(CMD_GP_TopPlayersInfoResult topPlayersInfoResult)
    {
        
        switch ((RankBoardType)topPlayersInfoResult.cbRankBoardType)
        {
            case RankBoardType.Exp:
                pExpTopPlayersInfoResult = topPlayersInfoResult;
                break;
            case RankBoardType.Kill:
                pKillTopPlayersInfoResult = topPlayersInfoResult;
                break;
            case RankBoardType.DailyKill:
                pDailyKillTopPlayersInfoResult = topPlayersInfoResult;
                break;
            case RankBoardType.WeeklyKill:
                pWeeklyKillTopPlayersInfoResult = topPlayersInfoResult;
                break;
            case RankBoardType.SurviveTime:
                pSurviveTopPlayersInfoResult = topPlayersInfoResult;
                break;
            case RankBoardType.DailySurviveTime:
                pDailySurviveTopPlayersInfoResult = topPlayersInfoResult;
                break;
            case RankBoardType.WeeklySurviveTime:
                pWeeklySurviveTopPlayersInfoResult = topPlayersInfoResult;
                break;
            case RankBoardType.LoveLiness:
                pLoveLinessTopPlayersInfoResult = topPlayersInfoResult;
                break;
            case RankBoardType.DailyLoveLiness:
                pDailyLoveLinessTopPlayersInfoResult = topPlayersInfoResult;
                break;
            case RankBoardType.WeeklyLoveLiness:
                pWeeklyLoveLinessTopPlayersInfoResult = topPlayersInfoResult;
                break;
        }
        ResetTopPlayersListView();
        CreateTopPlayersListView(topPlayersInfoResult);
    }

    public void ResetTopPlayersListView()
    {
    }

    /// <summary>
    /// Draws one result: the update time, the type caption, the player's own row, ranks one to
    /// three in the fixed objects Infos1 to Infos3, and later ranks in pooled copies of the Infos
    /// and Infos_C templates spaced 70 units apart. Returns early without drawing if the content or
    /// either template is missing.
    /// </summary>
    public void CreateTopPlayersListView(CMD_GP_TopPlayersInfoResult topPlayersInfoResult)
    {
        TopPlayersInfoItem[] TopPlayersInfoItems = topPlayersInfoResult.TopPlayersInfoItems;
        Debug.Log("MatchScore:CreateTopPlayersListView:wItemCount=" + TopPlayersInfoItems.Length);
        Transform topPlayersInfoList = gameObject.transform.Find("Scroll View/Viewport/Content");
        if (topPlayersInfoList == null)
        {
            return;
        }
        Transform topPlayersInfoItem = topPlayersInfoList.Find("Infos");
        if (topPlayersInfoItem == null)
        {
            return;
        }
        Transform topPlayersInfoItem_C = topPlayersInfoList.Find("Infos_C");
        if (topPlayersInfoItem_C == null)
        {
            return;
        }
        Text UpdateText = transform.Find("UpdateTime").GetComponent<Text>();
        UpdateText.text = "最后更新时间: " + ReturnTime(topPlayersInfoResult.UpdateTime);
        // Infos_me always shows the local player's own name, level, head and current value from
        // GameNet.UserInfo, not the figure stored in the ranking.
        GameObject infoItemObj = gameObject.transform.Find("Infos_me").gameObject;
        SetNameInfo(infoItemObj, GameNet.UserInfo.getInstance().getUserNicName());
        SetLevelInfo(infoItemObj, GameNet.UserInfo.getInstance().getLevel());
        // The UnitString chosen here is also the suffix for every ranked row below, so the
        // player's row and the list share units.
        string UnitString = string.Empty;
        switch ((RankBoardType)topPlayersInfoResult.cbRankBoardType)
        {
            case RankBoardType.Exp:
                UnitString = string.Empty;
                SetValueInfo(infoItemObj, GameNet.UserInfo.getInstance().getExp(), UnitString);
                Type.text = "经验值";
                break;
            case RankBoardType.Kill:
                UnitString = "人";
                SetValueInfo(infoItemObj, GameNet.UserInfo.getInstance().getKillCount(), UnitString);
                Type.text = "抓住人数";
                break;
            case RankBoardType.DailyKill:
                UnitString = "人";
                SetValueInfo(infoItemObj, GameNet.UserInfo.getInstance().getTodayKillCount(), UnitString);
                Type.text = "抓住人数";
                break;
            case RankBoardType.WeeklyKill:
                UnitString = "人";
                SetValueInfo(infoItemObj, GameNet.UserInfo.getInstance().getThisWeekKillCount(), UnitString);
                Type.text = "抓住人数";
                break;
            case RankBoardType.SurviveTime:
                UnitString = "秒";
                SetValueInfo(infoItemObj, GameNet.UserInfo.getInstance().getSurviveTime(), UnitString);
                Type.text = "生存时间";
                break;
            case RankBoardType.DailySurviveTime:
                UnitString = "秒";
                SetValueInfo(infoItemObj, GameNet.UserInfo.getInstance().getTodaySurviveTime(), UnitString);
                Type.text = "生存时间";
                break;
            case RankBoardType.WeeklySurviveTime:
                UnitString = "秒";
                SetValueInfo(infoItemObj, GameNet.UserInfo.getInstance().getThisWeekSurviveTime(), UnitString);
                Type.text = "生存时间";
                break;
            case RankBoardType.LoveLiness:
                UnitString = "点";
                SetValueInfo(infoItemObj, GameNet.UserInfo.getInstance().getLoveLiness(), UnitString);
                Type.text = "人气值";
                break;
            case RankBoardType.DailyLoveLiness:
                UnitString = "点";
                SetValueInfo(infoItemObj, GameNet.UserInfo.getInstance().getTodayLoveLiness(), UnitString);
                Type.text = "人气值";
                break;
            case RankBoardType.WeeklyLoveLiness:
                UnitString = "点";
                SetValueInfo(infoItemObj, GameNet.UserInfo.getInstance().getThisWeekLoveLiness(), UnitString);
                Type.text = "人气值";
                break;
        }

        SetHeadImage(infoItemObj, GameNet.UserInfo.getInstance().getHeadIndex());
        infoItemObj.SetActive(true);
        // Pooled rows start at the Infos template's y, and each further row sits fPosOffsetY
        // lower.
        float fBottomPosY = topPlayersInfoItem.GetComponent<RectTransform>().anchoredPosition.y;
        float fPosOffsetY = 70;

        int nRankTopCount = 3;
        // For example, 10 entries give iCreateCount 10 - 3 = 7 pooled rows, while 2 entries give
        // 0, so only the top slots are used.
        int iCreateCount = (TopPlayersInfoItems.Length >= nRankTopCount ? TopPlayersInfoItems.Length - nRankTopCount : 0);
        topPlayersInfoList.GetComponent<RectTransform>().sizeDelta = new Vector3(0, 0, fPosOffsetY * TopPlayersInfoItems.Length);

        // Every pooled row is hidden first, so rows left from a longer earlier list do not stay
        // visible.
        for (int i = 0; i < m_infoItemObjList.Count; i++)
        {
            m_infoItemObjList[i].SetActive(false);
        }
        if(m_infoItemObjList.Count < iCreateCount)
        {
            for (int i = m_infoItemObjList.Count; i < iCreateCount; ++i)
            {
                GameObject itemObj = null;
                // Even pool indexes copy Infos and odd ones copy Infos_C, giving alternating row
                // styles. The pattern is tied to the index, so it holds as the pool is reused.
                if (i % 2 == 0)
                {
                    itemObj = Instantiate(topPlayersInfoItem.gameObject);
                }
                else
                {
                    itemObj = Instantiate(topPlayersInfoItem_C.gameObject);
                }
                itemObj.transform.SetParent(topPlayersInfoList);
                itemObj.transform.localPosition = Vector3.zero;
                itemObj.transform.localScale = topPlayersInfoItem.localScale;
                // New rows start hidden and are shown only when the fill loop below assigns them
                // an entry.
                itemObj.SetActive(false);
                m_infoItemObjList.Add(itemObj);
            }
        }

        bool bHasMe = false;
        uint dwUserID = GameNet.UserInfo.getInstance().getUserID();
        // Finds the player's place by user ID; the array index is the zero-based rank. Index 1
        // shows badge Rank1 and hides the number. Index 5 shows the plain badge with the number 6.
        for (int i = 0; i < TopPlayersInfoItems.Length; i++)
        {
            if (dwUserID == TopPlayersInfoItems[i].dwUserID)
            {
                if (i < nRankTopCount)
                {
                    infoItemObj.transform.Find("RankingBack").GetComponent<Image>().sprite = NumSprite[i];
                    infoItemObj.transform.Find("NumInfo").gameObject.SetActive(false);
                }
                else
                {
                    SetNumInfo(infoItemObj, i);
                    infoItemObj.transform.Find("RankingBack").GetComponent<Image>().sprite = NumSprite[nRankTopCount];
                    infoItemObj.transform.Find("NumInfo").gameObject.SetActive(true);
                }
                bHasMe = true;
                break;
            }
        }
        // Out is shown when the player is not in the returned list, and in that case the rank
        // number is hidden too.
        infoItemObj.transform.Find("Out").gameObject.SetActive(!bHasMe);
        if (!bHasMe)
        {
            infoItemObj.transform.Find("NumInfo").gameObject.SetActive(false);
        }

        // All three top slots are hidden first, then only as many as there are entries are filled,
        // so a one-entry list leaves Infos2 and Infos3 hidden.
        for (int i = 0; i < nRankTopCount; ++i)
        {
            GameObject rankTopObj = topPlayersInfoList.Find("Infos" + (i + 1)).gameObject;
            rankTopObj.SetActive(false);
        }
        for (int i = 0; i < (TopPlayersInfoItems.Length < nRankTopCount ? TopPlayersInfoItems.Length: nRankTopCount); ++i)
        {
            GameObject rankTopObj = topPlayersInfoList.Find("Infos" + (i + 1)).gameObject;
            TopPlayersInfoItem tTopPlayersInfo = TopPlayersInfoItems[i];
            // Nicknames go through GBToUtf8 before display.
            SetNameInfo(rankTopObj, GameNet.GlobalUserInfo.GBToUtf8(tTopPlayersInfo.strNickName));
            SetLevelInfo(rankTopObj, tTopPlayersInfo.cbCurLevel);
            SetValueInfo(rankTopObj, tTopPlayersInfo.iValue, UnitString);
            SetHeadImage(rankTopObj, tTopPlayersInfo.wHeadIndex);
            rankTopObj.SetActive(true);
        }
        // Each pass fills pool row i with the entry at index i + 3 (rank i + 4) and lowers
        // Content's bottom edge by one row height, extending the scrollable area. The earlier step
        // has already grown the pool to at least this many rows.
        for (int i = 0; i < TopPlayersInfoItems.Length - nRankTopCount; ++i)
        {
            GameObject itemObj = m_infoItemObjList[i];
            if (itemObj == null)
            {
                continue;
            }
            itemObj.SetActive(true);
            TopPlayersInfoItem tInfo = TopPlayersInfoItems[i + nRankTopCount];
            SetNumInfo(itemObj, i + nRankTopCount);
            SetNameInfo(itemObj, GameNet.GlobalUserInfo.GBToUtf8(tInfo.strNickName));
            SetLevelInfo(itemObj, tInfo.cbCurLevel);
            SetValueInfo(itemObj, tInfo.iValue, UnitString);
            SetHeadImage(itemObj, tInfo.wHeadIndex);
			Vector3 pos = topPlayersInfoItem.GetComponent<RectTransform>().anchoredPosition;
            pos.y = fBottomPosY;
            itemObj.GetComponent<RectTransform>().anchoredPosition = pos;
            fBottomPosY -= fPosOffsetY;
            Vector2 offsetMin = topPlayersInfoList.GetComponent<RectTransform>().offsetMin;
            offsetMin.y = offsetMin.y - fPosOffsetY;
            topPlayersInfoList.GetComponent<RectTransform>().offsetMin = offsetMin;
        }
        // Four more row heights of space are added below the last row.
        topPlayersInfoList.GetComponent<RectTransform>().offsetMin -= new Vector2(0, fPosOffsetY * 4);
        topPlayersInfoList.gameObject.SetActive(true);
        // The Infos template itself stays hidden; only its copies are shown.
        topPlayersInfoItem.gameObject.SetActive(false);
        // Reparenting away and back places Title last among Content's children, so it draws above
        // the rows just added.
        Title.transform.SetParent(ViewPort.transform);
        Title.transform.SetParent(Content.transform);
        gameObject.transform.Find("Scroll View/Viewport/Content").gameObject.SetActive(true);
        gameObject.transform.Find("Infos_me").gameObject.SetActive(true);
    }
    /// <summary>
    /// Takes a zero-based index and prints it one-based. Like the other setters, it leaves a row
    /// alone if the child is missing.
    /// </summary>
    private void SetNumInfo(GameObject infoItemObj, int Num)
    {
        Transform NumInfo = infoItemObj.transform.Find("NumInfo");
        if (NumInfo != null)
        {
            NumInfo.GetComponent<Text>().text = Convert.ToString(Num + 1);
        }
    }
    /// <summary>
    /// Picture and frame both come from headIndex through UserInfoWin, with the frame index derived
    /// by UserInfoWin.ReturnFrameIndex. Setting overrideSprite leaves the prefab's own sprite
    /// assigned underneath.
    /// </summary>
    private void SetHeadImage(GameObject infoItemObj, int headIndex)
    {
        int nFrameIndex = 0;

        Transform UserImage = infoItemObj.transform.Find("User/MaskImage/UserImage");
        if (UserImage != null)
        {
            UserImage.GetComponent<Image>().overrideSprite = UserInfoWin.GetHeadPic(headIndex);
        }
        Transform Frame = infoItemObj.transform.Find("User/Frame");
        if (Frame != null)
        {
            Frame.GetComponent<Image>().overrideSprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(headIndex));
        }
    }
    private void SetNameInfo(GameObject infoItemObj, string name)
    {
        Transform NameInfo = infoItemObj.transform.Find("NameInfo");
        if (NameInfo != null)
        {
            NameInfo.GetComponent<Text>().text = name;
        }
    }
    private void SetValueInfo(GameObject infoItemObj, long Value, string unit)
    {
        Transform ValueInfo = infoItemObj.transform.Find("ValueInfo");
        if (ValueInfo != null)
        {
            // The value is printed without separators and the unit follows directly.
            ValueInfo.GetComponent<Text>().text = Value.ToString() + unit;
        }
    }
    private void SetLevelInfo(GameObject infoItemObj, byte Level)
    {
        Transform LevelInfo = infoItemObj.transform.Find("LevelInfo");
        if (LevelInfo != null)
        {
            LevelInfo.GetComponent<Text>().text = Level + string.Empty;
        }
    }
    /// <summary>
    /// Fields are printed without zero padding, so minute 5 and second 3 appear as 5 and 3.
    /// </summary>
    public string ReturnTime(systemtime time)
    {
        return string.Format(
            "{0}.{1}.{2} {3}:{4}:{5}", time.wYear, time.wMonth, time.wDay, time.wHour, time.wMinute, time.wSecond);
    }
    /// <summary>
    /// Maps 1 to 6 to the Monday through Saturday characters and 7 to the Sunday character. Any
    /// other value, including 0, returns the prefix alone.
    /// </summary>
    public string ReturnDayOfWeek(systemtime time)
    {
        string Str;
        switch (time.wDayOfWeek)
        {
            case 1:
                Str = "一";
                break;
            case 2:
                Str = "二";
                break;
            case 3:
                Str = "三";
                break;
            case 4:
                Str = "四";
                break;
            case 5:
                Str = "五";
                break;
            case 6:
                Str = "六";
                break;
            case 7:
                Str = "日";
                break;
            default:
                Str = string.Empty;
                break;
        }
        return "星期" + Str;
    }
    /// <summary>
    /// Fills the reward tips for the current period and shows them, as four reward lines plus a
    /// settlement note. With the all-time period on, the texts from the last daily or weekly view
    /// are left as they were.
    /// </summary>
    public void ClickRankingBtn()
    {
        HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_BUTTON_CLICK);
        if (TimeDailyToggle.isOn)
        {
            RankingRewardTips.transform.Find("RewardText").GetComponent<Text>().text = "x10\nx800\nx300\nx100";
            RankingRewardTips.transform.Find("Text").GetComponent<Text>().text = "提示：每日零点结算";
        }
        else if (TimeWeeklyToggle.isOn)
        {
            RankingRewardTips.transform.Find("RewardText").GetComponent<Text>().text = "x50\nx4000\nx1500\nx500";
            RankingRewardTips.transform.Find("Text").GetComponent<Text>().text = "提示：每周一凌晨结算";
        }
        RankingRewardTips.SetActive(true);
    }
}
