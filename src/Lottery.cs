/*
 * Runs the egg-draw (gacha) screen: it sends open-pack requests, shows the opened items one by one
 * through a 3D egg the player drags open, and keeps a per-user draw history on disk. OpenPack
 * sends a request for the egg type whose toggle is on. OpenPackResult applies the server's result
 * to the cached balances, appends to the record list and file, then starts the OpenEgg coroutine.
 * The coroutine and Update share the canMove, canRotato, canShow and click-continue flags: the
 * coroutine arms a stage, and Update's touch handling sets the flag the coroutine is waiting on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using GameNet;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Umeng;
using Random = UnityEngine.Random;

public class Lottery : MonoBehaviour
{
    /// <summary>
    /// When true, taps are not counted as "continue" during the reveal stage, so the coroutine
    /// keeps waiting.
    /// </summary>
    public static bool isShowAward = false;

    /// <summary>
    /// Set by OpenEgg while the egg is closed and may be dragged apart vertically; Update only
    /// moves the halves while it is true.
    /// </summary>
    bool canMove;
    /// <summary>
    /// Set by OpenEgg during the reveal so horizontal drags spin the egg.
    /// </summary>
    bool canRotato;
    /// <summary>
    /// Set by Update once the upper half is dragged past 0.4; OpenEgg waits on it before revealing.
    /// </summary>
    bool canShow;
    GameObject Card;
    public Text CardPackNum;

    public Camera CollectionCamera;
    public GameObject CollectionCameraBack;
    public Text CollectNumText;
    public GameObject ContinueCheckObj;
    Toggle ContinueCheckToggle;

    /// <summary>
    /// Lines of the record file, kept in the same order as LotteryRecordGameObjectList: "Date..."
    /// header lines and "Content&lt;map&gt;_&lt;rarity&gt;_&lt;name&gt;" item lines.
    /// </summary>
    List<string> contentList = new List<string>();
    Transform DownPart;
    GameObject[] Effect;

    public Color[] EggColor;
    public Image EggEffect;
    public Button EggQualityExplainBtn;
    public GameObject EggQualityExplainWindow;
    public GameObject EggQualityExplainWindow_IOS;
    public Text EggTips;

    public Toggle[] EggTypeToggles;
    public Color EpicColor;
    string FilePath;
    public GameObject FrontImage;
    public Text HeadTips;

    public GameObject HideModel;
    HideModelItem[] m_HideModelItemOfOwned;
    HNGameManager hnManager;
    /// <summary>
    /// Remembered so each button's spin-complete callback can find the button to reset.
    /// </summary>
    int eggTypeIndex;
    /// <summary>
    /// Set by Update on a tap while isEnterClickContinueStage is true; OpenEgg waits on it to
    /// advance to the next item.
    /// </summary>
    bool isClickContinue;
    bool isEnterClickContinueStage;
    public Color LegendColor;
    public Button[] LotteryButton;
    public GameObject LotteryDatePrefabs;

    /// <summary>
    /// Record row objects, oldest first; RefreshRecordContent lays them out newest at the top.
    /// </summary>
    readonly List<GameObject> LotteryRecordGameObjectList = new List<GameObject>();
    public GameObject LotteryRecordingContent;
    public GameObject LotteryRecordPrefabs;
    public Text ModelName;
    public Color NormalColor;
    GameObject OpenPackView;
    TextMesh PackTextMesh;
    /// <summary>
    /// Seconds FrontImage has been visible; Update hides it after 10.
    /// </summary>
    float passTime;
    /// <summary>
    /// Looping wobble on the closed egg, paused as soon as the player drags it vertically.
    /// </summary>
    Tween punchTween;
    /// <summary>
    /// Five label/colour pairs indexed by Model.Rarity (0 to 4), filled in Start.
    /// </summary>
    Rarity[] Rarities;
    public GameObject ReturnScore;
    Tween rotate;
    public GameObject ScreenEggEnd;
    public GameObject ScreenEggStart;
    public GameObject TipWindows;
    Tweener tweener;
    public Color UnusualColor;
    Transform UpPart;
    public GameObject WorldEgg;

    // Use this for initialization
    void Start()
    {
        // Cached for the sound calls in OpenEgg.
        hnManager = HNGameManager.GetInstance;
        if (WorldEgg != null)
        {
            UpPart = WorldEgg.transform.Find("ND_Up");
            DownPart = WorldEgg.transform.Find("ND_Down");
        }
        else
        {
            Debug.LogError("Lottery Start: WorldEgg == null");
        }
        GlobalUserInfo globalUserInfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData pGlobalUserData = globalUserInfo.GetGlobalUserData();

        //扭蛋品质说明按钮
        EggQualityExplainBtn.onClick.RemoveAllListeners();
        // The closure captures pGlobalUserData, so the bGPIsForAppleReview flag is read at click
        // time, choosing between the iOS window and the default one.
        EggQualityExplainBtn.onClick.AddListener(() =>
        {
            if (pGlobalUserData.bGPIsForAppleReview)
                EggQualityExplainWindow_IOS.SetActive(true);
            else EggQualityExplainWindow.SetActive(true);
        });

        // Indices 0 and 1 share the same label and NormalColor; 2 to 4 get the Unusual, Epic and
        // Legend colours. The record loader and OpenEgg index this array directly with a stored
        // rarity.
        Rarities = new Rarity[5];
        Rarities[0].text = "普通";
        Rarities[0].color = NormalColor;
        Rarities[1].text = "普通";
        Rarities[1].color = NormalColor;
        Rarities[2].text = "稀有";
        Rarities[2].color = UnusualColor;
        Rarities[3].text = "史诗";
        Rarities[3].color = EpicColor;
        Rarities[4].text = "传说";
        Rarities[4].color = LegendColor;

        CardPackNum.text = GlobalUserInfo.getUserCardPack().ToString();
        FrontImage.SetActive(false);


        // One history file per user ID under the persistent data folder.
        FilePath = Application.persistentDataPath + "/" + pGlobalUserData.dwUserID + "EggRecord.txt";

        if (File.Exists(FilePath))
        {
            // Each line rebuilds one row: lines containing "Date" become date headers, the rest
            // are split on '_' into map, rarity and name. For example "ContentMapA_3_Lamp" gives
            // fields MapA, 3 and Lamp, and Lamp is coloured with Rarities[3].
            contentList = File.ReadAllLines(FilePath).ToList();
            for (var i = 0; i < contentList.Count; i++)
                if (contentList[i].Contains("Date"))
                {
                    GameObject Date = Instantiate(LotteryDatePrefabs, LotteryRecordingContent.transform);
                    Date.transform.Find("Date").GetComponent<Text>().text = contentList[i].Replace("Date", string.Empty);
                    LotteryRecordGameObjectList.Add(Date);
                }
                else
                {
                    var fields = contentList[i].Replace("Content", string.Empty).Split('_');
                    GameObject content = Instantiate(LotteryRecordPrefabs, LotteryRecordingContent.transform);
                    content.transform.Find("Map").GetComponent<Text>().text = fields[0];
                    content.transform.Find("ObjName").GetComponent<Text>().color = Rarities[int.Parse(fields[1])].color;
                    content.transform.Find("ObjName").GetComponent<Text>().text = fields[2];
                    LotteryRecordGameObjectList.Add(content);
                }
            // Also trims the loaded history to 30 rows and positions them.
            RefreshRecordContent();
        }
        else
        {
            // Dispose closes the handle returned by File.Create so the later WriteAllLines can
            // open the file.
            File.Create(FilePath).Dispose();
        }
    }

    private void Update()
    {
        // FrontImage covers the screen during a draw; if no result arrives it auto-hides after 10
        // seconds, and the timer restarts from zero whenever it is hidden.
        if (FrontImage.activeSelf)
        {
            passTime += Time.deltaTime;
            if (passTime > 10)
            {
                FrontImage.SetActive(false);
                passTime = 0;
            }
        }
        else
        {
            passTime = 0;
        }

        // Touch input is only read while OpenEgg has enabled dragging or spinning.
        if (canMove || canRotato)
        {
            // Returns 0 with no swipe, and 1 or -1 for the two swipe directions; the MoveX/MoveY
            // distances decide whether the swipe counts as vertical or horizontal.
            var direction = JudgeFinger.JudueFinger();

            // Marks a tap only after OpenEgg has entered the click-continue stage.
            if (isEnterClickContinueStage && JudgeFinger.isClick && !isShowAward)
            {
                isClickContinue = true;
            }

            // With no swipe and no finger on screen, the halves drift back toward closed at 20
            // units per unscaled second; the clamp below stops them at zero.
            if (direction == 0)
            {
                var isTouching = false;

                if (Input.touchCount > 0)
                    isTouching = true;
                else
                    isTouching = false;
                if (canMove)
                    if (!isTouching)
                    {
                        UpPart.localPosition = UpPart.localPosition - new Vector3(0, Time.unscaledDeltaTime * 20);
                        DownPart.localPosition = DownPart.localPosition + new Vector3(0, Time.unscaledDeltaTime * 20);
                    }
            }
            else if (direction == 1)
            {
                // A vertical-dominant swipe opens or closes the egg by MoveYDistance/400 per frame
                // on each half; e.g. a 40-unit move shifts each half by 0.1.
                if (JudgeFinger.MoveYDistance > JudgeFinger.MoveXDistance)
                {
                    //正方向
                    if (canMove)
                    {
                        punchTween.Pause();
                        Debug.Log("正方向");
                        UpPart.localPosition = UpPart.localPosition + new Vector3(0, JudgeFinger.MoveYDistance / 200 / 2);
                        DownPart.localPosition = DownPart.localPosition - new Vector3(0, JudgeFinger.MoveYDistance / 200 / 2);
                    }
                }
                else
                {
                    if (canRotato)
                    {
                        // Killing the previous rotate tween before starting another keeps only one
                        // spin running; each spin adds MoveXDistance*5 degrees about local up over
                        // 1 second.
                        rotate.Kill();
                        if (WorldEgg != null)
                            rotate = WorldEgg.transform.DOLocalRotate(Vector3.up * JudgeFinger.MoveXDistance * 5, 1, RotateMode.LocalAxisAdd);
                        else Debug.LogError("WorldEgg rotate: WorldEgg == null");
                    }
                }
            }
            else if (direction == -1)
            {
                if (JudgeFinger.MoveYDistance > JudgeFinger.MoveXDistance)
                {
                    //负方向
                    if (canMove)
                    {
                        punchTween.Pause();
                        Debug.Log("负方向");
                        UpPart.localPosition = UpPart.localPosition - new Vector3(0, JudgeFinger.MoveYDistance / 200 / 2);
                        DownPart.localPosition = DownPart.localPosition + new Vector3(0, JudgeFinger.MoveYDistance / 200 / 2);
                    }
                }
                else
                {
                    if (canRotato)
                    {
                        rotate.Kill();
                        if (WorldEgg != null)
                            rotate = WorldEgg.transform.DOLocalRotate(-Vector3.up * JudgeFinger.MoveXDistance * 5, 1, RotateMode.LocalAxisAdd);
                        else Debug.LogError("WorldEgg rotate 2: WorldEgg == null");
                    }
                }
            }

            // Clamps the upper half to 0..0.4 and the lower half to -0.4..0. Passing 0.4 on the
            // upper half sets canShow, which releases OpenEgg.
            if (canMove)
            {
                if (UpPart.localPosition.y < 0)
                    UpPart.localPosition = Vector3.zero;
                else if (UpPart.localPosition.y > 0.4)
                {
                    canShow = true;
                    UpPart.localPosition = new Vector3(0, 0.4f);
                }

                if (DownPart.localPosition.y > 0)
                    DownPart.localPosition = Vector3.zero;
                else if (DownPart.localPosition.y < -0.4)
                    DownPart.localPosition = new Vector3(0, -0.4f);

                // Glow scales with how far the egg is open: y 0 gives 0, y 0.2 gives 0.5, y 0.4
                // gives 1.
                EggEffect.material.SetFloat("_LightPower", UpPart.localPosition.y * 10 / 4);
            }
        }
    }


    /// <summary>
    /// Resets the overlay and advances the new-player guide from its hide steps to the egg-draw
    /// steps when the panel opens.
    /// </summary>
    private void OnEnable()
    {
        FrontImage.SetActive(false);
        Debug.LogError("Lettery OnEnable");
        if (NewGuideMgr.GetInstance().IsInGuiding() && NewGuideMgr.m_eGuideStep == NewGuideMgr.GuideStep.HideReborned)
        {
            NewGuideMgr.GetInstance().SetGuideStep(NewGuideMgr.GuideStep.HideNiuDan);
        }
        else if (NewGuideMgr.GetInstance().IsInGuiding() && NewGuideMgr.m_eGuideStep == NewGuideMgr.GuideStep.GuideNiuDan)
        {
            NewGuideMgr.GetInstance().SetGuideStep(NewGuideMgr.GuideStep.GuideClickNiuDanBtn);
        }
    }

    /// <summary>
    /// num is the draw count (1 or 5). Single-draw buttons are LotteryButton[i] and five-draw
    /// buttons are LotteryButton[i+2] for egg type i. Other counts skip the animation but still
    /// send the request.
    /// </summary>
    public void OpenPack(int num)
    {
        FrontImage.SetActive(true);
        // A request is sent for every toggle that is on, with the toggle index as the egg type.
        for (var i = 0; i < EggTypeToggles.Length; i++)
            if (EggTypeToggles[i].isOn)
            {
                if (num == 1)
                {
                    LotteryButton[i].transform.localEulerAngles = new Vector3(0, 0, 0);
                    eggTypeIndex = i;
                    // Spins the pressed button once over 0.5 s, then snaps it back to zero
                    // rotation.
                    LotteryButton[i].transform.DOLocalRotate(LotteryButton[i].transform.localEulerAngles + Vector3.back * 360, 0.5f, RotateMode.FastBeyond360)
                        .OnComplete(() => { LotteryButton[eggTypeIndex].transform.localEulerAngles = new Vector3(0, 0, 0); });
                    if (HNGameManager.GetInstance != null)
                    {
                        HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_CLICK_LOTTERY_BUTTON);
                    }
                }

                else if (num == 5)
                {
                    LotteryButton[i + 2].transform.localEulerAngles = new Vector3(0, 0, 0);
                    eggTypeIndex = i;
                    LotteryButton[i + 2].transform.DOLocalRotate(LotteryButton[i + 2].transform.localEulerAngles + Vector3.back * 360, 0.5f, RotateMode.FastBeyond360)
                        .OnComplete(() => { LotteryButton[eggTypeIndex + 2].transform.localEulerAngles = new Vector3(0, 0, 0); });
                    if (HNGameManager.GetInstance != null)
                    {
                        HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_CLICK_LOTTERY_BUTTON);
                    }
                }

                // The result is handled in OpenPackResult; FrontImage, shown above, blocks input
                // until then.
                UserInfo.getInstance().OpenPack((byte) num, (byte) i);
            }
    }

    /// <summary>
    /// Applies a draw result from the server. bSuccessed 0 is success; any other value shows the
    /// tip window with a message and buttons chosen by code.
    /// </summary>
    public void OpenPackResult(CMD_GP_RequestOpenPackResult openPackResult)
    {
        if (openPackResult.bSuccessed == 0)
        {
            var globalUserInfo = GlobalUserInfo.GetInstance();
            var pGlobalUserData = globalUserInfo.GetGlobalUserData();
            // ~1 as a byte is 0xFE, so this clears only bit 0 of cbOnOffFlag; the failure branch
            // below reads the same bit to decide whether the "No" button is enabled.
            var mask = (byte) 1;
            mask = (byte) ~mask;
            pGlobalUserData.cbOnOffFlag &= mask;

            // The analytics event is queued through Loom to run on Unity's main thread; its key
            // depends on cbEggType (0 versus any other value).
            Loom.QueueOnMainThread(() =>
            {
                var eventDic = new Dictionary<string, string>();
                if (openPackResult.cbEggType == 0)
                    eventDic["金币"] = openPackResult.cbOpenPackNum.ToString();
                else
                    eventDic["钻石"] = openPackResult.cbOpenPackNum.ToString();
                Umeng.Analytics.Event("NiuDan", eventDic);
            });
            // Shows the new pack count; the statement after it sets bit 5 (value 32) of
            // dwCompleteTask.
            CardPackNum.text = openPackResult.lPack.ToString();
            (GlobalUserInfo.GetInstance().GetGlobalUserData().dwCompleteTask) |= (uint) Math.Pow(2, 5);
            var packs = new List<Pack>();
            var count = 0;
            for (var i = 0; i < openPackResult.Pack.Length; i++)
            {
                // Resolves the item's model from the map's scheme list, using MapID and ItemIndex
                // as indices.
                var model = HNGameManager.listItem[openPackResult.Pack[i].MapID].SchemeItem.ModelNameList[openPackResult.Pack[i].ItemIndex];
                if (openPackResult.Pack[i].IsContain == 1)
                    count++;
                var p = new Pack();
                p.Model = model;
                p.IsContain = openPackResult.Pack[i].IsContain;
                p.ItemIndex = openPackResult.Pack[i].ItemIndex;
                p.MapID = openPackResult.Pack[i].MapID;
                p.Carbon = openPackResult.Pack[i].Carbon;
                packs.Add(p);
            }
            // Compare sorts ascending by rarity, so the record rows are added lowest rarity first.
            packs.Sort((p1, p2) => { return Compare(p1, p2); });

            string newModelCodes = string.Empty;
            for (var i = 0; i < packs.Count; i++)
            {
                var model = packs[i].Model;
                var content = Instantiate(LotteryRecordPrefabs, LotteryRecordingContent.transform);
                content.transform.Find("Map").GetComponent<Text>().text = MapChoose.GetMapNameFromType(packs[i].MapID);
                content.transform.Find("ObjName").GetComponent<Text>().color = Rarities[model.Rarity].color;
                content.transform.Find("ObjName").GetComponent<Text>().text = model.Name;
                LotteryRecordGameObjectList.Add(content);
                contentList.Add("Content" + MapChoose.GetMapNameFromType(packs[i].MapID) + "_" + model.Rarity + "_" + model.Name);

                // IsContain 0 means the player did not own the item. Its code is ItemIndex +
                // MapID*64, e.g. map 2 item 5 gives 133, and it is queued in the collection's
                // new-item list.
                if (packs[i].IsContain == 0)
                {
                    Collection.NewHiderObjectList.Add(packs[i].ItemIndex + packs[i].MapID * 64);
                    newModelCodes += (packs[i].ItemIndex + packs[i].MapID * 64) + " ";
                }
            }
            // Saves the collection's new-item list after all new codes are added.
            Collection.WriteNew();

            // Reversing puts the highest rarity first, so OpenEgg reveals it first and packs[0]
            // sets the egg's glow colour.
            packs.Reverse();
            // Deltas must be taken before the setters below overwrite the cached values; e.g.
            // cached insure 100 and server 80 shows -20.
            var insurePrice = openPackResult.lInsureScore - GlobalUserInfo.getUserInsure();
            var scorePrice = openPackResult.lScore - GlobalUserInfo.getUserScore();
            GlobalUserInfo.setUserCardPack(openPackResult.lPack);
            GlobalUserInfo.setUserInsure(openPackResult.lInsureScore);
            GlobalUserInfo.setUserScore(openPackResult.lScore);
            if (UIManager.GetInstance() != null)
            {
                UIManager.GetInstance().ShowDiamond(insurePrice);
                UIManager.GetInstance().ShowGoldCoin(scorePrice);
                UIManager.GetInstance().UpdateUIInfo();
            }

            if (CreateOrJoinRoom.GetInstance != null)
            {
                CreateOrJoinRoom.GetInstance.UpdateInfo();
            }
            //插入日期
            var Date = Instantiate(LotteryDatePrefabs, LotteryRecordingContent.transform);
            // The date header is added after its item rows; since rows are drawn newest on top, it
            // appears above them. The text is time, egg type label and draw count.
            Date.transform.Find("Date").GetComponent<Text>().text = DateTime.Now.ToString("HH:mm:ss ") +
                                                                    ((openPackResult.cbEggType == 0) ? "金币扭蛋" : "钻石扭蛋") + " 扭" + openPackResult.Pack.Length + "次";
            LotteryRecordGameObjectList.Add(Date);
            contentList.Add("Date" + Date.transform.Find("Date").GetComponent<Text>().text);

            // Persists the whole history, including the new rows, before the animation starts.
            File.WriteAllLines(FilePath, contentList.ToArray());

            // dwCarbon is the server's final carbon total, applied after the reveal ends.
            StartCoroutine(OpenEgg(packs, openPackResult.dwCarbon));
        }
        else
        {
            // Failure: hide the overlay and configure the tip window. Codes 3 and 4 (not enough
            // coins or diamonds) show Yes/No buttons and play a sound; the rest show only OK.
            FrontImage.SetActive(false);
            var text = TipWindows.transform.Find("PromptText").GetComponent<Text>();
            Button buttonOK = TipWindows.transform.Find("ButtonOK").GetComponent<Button>();
            Button buttonYes = TipWindows.transform.Find("ButtonYes").GetComponent<Button>();
            Button buttonNo = TipWindows.transform.Find("ButtonNo").GetComponent<Button>();
            switch (openPackResult.bSuccessed)
            {
                case 1:
                    text.text = "抱歉，您想抽取的包不存在！";
                    buttonOK.gameObject.SetActive(true);
                    buttonYes.gameObject.SetActive(false);
                    buttonNo.gameObject.SetActive(false);
                    break;
                case 2:
                    text.text = "抱歉，您的用户信息不存在或者密码不正确！";
                    buttonOK.gameObject.SetActive(true);
                    buttonYes.gameObject.SetActive(false);
                    buttonNo.gameObject.SetActive(false);
                    break;
                case 3:
                    text.text = "您的金币余额不足，是否前往充值？";
                    if (HNGameManager.GetInstance != null)
                    {
                        HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_MONEY_INSUFFICIENT);
                    }
                    buttonOK.gameObject.SetActive(false);
                    buttonYes.gameObject.SetActive(true);
                    buttonNo.gameObject.SetActive(true);
                    break;
                case 4:
                    text.text = "您的钻石余额不足，是否前往充值？";
                    if (HNGameManager.GetInstance != null)
                    {
                        HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_MONEY_INSUFFICIENT);
                    }
                    buttonOK.gameObject.SetActive(false);
                    buttonYes.gameObject.SetActive(true);
                    buttonNo.gameObject.SetActive(true);
                    break;
                case 5:
                    text.text = "抱歉，扭蛋价格未设置！";
                    buttonOK.gameObject.SetActive(true);
                    buttonYes.gameObject.SetActive(false);
                    buttonNo.gameObject.SetActive(false);
                    break;

                default:
                    text.text = "出现未知错误，请联系管理员！";
                    buttonOK.gameObject.SetActive(true);
                    buttonYes.gameObject.SetActive(false);
                    buttonNo.gameObject.SetActive(false);
                    break;
            }
            if (openPackResult.bSuccessed == 3 || openPackResult.bSuccessed == 4)
            {
                var globalUserInfo = GlobalUserInfo.GetInstance();
                var pGlobalUserData = globalUserInfo.GetGlobalUserData();
                // Bit 0 of cbOnOffFlag clear leaves "No" clickable at full opacity; when set, "No"
                // is disabled and its text alpha drops to 130.
                if ((pGlobalUserData.cbOnOffFlag & 1) == 0)
                {
                    buttonNo.GetComponent<Button>().interactable = true;
                    buttonNo.transform.Find("Text").GetComponent<Text>().color = new Color32(120, 40, 8, 255);
                }
                else
                {
                    buttonNo.GetComponent<Button>().interactable = false;
                    buttonNo.transform.Find("Text").GetComponent<Text>().color = new Color32(120, 40, 8, 130);
                }
            }
            TipWindows.SetActive(true);
        }
    }

    /// <summary>
    /// Orders packs by Model.Rarity only; packs of equal rarity compare as equal.
    /// </summary>
    private int Compare(Pack a, Pack b)
    {
        if (a.Model.Rarity > b.Model.Rarity)
        {
            return 1;
        }

        if (a.Model.Rarity == b.Model.Rarity)
            return 0;
        return -1;
    }

    /// <summary>
    /// Children are collected into a list first and destroyed afterwards; then both the row list
    /// and the line list are emptied.
    /// </summary>
    public void ClearRecording()
    {
        var childs = new List<Transform>();
        foreach (Transform child in LotteryRecordingContent.transform)
            childs.Add(child);
        for (var i = 0; i < childs.Count; i++)
            Destroy(childs[i].gameObject);
        LotteryRecordGameObjectList.Clear();
        contentList.Clear();
        RefreshRecordContent();
    }

    /// <summary>
    /// Runs on the main thread through Loom. It keeps at most 30 rows, sizes the scroll content and
    /// positions the rows.
    /// </summary>
    public void RefreshRecordContent()
    {
        Loom.QueueOnMainThread(() =>
        {
            // Drops the oldest rows from the front so the newest 30 remain; e.g. 35 rows destroys
            // and removes indices 0 to 4, then rewrites the file with the trimmed lines.
            if (LotteryRecordGameObjectList.Count > 30)
            {
                for (var i = 0; i < LotteryRecordGameObjectList.Count - 30; i++)
                    if (LotteryRecordGameObjectList[i] != null)
                        Destroy(LotteryRecordGameObjectList[i]);
                LotteryRecordGameObjectList.RemoveRange(0, LotteryRecordGameObjectList.Count - 30);
                contentList.RemoveRange(0, contentList.Count - 30);
                File.WriteAllLines(FilePath, contentList.ToArray());
            }

            // 30 units per row with a 400 minimum; e.g. 3 rows give 90, so 400 is used.
            var height = LotteryRecordGameObjectList.Count * 30;
            if (height < 400)
                LotteryRecordingContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 400);
            else
                LotteryRecordingContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);

            // Walks from the newest row: the last row sits at y -15, the one before at -45, and so
            // on downward.
            for (var i = 0; i < LotteryRecordGameObjectList.Count; i++)
            {
                var index = LotteryRecordGameObjectList.Count - 1 - i;
                LotteryRecordGameObjectList[index].transform.rectTransform().anchoredPosition = new Vector2(0, -30 * i - 15);
                LotteryRecordGameObjectList[index].SetActive(true);
            }
        });
    }

    /// <summary>
    /// Drives one draw's animation: the egg flies in, waits for the player to drag it open, then
    /// shows each pack in turn, waiting for a tap between items, and finally restores the egg and
    /// balances.
    /// </summary>
    private IEnumerator OpenEgg(List<Pack> packs, uint dwCarbon)
    {
        var globalUserInfo = GlobalUserInfo.GetInstance();
        var pGlobalUserData = globalUserInfo.GetGlobalUserData();
        // Clears the flags shared with Update so no input is taken until each stage enables it.
        canMove = false;
        canRotato = false;
        canShow = false;
        isEnterClickContinueStage = false;
        isClickContinue = false;
        ModelName.gameObject.SetActive(false);
        if (WorldEgg != null)
        {
            WorldEgg.transform.Find("Effect").gameObject.SetActive(false);
            WorldEgg.transform.localEulerAngles = new Vector3(0, 0, 90);
            WorldEgg.transform.localScale = Vector3.one * 0.5f;
        }
        else Debug.LogError("OpenEgg: WorldEgg == null");

        UpPart.localPosition = Vector3.zero;
        DownPart.localPosition = Vector3.zero;
        ContinueCheckObj.gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(1, 1, 1, 0);

        // Places the egg at the screen start marker by converting through the main camera's
        // viewport; the end point is computed the same way.
        var pos = Camera.main.WorldToViewportPoint(ScreenEggStart.transform.position);
        if (WorldEgg != null)
            WorldEgg.transform.position = Camera.main.ViewportToWorldPoint(pos);

        pos = Camera.main.WorldToViewportPoint(ScreenEggEnd.transform.position);
        var end = Camera.main.ViewportToWorldPoint(pos);

        // Waits one frame end before the egg is shown at its new position.
        yield return new WaitForEndOfFrame();

        if (WorldEgg != null)
        {
            // Picks a random colour for the lower half from EggColor using the MT19937 generator,
            // modulo the array length.
            WorldEgg.transform.Find("ND_Down").GetComponent<MeshRenderer>().materials[0].color = EggColor[MersenneTwister.MT19937.Int63() % EggColor.Length];
            WorldEgg.SetActive(true);
            var eggAppear = WorldEgg.transform.DOScale(Vector3.one * 0.7f, 1.3f);
            // Auto-kill is off so the tween still exists after finishing and IsComplete can be
            // polled by the WaitUntil below.
            eggAppear.SetAutoKill(false);
            WorldEgg.transform.DOPunchRotation(new Vector3(720, 0, 90), 1, 0, 0);
            // After the 1 s move, the egg is pushed to local Z 59 over 0.1 s.
            WorldEgg.transform.DOMove(end, 1).OnComplete(() => { WorldEgg.transform.DOLocalMoveZ(59, 0.1f); });

            yield return new WaitUntil(() => eggAppear.IsComplete());
        }
        ContinueCheckObj.gameObject.transform.Find("Label").gameObject.SetActive(false);
        ContinueCheckObj.gameObject.SetActive(true);
        // Fades the dark backdrop to 0.7 alpha over 2 s; the following yield waits one frame.
        ContinueCheckObj.gameObject.transform.Find("Background").GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.7f), 2);
        yield return 1;
        if (WorldEgg != null)
        {
            // Jumps the egg to the screen centre while scaling it to 3 and straightening it;
            // auto-kill is off for the same polling reason as above.
            var eggMoveToScreenCenter = WorldEgg.transform.DOLocalJump(Vector3.forward * 50, 1, 2, 1.8f)
                .SetEase(Ease.InQuad);
            eggMoveToScreenCenter.SetAutoKill(false);
            WorldEgg.transform.DOScale(Vector3.one * 3, 1);
            WorldEgg.transform.DOLocalRotate(Vector3.zero, 1);

            yield return new WaitUntil(() => { return eggMoveToScreenCenter.IsComplete(); });
        }
        // Endless wobble while the egg waits to be opened; Update pauses it on a vertical drag.
        punchTween = WorldEgg.transform.DOPunchRotation(new Vector3(0, 0, 1), 3, 0, 1).SetLoops(-1);
        canMove = true;
        var m = packs[0].Model;
        // The glow takes the colour of the first pack's rarity, which is the highest after the
        // reverse.
        EggEffect.material.SetColor("_EggLightCol", Rarities[m.Rarity].color);
        EggEffect.gameObject.SetActive(true);
        // Update sets canShow once the player has dragged the upper half past 0.4.
        yield return new WaitUntil(() => { return canShow; });

        hnManager.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_OPEN_EGG);

        // From here horizontal drags spin the egg instead of opening it.
        canRotato = true;
        canMove = false;

        EggEffect.material.SetFloat("_LightPower", 0);
        EggEffect.gameObject.SetActive(false);

        for (var i = 0; i < packs.Count; i++)
        {
            m = packs[i].Model;

            // IsContain 1 is an item the player already owns: a 2.5 s fill bar shows the carbon
            // returned ("x" plus the amount) and the local carbon total is increased for display.
            if (packs[i].IsContain == 1)
            {
                ReturnScore.GetComponent<Image>().DOKill(false);
                ReturnScore.GetComponent<Image>().fillAmount = 0;
                yield return new WaitForEndOfFrame();
                ReturnScore.gameObject.SetActive(true);
                // Resetting fill to 0 and waiting a frame before showing it makes the bar start
                // empty when items repeat.
                ReturnScore.GetComponent<Image>().DOFillAmount(1, 2.5f).OnComplete(() => { ReturnScore.SetActive(false); });
                var returnScoreNum = ReturnScore.transform.Find("Num");
                if (returnScoreNum != null)
                {
                    returnScoreNum.GetComponent<Text>().text = "x" + packs[i].Carbon;
                }

                pGlobalUserData.dwCarbon += packs[i].Carbon; //返还的炭
                if (CreateOrJoinRoom.GetInstance != null)
                {
                    CreateOrJoinRoom.GetInstance.UpdateInfo();
                }
            }
            else
            {
                // New epic or legend items (rarity 3 or 4) show the head tip banner.
                if (m.Rarity == 3 || m.Rarity == 4)
                {
                    var newHideModel = 32768 | ((m.Rarity - 1) << 13) | ((packs[i].MapID * 64) + packs[i].ItemIndex);
                    HeadTips.gameObject.SetActive(true);
                }
            }

            if (packs[i].ItemIndex < 10)
            {
                Debug.LogError("抽到免费物品");
            }

            // Marks the item as owned by setting bit ItemIndex in the map's 64-bit mask.
            pGlobalUserData.LHideModelIndexs[packs[i].MapID] |= (long) 1 << packs[i].ItemIndex;

            if (WorldEgg != null)
                WorldEgg.transform.Find("Effect").gameObject.SetActive(true);
            // Loads the showcase version of the model by swapping "SceneObjs" for "MVPObjs" in its
            // path, from the map's "_mvpobj" bundle; if it is missing, an empty object named after
            // the item stands in so the scale tween and Destroy still have a target.
            var hideModelResource = AssetManager.Load<GameObject>(m.Path.Replace("SceneObjs", "MVPObjs"), HNGameManager.listItem[packs[i].MapID].Map + "_mvpobj");
            if (hideModelResource == null)
            {
                Debug.LogError("MVP缺少" + m.Path.Replace("SceneObjs", "MVPObjs"));
            }
            var hideModel = hideModelResource != null ? Instantiate(hideModelResource, HideModel.transform, false) : new GameObject(m.Name);

            if (SceneManager.GetActiveScene().name == "GameHall")
            {
            }
            else
            {
                // Outside the GameHall scene the model and its direct children go to the
                // StoreAndEgg layer; deeper descendants keep their layers.
                hideModel.layer = LayerMask.NameToLayer("StoreAndEgg");
                foreach (Transform child in hideModel.transform)
                    child.gameObject.layer = LayerMask.NameToLayer("StoreAndEgg");
            }
            
            // One sound per rarity 1 to 4; rarity 0 plays none.
            if (hnManager != null)
            {
                switch (m.Rarity)
                {
                    case 1: //普通
                        hnManager.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_LOTTERY_NORMAL);
                        break;
                    case 2: //稀有
                        hnManager.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_LOTTERY_UNUSUAL);
                        break;
                    case 3: //史诗
                        hnManager.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_LOTTERY_EPIC);
                        break;
                    case 4: //传说
                        hnManager.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_LOTTERY_LEGEND);
                        break;
                    default:
                        break;
                }
            }
            // The halves slide apart to ±4 over 3 s while the model grows to scale 3; the tweens
            // are killed when the player continues.
            var up = UpPart.transform.DOLocalMove(new Vector3(0, 4, 0), 3);

            var down = DownPart.transform.DOLocalMove(new Vector3(0, -4, 0), 3);
            hideModel.transform.DOScale(Vector3.one * 3f, 3f);
            ModelName.text = Rarities[m.Rarity].text + " " + m.Name;
            ModelName.color = Rarities[m.Rarity].color;
            ModelName.gameObject.SetActive(true);
            EggTips.gameObject.SetActive(false);
            ContinueCheckObj.gameObject.transform.Find("Label").gameObject.SetActive(true);

            yield return new WaitForSeconds(0.2f);
            // Resetting after the 0.2 s pause ignores taps made while the reveal was starting;
            // only then is the continue stage armed.
            isClickContinue = false; //动画结束了再判断是否是点击
            isEnterClickContinueStage = true;
            yield return new WaitUntil(() => { return isClickContinue; });
            isEnterClickContinueStage = false;
            isClickContinue = false;

            // Clears this item's UI and destroys its model before the next pack.
            HeadTips.gameObject.SetActive(false);
            up.Kill(false);
            down.Kill(false);
            ReturnScore.gameObject.SetActive(false);
            ModelName.gameObject.SetActive(false);
            Destroy(hideModel);
        }

        // Replaces the locally incremented carbon with the server's total.
        GlobalUserInfo.setUserCarbon(dwCarbon);
        if (CreateOrJoinRoom.GetInstance != null)
        {
            CreateOrJoinRoom.GetInstance.UpdateInfo();
        }

        if (WorldEgg != null)
        {
            // Kills every tween on the egg, including the looping wobble, and returns it to its
            // hidden starting pose.
            WorldEgg.transform.DOKill(false);
            WorldEgg.SetActive(false);
            WorldEgg.transform.localEulerAngles = new Vector3(0, 0, 90);
            WorldEgg.transform.localScale = Vector3.one * 0.5f;
        }
        ContinueCheckObj.gameObject.SetActive(false);
        EggTips.gameObject.SetActive(true);
        canRotato = false;
        UpPart.localPosition = Vector3.zero;
        DownPart.localPosition = Vector3.zero;
        // Hiding the overlay ends the draw; the record list is then re-laid out with the new rows.
        FrontImage.SetActive(false);
        RefreshRecordContent();

        // Finishes the new-player guide if it was waiting on the egg-draw button.
        if (NewGuideMgr.GetInstance().IsInGuiding() && NewGuideMgr.m_eGuideStep == NewGuideMgr.GuideStep.GuideClickNiuDanBtn)
        {
            NewGuideMgr.GetInstance().SetGuideStep(NewGuideMgr.GuideStep.GuideComplete);
        }
    }


    private struct HideModelItem
    {
        public List<int> HideModelItemList;
        public int MapID;
    }

    /// <summary>
    /// One opened item: server fields copied from the result plus the resolved Model. IsContain 1
    /// means already owned, and Carbon is what is returned in that case.
    /// </summary>
    public struct Pack
    {
        public byte MapID;
        public Model Model;
        public byte ItemIndex;
        public byte IsContain;
        public byte Carbon;
    }


    /// <summary>
    /// Label and colour for one rarity level, indexed by Model.Rarity.
    /// </summary>
    private struct Rarity
    {
        public Color color;
        public string text;
    }
}
