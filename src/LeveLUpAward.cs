/*
 * Shows the level-up reward chests as a horizontal row of reused prefab copies and keeps their
 * completion bits in step with the player's level. Start asks the server for level-up completion
 * and records the background's position. Update pins the background to that position every frame.
 * After a successful query, Update sets completion bits in both reward lists for each level
 * already reached, but only when the stored level changes. OnEnable rebuilds the row through
 * ContentInit once Start has run, and each claimable chest's click sends a claim request carrying
 * its list index.
 */
using GameNet;
using UnityEngine;
using UnityEngine.UI;

public class LeveLUpAward : MonoBehaviour
{

    public GameObject LevelUpObj;//初始化升级奖励数据的预设
    public GameObject Content;//存放下面多个奖励预设的容器
    public GameObject BackGround;//背景图片
    private Vector2 originalVector2;//背景图片的原始坐标，其他获取的坐标会偏移，导致阻止滑动时出现位移，要重新设置为原始坐标
    /// <summary>
    /// Filled by GetInstance on first use and reused afterwards.
    /// </summary>
    private static LeveLUpAward _instance;
    /// <summary>
    /// Last level handled by Update; starting at 0 means a player whose level is 0 triggers no bit
    /// updates until the level changes.
    /// </summary>
    byte level = 0;
    /// <summary>
    /// Searches the scene only when nothing is cached or the cached object was destroyed, since
    /// Unity's null check treats a destroyed object as null; returns null if no instance is found.
    /// </summary>
    public static LeveLUpAward GetInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<LeveLUpAward>();
        }
        return _instance;
    }

    // Use this for initialization
    void Start ()
    {
        //查询玩家等级完成情况
        UserInfo.getInstance().QueryCompleteDegree(1);
        originalVector2 = BackGround.GetComponent<RectTransform>().anchoredPosition;//记录下背景的原始坐标
        isStart = true;
    }

    // Update is called once per frame
    void Update ()
    {
        BackGround.GetComponent<RectTransform>().anchoredPosition = originalVector2;//在update中重新设置背景原始坐标
        //获取玩家数据对象走里面的等级，客户端做升级功能：非法玩家可修改本地等级数据，无法修改服务器数据。
        GlobalUserInfo _globaluserinfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData Data = _globaluserinfo.GetGlobalUserData();
        if (Data.LevelUpQuerySuccess)//每次查询成功后就是最新数据
        {
            //当前等级和中间层等级不符和时，则更新中间层等级，并且处理完成状态
            if (level != Data.cbCurLevel)
            {
                // Recording the level first makes the two loops below run once per level change
                // rather than every frame.
                level = Data.cbCurLevel;
                // Bit i stands for entry i, and a uint shift count is masked to its low five bits,
                // so entry 32 would map onto bit 0 again. Example: level 5 with list levels 1, 3,
                // 8 ORs in bits 0 and 1 (value 3) and leaves earlier bits set.
                for (int i = 0; i < HNGameManager.Activities.LevelUpList.Count; i++)
                {
                    //如果玩家等级大于列表的等级则已完成
                    if (Data.cbCurLevel >= HNGameManager.Activities.LevelUpList[i].Level)
                    {
                        Data.dwCompleteLevelUp |= 1u << i;//服务器传过来的数值从左往右第i位是否为1，1表示完成，0表示未完成
                    }
                }
                // Same rule for the limited-time list, written into its own mask.
                for (int i = 0; i < HNGameManager.Activities.LimitToLevelUpList.Count; i++)
                {
                    //如果玩家等级大于列表的等级则已完成
                    if (Data.cbCurLevel >= HNGameManager.Activities.LimitToLevelUpList[i].Level)
                    {
                        Data.dwCompleteLimitLevelUp |= 1u << i;//服务器传过来的数值从左往右第i位是否为1，1表示完成，0表示未完成
                    }
                }
            }
        }
    }

    /// <summary>
    /// Static, so once any instance has run Start it stays true for later instances too; on first
    /// activation Unity calls OnEnable before Start, so the list is not built there then.
    /// </summary>
    private static bool isStart = false;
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
        float originalHeight = LevelUpObj.transform.Find("BackGround").rectTransform().rect.height * 0.8f;//背景图原始高度
        // The container gets 510 per entry, e.g. 6 entries give 3060, while the entries themselves
        // are spaced 500 apart.
        Content.GetComponent<RectTransform>().sizeDelta = new Vector2(HNGameManager.Activities.LevelUpList.Count * (500 + 10), 0);//根据列表的长度设置容器的长度
        //HNGameManager.Activities.LevelUpList.Count表示列表的长度
        for (int i = 0; i < HNGameManager.Activities.LevelUpList.Count; i++)
        {
            // Children are named by index so later calls reuse them instead of instantiating
            // duplicates; children at or beyond the current count are left as they are.
            if (Content.transform.Find(i + string.Empty) == null)
            {
                obj = GameObject.Instantiate(LevelUpObj, Content.transform);//实例化预设
                obj.name = i + string.Empty;//设置实例化名称
            }
            else
            {
                obj = Content.transform.Find(i + string.Empty).gameObject;//获取存在对象
            }

            // Each entry steps 500 to the right, and odd indices sit higher by 80% of the prefab
            // background height; with a height of 200, entry 3 lands at prefab x + 1500, prefab y
            // + 160.
            obj.transform.localPosition = new Vector3(LevelUpObj.transform.localPosition.x + (500 * i), LevelUpObj.transform.localPosition.y + i % 2 * originalHeight, 0);//设置位置

            Text Level = obj.transform.Find("BackGround/StoneTablet/Text").GetComponent<Text>();//石碑等级
            Level.text = "Lv." + HNGameManager.Activities.LevelUpList[i].Level;
            Text AwardGold = obj.transform.Find("BackGround/Tip/AwardGold").GetComponent<Text>();//奖励金币数量
            AwardGold.text = HNGameManager.Activities.LevelUpList[i].AwardGold + "金币";
            Text AwardCard = obj.transform.Find("BackGround/Tip/AwardCard").GetComponent<Text>();//奖励扭蛋币数量
            AwardCard.text = HNGameManager.Activities.LevelUpList[i].AwardCard + "枚扭蛋币";

            // The for variable is shared by all iterations, so the listener captures this
            // per-iteration copy; without it every chest would claim the index left after the
            // loop.
            int index = i;

            // Shift binds tighter than &, so the test below reads bit i counted from the least
            // significant end. With a claimed mask of 5 (binary 101), entries 0 and 2 count as
            // claimed and entry 1 does not. The claimed state is checked before the level.
            Button Background = obj.transform.Find("BackGround").GetComponent<Button>();//点击按钮对象
            //如果该宝箱被领取过 则灰白
            if ((Data.dwReceiveLevelUp >> i & 1) == 1)//服务器传过来的数值从左往右第i位是否为1，1表示已领取
            {
                //按钮不可交互
                Background.interactable = false;
                //设置灰白
                Background.transform.Find("BackImage").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                Background.transform.Find("Box").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                //禁用EventTrigger组件
                Background.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
                // Claimed chests show the reward tip and the open-box sprite.
                obj.transform.Find("BackGround/Tip").gameObject.SetActive(true);
                obj.transform.Find("BackGround/Box").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/MovableWindows/boxOpen");

            }
            //到了该等级可领取宝箱，加监听事件
            else if (Data.cbCurLevel >= HNGameManager.Activities.LevelUpList[i].Level)
            {
                Background.interactable = true;
                Background.transform.Find("BackImage").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                Background.transform.Find("Box").GetComponent<Image>().color = new Color(1, 1, 1, 1);

                // Cleared first because entries are reused on every rebuild; otherwise each
                // ContentInit call would add another listener and one click would send several
                // claims.
                Background.onClick.RemoveAllListeners();
                Background.onClick.AddListener(() =>
                {
                    ReceiveLevelAward(index);
                });
                obj.transform.Find("BackGround/Tip").gameObject.SetActive(false);
                obj.transform.Find("BackGround/Box").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/MovableWindows/box2");
            }
            else//否则灰色
            {
                Background.interactable = false;
                // Chests not yet reached are tinted to roughly 0.66, 0.64, 0.64 grey and cannot be
                // clicked.
                Background.transform.Find("BackImage").GetComponent<Image>().color = new Color((float)169 / 255, (float)164 / 255, (float)164 / 255, 1);
                Background.transform.Find("Box").GetComponent<Image>().color = new Color((float)169 / 255, (float)164 / 255, (float)164 / 255, 1);
                obj.transform.Find("BackGround/Tip").gameObject.SetActive(false);
                obj.transform.Find("BackGround/Box").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/MovableWindows/box2");
            }
            obj.SetActive(true);
        }
    }
    //向服务器发送协议领取
    public void ReceiveLevelAward(int index)
    {
        // The index is cast to a byte, so it identifies the entry only while it stays under 256.
        UserInfo.getInstance().ReceiveLevelUpAward(UserAwardId.LevelUp, (byte)index);

    }
}
