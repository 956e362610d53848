/*
 * Fills the bundle popup with the reward entries from the first server bundle, then decides
 * whether to run a countdown. ShowSpecialFavorable must run first, because it sets the remaining
 * time and the Status flag. Update reads that flag every frame to write HH:MM:SS on the menu
 * button and the popup, and hides the button once time runs out. The day and the bought flag live
 * in PlayerPrefs, so they survive restarts. HideSpecialFavorable records the purchase and hides
 * every entry point, and ClickPay hands the purchase to EventHandle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameNet;
using System.Text;
using DG.Tweening;

/// <summary>
/// 特惠礼包界面
/// </summary>
public class SpecialFavorable : MonoBehaviour
{
    #region 单例...
    /// <summary>
    /// Cached instance: GetInstance searches the scene only while this is null, and Destroy clears
    /// it so the next access searches again.
    /// </summary>
    static SpecialFavorable _instance = null;
    public static SpecialFavorable GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<SpecialFavorable>();
            }
            return _instance;
        }
    }
    public static void Destroy()
    {
        _instance = null;
    }
    #endregion

    /// <summary>
    ///  首页按钮 ，GameManager/Menu/Btn/SpecialFavorableButton
    /// </summary>
    public GameObject SpecialFavorableButton;

    /// <summary>
    ///  弹窗页面
    /// </summary>
    public GameObject SpecialFavorableWindows;

    /// <summary>
    /// Start of today's one-hour window, read back from PlayerPrefs.
    /// </summary>
    private DateTime FirstLoginOfToday;

    /// <summary>
    /// Time left in the window at the moment of CheckTimeFromNet.LoginTime; Update subtracts
    /// elapsed local time from it.
    /// </summary>
    private TimeSpan RemainTime;

    private EventHandle m_eventHandle;

    /// <summary>
    /// Gates Update, and is true only after ShowSpecialFavorable finds a bundle not yet bought
    /// today.
    /// </summary>
    private bool Status = false;

    void Start () {        
	}

    /// <summary>
    ///  进入后台通讯，是否显示特惠礼包
    /// </summary>    
    public void ShowSpecialFavorable()
    {
        m_eventHandle = GameObject.FindObjectOfType<EventHandle>();
        GlobalUserInfo userInfo = GlobalUserInfo.GetInstance();
        // With no bundle info Status stays false, so Update never shows the button.
        if (userInfo.m_SpecialFavorableDetailInfoList.Count > 0)
        {
            // 取出特惠礼包中的超值礼包信息
            serverSpecialFavorableInfo SpecialFavorableInfo = userInfo.m_SpecialFavorableDetailInfoList[0];

            // 特惠按钮上面的点
            GameObject AP1 = SpecialFavorableWindows.transform.Find("Content/AddPoint1").gameObject;
            GameObject AP2 = SpecialFavorableWindows.transform.Find("Content/AddPoint2").gameObject;

            // shownCount counts the shown reward entries and is also the next sibling index, so shown
            // entries pack to the front in diamond, gold, egg order. For example, with gold and
            // egg only, gold gets index 0, egg gets 1 and shownCount ends at 2.
            int shownCount = 0;
            if (SpecialFavorableInfo.Diamond > 0)
            {
                SpecialFavorableWindows.transform.Find("Content/DiamondObj/ObjImage/Var").GetComponent<Text>().text = "x" + SpecialFavorableInfo.Diamond;
                SpecialFavorableWindows.transform.Find("Content/DiamondObj").gameObject.SetActive(true);
                SpecialFavorableWindows.transform.Find("Content/DiamondObj").SetSiblingIndex(shownCount);
                shownCount++;
            }
            else
            {
                SpecialFavorableWindows.transform.Find("Content/DiamondObj").gameObject.SetActive(false);
            }
            if (SpecialFavorableInfo.Gold > 0)
            {
                SpecialFavorableWindows.transform.Find("Content/GoldObj/ObjImage/Var").GetComponent<Text>().text = "x" + SpecialFavorableInfo.Gold;
                SpecialFavorableWindows.transform.Find("Content/GoldObj").gameObject.SetActive(true);
                SpecialFavorableWindows.transform.Find("Content/GoldObj").SetSiblingIndex(shownCount);
                shownCount++;
            }
            else
            {
                SpecialFavorableWindows.transform.Find("Content/GoldObj").gameObject.SetActive(false);
            }
            if (SpecialFavorableInfo.EggCoin > 0)
            {
                SpecialFavorableWindows.transform.Find("Content/EggObj/ObjImage/Var").GetComponent<Text>().text = "x" + SpecialFavorableInfo.EggCoin;
                SpecialFavorableWindows.transform.Find("Content/EggObj").gameObject.SetActive(true);
                SpecialFavorableWindows.transform.Find("Content/EggObj").SetSiblingIndex(shownCount);
                shownCount++;
            }
            else
            {
                SpecialFavorableWindows.transform.Find("Content/EggObj").gameObject.SetActive(false);
            }
            // The points go between entries. With three entries, moving AP1 to index 1 and then
            // AP2 to 3 gives entry, AP1, entry, AP2, entry. With two entries only AP1 is used, and
            // with one or none both are hidden.
            if (shownCount == 3)
            {//放前面｜  中间   ｜放后面
                AP1.transform.SetSiblingIndex(1);
                AP2.transform.SetSiblingIndex(3);
                AP1.SetActive(true);
                AP2.SetActive(true);
            }
            else if (shownCount == 2)
            {//放前面
                AP1.transform.SetSiblingIndex(1);
                AP1.SetActive(true);
                AP2.SetActive(false);
            }
            else
            {
                AP1.SetActive(false);
                AP2.SetActive(false);
            }

            // A stored day that differs from CheckTimeFromNet.day starts a new day: it records the
            // day, stores this login as the window start and clears the bought flag.
            int day = PlayerPrefs.GetInt("DaySpecialFavorable", 0);
            if (day != CheckTimeFromNet.day)
            {
                PlayerPrefs.SetInt("DaySpecialFavorable", CheckTimeFromNet.day);
                PlayerPrefs.SetString("FirstLoginOfToday", CheckTimeFromNet.LoginTime.ToString());
                PlayerPrefs.SetInt("isBuy", 0);
            }
            else
            {
                // On the same day, an earlier purchase returns before any timing and leaves Status
                // false.
                if (PlayerPrefs.GetInt("isBuy", 0) == 1 )
                {
                    Status = false;
                    return;
                }
            }            
            DateTime.TryParse(
                PlayerPrefs.GetString("FirstLoginOfToday", CheckTimeFromNet.LoginTime.ToString()), out FirstLoginOfToday);
            // For example, a first login at 10:00 and this login at 10:20 give ts of 20 minutes
            // and RemainTime of 40 minutes.
            TimeSpan ts = CheckTimeFromNet.LoginTime.Subtract(FirstLoginOfToday);
            RemainTime = new TimeSpan(0, 1, 0, 0).Subtract(ts);
            Status = true;
        }
        else
        {
            Status = false;
        }
    }

    public void HideSpecialFavorable()
    {
        // Persisted so later ShowSpecialFavorable calls on the same day return early.
        PlayerPrefs.SetInt("isBuy", 1);
        
        Status = false;
        SpecialFavorableButton.SetActive(false);
        SpecialFavorableWindows.SetActive(false);
        // Also hides the matching button on CreateOrJoinRoom when that instance exists.
        if (CreateOrJoinRoom.GetInstance != null)
        {
            CreateOrJoinRoom.GetInstance.SpecialFavorableButton.SetActive(false);
            CreateOrJoinRoom.GetInstance.SpecialFavorableButton.SetActive(false);
        }
        
    }
    
    void Update()
	{
        if (Status && SpecialFavorableButton != null && SpecialFavorableWindows != null)
        {
            // Local time elapsed since CheckTimeFromNet.LocalTime. With RemainTime at 40 minutes
            // and 5 minutes elapsed, the text reads 00:35:00.
            TimeSpan ts = DateTime.Now - CheckTimeFromNet.LocalTime;
            TimeSpan ts2 = RemainTime- ts;

            // CompareTo returns 1 only for a strictly positive span. At zero or below the button
            // hides, the popup text keeps its last value, and Status stays true, so this check
            // repeats every frame.
            if (ts2.CompareTo(new TimeSpan(0, 0, 0)) == 1)
            {
                SpecialFavorableButton.gameObject.SetActive(true);
                SpecialFavorableButton.transform.Find("RemainTime").GetComponent<Text>().text = ts2.Hours.ToString("00") + ":" + ts2.Minutes.ToString("00") + ":" + ts2.Seconds.ToString("00");
                SpecialFavorableWindows.transform.Find("RemainTime").GetComponent<Text>().text = ts2.Hours.ToString("00") + ":" + ts2.Minutes.ToString("00") + ":" + ts2.Seconds.ToString("00");
            }
            else
            {
                SpecialFavorableButton.gameObject.SetActive(false);
            }
        }

	}

    public void ClickPay()
    {
        // The amount passed is always 0, and the call carries the SpecialFavorable product type.
        int CurMoney = 0;
        // Looks up EventHandle here if ShowSpecialFavorable has not set it yet.
        if (m_eventHandle == null)
        {
            m_eventHandle = GameObject.FindObjectOfType<EventHandle>();
        }
        m_eventHandle.onPay(CurMoney, EventHandle.ProductType.SpecialFavorable);
    }
}
