/*
 * Runs the limited-time level-up panel: a countdown to the activity's end and a vertical list of
 * reward rows built from reused prefab copies. Start takes the end time from the player data and a
 * reference time, requests limited-time completion from the server, and shows placeholder text.
 * Update then recomputes the remaining time every frame and rewrites the countdown. Once Start has
 * run, OnEnable rebuilds the list through ContentInit, where each row shows its rewards, progress
 * and claim state. A reached row's button sends a claim request with its index.
 */
using UnityEngine;
using UnityEngine.UI;
using GameNet;
using System;

public class LimitToLevelUpAward : MonoBehaviour
{

    public GameObject LimitTime;
    public GameObject LevelUpObj;//初始化升级奖励数据的预设
    public GameObject Content;//存放下面多个奖励预设的容器
    //定义服务器时间和网络时间对象
    systemtime serverSystemtime;
    /// <summary>
    /// Captured once in Start; Update subtracts the device's current clock from it every frame.
    /// </summary>
    DateTime localDateTime;
    //定义字符串
    string str;
    private static LimitToLevelUpAward _instance;
    /// <summary>
    /// Same lazy lookup as a scene search on first use or after the cached object is destroyed;
    /// returns null if none exists.
    /// </summary>
    public static LimitToLevelUpAward GetInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<LimitToLevelUpAward>();
        }
        return _instance;
    }

    // Use this for initialization
    void Start()
    {
        //服务器时间对象赋值
        GlobalUserInfo _globaluserinfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData Data = _globaluserinfo.GetGlobalUserData();
        serverSystemtime = Data.ActivityEndTime;
        //网络时间对象
        localDateTime = CheckTimeFromNet.LocalTime;
        //查询限时升级的领取情况, 其结果显示列表内容
        UserInfo.getInstance().QueryCompleteDegree(2);
        isStart = true;

        // Fixed placeholder, replaced by the computed countdown on the first Update.
        LimitTime.transform.Find("Text").GetComponent<Text>().text = "距离活动结束还有<color=red>" + 7 + "</color>天";
    }

    /// <summary>
    /// Both times are rebuilt from their separate fields each frame, and the DateTime constructor
    /// throws if any field is out of range, such as a zero month. The remaining time is end minus
    /// network time, plus the captured reference minus the device clock. With 2 hours to the end
    /// and a reference 10 minutes behind the clock, the result is 1 hour 50 minutes.
    /// </summary>
    void Update()
    {
        //每帧获取时间对象
        DateTime newLocalTime = new System.DateTime(CheckTimeFromNet.year, CheckTimeFromNet.mouth, CheckTimeFromNet.day, CheckTimeFromNet.hour, CheckTimeFromNet.min, CheckTimeFromNet.sec);
        //存放活动的结束时间
        DateTime ActivityEndTime = new System.DateTime(serverSystemtime.wYear, serverSystemtime.wMonth, serverSystemtime.wDay, serverSystemtime.wHour, serverSystemtime.wMinute, serverSystemtime.wSecond);
        //计算 服务器活动结束时间和本地服务器时间的差值
        TimeSpan timeSpan = ActivityEndTime - newLocalTime;
        //计算 客户端时间和服务器时间的差值
        TimeSpan span = localDateTime - DateTime.Now;

        //相比较计算剩余活动时间
        timeSpan = timeSpan + span;

        // Rebuilt from scratch every frame so no text from the previous frame carries over.
        str = string.Empty;
        str += "距离活动结束还有";
        // With a day or more left, only whole days are shown, e.g. 1 day 23 hours reads as 1 day,
        // since TimeSpan parts truncate toward zero.
        if (timeSpan.Days > 0)
        {
            str += "<color=red>" + timeSpan.Days + "</color>" + "天";
        }
        else if (timeSpan.Days == 0)
        {
            // Under a day, each of hours, minutes and seconds appears only when positive, so 2
            // hours 0 minutes 15 seconds shows just hours and seconds.
            if (timeSpan.Hours > 0)
            {
                str += "<color=red>" + timeSpan.Hours + "</color>" + "小时";
            }
            if (timeSpan.Minutes > 0)
            {
                str += "<color=red>" + timeSpan.Minutes + "</color>" + "分钟";
            }
            if (timeSpan.Seconds > 0)
            {
                str += "<color=red>" + timeSpan.Seconds + "</color>" + "秒";
            }
        }

        // Checked last so it replaces any partial text; a span of -30 minutes has zero Days,
        // appends nothing above and ends up here.
        if (timeSpan < TimeSpan.Zero )
        {
            str = "活动已经结束";
        }

        LimitTime.transform.Find("Text").GetComponent<Text>().text = str;
    }

    /// <summary>
    /// Static, so after any instance's Start it stays true for later instances; on first activation
    /// OnEnable runs before Start and skips the rebuild.
    /// </summary>
    static bool isStart = false;
    //这个脚本被禁用重新打开时，执行OnEnable事件方法
    void OnEnable()
    {

        if (isStart)
        {
            ContentInit();
        }

    }

    
    //初始化列表，根据玩家数据对象来确定是否可领取，不能领取，已领取
    public void ContentInit()
    {
        GlobalUserInfo _globaluserinfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData Data = _globaluserinfo.GetGlobalUserData();//获取玩家数据对象
        GameObject obj = null;

        float originalLength = LevelUpObj.transform.Find("BackGround").rectTransform().rect.width;//背景图原始长度
        // Rows are spaced by this full height plus 20.
        float originalHeight = LevelUpObj.transform.Find("BackGround").rectTransform().rect.height;//背景图原始高度

        // The container height is count times (row height + 20) plus 20 of padding, e.g. 5 rows of
        // height 100 give 620.
        Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, HNGameManager.Activities.LimitToLevelUpList.Count * (originalHeight + 20) + 20);//根据列表的长度设置容器的长度
        //HNGameManager.Activities.LimitToLevelUpList.Count表示列表的长度

        //包含宝箱，获得钻石奖励数量，等级，进度
        Text Level = null;


        Text Gold = null;
        Text Card = null;
        Text Diamond = null;
        Text completeDegree = null;//进度

        Button receiveBtn = null;//按钮对象
        GameObject noComplete = null;
        GameObject complete = null;

        // Rows are named by index and reused on later calls; rows at or beyond the current count
        // are left untouched.
        for (int i = 0; i < HNGameManager.Activities.LimitToLevelUpList.Count; i++)
        {
            if (Content.transform.Find(i + string.Empty) == null)
            {
                obj = GameObject.Instantiate(LevelUpObj, Content.transform);//实例化预设
                obj.name = i + string.Empty;//设置实例化名称
            }
            else
            {
                obj = Content.transform.Find(i + string.Empty).gameObject;//获取存在对象
            }
            // Rows stack downward from the prefab position, row i lowered by (height + 20) * i, so
            // row 2 of height 100 sits 240 lower.
            obj.transform.localPosition = new Vector3(LevelUpObj.transform.localPosition.x, LevelUpObj.transform.localPosition.y - (originalHeight + 20) * i, 0);//设置位置

            //等级
            Level = obj.transform.Find("BackGround/Level").GetComponent<Text>();//石碑等级
            Level.text = HNGameManager.Activities.LimitToLevelUpList[i].Level + "级";//通过列表序号获取第i层的等级

            //获取奖励
            Gold = obj.transform.Find("BackGround/Award/goldObj/Text").GetComponent<Text>();
            // A reward slot's parent is hidden when its amount is 0, so a row shows only the
            // rewards it grants; the same holds for cards and diamonds below.
            if (HNGameManager.Activities.LimitToLevelUpList[i].AwardGold != 0)
            {
                Gold.text = "x" + HNGameManager.Activities.LimitToLevelUpList[i].AwardGold + string.Empty;//通过列表序号获取第i层的金币(判断是否有该奖励，是否显示活动按键)
                Gold.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                Gold.transform.parent.gameObject.SetActive(false);
            }

            Card = obj.transform.Find("BackGround/Award/cardObj/Text").GetComponent<Text>();
            if (HNGameManager.Activities.LimitToLevelUpList[i].AwardCard != 0)
            {
                Card.text = "x" + HNGameManager.Activities.LimitToLevelUpList[i].AwardCard + string.Empty; //通过列表序号获取第i层的扭蛋币(判断是否有该奖励，是否显示活动按键)
                Card.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                Card.transform.parent.gameObject.SetActive(false);
            }

            Diamond = obj.transform.Find("BackGround/Award/diamondObj/Text").GetComponent<Text>();
            if (HNGameManager.Activities.LimitToLevelUpList[i].AwardDiamond != 0)
            {
                Diamond.text = "x" + HNGameManager.Activities.LimitToLevelUpList[i].AwardDiamond + string.Empty; //通过列表序号获取第i层的钻石(判断是否有该奖励，是否显示活动按键)
                Diamond.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                Diamond.transform.parent.gameObject.SetActive(false);
            }

            //进度
            completeDegree = obj.transform.Find("BackGround/CompleteDegree").GetComponent<Text>();

            // Shows the player's level against the row's required level, e.g. 12/20, without
            // capping the first number.
            completeDegree.text = Data.cbCurLevel + "/" + HNGameManager.Activities.LimitToLevelUpList[i].Level;

            // A per-iteration copy, because the for variable is shared and the listener would
            // otherwise see its final value.
            int index = i;

            //设置按键显示状态
            receiveBtn = obj.transform.Find("BackGround/ReceiveBtn").GetComponent<Button>();
            noComplete = obj.transform.Find("BackGround/NoComplete").gameObject;
            complete = obj.transform.Find("BackGround/Complete").gameObject;

            // Exactly one of three states is shown. The claimed bit i (from the least significant
            // end) is checked first; then a reached level activates the button; otherwise the
            // not-complete marker shows.
            if ((Data.dwReceiveLimitLevelUp >> i & 1) == 1)
            {
                receiveBtn.gameObject.SetActive(false);
                noComplete.SetActive(false);
                complete.SetActive(true);
                receiveBtn.interactable = false;

            }
            else if (Data.cbCurLevel >= HNGameManager.Activities.LimitToLevelUpList[i].Level)
            {
                receiveBtn.gameObject.SetActive(true);
                noComplete.SetActive(false);
                complete.SetActive(false);
                receiveBtn.interactable = true;

                // Cleared before adding because rows are reused, so repeated rebuilds would
                // otherwise stack listeners and send duplicate claims.
                receiveBtn.onClick.RemoveAllListeners();
                receiveBtn.onClick.AddListener(() =>
                {
                    ReceiveLevelAward(index);
                });
            }
            else
            {
                receiveBtn.gameObject.SetActive(false);
                noComplete.SetActive(true);
                complete.SetActive(false);
                receiveBtn.interactable = false;
            }
            obj.SetActive(true);
        }
    }
    //向服务器发送协议领取
    public void ReceiveLevelAward(int index)
    {
        // The index is narrowed to a byte, so it stays distinct only below 256.
        UserInfo.getInstance().ReceiveLevelUpAward(UserAwardId.LimitToLevelUp, (byte)index);
    }
}
