/*
 * Drives a task-and-reward panel. Each frame it toggles the red dots on the tab toggles from the
 * player's completed and received bitmasks. It also builds a sorted, animated list of daily tasks
 * and five activity-degree chests. HNGameManager.listTask is the single source of tasks: its last
 * five entries are the chests at thresholds 30, 60, 90, 120 and 150, and all earlier entries are
 * ordinary tasks. Start must run before Refresh, AwardInit or TaskInit, because it builds the
 * Award, taskAward and TaskList arrays they index. Every list rebuild goes through TaskInit, which
 * waits for any claim animation in receiveSequence to finish first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using GameNet;

public class MovableWindow : MonoBehaviour
{
    /// <summary>
    /// Cached by GetInstance. Because Unity compares destroyed objects equal to null, a destroyed
    /// window is looked up again.
    /// </summary>
    private static MovableWindow _instance = null;

    private Text degreeText = null;
    /// <summary>
    /// Number of ordinary tasks, which is listTask.Count minus the five chests. It is also the bit
    /// offset of the chests inside dwReceiveTask.
    /// </summary>
    private int TaskNum = 0;
    private int NotCompleteNum = 0;
    private int NotReceiveNum = 0;
    private int CompleteNum = 0;
    public DailyTask[] taskAward;
    /// <summary>
    /// The five chest objects, found by name as "30Var" through "150Var". Slot i belongs to
    /// threshold (i + 1) * 30.
    /// </summary>
    private GameObject[] Award;
    /// <summary>
    /// Rows of ordinary tasks, sorted for display. They are rebuilt on every TaskInitEnumerator
    /// run.
    /// </summary>
    private List<Task> TaskList = null;
    public Toggle[] MovableToggles;
    public Slider ActivitySlider;
    public GameObject TaskObject;
    public GameObject TaskContent;
    /// <summary>
    /// Replaced on every ClickReceive. TaskInitEnumerator polls it, so a rebuild cannot start while
    /// a row is still sliding out.
    /// </summary>
    private Sequence receiveSequence = null;
    /// <summary>
    /// Holds the running rebuild so that TaskInit can stop it before starting another.
    /// </summary>
    private Coroutine taskInitCoroutine;
    /// <summary>
    /// Unity calls OnEnable before Start on the first activation. This flag keeps OnEnable from
    /// calling TaskInit before Start has built the lists.
    /// </summary>
    private bool isStart = false;

    private uint completeLevelUp = 0;
    private uint completeLimitLevelUp = 0;
    private uint completeFirstRecharge = 0;
    private byte completedegree = 0;

    /// <summary>
    /// A value type, so a copy read from TaskList must be written back with TaskList[i] = t for
    /// changes to stick.
    /// </summary>
    private struct Task
    {
        public TaskStatus status;
        public int index;
        public Transform task;
    }

    public static MovableWindow GetInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<MovableWindow>();
        }

        return _instance;
    }

    void Start()
    {
        // 更新 动态任务 完成情况
        UserInfo.getInstance().QueryCompleteDegree(0);

        isStart = true;
        receiveSequence = DOTween.Sequence();    // Sequence的DOTween方法, 负责动画, SetAutoKill 参数false, 重复使用
        receiveSequence.SetAutoKill(false);

        degreeText = gameObject.transform.Find("Tasks/ActivityVar/Text").GetComponent<Text>();

        TaskList = new List<Task>();


        // Slot i maps to child "(i+1)*30Var". For example, i = 2 gives "90Var".
        Award = new GameObject[5];
        for (int i = 0; i < Award.Length; i++)
        {
            Award[i] = transform.Find("Tasks/ProgressBarVar/" + ((i + 1) * 30) + @"Var").gameObject;
        }
        // Fills taskAward before TaskNum is computed. AwardInit and TaskInitEnumerator read
        // taskAward by listTask index.
        SetDailyTaskAward();

        // For example, 19 entries in listTask give TaskNum 14, so ordinary tasks use indices 0 to
        // 13 and chests use 14 to 18.
        TaskNum = HNGameManager.listTask.Count - 5;

    }

    /// <summary>
    /// Redraws the chest rewards before rebuilding the task list. It needs Start to have run.
    /// </summary>
    public void Refresh()
    {

        AwardInit();
        TaskInit();
    }

    /// <summary>
    /// Polled every frame, so the red dots follow the global user data without any event wiring.
    /// Toggle i is matched against the DailyTaskType values, and indices that match no case are
    /// left untouched.
    /// </summary>
    void Update()
    {
        GlobalUserInfo pGlobalUserInfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData pGlobalUserData = pGlobalUserInfo.GetGlobalUserData();


        //-玩家一进入主界面会执行电话连接,只有与服务器电话通信完成了之后才有小红点的显示--------------------------------------
        for (int i = 0; i < MovableToggles.Length; i++)
        {
            switch (i)
            {
                //每日任务
                case (int)DailyTaskType.Daily:
                    // The XOR is nonzero when any bit is set in exactly one mask, normally a task
                    // that is complete but not received. For example, complete 0b0110 and receive
                    // 0b0010 give 0b0100, so the dot shows. Chest bits live in these same masks,
                    // so an unclaimed chest also lights the dot.
                    if ((pGlobalUserData.dwCompleteTask ^ pGlobalUserData.dwReceiveTask) > 0)  //领取任务的红点显示
                    {
                        MovableToggles[i].transform.Find("RedPoint").gameObject.SetActive(true);
                    }
                    else
                    {
                        MovableToggles[i].transform.Find("RedPoint").gameObject.SetActive(false);
                    }
                    break;
                //签到
                case (int)DailyTaskType.Sign:
                    MovableToggles[i].transform.Find("RedPoint").gameObject.SetActive(!GlobalUserInfo.ISTodayCheckedOfSignIn());
                    break;
                //升级任务
                case (int)DailyTaskType.LevelUp:
                    // Until the level-up query succeeds, the dot keeps whatever state it had. The
                    // first-recharge case below works the same way.
                    if (pGlobalUserData.LevelUpQuerySuccess)
                    {
                        if ((pGlobalUserData.dwCompleteLevelUp ^ pGlobalUserData.dwReceiveLevelUp) > 0)  //领取任务的红点显示
                        {
                            MovableToggles[i].transform.Find("RedPoint").gameObject.SetActive(true);
                        }
                        else
                        {
                            MovableToggles[i].transform.Find("RedPoint").gameObject.SetActive(false);
                        }
                    }

                    break;
                //新手礼包
                case (int)DailyTaskType.NewGift:

                    break;
                //充值礼包
                case (int)DailyTaskType.FirstRecharge:
                    if (pGlobalUserData.FirstRechargeQuerySuccess)
                    {
                        if ((pGlobalUserData.dwCompleteFirstRecharge ^ pGlobalUserData.dwReceiveFirstRecharge) > 0)  //领取任务的红点显示
                        {
                            MovableToggles[i].transform.Find("RedPoint").gameObject.SetActive(true);
                        }
                        else
                        {
                            MovableToggles[i].transform.Find("RedPoint").gameObject.SetActive(false);
                        }
                    }
                    break;
            }
        }
        //---------------------------------------------------------------------------------------------------------
    }

    void OnEnable()
    {
        GlobalUserInfo pGlobalUserInfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData pGlobalUserData = pGlobalUserInfo.GetGlobalUserData();
        // Re-enabling the window rebuilds the list, so it shows any progress made while it was
        // hidden.
        if (isStart == true)
        {
            TaskInit();
        }
    }

    /// <summary>
    /// Writes the raw float, so a slider that is mid-tween shows fractional values.
    /// </summary>
    public void OnSliderValueChange(float sliderValue)
    {
        degreeText.text = sliderValue + "";
    }

    // 刷新已领取活跃度奖励
    public void RefreshActivityAwardReceivedUIs()
    {
        GlobalUserInfo pGlobalUserInfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData pGlobalUserData = pGlobalUserInfo.GetGlobalUserData();

        // 刷新已领取任务
        for (int i = 0; i < Award.Length; i++)
        {
            // pos is the chest's bit in dwReceiveTask. For example, TaskNum 14 and i = 1 give bit
            // 15, threshold 60.
            int pos = i + TaskNum;
            uint mask = pGlobalUserData.dwReceiveTask >> pos;

            // 如果已经领取
            if (pGlobalUserData.cbCompleteDegree >= ((i + 1) * 30) && (mask & 0x1) != 0)
            {
                Award[i].transform.Find("ActivityButton/Receive").gameObject.SetActive(true);     //显示 已领取 图标
                Award[i].transform.Find("ActivityButton/HighLight").gameObject.SetActive(false);  //不显示 已领取 的高亮  
            }
            else
            {
                Award[i].transform.Find("ActivityButton/Receive").gameObject.SetActive(false);    //不显示 未领取   
                if (pGlobalUserData.cbCompleteDegree >= ((i + 1) * 30))
                {
                    // 未领取,但有资格领取的 宝箱
                    Award[i].transform.Find("ActivityButton/HighLight").gameObject.SetActive(true); //显示 能领取 的高亮

                }
                else
                {
                    Award[i].transform.Find("ActivityButton/HighLight").gameObject.SetActive(false);
                }
            }
        }
    }


    public void AwardInit()
    {
        for (int i = 0; i < Award.Length; i++)
        {
            // Reads the chest entries at taskAward[TaskNum + i]. Each reward icon is hidden when
            // its amount is zero and shown with its amount otherwise.
            if (taskAward[TaskNum + i].dwAwardExp == 0)
            {
                Award[i].transform.Find("Award/Window/expObj").gameObject.SetActive(false);
            }
            else
            {
                Award[i].transform.Find("Award/Window/expObj/Text").GetComponent<Text>().text = taskAward[TaskNum + i].dwAwardExp + "";
                Award[i].transform.Find("Award/Window/expObj").gameObject.SetActive(true);
            }
            if (taskAward[TaskNum + i].dwAwardGold == 0)
            {
                Award[i].transform.Find("Award/Window/goldObj").gameObject.SetActive(false);
            }
            else
            {
                Award[i].transform.Find("Award/Window/goldObj/Text").GetComponent<Text>().text = taskAward[TaskNum + i].dwAwardGold + "";
                Award[i].transform.Find("Award/Window/goldObj").gameObject.SetActive(true);
            }
            if (taskAward[TaskNum + i].dwAwardDiamond == 0)
            {
                Award[i].transform.Find("Award/Window/diamondObj").gameObject.SetActive(false);
            }
            else
            {
                Award[i].transform.Find("Award/Window/diamondObj/Text").GetComponent<Text>().text = taskAward[TaskNum + i].dwAwardDiamond + "";
                Award[i].transform.Find("Award/Window/diamondObj").gameObject.SetActive(true);
            }
            if (taskAward[TaskNum + i].dwAwardCardPack == 0)
            {
                Award[i].transform.Find("Award/Window/cardObj").gameObject.SetActive(false);
            }
            else
            {
                Award[i].transform.Find("Award/Window/cardObj/Text").GetComponent<Text>().text = taskAward[TaskNum + i].dwAwardCardPack + "";
                Award[i].transform.Find("Award/Window/cardObj").gameObject.SetActive(true);
            }
        }
        // Runs after the amounts are set, so the received and highlight states reflect the current
        // degree.
        RefreshActivityAwardReceivedUIs();
    }

    public IEnumerator TaskInitEnumerator()
    {
        // Holds the rebuild until the claim slide-out started by ClickReceive has finished, so
        // rows are not moved mid-animation.
        yield return new WaitUntil(
                    () =>
                    {
                        return !receiveSequence.IsActive();
                    }
                );
        Debug.Log("is no playing");
        // 获取用户信息
        GlobalUserInfo pGlobalUserInfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData pGlobalUserData = pGlobalUserInfo.GetGlobalUserData();

        // Tweens the activity bar to the current degree over one second.
        ActivitySlider.DOValue(pGlobalUserData.cbCompleteDegree, 1f);

        //排序
        TaskList.Clear();
        // Status comes from two bitmasks for task i. The received bit overrides the completed bit.
        // Bit set only in dwCompleteTask gives NotReceive, bit set in dwReceiveTask gives
        // Complete, and neither gives NotComplete.
        for (int i = 0; i < TaskNum; i++)
        {
            Task t = new Task();
            t.index = i;
            // Reuses a row named by its listTask index if one exists. Rows are never destroyed, so
            // repeated rebuilds reuse the same objects.
            t.task = TaskContent.transform.Find(t.index + "");
            t.status = TaskStatus.NotComplete;
            if ((pGlobalUserData.dwCompleteTask >> i & 0x1) != 0)
            {
                t.status = TaskStatus.NotReceive;
                NotReceiveNum++;
            }
            if ((pGlobalUserData.dwReceiveTask >> i & 0x1) != 0)
            {
                t.status = TaskStatus.Complete;
                CompleteNum++;
            }
            TaskList.Add(t);
        }
        // Orders rows as claimable first, then unfinished, then claimed, with ties broken by
        // index.
        TaskList.Sort((e1, e2) => Compare(e1, e2));


        // Sizes the scroll content at 132 units per ordinary task.
        TaskContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, TaskNum * 132);

        GameObject TaskObj = null;
        GameObject NotCompleteBtnObj = null;
        GameObject ReceiveBtnObj = null;
        GameObject CompleteBtnObj = null;
        Image TaskIcon = null;
        Text TaskTitle = null;
        Text TaskDetail = null;
        GameObject TaskAward = null;
        Text TaskCompleteDegree = null;
        for (int i = 0; i < TaskList.Count; i++)
        {
            Task t = TaskList[i];
            // 实例化
            if (t.task == null)
            {
                TaskObj = Instantiate(TaskObject, TaskContent.transform) as GameObject;
                TaskObj.name = t.index + "";
                t.task = TaskObj.transform;

                // Writes the struct back so the new transform is stored in the list. ClickReceive
                // looks rows up through it.
                TaskList[i] = t;
            }
            else
                TaskObj = t.task.gameObject;

            TaskTitle = TaskObj.transform.Find("Title").GetComponent<Text>();
            TaskTitle.text = HNGameManager.listTask[t.index].Title;
            TaskDetail = TaskObj.transform.Find("Detail").GetComponent<Text>();
            TaskDetail.text = HNGameManager.listTask[t.index].Detail;
            TaskAward = TaskObj.transform.Find("Award").gameObject;
            // Each reward icon is switched on only when its amount is positive. Nothing here
            // switches an icon off.
            if (taskAward[t.index].dwAwardGold > 0)
            {
                TaskAward.transform.Find("gold/Text").GetComponent<Text>().text = taskAward[t.index].dwAwardGold + "";
                TaskAward.transform.Find("gold").gameObject.SetActive(true);
            }
            if (taskAward[t.index].dwAwardExp > 0)
            {
                TaskAward.transform.Find("exp/Text").GetComponent<Text>().text = taskAward[t.index].dwAwardExp + "";
                TaskAward.transform.Find("exp").gameObject.SetActive(true);
            }
            if (taskAward[t.index].dwAwardDegree > 0)
            {
                TaskAward.transform.Find("degree/Text").GetComponent<Text>().text = taskAward[t.index].dwAwardDegree + "";
                TaskAward.transform.Find("degree").gameObject.SetActive(true);
            }
            if (taskAward[t.index].dwAwardPuzzle > 0)
            {
                TaskAward.transform.Find("puzzle/Text").GetComponent<Text>().text = taskAward[t.index].dwAwardPuzzle + "";
                TaskAward.transform.Find("puzzle").gameObject.SetActive(true);
            }

            TaskCompleteDegree = TaskObj.transform.Find("CompleteDegree").GetComponent<Text>();
            // Unfinished tasks show live progress from ReturnDegree. Finished ones show the target
            // over itself, for example "5/5".
            if (t.status == TaskStatus.NotComplete)
            {
                TaskCompleteDegree.text = ReturnDegree(t.index);
            }
            else
            {
                TaskCompleteDegree.text = HNGameManager.listTask[t.index].Para + "/" + HNGameManager.listTask[t.index].Para;
            }

            NotCompleteBtnObj = TaskObj.transform.Find("NoComplete").gameObject;
            ReceiveBtnObj = TaskObj.transform.Find("ReceiveBtn").gameObject;
            CompleteBtnObj = TaskObj.transform.Find("Complete").gameObject;


            // 按钮显示切换
            if (t.status == TaskStatus.Complete)
            {
                NotCompleteBtnObj.SetActive(false);
                ReceiveBtnObj.SetActive(false);
                CompleteBtnObj.SetActive(true);
            }
            else if (t.status == TaskStatus.NotReceive)
            {
                NotCompleteBtnObj.SetActive(false);
                ReceiveBtnObj.SetActive(true);
                CompleteBtnObj.SetActive(false);
                int index = t.index;
                Button btn = ReceiveBtnObj.GetComponent<Button>();
                // Clears listeners first because rows are reused across rebuilds. Without it, one
                // click would claim once per earlier rebuild.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(
                    () =>
                    {
                        ClickReceive(index);
                    });
            }
            else if (t.status == TaskStatus.NotComplete)
            {
                NotCompleteBtnObj.SetActive(true);
                ReceiveBtnObj.SetActive(false);
                CompleteBtnObj.SetActive(false);
            }

            // Places rows by sorted position, not by index. Row i sits at the template's y minus
            // (template height + 20) * i, so with a height of 100, row 2 sits 240 below the
            // template.
            TaskObj.transform.SetParent(TaskContent.transform, false);
            TaskObj.transform.localPosition = new Vector3(
                TaskObject.transform.localPosition.x,
                TaskObject.transform.localPosition.y - ((TaskObject.transform.rectTransform().rect.height + 20) * i),
                0);

            TaskObj.SetActive(true);
        }
    }

    /// <summary>
    /// Stops any rebuild in progress so that only one coroutine writes TaskList and the rows at a
    /// time.
    /// </summary>
    public void TaskInit()
    {
        if (taskInitCoroutine != null)
        {
            StopCoroutine(taskInitCoroutine);
            taskInitCoroutine = null;
        }
        taskInitCoroutine = StartCoroutine(TaskInitEnumerator());

    }

    // 根据动态任务的index进行领取
    public void ClickReceive(int index)
    {
        // The new sequence replaces the one TaskInitEnumerator polls, so a rebuild started now
        // waits for this animation.
        receiveSequence = DOTween.Sequence();

        for (int i = 0; i < TaskList.Count; i++)
        {
            // Matches on listTask index, not list position, because the list is sorted by status.
            if (TaskList[i].index == index)
            {
                receiveSequence.Append(TaskList[i].task.rectTransform().DOAnchorPos(new Vector2(0, TaskList[i].task.rectTransform().anchoredPosition.y), 0.4f));
                // Slides the row to x = 0 in 0.4s, then off to x = -900 in 0.2s, keeping y. When
                // the slide finishes it calls TaskInit to rebuild the list.
                receiveSequence.Append(TaskList[i].task.rectTransform().DOAnchorPos(new Vector2(-900, TaskList[i].task.rectTransform().anchoredPosition.y), 0.2f).OnComplete(() =>
                {
                    TaskInit();
                }
                ));
                receiveSequence.Play();
            }
        }
        // Sends the claim whether or not a row matched, with the task index narrowed to a byte.
        UserInfo.getInstance().ReceiveTaskAward(UserAwardId.Task, (byte)index);
    }

    // 点击领取活跃度奖励后,设置领取已完成
    public void ClickActivityButton(int index)
    {
        GlobalUserInfo pGlobalUserInfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData pGlobalUserData = pGlobalUserInfo.GetGlobalUserData();
        // Chests share dwReceiveTask with tasks, offset by TaskNum. For example, TaskNum 14 and
        // index 2 check bit 16 against threshold 90.
        int pos = index + TaskNum;
        // 如果 完成度达到 ×30 并且 没领取过
        if (pGlobalUserData.cbCompleteDegree >= ((index + 1) * 30) && (pGlobalUserData.dwReceiveTask >> pos & 0x1) == 0)
        {

            // The request is sent only when the chest is eligible and unclaimed. The UI is not
            // changed here.
            GameNet.UserInfo.getInstance().ReceiveTaskAward(UserAwardId.Task, (byte)pos);
        }

    }

    // 未领取 > 未完成 > 已完成： taskstatus升序
    private int Compare(Task a, Task b)
    {
        // Compares the TaskStatus ordinals, so the declaration order of TaskStatus sets the
        // display order.
        if (a.status > b.status)
        {
            return 1;
        }
        else if (a.status == b.status)
        {
            if (a.index > b.index)
            {
                return 1;
            }
            else if (a.index == b.index)
            {
                return 0;
            }
            return -1;
        }
        return -1;
    }

    /// <summary>
    /// Overwrites any taskAward assigned in the inspector with one entry per listTask item, chests
    /// included. Each reward amount is cast to uint.
    /// </summary>
    public void SetDailyTaskAward()
    {
        int length = HNGameManager.listTask.Count;
        taskAward = new DailyTask[length];
        for (int i = 0; i < taskAward.Length; i++)
        {
            taskAward[i].dwAwardCardPack = (uint)HNGameManager.listTask[i].AwardCardPack;
            taskAward[i].dwAwardDegree = (uint)HNGameManager.listTask[i].AwardDegree;
            taskAward[i].dwAwardExp = (uint)HNGameManager.listTask[i].AwardExp;
            taskAward[i].dwAwardGold = (uint)HNGameManager.listTask[i].AwardGold;
            taskAward[i].dwAwardDiamond = (uint)HNGameManager.listTask[i].AwardDiamond;
            taskAward[i].dwAwardPuzzle = (uint)HNGameManager.listTask[i].AwardPuzzle;
        }
    }

    /// <summary>
    /// Builds a "current/target" progress string, where the target is listTask[index].Para. For
    /// example, 3 kills today against Para 5 gives "3/5".
    /// </summary>
    public string ReturnDegree(int index)
    {
        // 获取用户信息
        GlobalUserInfo pGlobalUserInfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData pGlobalUserData = pGlobalUserInfo.GetGlobalUserData();
        string str = string.Empty;

        // Casts the listTask index straight to TaskDetail, so the enum must be declared in the
        // same order as listTask.
        switch ((TaskDetail)index)
        {
            case TaskDetail.Mvp5:
                str = pGlobalUserData.dwNumOfBecomeMvpToday + "/" + HNGameManager.listTask[index].Para;
                break;
            case TaskDetail.AdvertisingMadMen:
                str = pGlobalUserData.cbDailySawADCount + "/" + HNGameManager.listTask[index].Para;
                break;
            case TaskDetail.Login:
            case TaskDetail.Share:
            case TaskDetail.Matching:
            case TaskDetail.Lottery:
            case TaskDetail.WinWithHider:
            case TaskDetail.WinWithTagger:
            case TaskDetail.BecomeMvp:
            case TaskDetail.Clone:
                // These kinds always show zero progress.
                str = 0 + "/" + HNGameManager.listTask[index].Para;
                break;
            case TaskDetail.Matching5:
                str = pGlobalUserData.ClassicGame + "/" + HNGameManager.listTask[index].Para;
                break;
            case TaskDetail.TeamWork:
                str = pGlobalUserData.TeamWorkWin + "/" + HNGameManager.listTask[index].Para;
                break;
            case TaskDetail.Kill:
                str = pGlobalUserData.dwTodayKillCount + "/" + HNGameManager.listTask[index].Para;
                break;
            case TaskDetail.Survice:
                str = pGlobalUserData.dwTodaySuriviveTime + "/" + HNGameManager.listTask[index].Para;
                break;
            // Reached by the treasure-box values and by any index beyond the enum.
            default:
                str = "1/1";
                break;
        }

        return str;
    }

    /// <summary>
    /// Ordinals 0 to 13 are ordinary tasks and 14 to 18 are the five chests. This matches the last
    /// five entries of listTask.
    /// </summary>
    private enum TaskDetail
    {
        Login,
        Mvp5,
        AdvertisingMadMen,
        Share,
        Matching,
        Lottery,
        WinWithHider,
        WinWithTagger,
        BecomeMvp,
        Matching5,
        TeamWork,
        Clone,
        Kill,
        Survice,
        TreasureBox30,
        TreasureBox60,
        TreasureBox90,
        TreasureBox120,
        TreasureBox150
    };

    private enum TaskStatus
    {
        /// <summary>
        /// NotReceive has the lowest ordinal, so Compare places claimable tasks at the top.
        /// </summary>
        NotReceive,
        NotComplete,
        Complete,
        TaskStatus_Num
    };
}
