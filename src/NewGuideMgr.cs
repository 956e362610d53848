/*
 * Runs the new-player tutorial as a state machine over GuideStep. SetGuideStep does each step's
 * one-time entry work: showing a message box, toggling controls and buttons, placing markers,
 * moving AI and swapping materials. Update does per-frame work for the current step: blinking
 * focus markers, redrawing the path line, keeping the box over a target, and a few automatic step
 * changes. Steps advance from message-box buttons whose callbacks call SetGuideStep, from Update
 * when a facing or arrival condition is met, or from outside callers of the public SetGuideStep
 * and OnEasyTouchOfPadRMoveEnd. Much entry work is deferred through Loom.QueueOnMainThread with a
 * delay argument, so visible changes lag the step change. Shared state includes the current box,
 * the raised button and its old sibling index, one blink timer, the swapped material and scene
 * markers found by name.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using GameNet;
using UnityEngine.UI;
using System;

public class NewGuideMgr : MonoBehaviour
{
    #region 【变量】

    /// <summary>
    /// Order is significant: IsInGuiding, IsInGuidingOfHide and IsInGuidingOfTagger compare steps
    /// by numeric value, so a new step must sit inside the range it belongs to. GuideUnknow is -1,
    /// which makes GuideCheck 0.
    /// </summary>
    public enum GuideStep
    {
        GuideUnknow = -1,               //未知
        GuideCheck,                     //检查是否要引导
        GuideStart,                     //开始导导（按钮消失，出加载图）
        HideBegin,                      //躲藏者开始教学
        HideObjSwitch,                  //躲藏者教学：变身
        HideMove,                       //躲藏者教学：移动
        HideLock,                       //躲藏者教学：锁定
        HideAfterLock,                  //躲藏者教学：躲藏者教学完成
        HidePlayState,                  //寻找者教学铺垫：躲藏者
        HideThrowObj,                   //躲藏者教学：投掷皮蛋
        HideObjHide,                    //躲藏者教学：隐身
        HideAfterObjHide,               //躲藏者教学：点击自己，变成死亡状态
        HideDead,                       //躲藏者教学：死亡
        HideReborned,                   //躲藏者教学：复活
        HideNiuDan,                     //躲藏者教学：扭蛋
        HideEnd,                        //躲藏者教学：结束
        TaggerBegin,                    //寻找者教学：开始
        TaggerChangePersonView,         //寻找者教学：切换第一人称视角
        TaggerHideState,                //寻找者教学：记图阶段
        TaggerMove,                     //寻找者教学：移动
        TaggerRotateToPickWrong,        //寻找者教学：点击错误：视线转向 砖块
        TaggerPickWrong,                //寻找者教学：点击错误：点击砖块
        TaggerAfterPickWrong,           //寻找者教学：点击错误：点击砖块之后
        TaggerSawAIMoving,              //寻找者教学：点击正确：看到AI移动
        TaggerAfterSawAIMoving,         //寻找者教学：点击正确：看到AI移动后
        TaggerRotateToPickRight,        //寻找者教学：点击正确：视线转向原来AI位置
        TaggerPickRight,                //寻找者教学：点击正确：点击AI
        TaggerAfterPickRight,           //寻找者教学：点击正确：等待
        TaggerUnbeatableState,          //寻找者教学：无敌阶段
        TaggerBeforeEnd,                //寻找者教学：在结束之前：物品跳跃，可点击，
        TaggerEnd,                      //寻找者教学：结束

        /// <summary>
        /// These three run in the hall after TaggerEnd loads it. They lie after TaggerEnd and
        /// GuideComplete is the upper bound, so IsInGuiding is true for GuideNiuDan and
        /// GuideClickNiuDanBtn while both the hide and tagger queries are false.
        /// </summary>
        GuideNiuDan,                    //跳到大厅的引导
        GuideClickNiuDanBtn,            //跳到大厅的引导：点击扭蛋按钮
        GuideComplete,                  //跳到大厅的引导
    };

    /// <summary>
    /// Each name is turned into a string and looked up as a child object of a message box. The box
    /// methods loop from LeftUp to RightDown, so names must match child objects, and the first and
    /// last members bound that loop.
    /// </summary>
    public enum GuideWindowDir
    {
        LeftUp, LeftUp1, LeftDown, RightUp, RightDown,
    };

    /// <summary>
    /// Picks which box ShowMessageBoxNothing uses: the hall box, the room box, the egg box, or a
    /// box found inside the in-hall egg window at show time.
    /// </summary>
    public enum GuideWindowPlace
    {
        PlaceHall, PlaceNormal, PlaceEgg, PlaceInHallEgg,
    };

    /// <summary>
    /// Static, so one value is shared by every instance and can be read without one; only
    /// SetGuideStep and Awake write it.
    /// </summary>
    public static GuideStep m_eGuideStep;
    /// <summary>
    /// Put onto a scene object's renderer to mark it during the pick steps. The replaced material
    /// and its renderer go into the next two fields so a later step can restore them.
    /// </summary>
    public Material m_colorChangeMaterial;
    /// <summary>
    /// Overwritten by TaggerPickWrong and again by TaggerSawAIMoving. Restored in
    /// TaggerAfterPickWrong and TaggerAfterPickRight.
    /// </summary>
    private Material m_preChangeMaterial;
    private MeshRenderer m_preChangeMesh;
    /// <summary>
    /// Yes/no box that GuideCheck shows to ask whether to start the guide.
    /// </summary>
    public GameObject m_MessageBoxYesNoInHall;
    public GameObject m_MessageBoxNothingInHall;
    public GameObject m_MessageBoxNothingInRoom;
    public GameObject m_MessageBoxNothingInEgg;
    /// <summary>
    /// Box last chosen by ShowMessageBoxNothing. ShowMessageBoxNothing_WithStep shows the room box
    /// without changing this field.
    /// </summary>
    private GameObject m_CurMessageBoxNothing;
    /// <summary>
    /// Parent of the box root before SetPosOfCurMessageBoxToObj moved it. Used to put the root back
    /// 0.1 later.
    /// </summary>
    private Transform m_oriMessageBoxRootParent;

    public GameObject m_NewGuideBackImage;
    public GameObject m_NewGuideLoading;
    public GameObject m_EasyTouchBackImage;
    /// <summary>
    /// SetOrderOfCanvasEasyTouch switches its sortingOrder between 2 and 0.
    /// </summary>
    public Canvas m_CanvasEasyTouchControls;
    /// <summary>
    /// Found by name the first time SetPosOfCurMessageBoxToPos needs its CanvasScaler reference
    /// resolution.
    /// </summary>
    private GameObject m_CanvasGamePalyDemo;

    /// <summary>
    /// ShowGuideSkipBtn shows one of these two and hides the other.
    /// </summary>
    public GameObject m_OptionBtn;
    public GameObject m_GuideSkipBtn;

    /// <summary>
    /// HideGuideUIFocus loops from EasyTouchLFocus to BtnFocus, so the focus markers must stay
    /// together at the end, after the plain controls.
    /// </summary>
    public enum GuideUIType
    {
        EasyTouchL, EasyTouchR,
        UpDownButton,
        JumpCrouchButton,
        EasyTouchLFocus, EasyTouchRFocus, HeartUIFocus, EggBtnFocus, EggClickBtnFocus, BtnFocus,
    };
    /// <summary>
    /// Targets of ShowGuideUI for the matching GuideUIType. The Focus objects are markers that
    /// Update blinks with MakeObjectFlick.
    /// </summary>
    public GameObject m_JoystickL;
    public GameObject m_TouchPadR;
    public GameObject m_ControlSpriteR;
    public GameObject m_JoystickLFocus;
    public GameObject m_JoystickRFocus;
    public GameObject m_HeartUIFocus;
    public GameObject m_EggBtnFocus;
    public GameObject m_EggClickBtnFocus;

    /// <summary>
    /// Parent of the in-room buttons; ShowButtonWithName and HighLightBtn look buttons up under it
    /// by name. m_BtnFocus is a single marker moved over whichever button is raised.
    /// </summary>
    public GameObject m_BtnObj;
    public GameObject m_BtnFocus;
    /// <summary>
    /// Button raised by HighLightBtn and its sibling index before the move. RecoverHighLightBtn
    /// clears both and sets the index to -1.
    /// </summary>
    private GameObject m_TmpHighLightBtn;
    private int m_TmpHighLightBtnSiblingIndex;

    /// <summary>
    /// Markers under NewGuideObjs, looked up again each time HideGuideObjects runs.
    /// </summary>
    private GameObject m_TaggerMoveTarget;
    private GameObject m_PickWrongPos;
    private GameObject m_TaggerAIMoveFrom;
    private GameObject m_PickRightPos;
    /// <summary>
    /// One blink timer shared by every MakeObjectFlick call. SetGuideStep zeroes it, so each step's
    /// blinking starts in its hidden phase.
    /// </summary>
    private float m_fFlickDeltaTime;
    /// <summary>
    /// Set by OnEasyTouchOfPadRMoveEnd during the two rotate steps. Update tests the facing only
    /// once a right-pad swipe has ended.
    /// </summary>
    private bool m_bIsTaggerRotated = false;
    /// <summary>
    /// Hide-team AI at index 0, chosen in TaggerChangePersonView. Walked and marked in the later
    /// tagger steps.
    /// </summary>
    private PlayerBase m_HideAIToPick;
    /// <summary>
    /// Click hints found under NewGuide_InScene, shown during the wrong and right pick steps.
    /// </summary>
    private Transform m_clickPoint1;
    private Transform m_clickPoint2;

    /// <summary>
    /// Unlike the other markers, HideGuideObjects looks this up only while it is null, so the first
    /// object found is kept.
    /// </summary>
    private GameObject m_HideMoveTarget;
    /// <summary>
    /// Path line and arrow, found under NewGuide_InScene on first use.
    /// </summary>
    private Transform m_PathLine;
    private Transform m_LineArrow;
    /// <summary>
    /// Grows by unscaled frame time while a box is visible. Drops to 0 when none is visible or a
    /// box is shown again. Box buttons act only after 2 s, TryToHideMessageBox after 1 s.
    /// </summary>
    private float m_fShowTimeOfBoxNothingWin = 0.0f;    //自己打开NothingWin的时间
    #endregion


    /// <summary>
    /// Run by a box button after the box closes. SetGuideStepFunc lets a box hand a stored
    /// GuideStep to SetGuideStep.
    /// </summary>
    public delegate void BtnOnClickFunc();
    public delegate void SetGuideStepFunc(GuideStep eGuideStep);

    private static NewGuideMgr _instance = null;
    /// <summary>
    /// Finds the scene's NewGuideMgr on first call and caches it. Unity's overloaded null test
    /// treats a destroyed cached instance as null, so the search runs again.
    /// </summary>
    public static NewGuideMgr GetInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<NewGuideMgr>();
        }

        return _instance;
    }

    private void Awake()
    {
        // Because the step is static, any NewGuideMgr that wakes resets it to GuideUnknow,
        // including one in a newly loaded scene.
        m_eGuideStep = GuideStep.GuideUnknow;
        m_bIsTaggerRotated = false;
        m_fFlickDeltaTime = 0.0f;
        m_fShowTimeOfBoxNothingWin = 0.0f;

        m_PickRightPos = null;
        m_TaggerMoveTarget = null;
        m_HideMoveTarget = null;
    }

    void Start () {
    }

    /// <summary>
    /// Every transition goes through here: record the step, restart the blink timer, put back the
    /// raised button, then run that step's setup. Some cases call this again at once or after a
    /// delay, and box buttons call it through callbacks, so steps chain without a central loop.
    /// </summary>
    public void SetGuideStep(GuideStep eGuideStep)
    {
        Debug.LogError("------------SetGuideStep:"+eGuideStep);
        m_eGuideStep = eGuideStep;

        m_fFlickDeltaTime = 0.0f;
        // Done before the switch so a case that raises a new button starts from the old sibling
        // order with the marker hidden.
        RecoverHighLightBtn();

        // Captured by the deferred lambdas below. Each case assigns it before the lambda that
        // reads it runs.
        string strMsg = string.Empty;
        switch(eGuideStep)
        {
            case GuideStep.GuideUnknow:
                break;
            case GuideStep.GuideCheck:
                {
                    // The yes/no box's buttons lead to GuideStart or back to GuideUnknow.
                    ShowGuideWindow_Check();
                    if (m_NewGuideBackImage){
                        m_NewGuideBackImage.SetActive(true);
                    }
                }
                break;
            case GuideStep.GuideStart:
                {
                    if (m_NewGuideLoading)
                    {
                        m_NewGuideLoading.SetActive(true);
                    }

                    // Runs HideBegin inside this call, so when this call returns the step is
                    // HideBegin, not GuideStart.
                    SetGuideStep(GuideStep.HideBegin);

                    Loom.QueueOnMainThread(() =>
                    {
                        // Analytics event queued after the step change.
                        Umeng.Analytics.Event("NewGuide", "GuideStart");
                    });
                }
                break;
            case GuideStep.HideBegin:
                {
                    // Loads the tutorial scene. The hall box shown next calls
                    // SetGuideStepToHideObjSwitch once its button is pressed after the 2 s guard.
                    HNGameManager.GetInstance.LoadNewGuideScene();

                    strMsg = "游戏分两个阵营，<color=red>寻找队</color>和<color=red>躲藏队</color>，我们先扮演躲藏队。";
                    ShowMessageBoxNothing(strMsg, SetGuideStepToHideObjSwitch, GuideWindowPlace.PlaceHall, true, GuideWindowDir.LeftUp);

                    // Hides the loading image that GuideStart showed, 0.5 after the scene load was
                    // requested.
                    Loom.QueueOnMainThread(() =>
                    {
                        if (m_NewGuideLoading){
                            m_NewGuideLoading.SetActive(false);
                        }
                    }, 0.5f);

                    if (m_NewGuideBackImage)
                    {
                        m_NewGuideBackImage.SetActive(true);
                    }
                }
                break;
            case GuideStep.HideObjSwitch:
                {
                    // Deferred by 0.1. The box is shown before HighLightBtn because HighLightBtn
                    // moves that box onto the raised button.
                    Loom.QueueOnMainThread(() =>
                    {
                        strMsg = "现在是45秒的<color=red>躲藏阶段</color>。点击<color=red>变身</color>更换模型试试";
                        ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal, false, GuideWindowDir.LeftDown);

                        ShowUnusedButtons(false);
                        HideGuideUIFocus();
                        HideGuideObjects();
                        ShowGuideUI(GuideUIType.EasyTouchL, false);
                        ShowGuideUI(GuideUIType.EasyTouchR, false);
                        ShowGuideUI(GuideUIType.UpDownButton, false);
                        ShowGuideUI(GuideUIType.JumpCrouchButton, false);

                        // All three hider buttons are hidden, then HighLightBtn activates
                        // ObjectSwitch again, so only the switch button remains visible.
                        ShowButtonWithName("LockButton", false);            //锁定
                        ShowButtonWithName("HiderThrowObjectButton", false);//投掷皮蛋
                        ShowButtonWithName("ObjectSwitch", false);          //变身
                        HighLightBtn("ObjectSwitch");

                        if (m_NewGuideBackImage)
                        {
                            m_NewGuideBackImage.SetActive(false);
                        }

                        // The skip button replaces the options button until something calls
                        // ShowGuideSkipBtn(false).
                        ShowGuideSkipBtn(true);
                    }, 0.1f);
                }
                break;
            case GuideStep.HideMove:
                {
                    strMsg = "现在这个好躲多啦~ 接下来<color=red>移动</color>到<color=green>绿圈</color>那里躲起来。";
                    ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal, false, GuideWindowDir.LeftUp1);
                    if (m_JoystickL){
                        // The box is placed over the joystick's transform even though the joystick
                        // is still hidden; the lambda below shows it.
                        SetPosOfCurMessageBoxToObj(m_JoystickL.transform);
                    }
                    // Order 2 draws the touch-control canvas over canvases with lower order while
                    // the player must move. HideLock sets it back to 0.
                    SetOrderOfCanvasEasyTouch(2);

                    Loom.QueueOnMainThread(() =>
                    {
                        ShowGuideUI(GuideUIType.EasyTouchL, true);
                        ShowGuideUI(GuideUIType.EasyTouchLFocus, true);
                        ShowGuideUI(GuideUIType.EasyTouchR, true);
                        ShowGuideUI(GuideUIType.EasyTouchRFocus, false);

                        // m_HideMoveTarget was filled by HideGuideObjects during HideObjSwitch.
                        // The arrow goes over the target, and Update redraws the path line each
                        // frame.
                        if (m_HideMoveTarget)
                        {
                            m_HideMoveTarget.SetActive(true);
                            if (m_LineArrow == null)
                            {
                                GameObject guideGameObj = GameObject.Find("NewGuide_InScene");
                                if (guideGameObj){
                                    m_LineArrow = guideGameObj.transform.Find("LineArrowPoint");
                                }
                            }
                            if (m_LineArrow)
                            {
                                m_LineArrow.gameObject.SetActive(true);
                                Vector3 pos3d = m_HideMoveTarget.transform.position;
                                // An absolute height of 1.5, not an offset from the target.
                                pos3d.y = 1.5f;
                                m_LineArrow.transform.position = pos3d;
                            }
                        }
                    }, 0.1f);
                }
                break;
            case GuideStep.HideLock:
                {
                    strMsg = "点击<color=red>锁定</color>按钮锁定自身位置，再次点击可以<color=red>解锁</color>。";
                    ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal, false, GuideWindowDir.RightDown);
                    // Not deferred, so the box shown just above is the one moved onto the lock
                    // button.
                    HighLightBtn("LockButton");

                    // Moving is over, so the joystick marker, raised canvas, path line and arrow
                    // are all put away.
                    ShowGuideUI(GuideUIType.EasyTouchLFocus, false);
                    SetOrderOfCanvasEasyTouch(0);
                    if (m_PathLine) {
                        m_PathLine.gameObject.SetActive(false);
                    }
                    if (m_LineArrow) {
                        m_LineArrow.gameObject.SetActive(false);
                    }
                }
                break;
            case GuideStep.HideAfterLock:
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        strMsg = "躲藏者教学完成，很简单吧？\n下面开始<color=red>寻找者</color>教学~";
                        // The room box's button moves straight to HideEnd.
                        ShowMessageBoxNothing_WithStep(strMsg, SetGuideStep, GuideStep.HideEnd);
                    }, 1.0f);
                    // Hides the button marker left from the lock step.
                    ShowGuideUI(GuideUIType.BtnFocus, false);
                }
                break;
            case GuideStep.HidePlayState:
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        strMsg = "接下来将进入200s的躲藏阶段，寻找者开始寻找了，要小心哦！";
                        // Box shown after 2.0; its button leads to HideThrowObj.
                        ShowMessageBoxNothing_WithStep(strMsg, SetGuideStep, GuideStep.HideThrowObj);
                    }, 2.0f);
                }
                break;
            case GuideStep.HideThrowObj:
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        strMsg = "请点击该按钮，来投掷皮蛋。";
                        ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal);
                        // Raises the throw button; Update blinks the marker over it.
                        HighLightBtn("HiderThrowObjectButton");
                    }, 0.5f);
                }
                break;
            case GuideStep.HideObjHide:
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        strMsg = "点击该按钮，即可隐身，每次隐身都会消耗金币。";
                        ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal);
                        HighLightBtn("StealthButton");
                    }, 2.0f);
                }
                break;
            case GuideStep.HideAfterObjHide:
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        strMsg = "现在已处于隐身状态，在这几秒内都不会被寻找者看到。";
                        // Dismissing this box runs MakeLocalHumanDead, which kills the local
                        // player and then enters HideDead.
                        ShowMessageBoxNothing(strMsg, MakeLocalHumanDead, GuideWindowPlace.PlaceNormal);
                    }, 1.0f);
                }
                break;
            case GuideStep.HideDead:
                {
                        // Not deferred, so the box and the revive button appear in the same frame
                        // as the step change.
                        strMsg = "哎呀我被发现了！在游戏开始后的140秒内死亡，可以复活一次。请点击该按钮复活，每次复活都会消耗金币。";
                        ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal);
                        HighLightBtn("ResurrectionButton");
                }
                break;
            case GuideStep.HideReborned:
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        strMsg = "哇，复活了。\n现在我们点击该按钮，来扭一下蛋。";
                        ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal);
                        // EggBtn is one of the buttons ShowUnusedButtons hides; HighLightBtn
                        // activates it again.
                        HighLightBtn("EggBtn");
                    }, 1.0f);
                }
                break;
            case GuideStep.HideNiuDan:
                {
                    // Assigned outside the lambda and read when it runs 0.5 later; nothing else
                    // writes it in between.
                    strMsg = "点击该按钮，即可扭蛋。";
                    Loom.QueueOnMainThread(() =>
                    {
                        ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceEgg);
                    }, 0.5f);
                }
                break;
            case GuideStep.HideEnd:
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        // Clears markers and scene objects and keeps the magnifier and stealth
                        // buttons hidden. Update repeats the button hiding every frame of this
                        // step.
                        HideGuideUIFocus();
                        HideGuideObjects();
                        ShowButtonWithName("MagnifyingButton", false);
                        ShowButtonWithName("StealthButton", false);
                    }, 0.1f);

                    // The back and loading images cover the screen while the scene is set up for
                    // the tagger part; TaggerChangePersonView hides both.
                    if (m_NewGuideBackImage)
                    {
                        m_NewGuideBackImage.SetActive(true);
                    }

                    if (m_NewGuideLoading)
                    {
                        m_NewGuideLoading.SetActive(true);
                    }                    

                    // the seeker's part follows in the same match
                    Loom.QueueOnMainThread(() =>
                    {
                        // Goes straight to TaggerChangePersonView; on this path TaggerBegin and
                        // TaggerHideState are not entered.
                        SetGuideStep(GuideStep.TaggerChangePersonView);
                    }, 1.0f);
                }
                break;
            case GuideStep.TaggerBegin:
                break;
            case GuideStep.TaggerChangePersonView:
                // The deferred part hides the controls and the cover images. The code after it
                // runs at once, so the AI is repositioned and TaggerMove entered before this
                // lambda runs.
                Loom.QueueOnMainThread(() =>
                {
                    ShowGuideUI(GuideUIType.EasyTouchL, false);
                    ShowGuideUI(GuideUIType.EasyTouchR, false);
                    ShowGuideUI(GuideUIType.UpDownButton, false);
                    ShowGuideUI(GuideUIType.JumpCrouchButton, false);
                    ShowUnusedButtons(false);

                    HideGuideObjects();
                    if (m_NewGuideBackImage)
                    {
                        m_NewGuideBackImage.SetActive(false);
                    }

                    if (m_NewGuideLoading)
                    {
                        m_NewGuideLoading.SetActive(false);
                    }
                }, 0.1f);
                // Counts hide-team AI for the local chair; each is fetched with chair 0 and index
                // i. Index 0 becomes the AI to pick, placed at the NewGuide_AIMoveFrom marker, and
                // the others go to a fixed distant point.
                int hideAINum = GameObjectsManager.GetInstance().GetAINum(PlayerTeam.PlayerTeamType.HideTeam, HNGameManager.m_iLocalChairID);
                for (byte i = 0; i < hideAINum; ++i)
                {
                    PlayerBase AIbase = GameObjectsManager.GetInstance().GetPlayerByChairID(PlayerTeam.PlayerTeamType.HideTeam, 0, i);
                    if (AIbase)
                    {
                        if (i == 0)
                        {
                            m_HideAIToPick = AIbase;
                            // Only HideGuideObjects fills m_TaggerAIMoveFrom; HideObjSwitch and
                            // HideEnd have called it by this point.
                            if (m_TaggerAIMoveFrom){
                                AIbase.transform.position = m_TaggerAIMoveFrom.transform.position;
                                AIbase.transform.localEulerAngles = m_TaggerAIMoveFrom.transform.localEulerAngles;
                            }
                            else{
                                Debug.LogError("Error: m_TaggerAIMoveFrom==null");
                            }
                        }
                        else
                        {
                            AIbase.transform.position = new Vector3(-36.0f, 0.0f, 93.0f);
                        }

                        // The behaviour tree and navigation agent are turned off so each AI stays
                        // where placed and Update can move the chosen one by hand in
                        // TaggerSawAIMoving.
                        BehaviorTree bTree = AIbase.GetComponent<BehaviorTree>();
                        if (bTree != null){
                            bTree.enabled = false;
                        }

                        UnityEngine.AI.NavMeshAgent mNavMeshAgent = AIbase.GetComponent<UnityEngine.AI.NavMeshAgent>();
                        if (mNavMeshAgent != null){
                            mNavMeshAgent.enabled = false;
                        }
                    }
                }

                // Entered synchronously. TaggerMove's own setup is queued after the lambda above,
                // both with 0.1.
                SetGuideStep(GuideStep.TaggerMove);
                break;
            case GuideStep.TaggerHideState:
                {
                    strMsg = "现在是45s的记图阶段，要熟悉场景，记住物品摆放。我记住了,这里没有物品。";
                    // The box's button leads to TaggerMove. Until then, Update blinks the
                    // pick-right marker.
                    ShowMessageBoxNothing_WithStep(strMsg, SetGuideStep, GuideStep.TaggerMove, false);

                    Loom.QueueOnMainThread(() =>
                    {
                        // After 1.0 the camera's parent is set to a fixed world point.
                        Camera.main.transform.parent.position = new Vector3(-50.0f, 9.0f, 24.0f);

                        ShowGuideUI(GuideUIType.EasyTouchL, false);
                        ShowGuideUI(GuideUIType.EasyTouchR, false);
                        ShowGuideUI(GuideUIType.UpDownButton, false);
                        ShowUnusedButtons(false);

                        HideGuideObjects();
                    }, 1.0f);
                }
                break;
            case GuideStep.TaggerMove:
                // Shows both control sides, raises the touch canvas, and turns on the target
                // marker and arrow. Update keeps the box over the target and redraws the path
                // line. Nothing in this class moves on from this step.
                Loom.QueueOnMainThread(() =>
                {
                    strMsg = "左侧摇杆控制<color=red>移动</color>，右侧滑动控制<color=red>转向</color>，移动到<color=green>绿圈</color>位置吧！";
                    ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal, false, GuideWindowDir.RightDown);

                    ShowUnusedButtons(false);
                    ShowGuideUI(GuideUIType.EasyTouchL, true);
                    ShowGuideUI(GuideUIType.EasyTouchR, true);
                    ShowGuideUI(GuideUIType.JumpCrouchButton, false);
                    SetOrderOfCanvasEasyTouch(2);
                    if (m_TaggerMoveTarget)
                    {
                        m_TaggerMoveTarget.SetActive(true);
                        if (m_LineArrow == null)
                        {
                            GameObject guideGameObj = GameObject.Find("NewGuide_InScene");
                            if (guideGameObj)
                            {
                                m_LineArrow = guideGameObj.transform.Find("LineArrowPoint");
                            }
                        }
                        if (m_LineArrow)
                        {
                            m_LineArrow.gameObject.SetActive(true);
                            Vector3 pos3d = m_TaggerMoveTarget.transform.position;
                            pos3d.y = 1.5f;
                            m_LineArrow.transform.position = pos3d;
                        }
                    }
                }, 0.1f);
                break;
            case GuideStep.TaggerRotateToPickWrong:
                // Hides the joystick and shows only the right pad, so the player can look around
                // but not walk. Update waits for a swipe end and a matching facing, then enters
                // TaggerPickWrong.
                strMsg = "尝试旋转一下视角，朝向左边砖块";
                ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal, false, GuideWindowDir.LeftUp);

                ShowGuideUI(GuideUIType.EasyTouchL, false);
                ShowGuideUI(GuideUIType.EasyTouchLFocus, false);
                ShowGuideUI(GuideUIType.EasyTouchR, true);
                break;
            case GuideStep.TaggerPickWrong:
                strMsg = "这个<color=red>画板</color>是躲藏者吗？我们<color=red>点一下</color>试试看！";
                ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal, false, GuideWindowDir.RightDown);

                ShowGuideUI(GuideUIType.EasyTouchLFocus, false);
                ShowGuideUI(GuideUIType.EasyTouchRFocus, false);
                // Turns the local player to face the wrong-pick marker and places the box at that
                // marker's screen point, 1.6 above ground.
                if (m_PickWrongPos)
                {
                    m_PickWrongPos.SetActive(true);

                    Human LocalHuman = GameObjectsManager.GetInstance().GetLocalHuman();
                    if (LocalHuman){
                        LocalHuman.transform.LookAt(m_PickWrongPos.transform);
                    }

                    Vector3 pos3d = m_PickWrongPos.transform.position;
                    pos3d.y = 1.6f;
                    Vector3 screenPos2d = Camera.main.WorldToScreenPoint(pos3d);
                    SetPosOfCurMessageBoxToPos(screenPos2d);
                }
                // Moving is finished: the touch canvas goes back to order 0 and the move target,
                // path line and arrow are hidden.
                SetOrderOfCanvasEasyTouch(0);

                if (m_TaggerMoveTarget){
                    m_TaggerMoveTarget.SetActive(false);
                }
                if (m_PathLine){
                    m_PathLine.gameObject.SetActive(false);
                }
                if (m_LineArrow)
                {
                    m_LineArrow.gameObject.SetActive(false);
                }

                Loom.QueueOnMainThread(() =>
                {
                    // Finds a furniture object by its full path and swaps its material for the
                    // highlight, keeping the old one for TaggerAfterPickWrong. The first click
                    // hint is shown with it.
                    GameObject pickPos = GameObject.Find("RandomFurnitureObjs/easel006_p0063_72");
                    if (pickPos)
                    {
                        m_preChangeMesh = pickPos.GetComponent<MeshRenderer>();
                        if (m_preChangeMesh && m_colorChangeMaterial)
                        {
                            m_preChangeMaterial = m_preChangeMesh.material;
                            m_preChangeMesh.material = m_colorChangeMaterial;
                        }
                    }

                    GameObject guideGameObj = GameObject.Find("NewGuide_InScene");
                    if (guideGameObj)
                    {
                        m_clickPoint1 = guideGameObj.transform.Find("3DclickPoint1");
                        if (m_clickPoint1)
                        {
                            m_clickPoint1.gameObject.SetActive(true);
                        }
                    }
                });
                break;
            case GuideStep.TaggerAfterPickWrong:
                // After 1.0 the room box appears over the heart marker, and its button leads to
                // TaggerSawAIMoving. The marker, material and click hint are reset immediately.
                Loom.QueueOnMainThread(() =>
                {
                    strMsg = "啊哦点错啦~\n点错会<color=red>扣除</color>一点生命值，五点扣完会阵亡。";
                    ShowMessageBoxNothing_WithStep(strMsg, SetGuideStep, GuideStep.TaggerSawAIMoving, false);

                    if (m_HeartUIFocus)
                    {
                        SetPosOfCurMessageBoxToObj(m_HeartUIFocus.transform);
                    }
                }, 1.0f);

                if (m_PickWrongPos)
                {
                    m_PickWrongPos.SetActive(false);
                }

                if (m_preChangeMesh && m_preChangeMaterial)
                {
                    m_preChangeMesh.material = m_preChangeMaterial;
                }

                if (m_clickPoint1)
                {
                    m_clickPoint1.gameObject.SetActive(false);
                }
                break;
            case GuideStep.TaggerSawAIMoving:
                // Controls are hidden so the player only watches. The chosen AI's Model renderer
                // gets the highlight, and Update walks the AI toward the pick-right marker and
                // moves on once it arrives.
                Loom.QueueOnMainThread(() =>
                {
                    strMsg = "咦，有一个物体在移动！";
                    ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal, false, GuideWindowDir.LeftDown);
                }, 0.1f);
                ShowGuideUI(GuideUIType.EasyTouchL, false);
                ShowGuideUI(GuideUIType.EasyTouchR, false);
                ShowGuideUI(GuideUIType.HeartUIFocus, false);

                Loom.QueueOnMainThread(() =>
                {
                    if (m_HideAIToPick)
                    {
                        Transform attachPoint = m_HideAIToPick.transform.Find("Model");
                        if (attachPoint)
                        {
                            m_preChangeMesh = attachPoint.GetComponent<MeshRenderer>();
                            if (m_preChangeMesh && m_colorChangeMaterial)
                            {
                                m_preChangeMaterial = m_preChangeMesh.material;
                                m_preChangeMesh.material = m_colorChangeMaterial;
                            }
                        }
                    }
                });
                break;
            case GuideStep.TaggerAfterSawAIMoving:
                // Controls come back and the canvas is raised so the player can chase the AI. The
                // second click hint appears after 1.0.
                Loom.QueueOnMainThread(() =>
                {
                    strMsg = "这肯定是躲藏者，赶快追上去<color=red>点</color>它！";
                    ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal, false, GuideWindowDir.LeftDown);

                    GameObject guideGameObj = GameObject.Find("NewGuide_InScene");
                    if (guideGameObj)
                    {
                        m_clickPoint2 = guideGameObj.transform.Find("3DclickPoint2");
                        if (m_clickPoint2)
                        {
                            m_clickPoint2.gameObject.SetActive(true);
                        }
                    }
                }, 1.0f);

                ShowGuideUI(GuideUIType.EasyTouchL, true);
                ShowGuideUI(GuideUIType.EasyTouchR, true);
                SetOrderOfCanvasEasyTouch(2);
                break;
            case GuideStep.TaggerRotateToPickRight:
                // Update only blinks markers and logs an angle in this step; it makes no step
                // change.
                Loom.QueueOnMainThread(() =>
                {
                    strMsg = "再旋转一下视角，转向右边之前记过的位置";
                    ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal, false, GuideWindowDir.LeftUp);
                }, 1.0f);
                ShowGuideUI(GuideUIType.HeartUIFocus, false);
                break;
            case GuideStep.TaggerPickRight:
                strMsg = "我记得原来这里没有物品，应该是躲藏者，点一下试试";
                ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceNormal, false, GuideWindowDir.LeftUp);
                break;
            case GuideStep.TaggerAfterPickRight:
                // After 1.0 the box appears over the heart marker, and its button leads to
                // TaggerBeforeEnd. The AI's material, the pick-right marker, the click hint and
                // the path line are reset immediately.
                Loom.QueueOnMainThread(() =>
                {
                    strMsg = "哇~真的点中躲藏者了！点击正确会<color=red>恢复</color>一点生命值";
                    ShowMessageBoxNothing_WithStep(strMsg, SetGuideStep, GuideStep.TaggerBeforeEnd, false);

                    if (m_HeartUIFocus)
                    {
                        SetPosOfCurMessageBoxToObj(m_HeartUIFocus.transform);
                    }
                    if (m_clickPoint2)
                    {
                        m_clickPoint2.gameObject.SetActive(false);
                    }
                }, 1.0f);

                if (m_PickRightPos)
                {
                    m_PickRightPos.SetActive(false);
                }

                SetOrderOfCanvasEasyTouch(0);

                if (m_preChangeMesh && m_preChangeMaterial)
                {
                    m_preChangeMesh.material = m_preChangeMaterial;
                }

                if (m_clickPoint2)
                {
                    m_clickPoint2.gameObject.SetActive(false);
                }

                if (m_PathLine)
                {
                    m_PathLine.gameObject.SetActive(false);
                }
                break;
            case GuideStep.TaggerUnbeatableState:
                // Nothing in this class enters this step; its box also leads to TaggerBeforeEnd.
                Loom.QueueOnMainThread(() =>
                {
                    strMsg = "最后45秒为无敌阶段，可以随意点击物品，生命值不会减少。";
                    ShowMessageBoxNothing_WithStep(strMsg, SetGuideStep, GuideStep.TaggerBeforeEnd);
                }, 1.0f);
                ShowGuideUI(GuideUIType.HeartUIFocus, false);
                break;
            case GuideStep.TaggerBeforeEnd:
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        strMsg = "寻找者教学完成，奖励你1个<color=red>扭蛋币</color>！\n现在到大厅去扭下蛋吧。";
                        ShowMessageBoxNothing_WithStep(strMsg, SetGuideStep, GuideStep.TaggerEnd);
                    }, 1.0f);

                    // The award is granted on entering the step, before the box is dismissed.
                    UserInfo.getInstance().PerformUserAward(UserAwardId.CompleteNewGuide, 0);
                    ShowGuideUI(GuideUIType.HeartUIFocus, false);
                }
                break;
            case GuideStep.TaggerEnd:
                {
                    // The loading image stays up while the hall scene loads.
                    if (m_NewGuideLoading)
                    {
                        m_NewGuideLoading.SetActive(true);
                    }

                    SetOrderOfCanvasEasyTouch(0);

                    // back to the hall, the match's controls put back (CreateOrJoinRoom goes on with the egg)
                    ResetUIs();
                    // Hides the match UI root; LoadScene then replaces the current scene with
                    // GameHall.
                    HNGameManager.GetInstance.gamePlayUI_HT.SetActive(false);
                    UnityEngine.SceneManagement.SceneManager.LoadScene("GameHall");
                }
                break;
            case GuideStep.GuideNiuDan:
                {
                    // Egg-place box after 0.5. Update blinks the egg button marker meanwhile.
                    Loom.QueueOnMainThread(() =>
                    {
                        strMsg = "现在我们点击该按钮，来扭一下蛋。";
                        ShowMessageBoxNothing(strMsg, null, GuideWindowPlace.PlaceEgg);
                    }, 0.5f);
                }
                break;
            case GuideStep.GuideClickNiuDanBtn:
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        strMsg = "<color=red>扭蛋</color>是获取<color=red>躲藏者模型</color>的地方哦，点击<color=red>扭蛋</color>按钮试试运气吧！";
                        // PlaceInHallEgg makes ShowMessageBoxNothing take its box from this same
                        // egg window. Dismissing it runs HideEggClickBtnFocus.
                        ShowMessageBoxNothing(strMsg, HideEggClickBtnFocus, GuideWindowPlace.PlaceInHallEgg, false, GuideWindowDir.RightDown);

                        GameObject windowEgg = GameObject.Find("Canvas/Window/NewGuide_InHallEgg");
                        if (windowEgg)
                        {
                            // Fills the field the step cleared below and moves the box onto the
                            // click marker.
                            m_EggClickBtnFocus = windowEgg.transform.Find("EggClickBtnFocus").gameObject;
                            SetPosOfCurMessageBoxToObj(m_EggClickBtnFocus.transform);
                        }

                        if (m_NewGuideBackImage){
                            m_NewGuideBackImage.SetActive(false);
                        }

                        if (m_NewGuideLoading)
                        {
                            m_NewGuideLoading.SetActive(false);
                        }
                    }, 0.5f);

                    // Cleared now; the lambda above fills it 0.5 later. Until then, Update's
                    // branch for this step does nothing.
                    m_EggClickBtnFocus = null;
                    ShowGuideUI(GuideUIType.EggBtnFocus, false);
                }
                break;
            case GuideStep.GuideComplete:
                {
                    strMsg = "新手引导全部完成啦！还有不明确的地方可以去<color=red>帮助</color>界面查看哦~";
                    // Dismissing this box runs OnGuideComplete.
                    ShowMessageBoxNothing(strMsg, OnGuideComplete, GuideWindowPlace.PlaceEgg, true, GuideWindowDir.LeftUp);

                    ShowGuideUI(GuideUIType.EggClickBtnFocus, false);

                    Loom.QueueOnMainThread(() =>
                    {
                        Umeng.Analytics.Event("NewGuide", "GuideComplete");
                    });
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 新手引导结束
    /// </summary>
    private void OnGuideComplete()
    {
        // The step stays GuideComplete. This only hides the sweepstake window, found by full path,
        // and skips it if it is not found.
        Loom.QueueOnMainThread(() =>
        {
            // 关闭新手引导扭蛋窗口
            GameObject eggSweepstakeWindow = GameObject.Find("Canvas/Window/EggSweepstake");
            if (eggSweepstakeWindow != null)
            {
                eggSweepstakeWindow.SetActive(false);
            }
        });
    }

    //设置路径线的位置
    private void SetPathLine(Vector3 vFrom, Vector3 vTo)
    {
        // Called every frame from Update during the move and chase steps; the line and its
        // material are found on first use.
        if (m_PathLine == null)
        {
            GameObject guideGameObj = GameObject.Find("NewGuide_InScene");
            if (guideGameObj)
            {
                m_PathLine = guideGameObj.transform.Find("PathLine");
            }
        }
        if (m_PathLine == null)
        {
            Debug.LogError("Error: m_PathLine==null in SetPathLine");
            return;
        }
        m_PathLine.gameObject.SetActive(true);

        // vFrom is lowered to 0.1 before the direction is taken. For example, from (0,2,0) to
        // (3,0.1,4), vec becomes (3,0,4) and its length is 5.
        vFrom.y = 0.1f;
        m_PathLine.transform.position = vFrom;

        Vector3 vec = vTo - vFrom;
        m_PathLine.transform.forward = vec;

        Vector3 v1 = m_PathLine.transform.localScale;
        // With that example, z scale becomes -5 and the texture tiling y becomes 5, so the pattern
        // repeats once per unit of length.
        v1.z = -vec.magnitude;
        m_PathLine.transform.localScale = v1;
        
        MeshRenderer meshRenderer= m_PathLine.GetComponent<MeshRenderer>();
        // Reading .material gives this renderer its own material instance in Unity, so the tiling
        // change stays on this line.
        Vector4 v2 = meshRenderer.material.GetVector("_MainTex_ST");
        v2.y = vec.magnitude;
        meshRenderer.material.SetVector("_MainTex_ST", v2);
    }

    public void ShowGuideSkipBtn(bool bshow)
    {
        // Does nothing unless both buttons are assigned.
        if (m_OptionBtn && m_GuideSkipBtn)
        {
            m_GuideSkipBtn.SetActive(bshow);
            m_OptionBtn.SetActive(!bshow);
        }
    }

    //设置滑动操作区域的位置：放前，还是放后
    private void SetOrderOfCanvasEasyTouch(int order)
    {
        // Steps use 2 while the player must touch the controls and 0 otherwise.
        if (m_CanvasEasyTouchControls)
        {
            m_CanvasEasyTouchControls.sortingOrder = order;
        }
    }

    //显示或隐藏某种UI
    private void ShowGuideUI(GuideUIType eUIType, bool bShow)
    {
        // A null reference is skipped, so a missing object is neither shown nor hidden. EasyTouchR
        // covers both the pad and its sprite.
        switch(eUIType)
        {
            case GuideUIType.EasyTouchL:
                {
                    if (m_JoystickL)
                    {
                        m_JoystickL.SetActive(bShow);
                    }    
                }
                break;
            case GuideUIType.EasyTouchR:
                {
                    if (m_TouchPadR)
                    {
                        m_TouchPadR.SetActive(bShow);
                    }

                    if (m_ControlSpriteR)
                    {
                        m_ControlSpriteR.SetActive(bShow);
                    }
                }
                break;
            case GuideUIType.UpDownButton:
                {
                    // Looked up by full path on each call.
                    GameObject upbutton = GameObject.Find("CanvasEasyTouchControls/UpButton");
                    if (upbutton)
                    {
                        upbutton.SetActive(bShow);
                    }

                    GameObject downbutton = GameObject.Find("CanvasEasyTouchControls/DownButton");
                    if (downbutton){
                        downbutton.SetActive(bShow);
                    }
                }
                break;
            case GuideUIType.JumpCrouchButton:
                {
                    // JumpButton and CrouchButton, found under m_BtnObj.
                    ShowButtonWithName("JumpButton", bShow);
                    ShowButtonWithName("CrouchButton", bShow);
                }
                break;
            case GuideUIType.EasyTouchLFocus:
                {
                    if (m_JoystickLFocus)
                    {
                        m_JoystickLFocus.SetActive(bShow);
                    }
                }
                break;
            case GuideUIType.EasyTouchRFocus:
                {
                    if (m_JoystickRFocus){
                        m_JoystickRFocus.SetActive(bShow);
                    }
                }
                break;
            case GuideUIType.HeartUIFocus:
                {
                    if (m_HeartUIFocus){
                        m_HeartUIFocus.SetActive(bShow);
                    }
                }
                break;
            case GuideUIType.EggBtnFocus:
                {
                    if (m_EggBtnFocus){
                        m_EggBtnFocus.SetActive(bShow);
                    }
                }
                break;
            case GuideUIType.EggClickBtnFocus:
                {
                    if (m_EggClickBtnFocus){
                        m_EggClickBtnFocus.SetActive(bShow);
                    }
                }
                break;
            case GuideUIType.BtnFocus:
                {
                    if (m_BtnFocus){
                        m_BtnFocus.SetActive(bShow);
                    }
                }
                break;
        }
    }
    //显示或隐藏房间内的按钮
    private void ShowButtonWithName(string strBtnName, bool bShow)
    {
        if (m_BtnObj)
        {
            // Looks up a child of m_BtnObj by name; a missing name is ignored.
            Transform btn = m_BtnObj.transform.Find(strBtnName);
            if (btn)
            {
                btn.gameObject.SetActive(bShow);
            }
        }
    }

    //显示或隐藏未用到的按钮
    private void ShowUnusedButtons(bool bShow)
    {
        // The five buttons the guide does not use. Steps hide them and ResetUIs shows them again.
        ShowButtonWithName("StoreBtn", bShow);
        ShowButtonWithName("EggBtn", bShow);
        ShowButtonWithName("ShowRoomUsersBtn", bShow);
        ShowButtonWithName("PersonButton", bShow);
        ShowButtonWithName("ActionButton", bShow);
    }

    public void HideGuideUIFocus()
    {
        // Covers the six focus markers, relying on their contiguous order in GuideUIType.
        for (GuideUIType e = GuideUIType.EasyTouchLFocus; e <= GuideUIType.BtnFocus; e++)
        {
            ShowGuideUI(e, false);
        }
    }

    public void ResetUIs()
    {
        // Returns the match UI to normal play: hides the current box and all markers, shows the
        // unused buttons and both controls, and lowers the touch canvas.
        if (m_CurMessageBoxNothing)
        {
            m_CurMessageBoxNothing.SetActive(false);
        }

        HideGuideUIFocus();
        ShowUnusedButtons(true);
        ShowGuideUI(GuideUIType.EasyTouchL, true);
        ShowGuideUI(GuideUIType.EasyTouchR, true);
        SetOrderOfCanvasEasyTouch(0);
    }

    private void RecoverHighLightBtn()
    {
        // Puts the button back at its old sibling index. The marker is hidden even when no button
        // was raised.
        if (m_TmpHighLightBtn)
        {
            m_TmpHighLightBtn.transform.SetSiblingIndex(m_TmpHighLightBtnSiblingIndex);
            m_TmpHighLightBtn = null;
            m_TmpHighLightBtnSiblingIndex = -1;
        }

        if (m_BtnFocus){
            m_BtnFocus.SetActive(false);
        }
    }

    private void HighLightBtn(string strBtnName)
    {
        // Returns after logging if m_BtnObj is missing; an unknown button name does nothing.
        if (m_BtnObj == null)
        {
            Debug.LogError("HighLightBtn: erroe m_BtnObj==null");
            return;
        }
        Transform btn = m_BtnObj.transform.Find(strBtnName);
        if (btn)
        {
            // Activates the button, overriding an earlier hide. uGUI draws later siblings on top,
            // so moving it last puts it above its siblings. The old index is saved for
            // RecoverHighLightBtn.
            m_TmpHighLightBtn = btn.gameObject;
            m_TmpHighLightBtn.SetActive(true);
            m_TmpHighLightBtnSiblingIndex = m_TmpHighLightBtn.transform.GetSiblingIndex();
            m_TmpHighLightBtn.transform.SetAsLastSibling();

            m_BtnFocus.transform.position = m_TmpHighLightBtn.transform.position;
            m_BtnFocus.SetActive(true);

            // The box is attached to the button, so callers show the box before raising a button.
            SetPosOfCurMessageBoxToObj(btn);
        }
    }

    /// <summary>
    /// 设置消息窗口的位置：Canvas的Local坐标的二维坐标
    /// </summary>
    /// <param name="screenPosFromWorld"></param>
    private void SetPosOfCurMessageBoxToPos(Vector3 screenPosFromWorld)
    {
        // Converts a screen pixel point into the box root's local position. Returns after logging
        // if the canvas or current box is missing.
        if (m_CanvasGamePalyDemo == null)
        {
            m_CanvasGamePalyDemo = GameObject.Find("CanvasGamePaly_demo");//uGUI
        }
        if (m_CanvasGamePalyDemo == null)
        {
            Debug.LogError("Error: m_CanvasGamePalyDemo==null in SetPosOfCurMessageBoxToPos1");
            return;
        }
        if (m_CurMessageBoxNothing == null)
        {
            Debug.LogError("Error: m_CurMessageBoxNothing==null in SetPosOfCurMessageBoxToPos1");
            return;
        }

        float wAdjustFactor = 1.0f * Screen.width / m_CanvasGamePalyDemo.GetComponent<CanvasScaler>().referenceResolution.x;
        float hAdjustFactor = 1.0f * Screen.height / m_CanvasGamePalyDemo.GetComponent<CanvasScaler>().referenceResolution.y;
        float fScaleFactor = m_CanvasGamePalyDemo.GetComponent<Canvas>().scaleFactor;

        // Shift the origin to screen centre, then divide by screen size over reference size.
        // Example: 1920x1080 screen, 1280x720 reference, point (1440,810). Centred it is
        // (480,270); both factors are 1.5, giving (320,180).
        screenPosFromWorld.x -= Screen.width * 0.5f;
        screenPosFromWorld.y -= Screen.height * 0.5f;
        screenPosFromWorld.x = screenPosFromWorld.x / wAdjustFactor;
        screenPosFromWorld.y = screenPosFromWorld.y / hAdjustFactor;

        Transform messageBoxRoot = m_CurMessageBoxNothing.transform.parent;
        // Moves the root, not the box, so every direction panel under it moves together.
        messageBoxRoot.transform.localPosition = screenPosFromWorld;
    }

    private void SetPosOfCurMessageBoxToObj(Transform posObjTrans)
    {
        if (posObjTrans == null)
        {
            Debug.LogError("Error: posObjTrans == null in SetPosOfCurMessageBoxToObj1");
            return;
        }
        if (m_CurMessageBoxNothing == null)
        {
            Debug.LogError("Error: m_CurMessageBoxNothing == null in SetPosOfCurMessageBoxToObj1");
            return;
        }

        Transform messageBoxRoot = m_CurMessageBoxNothing.transform.parent;
        m_oriMessageBoxRootParent = messageBoxRoot.parent;
        // Reparenting with worldPositionStays false and a zero local position puts the root
        // exactly on the target.
        messageBoxRoot.SetParent(posObjTrans, false);
        messageBoxRoot.transform.localPosition = Vector3.zero;
        // 0.1 later the root goes back under its old parent while keeping its world position, so
        // it stays where the target was but no longer follows it.
        Loom.QueueOnMainThread(() =>
        {
            messageBoxRoot.SetParent(m_oriMessageBoxRootParent, true);
        }, 0.1f);
        // The mascot is hidden whenever the box is pinned to an object.
        m_CurMessageBoxNothing.transform.Find("Mascot").gameObject.SetActive(false);
    }

    /// <summary>
    /// Called every frame. A full cycle is two intervals: hidden in the first, shown in the second,
    /// then reset to hidden. Example with interval 0.5: hidden from 0 to 0.5 s, shown from 0.5 to
    /// 1.0 s, reset at 1.0 s.
    /// </summary>
    private void MakeObjectFlick(GameObject gameObject, float fIntervalTime=1.0f)
    {
        if (gameObject != null)
        {
            // Every flicking object adds to one timer. In a step that blinks two objects, each
            // frame adds deltaTime twice and the cycle runs twice as fast.
            m_fFlickDeltaTime += Time.deltaTime;
            if (m_fFlickDeltaTime < fIntervalTime)
            {
                gameObject.SetActive(false);
            }
            else if (m_fFlickDeltaTime < fIntervalTime * 2)
            {
                gameObject.SetActive(true);
            }
            else
            {
                m_fFlickDeltaTime = 0.0f;
                gameObject.SetActive(false);
            }
        }
    }

    private void HideGuideObjects()
    {
        // Returns after logging if NewGuideObjs is not found, leaving the fields as they were.
        GameObject guider = GameObject.Find("NewGuideObjs");
        if (guider == null)
        {
            Debug.LogError("Error: NewGuide == null in HideGuideObjects1!");
            return;
        }
        // Markers are found again on every call and all deactivated; later steps turn on the one
        // they need.
        m_TaggerMoveTarget = guider.transform.Find("NewGuide_TaggerMoveTarget").gameObject;
        if (m_TaggerMoveTarget){
            m_TaggerMoveTarget.SetActive(false);
        }
        m_PickWrongPos = guider.transform.Find("NewGuide_PickWrongPos").gameObject;
        if (m_PickWrongPos){
            m_PickWrongPos.SetActive(false);
        }
        m_TaggerAIMoveFrom = guider.transform.Find("NewGuide_AIMoveFrom").gameObject;
        if (m_TaggerAIMoveFrom){
            m_TaggerAIMoveFrom.SetActive(false);
        }
        m_PickRightPos = guider.transform.Find("NewGuide_PickRightPos").gameObject;
        if (m_PickRightPos){
            m_PickRightPos.SetActive(false);
        }
        if (m_HideMoveTarget == null){
            // Kept once found, so later calls only deactivate it.
            m_HideMoveTarget = guider.transform.Find("NewGuide_HideMoveTarget").gameObject;
        }
        if (m_HideMoveTarget){
            m_HideMoveTarget.SetActive(false);
        }
    }

    /// <summary>
    /// 是否正在新手引导中：包括躲藏者和寻找者的新手引导
    /// </summary>
    /// <returns></returns>
    public bool IsInGuiding()
    {
        bool bIsSingleGame = GameManager.s_gameSingleMultiType == GameSingleMultiType.SingleGame;//单机状态下
        // True only in single-game mode and for steps strictly between GuideStart and
        // GuideComplete. GuideUnknow, GuideCheck, GuideStart and GuideComplete count as not
        // guiding.
        return (m_eGuideStep> GuideStep.GuideStart && m_eGuideStep < GuideStep.GuideComplete) && bIsSingleGame;
    }

    /// <summary>
    /// 是否正处于寻找者新手引导状态下
    /// </summary>
    /// <returns></returns>
    public bool IsInGuidingOfTagger()
    {
        bool bIsSingleGame = GameManager.s_gameSingleMultiType == GameSingleMultiType.SingleGame;//单机状态下
        // Inclusive range from TaggerBegin to TaggerEnd, single-game mode only.
        return (m_eGuideStep >= GuideStep.TaggerBegin && m_eGuideStep <= GuideStep.TaggerEnd) && bIsSingleGame;
    }

    /// <summary>
    /// 是否正处于躲藏者新手引导状态下
    /// </summary>
    /// <returns></returns>
    public bool IsInGuidingOfHide()
    {
        bool bIsSingleGame = GameManager.s_gameSingleMultiType == GameSingleMultiType.SingleGame;//单机状态下
        // Inclusive range from HideBegin to HideEnd, single-game mode only.
        return (m_eGuideStep >= GuideStep.HideBegin && m_eGuideStep <= GuideStep.HideEnd) && bIsSingleGame;
    }


    void Update ()
    {
        // Counts while either the current box or the room box is visible. The room box is checked
        // separately because ShowMessageBoxNothing_WithStep shows it without making it current.
        if ((m_CurMessageBoxNothing && m_CurMessageBoxNothing.activeSelf) ||
            (m_MessageBoxNothingInRoom && m_MessageBoxNothingInRoom.activeSelf))
        {
            // Unscaled time keeps the guard timers running even when the game's time scale is 0.
            m_fShowTimeOfBoxNothingWin += Time.unscaledDeltaTime;
        }
        else
        {
            m_fShowTimeOfBoxNothingWin = 0.0f;
        }

        switch (m_eGuideStep)
        {
            case GuideStep.HideBegin:
                {
                }
                break;
            case GuideStep.HideObjSwitch:
                {
                    if (m_BtnFocus){
                        MakeObjectFlick(m_BtnFocus, 0.5f);
                    }
                }
                break;
            case GuideStep.HideMove:
                {
                    if (m_JoystickLFocus){
                        MakeObjectFlick(m_JoystickLFocus, 1.0f);
                    }
                    // The path line is redrawn each frame from the local player to the hide
                    // target.
                    if (m_HideMoveTarget)
                    {
                        Human LocalHuman = GameObjectsManager.GetInstance().GetLocalHuman();
                        if (LocalHuman){
                            SetPathLine(LocalHuman.transform.position, m_HideMoveTarget.transform.position);
                        }
                    }
                }
                break;
            case GuideStep.HideLock:
                {
                    if (m_BtnFocus != null){
                        MakeObjectFlick(m_BtnFocus, 0.5f);
                    }
                }
                break;
            case GuideStep.HideThrowObj:
                {
                    if (m_BtnFocus){
                        MakeObjectFlick(m_BtnFocus, 0.5f);
                    }
                }
                break;
            case GuideStep.HideObjHide:
                {
                    if (m_BtnFocus){
                        MakeObjectFlick(m_BtnFocus, 0.5f);
                    }
                }
                break;
            case GuideStep.HideDead:
                {
                    if (m_BtnFocus){
                        MakeObjectFlick(m_BtnFocus, 0.5f);
                    }
                }
                break;
            case GuideStep.HideReborned:
                {
                    if (m_BtnFocus){
                        MakeObjectFlick(m_BtnFocus, 0.5f);
                    }
                }
                break;
            case GuideStep.HideNiuDan:
                {
                    if (m_EggBtnFocus){
                        MakeObjectFlick(m_EggBtnFocus, 0.5f);
                    }
                }
                break;
            case GuideStep.HideAfterLock:
            // Rehides these buttons every frame of these two steps, undoing anything that shows
            // them again.
            case GuideStep.HideEnd:
                {
                    ShowUnusedButtons(false);
                    ShowButtonWithName("MagnifyingButton", false);//放大镜
                    ShowButtonWithName("StealthButton", false);//隐身
                }
                break;
            case GuideStep.TaggerChangePersonView:
                {
                    if (m_BtnFocus){
                        MakeObjectFlick(m_BtnFocus, 0.5f);
                    }

                    // Riding and jump/crouch controls are kept hidden every frame.
                    ShowButtonWithName("ActionButton", false);//骑乘
                    ShowGuideUI(GuideUIType.JumpCrouchButton, false);//跳下蹲起
                }
                break;
            case GuideStep.TaggerHideState:
                {
                    if (m_PickRightPos != null){
                        MakeObjectFlick(m_PickRightPos, 0.5f);
                    }
                }
                break;
            case GuideStep.TaggerMove:
                {
                    if (m_JoystickLFocus)
                    {
                        MakeObjectFlick(m_JoystickLFocus, 1.0f);
                    }

                    ShowGuideUI(GuideUIType.JumpCrouchButton, false);//跳下蹲起
                    ShowButtonWithName("PersonButton", false);//视角切换
                    ShowButtonWithName("ActionButton", false);//骑乘

                    if(m_TaggerMoveTarget)
                    {
                        Vector3 pos3d = m_TaggerMoveTarget.transform.position;
                        // WorldToScreenPoint returns pixels from the bottom-left corner;
                        // SetPosOfCurMessageBoxToPos moves the origin to the centre.
                        Vector3 screenPos2d = Camera.main.WorldToScreenPoint(pos3d);
                        SetPosOfCurMessageBoxToPos(screenPos2d);
                    }

                    if (m_TaggerMoveTarget)
                    {
                        Human LocalHuman = GameObjectsManager.GetInstance().GetLocalHuman();
                        if (LocalHuman)
                        {
                            SetPathLine(LocalHuman.transform.position, m_TaggerMoveTarget.transform.position);
                        }
                    }
                }
                break;
            case GuideStep.TaggerRotateToPickWrong:
                {
                    if (m_JoystickRFocus){
                        MakeObjectFlick(m_JoystickRFocus, 1.0f);
                    }
                    if (m_PickWrongPos){
                        MakeObjectFlick(m_PickWrongPos, 1.0f);
                    }

                    // Checked only after a right-pad swipe has ended. The tests read raw
                    // quaternion components, not angles. For pure yaw θ, y is sin(θ/2), so 0.2 to
                    // 0.3 is about 23° to 35°. For pure camera pitch, x from 0.1 to 0.18 is about
                    // 11.5° to 20.7°.
                    if (m_bIsTaggerRotated)
                    {
                        Human LocalHuman = GameObjectsManager.GetInstance().GetLocalHuman();
                        if (LocalHuman)
                        {
                            Quaternion rotationHuman = LocalHuman.gameObject.transform.rotation;
                            if (rotationHuman.y >= 0.2f && rotationHuman.y <= 0.3f)
                            {
                                if (Camera.main.transform.rotation.x >= 0.1f && Camera.main.transform.rotation.x <= 0.18f)
                                {
                                    SetGuideStep(GuideStep.TaggerPickWrong);
                                    // Cleared after the step change, so the next rotate step needs
                                    // a new swipe. If the facing does not match, the flag stays
                                    // set and the test repeats each frame.
                                    m_bIsTaggerRotated = false;
                                }
                            }
                        }
                    }
                }
                break;
            case GuideStep.TaggerPickWrong:
                {
                }
                break;
            case GuideStep.TaggerAfterPickWrong:
                if (m_HeartUIFocus){
                    MakeObjectFlick(m_HeartUIFocus, 0.5f);
                }
                break;
            case GuideStep.TaggerSawAIMoving:
                if(m_HideAIToPick)
                {
                    // MoveTowards moves 2 units per second of scaled time; an AI 6 units away
                    // arrives in about 3 s. The player is turned to face it and the box follows
                    // it.
                    m_HideAIToPick.transform.position = Vector3.MoveTowards(m_HideAIToPick.transform.position, m_PickRightPos.transform.position, 2 * Time.deltaTime);
                    Human LocalHuman = GameObjectsManager.GetInstance().GetLocalHuman();
                    if (LocalHuman){
                        LocalHuman.transform.LookAt(m_HideAIToPick.transform);
                    }

                    Vector3 pos3d = m_HideAIToPick.transform.position;
                    Vector3 screenPos2d = Camera.main.WorldToScreenPoint(pos3d);
                    SetPosOfCurMessageBoxToPos(screenPos2d);

                    // A squared distance under 0.1 means closer than about 0.32 units, and then
                    // TaggerAfterSawAIMoving is entered.
                    if ((m_PickRightPos.transform.position - m_HideAIToPick.transform.position).sqrMagnitude < 0.1f)
                    {
                        SetGuideStep(GuideStep.TaggerAfterSawAIMoving);
                    }
                }
                break;
            case GuideStep.TaggerAfterSawAIMoving:
                if (m_HideAIToPick)
                {
                    // The box and path line follow the AI each frame while the player chases it.
                    Vector3 pos3d = m_HideAIToPick.transform.position;
                    Vector3 screenPos2d = Camera.main.WorldToScreenPoint(pos3d);
                    SetPosOfCurMessageBoxToPos(screenPos2d);
                }
                if (m_HideAIToPick)
                {
                    Human LocalHuman = GameObjectsManager.GetInstance().GetLocalHuman();
                    if (LocalHuman){
                        SetPathLine(LocalHuman.transform.position, m_HideAIToPick.transform.position);
                    }
                }
                break;
            case GuideStep.TaggerRotateToPickRight:
                {
                    if (m_PickRightPos != null){
                        MakeObjectFlick(m_PickRightPos, 1.0f);
                    }
                    if (m_BtnFocus){
                        MakeObjectFlick(m_BtnFocus, 1.0f);
                    }

                    // Nothing here changes step. The angle between the player's forward and the
                    // offset from the AI at index 0 is only logged, and stays 0 when that AI is
                    // missing.
                    if (m_bIsTaggerRotated)
                    {
                        Human LocalHuman = GameObjectsManager.GetInstance().GetLocalHuman();
                        if (LocalHuman)
                        {
                            Quaternion rotationHuman = LocalHuman.gameObject.transform.rotation;
                            float angle = 0.0f;
                            PlayerBase Aiplayer = GameObjectsManager.GetInstance().GetPlayerByChairID(PlayerTeam.PlayerTeamType.HideTeam, 0, 0);
                            if (Aiplayer)
                            {
                                Vector3 diffPos = LocalHuman.transform.position - Aiplayer.transform.position;
                                angle = Vector3.Angle(LocalHuman.gameObject.transform.forward, diffPos);
                            }
                            Debug.LogError("TaggerRotateToPickRight:angle="+angle+", rotation="+ rotationHuman);
                        }
                    }
                }
                break;
            case GuideStep.TaggerPickRight:
                {
                    if (m_PickRightPos != null){
                        MakeObjectFlick(m_PickRightPos, 1.0f);
                    }
                }
                break;
            case GuideStep.TaggerAfterPickRight:
                if (m_HeartUIFocus){
                    MakeObjectFlick(m_HeartUIFocus, 0.5f);
                }
                break;
            case GuideStep.GuideNiuDan:
                {
                    if (m_EggBtnFocus){
                        MakeObjectFlick(m_EggBtnFocus, 0.5f);
                    }
                }
                break;
            case GuideStep.GuideClickNiuDanBtn:
                {
                    if (m_EggClickBtnFocus)
                    {
                        // The marker blinks only while the box is visible and is hidden once it
                        // closes. It stays null until the deferred lookup in SetGuideStep fills
                        // it.
                        if (m_CurMessageBoxNothing && m_CurMessageBoxNothing.activeSelf)
                        {
                            MakeObjectFlick(m_EggClickBtnFocus, 0.5f);
                        }
                        else
                        {
                            m_EggClickBtnFocus.SetActive(false);
                        }
                    }
                }
                break;
            default:
                break;
        }
	}

    public void OnEasyTouchOfPadRMoveEnd()
    {
        // Called when a right-pad swipe ends; outside the two rotate steps it does nothing. Hiding
        // the right-pad marker shows the swipe was taken.
        if (m_eGuideStep == GuideStep.TaggerRotateToPickWrong || m_eGuideStep == GuideStep.TaggerRotateToPickRight)
        {
            m_bIsTaggerRotated = true;

            if (m_JoystickRFocus)
            {
                m_JoystickRFocus.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Parameterless wrappers that fit BtnOnClickFunc, so a box button can start a given step.
    /// </summary>
    private void SetGuideStepToHideBegin()
    {
        SetGuideStep(GuideStep.HideBegin);
    }

    private void SetGuideStepToHideObjSwitch()
    {
        SetGuideStep(GuideStep.HideObjSwitch);
    }

    private void HideEggClickBtnFocus()
    {
        // Callback of the GuideClickNiuDanBtn box. Clearing the field also stops Update blinking
        // the marker.
        if (m_EggClickBtnFocus){
            m_EggClickBtnFocus.SetActive(false);
            m_EggClickBtnFocus = null;
        }
    }

    private void MakeLocalHumanDead()
    {
        // The kill is queued with 1.0 and the step change with 1.5, so the player dies before the
        // revive prompt appears.
        Loom.QueueOnMainThread(() =>
        {
            Human LocalHuman = GameObjectsManager.GetInstance().GetLocalHuman();
            if (LocalHuman)
            {
                LocalHuman.MakeDead(false, null);
            }
        }, 1.0f);

        Loom.QueueOnMainThread(() =>
        {
            SetGuideStep(GuideStep.HideDead);
        }, 1.5f);
    }

    private void ShowGuideWindow_Check()
    {
        // Does nothing if the yes/no box is not assigned.
        if (m_MessageBoxYesNoInHall)
        {
            m_MessageBoxYesNoInHall.SetActive(true);

            Text text = m_MessageBoxYesNoInHall.transform.Find("Text").GetComponent<Text>();
            if (text)
            {
                text.text = "欢迎来到开心躲猫猫！\n让我们开始<color=red>新手引导</color>吧～";
            }

            Button button = m_MessageBoxYesNoInHall.transform.Find("MakeSure").GetComponent<Button>();
            if (button)
            {
                // Old listeners are removed before adding, so repeated GuideCheck calls do not
                // stack handlers.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    SetGuideStep(GuideStep.GuideStart);
                    m_MessageBoxYesNoInHall.SetActive(false);
                });
            }

            button = m_MessageBoxYesNoInHall.transform.Find("Cancel").GetComponent<Button>();
            if (button)
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    // Cancelling sets the step to GuideUnknow; IsInGuiding is then false.
                    SetGuideStep(GuideStep.GuideUnknow);
                    m_MessageBoxYesNoInHall.SetActive(false);
                });
            }
        }
    }

    public void TryToHideMessageBox()
    {
        // Closes a box without running its callback, and only after it has been visible over 1 s.
        // The current box is checked first, then the room box.
        if (m_CurMessageBoxNothing && m_CurMessageBoxNothing.activeSelf)
        {
            if (m_fShowTimeOfBoxNothingWin > 1.0f)
            {
                m_CurMessageBoxNothing.SetActive(false);
            }
        }
        else if (m_MessageBoxNothingInRoom && m_MessageBoxNothingInRoom.activeSelf)
        {
            if (m_fShowTimeOfBoxNothingWin > 1.0f)
            {
                m_MessageBoxNothingInRoom.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 显示一个消息显示窗口
    /// </summary>
    /// <param name="msg">显示的消息</param>
    /// <param name="pFun">显示完之后，点击按钮之后的执行的函数</param>
    /// <param name="eCurWinDir">显示窗口的位置</param>
    private void ShowMessageBoxNothing(
        string msg,
        BtnOnClickFunc pFun=null,
        GuideWindowPlace ePlace=GuideWindowPlace.PlaceNormal,
        bool bShowBackImage=true,
        GuideWindowDir eCurWinDir=GuideWindowDir.LeftUp)
    {
        // The previous box is hidden and forgotten first, so this method keeps at most one box up.
        // If the place lookup fails, the field stays null and nothing is shown.
        if (m_CurMessageBoxNothing)
        {
            m_CurMessageBoxNothing.SetActive(false);
            m_CurMessageBoxNothing = null;
        }

        switch(ePlace)
        {
            case GuideWindowPlace.PlaceHall:
                m_CurMessageBoxNothing = m_MessageBoxNothingInHall;
                break;
            case GuideWindowPlace.PlaceNormal:
                m_CurMessageBoxNothing = m_MessageBoxNothingInRoom;
                break;
            case GuideWindowPlace.PlaceEgg:
                m_CurMessageBoxNothing = m_MessageBoxNothingInEgg;
                break;
            case GuideWindowPlace.PlaceInHallEgg:
                {
                    GameObject windowEgg = GameObject.Find("Canvas/Window/NewGuide_InHallEgg");
                    if (windowEgg)
                    {
                        // Found inside the in-hall egg window at show time, since that box belongs
                        // to the hall scene.
                        m_CurMessageBoxNothing = windowEgg.transform.Find("BoxRoot/MessageBoxNothing_InEgg").gameObject;
                    }
                }
                break;
            default:
                m_CurMessageBoxNothing = m_MessageBoxNothingInRoom;
                break;
        }

        if (m_CurMessageBoxNothing)
        {
            m_CurMessageBoxNothing.SetActive(true);
            // Resets the root to (-300,0,0) on every show, undoing earlier placement; callers that
            // want another spot move it after this call.
            m_CurMessageBoxNothing.transform.parent.localPosition = new Vector3(-300.0f, 0.0f, 0.0f);
            // Restarts the guard timer for the new text.
            m_fShowTimeOfBoxNothingWin = 0.0f;

            Transform BackImage = m_CurMessageBoxNothing.transform.Find("BackImage");
            if (BackImage){
                BackImage.gameObject.SetActive(bShowBackImage);
            }

            // Reads the already-updated step, which SetGuideStep sets before calling in. The
            // mascot is hidden in the two steps where the box follows a moving target.
            switch (m_eGuideStep)
            {
                case GuideStep.TaggerMove:
                case GuideStep.TaggerSawAIMoving:
                    m_CurMessageBoxNothing.transform.Find("Mascot").gameObject.SetActive(false);
                    break;
                default:
                    m_CurMessageBoxNothing.transform.Find("Mascot").gameObject.SetActive(true);
                    break;
            }
            
            // Only the chosen direction panel is shown. Its Text and TextSize children both get
            // the message.
            for (GuideWindowDir Index = GuideWindowDir.LeftUp; Index <= GuideWindowDir.RightDown; Index++)
            {
                string TmpWinObjName = Index.ToString();
                Transform winObj = m_CurMessageBoxNothing.transform.Find(TmpWinObjName);
                if (winObj)
                {
                    if (Index == eCurWinDir)
                    {
                        winObj.gameObject.SetActive(true);
                        Text text = winObj.Find("Text").GetComponent<Text>();//uGUI
                        if (text)
                        {
                            text.text = msg;
                        }
                        Text text_tmp = winObj.Find("TextSize").GetComponent<Text>();//uGUI
                        if (text_tmp)
                        {
                            text_tmp.text = msg;
                        }
                    }
                    else
                    {
                        winObj.gameObject.SetActive(false);
                    }
                }
            }

            Button btnCompleteDone = m_CurMessageBoxNothing.transform.Find("Button").GetComponent<Button>();//uGUI
            if (btnCompleteDone)
            {
                // Old listeners are removed, so a reused box runs only this callback.
                btnCompleteDone.onClick.RemoveAllListeners();
                btnCompleteDone.onClick.AddListener(() =>
                {
                    // Clicks in the first 2 s do nothing and the box stays open. The lambda reads
                    // m_CurMessageBoxNothing when clicked, so it closes whichever box is current
                    // then.
                    if (m_fShowTimeOfBoxNothingWin > 2.0f)
                    {
                        m_CurMessageBoxNothing.SetActive(false);
                        if (pFun != null){
                            pFun();
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Always uses the room box and leaves m_CurMessageBoxNothing as it is. Its button passes
    /// eGuidStep to pFun, which callers set to SetGuideStep.
    /// </summary>
    private void ShowMessageBoxNothing_WithStep(
        string msg,
        SetGuideStepFunc pFun = null,
        GuideStep eGuidStep = GuideStep.GuideUnknow,
        bool bShowBackImage = true,
        GuideWindowDir eCurWinDir = GuideWindowDir.LeftUp)
    {
        if (m_MessageBoxNothingInRoom)
        {
            m_MessageBoxNothingInRoom.SetActive(true);
            // Same placement reset and guard timer restart as in ShowMessageBoxNothing.
            m_MessageBoxNothingInRoom.transform.parent.localPosition = new Vector3(-300.0f, 0.0f, 0.0f);
            m_fShowTimeOfBoxNothingWin = 0.0f;

            Transform BackImage = m_MessageBoxNothingInRoom.transform.Find("BackImage");
            if (BackImage){
                BackImage.gameObject.SetActive(bShowBackImage);
            }

            switch (m_eGuideStep)
            {
                case GuideStep.TaggerMove:
                case GuideStep.TaggerSawAIMoving:
                    m_MessageBoxNothingInRoom.transform.Find("Mascot").gameObject.SetActive(false);
                    break;
                default:
                    m_MessageBoxNothingInRoom.transform.Find("Mascot").gameObject.SetActive(true);
                    break;
            }

            for (GuideWindowDir Index = GuideWindowDir.LeftUp; Index <= GuideWindowDir.RightDown; Index++)
            {
                string TmpWinObjName = Index.ToString();
                Transform winObj = m_MessageBoxNothingInRoom.transform.Find(TmpWinObjName);
                if (winObj)
                {
                    if (Index == eCurWinDir)
                    {
                        winObj.gameObject.SetActive(true);
                        Text text = winObj.Find("Text").GetComponent<Text>();//uGUI
                        if (text)
                        {
                            text.text = msg;
                        }
                        Text text_tmp = winObj.Find("TextSize").GetComponent<Text>();//uGUI
                        if (text_tmp)
                        {
                            text_tmp.text = msg;
                        }
                    }
                    else
                    {
                        winObj.gameObject.SetActive(false);
                    }
                }
            }

            Button btnCompleteDone = m_MessageBoxNothingInRoom.transform.Find("Button").GetComponent<Button>();//uGUI
            if (btnCompleteDone)
            {
                btnCompleteDone.onClick.RemoveAllListeners();
                // After the 2 s guard, the room box closes and pFun receives the stored step.
                btnCompleteDone.onClick.AddListener(() =>
                {
                    if (m_fShowTimeOfBoxNothingWin > 2.0f)
                    {
                        m_MessageBoxNothingInRoom.SetActive(false);
                        if (pFun != null)
                        {
                            pFun(eGuidStep);
                        }
                    }
                });
            }
        }
    }
}
