/*
 * Runs the lobby screen of a doll-machine game. On start it asks the Hall component on the
 * "MqttSingleton" object to log in, finds its sub-windows by name, loads the area table, and
 * shortly after fills the player panel and requests rooms, mail, check-in and activity data. Each
 * feature (settings, notices, sign-in, rankings, addresses, doll storage, delivery, banner,
 * contact) sends a "Lobby/..." command through MqttSingleton.Instance().SendCommand. Its reply
 * handler removes its own topic callback, parses the JSON with JsonFx and queues UI work through
 * Loom.QueueOnMainThread. The list screens share one pattern: clear old clones, reset the content
 * height, then stack one template copy per record downward. allAddressInfos, selectedItems and
 * curIdx are shared between the address, delivery and banner code paths.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Pathfinding.Serialization.JsonFx;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using System;
using UnityEngine.Networking;
using MQTTNS;
using static Game;


/// <summary>
/// Lobby controller component; most public fields are wired in the Unity inspector and most child
/// objects are located by fixed hierarchy paths, so renaming a UI object breaks the matching Find
/// call.
/// </summary>
public class HallUIHandler : MonoBehaviour
{
    /// <summary>
    /// One area record, filled by JsonReader from one string of the AreaInfo asset in
    /// LoadLocalData; the State array of these is what ShowAreaSelect hands to the area picker.
    /// </summary>
    [SerializeField]
    public class LocalAreaInfo
    {
        public int id;
        public string fullname;
        public int[] cidx;
    }
    /// <summary>
    /// Holds the three area levels as separate arrays, each built element by element from the
    /// matching string array of allAreaInfos.
    /// </summary>
    [SerializeField]
    public class AllAreaInfo
    {
        public LocalAreaInfo[] State;
        public LocalAreaInfo[] City;
        public LocalAreaInfo[] County;
    }
    /// <summary>
    /// Reply shape shared by both rankings; users, counts and head are parallel arrays indexed by
    /// row, head holds numeric strings parsed with int.Parse, and a rank of 0 is shown with the
    /// "not ranked" text.
    /// </summary>
    [SerializeField]
    public class SCSuccessRank
    {
        public int rank;
        public int score;
        public string[] users;
        public string[] counts;
        public string[] head;
    }

    /// <summary>
    /// One delivery address; area is the region text produced by ConfirmAreaInfo and addr is the
    /// free-text detail line.
    /// </summary>
    [SerializeField]
    public class SCAddressInfo
    {
        public string name;
        public string tel;
        public string area;
        public string addr;
    }
    /// <summary>
    /// Whole address list as exchanged with the server; AddAddress always sends the complete list,
    /// not just the changed entry.
    /// </summary>
    [SerializeField]
    public class SCAddresss
    {
        public SCAddressInfo[] addrs;
    }

    [SerializeField]
    public class SCShopItemInfo
    {
        public string shopID;
        public string title;
        public string des;
        public string extra;
        public int type;
        public int ext;
        public int cost;
        public int gold;
        public string url;
    }
    
    [SerializeField]
    public class SCAllShopItems
    {
        public SCShopItemInfo[] items;
    }

    public class SCShopInfos
    {
        public SCAllShopItems items;
        public int cards;
        public int states;
    }

    [SerializeField]
    public class CSBuyItem
    {
        public string shopID;
    }

    /// <summary>
    /// Payment reply handled by prePayIDInfo: trade is stored in PlayerPrefs under "H5PayURL" and
    /// id is passed to the Android activity's PayH5 method.
    /// </summary>
    [SerializeField]
    public class SCPrePayID
    {
        public string id;
		public string trade;
    }

    [SerializeField]
    public class CSBuyDone
    {
		public string trade;
    }

    [SerializeField]
    public class SCBuyResult
    {
        public int state;
        public string des;
        public int gold;
    }

    [SerializeField]
    public class SCInviteUserInfo
    {
        public string ac;
        public string nick;
        public string head;
        public int money;
    }
    [SerializeField]
    public class SCInviteInfo
    {
        public string code;
        public int left;
        public string binded;
        public SCInviteUserInfo[] binders;
    }
    [SerializeField]
    public class CSBindCode
    {
        public string code;
    }
    [SerializeField]
    public class SCBindRet
    {
        public bool state;
        public string des;
    }

    /// <summary>
    /// Request body for HD_ExchangeWawa; updateWawaList fills idx with the row's position in the
    /// WawaList arrays, not with a separate identifier.
    /// </summary>
    [SerializeField]
    public class CSWaWaExchange
    {
        public int idx; // 娃娃ID
    }

    /// <summary>
    /// Reply for both doll exchange and delivery requests; the handlers replace the stored doll
    /// list and the gold balance wholesale with these values.
    /// </summary>
    [SerializeField]
    public class SCWaWaExchangeRet
    {
        public Game.SCWawaList list;
        public int gold;    
    }

    /// <summary>
    /// Delivery request; ids holds the chosen doll indices sorted ascending and joined by colons,
    /// e.g. "0:2:5", and addr is the chosen address object itself.
    /// </summary>
    [SerializeField]
    public class CSAskDelivery
    {
        public string ids;
        public SCAddressInfo addr;
    }

    /// <summary>
    /// Three contact strings written into the "Contact us" panel by contactCallback.
    /// </summary>
    [SerializeField]
    public class SCContactInfo
    {
        public string qq;
        public string wechat;
        public string kefu;
    }

    /// <summary>
    /// Root that contains AddressSelectWindow; CurrentCamera is switched on and off together with
    /// that window in ShowAreaSelect and ConfirmAreaInfo.
    /// </summary>
    public GameObject CurrentGameobj;
    public Camera CurrentCamera;
    int m_progress;
    public GameObject WawaLoading;
    public GameObject LoadingImage;
    public Text  AddressText;
    public GameObject AddressTextMask;
    public GameObject SubWindow;
    public GameObject TipsButton;
    /// <summary>
    /// The sub-window references below are resolved once in Start; BackPack and Rank are siblings
    /// of SubWindow, the others are its children.
    /// </summary>
    private GameObject backPackWindow;
    private GameObject rankWindow;

    /// <summary>
    /// Alternating row backgrounds used by updateSuccessRankUI for rows from fourth place down.
    /// </summary>
    public Sprite RankSingle;
    public Sprite RankDouble;
    public GameObject ScrowView;
    private GameObject setWindow;
    private GameObject qianDaoWindow;
    private GameObject tipWindow;
    private GameObject wawaWindow;
    private GameObject wawaDeliveryWindow;

    /// <summary>
    /// Brief popup shown in Start when Gloa.IsEnough is set, hidden again after 0.8 s by
    /// NumEnoughClose.
    /// </summary>
    public GameObject NumEnough;
    /// <summary>
    /// Button sprites for the mail detail view: ReceiveSp when an unread mail carries a reward,
    /// SureSp otherwise.
    /// </summary>
    public Sprite SureSp;
    public Sprite ReceiveSp;

    /// <summary>
    /// Seconds accumulated in Update; when it reaches 80 the room list is requested again and the
    /// counter restarts from zero.
    /// </summary>
    private float UpdateTime = 0.0f;

    /// <summary>
    /// AllCurAreaInfo is the parsed form of allAreaInfos; it stays null until LoadLocalData has
    /// run, and ShowAreaSelect depends on it.
    /// </summary>
    public AllAreaInfo AllCurAreaInfo;
    public AreaInfo allAreaInfos;

    /// <summary>
    /// The cached values let Update compare against the global balances and rewrite the label text
    /// only when a balance actually changes.
    /// </summary>
    private Text m_WaWaBiText;
    private Int64 m_WaWaBiValueOnUI;

    private Text m_DiamText;
    private Int64 m_DiamValueOnUI;

    public GameObject LoadMask;

    /// <summary>
    /// Null until the first address reply arrives; updateAddressUI, AddAddress and the delivery
    /// screen all read it, and AskForDelivery fetches it first when it is still null.
    /// </summary>
    private SCAddresss allAddressInfos;

    /// <summary>
    /// The window lookups below must run before any panel method is called, because every Show
    /// method dereferences these fields directly.
    /// </summary>
    void Start()
    {
        GameObject.Find("MqttSingleton").GetComponent<Hall>().LogInHall();
        backPackWindow = SubWindow.transform.parent.Find("BackPack").gameObject;
        rankWindow = SubWindow.transform.parent.Find("Rank").gameObject;
        setWindow = SubWindow.transform.Find("Set").gameObject;
        qianDaoWindow = SubWindow.transform.Find("Qiandao").gameObject;
        tipWindow = SubWindow.transform.Find("Tips").gameObject;
        wawaWindow = SubWindow.transform.Find("MyDolly").gameObject;
        wawaDeliveryWindow = SubWindow.transform.Find("DollySend").gameObject;

        // Runs across several frames, so AllCurAreaInfo may still be empty right after Start
        // returns.
        StartCoroutine(LoadLocalData());

        // One-shot flags: each is cleared after use, so the scroll view or popup only reacts to
        // the next time another screen sets the flag.
        if (Gloab.isTurnHall == true)
        {
            ScrowView.SetActive(true);
            Gloab.isTurnHall = false;
        }

        if (Gloa.IsEnough == true)
        {
            NumEnough.SetActive(true);
            StartCoroutine(NumEnoughClose());
            Gloa.IsEnough = false;
        }

        // Both coroutines wait 0.75 s after the LogInHall call at the top of Start before sending
        // further Hall requests.
        StartCoroutine(gethallinfo());
        StartCoroutine(updatewawalistinfos());

    }
    /// <summary>
    /// Room type 0 is the same value GetRoomsInfo uses for the "All" tab.
    /// </summary>
    private IEnumerator updatewawalistinfos()
    {
        yield return new WaitForSeconds(0.75f);
        GameObject.Find("MqttSingleton").GetComponent<Hall>().GetRoomInfo(0);
    }
    /// <summary>
    /// Fills the player panel from the global user info. The head index is parsed from getHeadHttp
    /// with int.Parse, so a non-numeric value throws a FormatException and stops the rest of this
    /// coroutine, including the check-in and activity requests.
    /// </summary>
    private IEnumerator gethallinfo()
    {
        yield return new WaitForSeconds(0.75f);
        GameObject.Find("MqttSingleton").GetComponent<Hall>().getMailLists();
        transform.Find("User/Name").GetComponent<Text>().text = BrileZo.GlobalUserInfo_wawaji.getNickName();
        transform.Find("User/ID/Number").GetComponent<Text>().text = GameNet.GlobalUserInfo.getUserID().ToString();

        Image userHeadImg = transform.Find("User/UserMask/UserImage").GetComponent<Image>();
        int HeadIndex = int.Parse(BrileZo.GlobalUserInfo_wawaji.getHeadHttp());
        userHeadImg.sprite = UserInfoWin.GetHeadPic(HeadIndex);

        Image frameImg = transform.Find("User/UserFrame").GetComponent<Image>();
        frameImg.sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(GameNet.GlobalUserInfo.getHeadIndex()));
        //游戏币
        m_WaWaBiText = transform.Find("Window/Glod/GlodCount").GetComponent<Text>();
        // Storing both the label and the displayed value here gives Update its starting point for
        // the per-frame comparison.
        if (m_WaWaBiText != null)
        {
            m_WaWaBiValueOnUI = BrileZo.GlobalUserInfo_wawaji.getUserGold();
            m_WaWaBiText.text = m_WaWaBiValueOnUI.ToString();
        }
        //钻石
        m_DiamText = transform.Find("Window/Stone/GlodCount").GetComponent<Text>();
        if (m_DiamText != null)
        {
            m_DiamValueOnUI = GameNet.GlobalUserInfo.getUserInsure();
            m_DiamText.text = m_DiamValueOnUI.ToString();
        }
        // 活动
        MqttSingleton.Instance().SendCommand("Lobby/HD_GetCheckInfo", "1", GameObject.Find("MqttSingleton").GetComponent<Hall>().checkInfoRet);
        MqttSingleton.Instance().SendCommand("Lobby/HD_GetActivesInfo", "1", GameObject.Find("MqttSingleton").GetComponent<Hall>().activesInfo);
    }
    /// <summary>
    /// Per-frame work: a pending gold refresh, label sync for both balances, and the 80-second room
    /// list poll.
    /// </summary>
    private void Update()
    {
        // Clearing the flag right after starting the coroutine means each time the flag is set
        // produces exactly one delayed LogInHall call.
        if(Gloabl.isExForRmb == true)
        {
            Debug.Log("OK1111");
            StartCoroutine(UpdateWawabiForRmb());
            Gloabl.isExForRmb = false;
        }
        //游戏币
        if (m_WaWaBiText != null && m_WaWaBiValueOnUI != BrileZo.GlobalUserInfo_wawaji.getUserGold())
        {
            m_WaWaBiValueOnUI = BrileZo.GlobalUserInfo_wawaji.getUserGold();
            m_WaWaBiText.text = m_WaWaBiValueOnUI.ToString();
        }

        //钻石 
        if (m_DiamText != null && m_DiamValueOnUI != GameNet.GlobalUserInfo.getUserInsure())
        {
            m_DiamValueOnUI = GameNet.GlobalUserInfo.getUserInsure();
            m_DiamText.text = m_DiamValueOnUI.ToString();
        }
        UpdateTime += Time.deltaTime;
        // The counter is reset to zero rather than reduced by 80, so any time past the threshold
        // is dropped; the poll therefore runs roughly every 80 s of play time.
        if(UpdateTime >= 80.0f)
        {
            GameObject.Find("MqttSingleton").GetComponent<Hall>().GetRoomInfo(0);
            UpdateTime = 0.0f;
        }
    }

    /// <summary>
    /// Loads the area table asynchronously unless one was already assigned in the inspector, then
    /// turns every JSON string of the State, City and County arrays into a LocalAreaInfo.
    /// </summary>
    IEnumerator LoadLocalData()
    {
        if (allAreaInfos == null)
        {
            var request = Resources.LoadAsync<AreaInfo>("LocData/localData");
            // Polls the request once per frame until the asset has finished loading.
            while (!request.isDone)
                yield return null ;
            allAreaInfos = request.asset as AreaInfo;
        }
        
        if (allAreaInfos != null)
        {
            // Each target array is sized to match its source array, so element i of State, City or
            // County always comes from the source string at the same index.
            AllCurAreaInfo = new AllAreaInfo()
            {
                City = new LocalAreaInfo[allAreaInfos.City.Length]
            };

            for (int i = 0; i < AllCurAreaInfo.City.Length; i++)
            {
                AllCurAreaInfo.City[i] = JsonReader.Deserialize<LocalAreaInfo>(allAreaInfos.City[i]);
            }

            AllCurAreaInfo.State = new LocalAreaInfo[allAreaInfos.State.Length];
            for (int i = 0; i < AllCurAreaInfo.State.Length; i++)
            {
                AllCurAreaInfo.State[i] = JsonReader.Deserialize<LocalAreaInfo>(allAreaInfos.State[i]);
            }

            AllCurAreaInfo.County = new LocalAreaInfo[allAreaInfos.County.Length];
            for (int i = 0; i < AllCurAreaInfo.County.Length; i++)
            {
                AllCurAreaInfo.County[i] = JsonReader.Deserialize<LocalAreaInfo>(allAreaInfos.County[i]);
            }
        }

        Debug.Log(string.Format("{0} : {1} : {2}", AllCurAreaInfo.State.Length, AllCurAreaInfo.City.Length, AllCurAreaInfo.County.Length) + AllCurAreaInfo.State[0].fullname);
    }

    #region 设置界面

    /// <summary>
    /// Opens the settings panel and replays the saved preferences through the Enable methods; a
    /// missing key defaults to 1, so music and effects start enabled on first run.
    /// </summary>
    public void ShowSetUI()
    {
        setWindow.SetActive(true);
        int musicEnable = PlayerPrefs.GetInt("BGMusic", 1);
        EnableMusic(musicEnable == 1);
        int effectEnable = PlayerPrefs.GetInt("PlayEffect", 1);
        EnableEffect(effectEnable == 1);
    }

    /// <summary>
    /// Saves the music choice, starts or stops MqttSingleton's background sound, and shows the on
    /// or off variant of the music switch icons.
    /// </summary>
    public void EnableMusic(bool bEnable)
    {
        PlayerPrefs.SetInt("BGMusic", bEnable ? 1 : 0);
        if (bEnable)
            MqttSingleton.Instance().BGSound.Play();
        else
            MqttSingleton.Instance().BGSound.Stop();

        setWindow.transform.Find("Bg/Music/Button/Image_0").gameObject.SetActive(bEnable);
        setWindow.transform.Find("Bg/Music/Button/MusicButton_0").gameObject.SetActive(!bEnable);
        setWindow.transform.Find("Bg/Music/Button/MusicButton_1").gameObject.SetActive(bEnable);
    }
    /// <summary>
    /// Only stores the effect flag and updates its icons; no sound is started or stopped here, so
    /// other code must read "PlayEffect" to honour it.
    /// </summary>
    public void EnableEffect(bool bEnable)
    {
        PlayerPrefs.SetInt("PlayEffect", bEnable ? 1 : 0);
        setWindow.transform.Find("Bg/Yinxiao/Button/Image_1").gameObject.SetActive(bEnable);
        setWindow.transform.Find("Bg/Yinxiao/Button/YinxiaoButton_0").gameObject.SetActive(!bEnable);
        setWindow.transform.Find("Bg/Yinxiao/Button/YinxiaoButton_1").gameObject.SetActive(bEnable);
    }

    #endregion

    #region 公告中心

    /// <summary>
    /// Toggles the new-notice marker on the tips button.
    /// </summary>
    public void ShowNewTips(bool bNewTips)
    {
        TipsButton.transform.Find("Image").gameObject.SetActive(bNewTips);
    }

    /// <summary>
    /// Shows the notice list: hides every other sub-window, rebuilds one row per mail in the global
    /// mail list and wires each row to ShowDetailInfo.
    /// </summary>
    public void ShowNotices()
    {
        SubWindow.SetActive(true);
        backPackWindow.SetActive(false);
        setWindow.SetActive(false);
        qianDaoWindow.SetActive(false);
        tipWindow.SetActive(true);
        rankWindow.SetActive(false);
        wawaWindow.SetActive(false);
        wawaDeliveryWindow.SetActive(false);

        Hall.SCMainInfo[] list = BrileZo.GlobalUserInfo_wawaji.GetInstance().AllMails.mail;
        Transform contentTrans = tipWindow.transform.Find("Scroll View/Viewport/Content");
        // Destroy is deferred to the end of the frame, so childCount and GetChild stay stable
        // while this loop runs; only the template named "Tips" survives.
        for (int i = 0; i < contentTrans.childCount; i++) 
        {
            GameObject childObj = contentTrans.GetChild(i).gameObject;
            if (childObj.name != "Tips")
                Destroy(childObj);
        }

        // Content bottom is reset to -400 and then lowered 100 per row; for example 3 mails give
        // -700 with rows at the template's y, y-100 and y-200.
        Vector2 offsetMin = contentTrans.GetComponent<RectTransform>().offsetMin;
        offsetMin.y = -400;
        contentTrans.GetComponent<RectTransform>().offsetMin = offsetMin;

        // The template stays hidden so it never shows as an extra empty row; clones are activated
        // individually below.
        Transform tipTemplateTrans = contentTrans.Find("Tips");
        if (tipTemplateTrans != null) {
            tipTemplateTrans.gameObject.SetActive(false);
        }
        float yPos = tipTemplateTrans.GetComponent<RectTransform>().anchoredPosition.y;
        int tipHeight = 100;

        for (int i = 0; i < list.Length; i++)
        {
            GameObject go = GameObject.Instantiate(tipTemplateTrans.gameObject);
            go.transform.SetParent(contentTrans);
            go.transform.localScale = tipTemplateTrans.localScale;
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.anchoredPosition3D = new Vector3(rectTransform.anchoredPosition3D.x, rectTransform.anchoredPosition3D.y, 0);
            go.SetActive(true);

            go.transform.Find("Text").GetComponent<Text>().text = list[i].title;
            go.transform.Find("Time").GetComponent<Text>().text = list[i].date;
            if (list[i].read)
            {
                go.transform.Find("State_Readed").gameObject.SetActive(true);
                go.transform.Find("State_NoRead").gameObject.SetActive(false);
            }
            else
            {
                go.transform.Find("State_Readed").gameObject.SetActive(false);
                go.transform.Find("State_NoRead").gameObject.SetActive(true);
            }

            Button btn = go.GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            // A per-iteration copy of i is needed because the lambda would otherwise capture the
            // shared loop variable and every row would open the last index.
            int idx = i;
            btn.onClick.AddListener(() => { ShowDetailInfo(idx); });

            Vector3 anchorPosition = tipTemplateTrans.GetComponent<RectTransform>().anchoredPosition;
            anchorPosition.y = yPos;
            go.GetComponent<RectTransform>().anchoredPosition = anchorPosition;

            yPos -= tipHeight;
            Vector2 newOffsetMin = contentTrans.GetComponent<RectTransform>().offsetMin;
            newOffsetMin.y -= tipHeight;
            contentTrans.GetComponent<RectTransform>().offsetMin = newOffsetMin;
        }
    }

    /// <summary>
    /// Opens one mail by index into the global mail list at click time. A read mail's button only
    /// closes the view, with a reward stamp shown when the mail had a reward. An unread mail's
    /// button closes the view and calls Hall.ReadMail with the mail's id and sys flag.
    /// </summary>
    void ShowDetailInfo(int idx)
    {
        tipWindow.transform.Find("Messages").gameObject.SetActive(true);
        Hall.SCMainInfo mailInfo = BrileZo.GlobalUserInfo_wawaji.GetInstance().AllMails.mail[idx];
        tipWindow.transform.Find("Messages/Title").GetComponent<Text>().text = mailInfo.title;
        tipWindow.transform.Find("Messages/Content").GetComponent<Text>().text = mailInfo.mail;
        Transform getBtn = tipWindow.transform.Find("Messages/Button");
        Transform stateImg = tipWindow.transform.Find("Messages/MessagesState");
        // For a read mail with a reward the button sprite is not set here, so it keeps whatever
        // sprite the previous detail view left on it.
        if (mailInfo.read)
        {
            getBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            getBtn.GetComponent<Button>().onClick.AddListener(() => { tipWindow.transform.Find("Messages").gameObject.SetActive(false); });
            if(mailInfo.reward>0)
            {
                stateImg.gameObject.SetActive(true);
            }
            else
            {
                tipWindow.transform.Find("Messages/Button/State").GetComponent<Image>().sprite = SureSp;
                stateImg.gameObject.SetActive(false);
            }
            
        }
        else
        {
            // Unread mails show the receive sprite when they carry a reward (reward > 0) and the
            // confirm sprite otherwise.
            tipWindow.transform.Find("Messages/Button/State").GetComponent<Image>().sprite = mailInfo.reward>0? ReceiveSp : SureSp;
            getBtn.gameObject.SetActive(true);
            stateImg.gameObject.SetActive(false);
            Button btn = getBtn.GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => {
                tipWindow.transform.Find("Messages").gameObject.SetActive(false);
                Hall.ReadMail(mailInfo.mailID, mailInfo.sys);
            });
        }
    }
    #endregion

    #region 签到
    /// <summary>
    /// Shows the seven-day check-in panel. It returns early when the player has already signed
    /// today, unless bForceShow is set, as SignIn does after a successful check-in.
    /// </summary>
    public void UpdateSignUI(Hall.SCCheckInCount signInfo, bool bForceShow = false)
    {
        if (signInfo.today == true && !bForceShow)
        {
            return;
        }
        Debug.Log("signInfo.today  "+signInfo.today + "!bForceShow  "+ !bForceShow);
        SubWindow.SetActive(true);
        backPackWindow.SetActive(false);
        setWindow.SetActive(false);
        qianDaoWindow.SetActive(true);
        tipWindow.SetActive(false);
        wawaWindow.SetActive(false);
        wawaDeliveryWindow.SetActive(false);

        // Before check-in the label shows the day about to be claimed (sign + 1, e.g. sign 2 shows
        // 3); a forced call shows sign unchanged.
        qianDaoWindow.transform.Find("DayText").GetComponent<Text>().text = bForceShow?signInfo.sign.ToString(): (signInfo.sign+1).ToString();
        qianDaoWindow.transform.Find("BiText").GetComponent<Text>().text = signInfo.gold.ToString();
        if(signInfo.sign == 6)
        {
            qianDaoWindow.transform.Find("DayText/Wawabi").GetComponent<Text>().text = "1";
            qianDaoWindow.transform.Find("BackGround/GoldObj/ObjImage/Var").GetComponent<Text>().text = "+1";
            Debug.Log("最后一天");
        }
        else
        {
            qianDaoWindow.transform.Find("DayText/Wawabi").GetComponent<Text>().text = "1";
            qianDaoWindow.transform.Find("BackGround/GoldObj/ObjImage/Var").GetComponent<Text>().text = "+1";
            Debug.Log("前几天");
        }
        // Days 1 to sign get their frame, the rest up to day 7 lose it; e.g. sign 3 frames Day1 to
        // Day3 and clears Day4 to Day7. Paths exist only for Day1 to Day7, so sign must lie
        // between 0 and 7.
        for (int i=0;i<signInfo.sign;i++)
        {
            qianDaoWindow.transform.Find(string.Format("Day/Day{0}/Kuang", i+1)).gameObject.SetActive(true);
        }
        for(int j =signInfo.sign; j < 7; j++)
        {
            qianDaoWindow.transform.Find(string.Format("Day/Day{0}/Kuang", j+1)).gameObject.SetActive(false);
        }
        // When today is already signed, the button and the whole panel are hidden, so a forced
        // call after check-in ends with the panel closed.
        if(signInfo.today)
        {
            qianDaoWindow.transform.Find("Button").gameObject.SetActive(false);
            qianDaoWindow.SetActive(false);
        }
    }

    /// <summary>
    /// Sends the check-in command; the reply's gold becomes the new balance and is then passed to
    /// UpdateSignUI with bForceShow set, so the early return cannot skip it.
    /// </summary>
    public void SignIn()
    {
        MqttSingleton.Instance().SendCommand("Lobby/HD_CheckIn", "1", (data, errorStr, topic) => {
            MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
            if (errorStr.Equals(string.Empty))
            {
                Hall.SCCheckInCount checkIn = JsonReader.Deserialize<Hall.SCCheckInCount>(data);
                Loom.QueueOnMainThread(() =>
                {
                    BrileZo.GlobalUserInfo_wawaji.setUserGold(checkIn.gold);
                    UpdateSignUI(checkIn, true);
                });

            }
            else
            {
                Debug.Log("获取签到信息失败" + errorStr);
            }
        });
    }
    #endregion
    #region 排行榜
    /// <summary>
    /// Switches to the rank panel and loads either the success ranking (default) or the pay
    /// ranking. The panel is shown even while an earlier request is pending, but only the first
    /// request is sent.
    /// </summary>
    public void ShowRanks(bool bSuccessRank=true)
    {
        SubWindow.SetActive(true);
        backPackWindow.SetActive(false);
        setWindow.SetActive(false);
        qianDaoWindow.SetActive(false);
        tipWindow.SetActive(false);
        rankWindow.SetActive(true);
        wawaWindow.SetActive(false);
        wawaDeliveryWindow.SetActive(false);
        
        if (bGetingRankInfo)
        {
            return;
        }
        // Cleared in rankList or payrankList on either outcome, so a request whose reply never
        // arrives blocks further rank requests for the life of this component.
        bGetingRankInfo = true;

        // Each tab has a normal and an "_0" button variant; exactly one variant of each is active,
        // marking the current tab.
        if (bSuccessRank)
        {
            rankWindow.transform.Find("Button/Button_Dashen").gameObject.SetActive(true);
            rankWindow.transform.Find("Button/Button_Chongzhi").gameObject.SetActive(false);

            rankWindow.transform.Find("Button/Button_Dashen_0").gameObject.SetActive(false);
            rankWindow.transform.Find("Button/Button_Chongzhi_0").gameObject.SetActive(true);
            GetSuccessRank();
        }
        else
        {
            rankWindow.transform.Find("Button/Button_Dashen").gameObject.SetActive(false);
            rankWindow.transform.Find("Button/Button_Chongzhi").gameObject.SetActive(true);

            rankWindow.transform.Find("Button/Button_Dashen_0").gameObject.SetActive(true);
            rankWindow.transform.Find("Button/Button_Chongzhi_0").gameObject.SetActive(false);
            GetPayRank();
        }
    }

    public void GetPayRank()
    {
        MqttSingleton.Instance().SendCommand("Lobby/HD_GetPayRank", "1", payrankList);
    }

    /// <summary>
    /// Fills the pay ranking: the player's own name, rank and score at the top, then one row per
    /// entry in users.
    /// </summary>
    void updatePayRankUI(SCSuccessRank rank)
    {
        rankWindow.transform.Find("Dashen").gameObject.SetActive(false);
        rankWindow.transform.Find("Chongzhi").gameObject.SetActive(true);

        rankWindow.transform.Find("Chongzhi/Head/Name").GetComponent<Text>().text = BrileZo.GlobalUserInfo_wawaji.getNickName();
        rankWindow.transform.Find("Chongzhi/Head/Rank/rank").GetComponent<Text>().text = (rank.rank == 0) ? "暂未上榜" : rank.rank.ToString();
        rankWindow.transform.Find("Chongzhi/Head/Zhuaqu/count").GetComponent<Text>().text = rank.score.ToString();

        Image HeadImg = rankWindow.transform.Find("Chongzhi/Head").GetComponent<Image>();
        int HeadIndex = int.Parse(BrileZo.GlobalUserInfo_wawaji.getHeadHttp());
        HeadImg.sprite = UserInfoWin.GetHeadPic(HeadIndex);

        Transform scrollContentTrans = rankWindow.transform.Find("Chongzhi/Scroll View/Viewport/Content");

        // Clones from an earlier fill are destroyed, while the fixed rows "1" to "3" and the
        // template "4" are only hidden, because they are reused below.
        for (int i = 0; i < scrollContentTrans.childCount; i++)
        {
            GameObject childObj = scrollContentTrans.GetChild(i).gameObject;
            if(childObj.name.Contains("Clone"))
                Destroy(childObj);
            else
                childObj.SetActive(false);
        }
        Vector2 offsetMin = scrollContentTrans.GetComponent<RectTransform>().offsetMin;
        offsetMin.y = -400;
        scrollContentTrans.GetComponent<RectTransform>().offsetMin = offsetMin;

        // Template "4" lends its position and scale to every clone; rows from index 3 on are
        // copies of it.
        Transform templateTrans = scrollContentTrans.Find("4");
        if (templateTrans != null)
        {
            templateTrans.gameObject.SetActive(false);
        }
        float yPos = templateTrans.GetComponent<RectTransform>().anchoredPosition.y;
        int height = 140;

        // The first three entries reuse the fixed rows in their own layout positions; later
        // entries are stacked 140 apart and numbered i + 1. Example with 5 users: clones "4" and
        // "5" sit at the template's y and y-140, and the content bottom goes from -400 to -680.
        for (int i = 0; i < rank.users.Length; i++)
        {
            GameObject go;
            if (i == 0)
            {
                go= rankWindow.transform.Find("Chongzhi/Scroll View/Viewport/Content/1").gameObject;
            }
            else if (i == 1)
            {
                go = rankWindow.transform.Find("Chongzhi/Scroll View/Viewport/Content/2").gameObject;
            }
            else if (i == 2)
            {
                go = rankWindow.transform.Find("Chongzhi/Scroll View/Viewport/Content/3").gameObject;
            }
            else {
                go = GameObject.Instantiate(templateTrans.gameObject);
                }
           
           
            go.transform.SetParent(scrollContentTrans);
            go.transform.localScale = templateTrans.localScale;
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.anchoredPosition3D = new Vector3(rectTransform.anchoredPosition3D.x, rectTransform.anchoredPosition3D.y, 0);
            go.SetActive(true);

            Image headImg = go.transform.Find("Head").GetComponent<Image>();
            // Each head string must parse as an integer, or int.Parse throws and the remaining
            // rows are not filled.
            int headIndex = int.Parse(rank.head[i]);
            headImg.sprite = UserInfoWin.GetHeadPic(headIndex);
            go.transform.Find("Head/Name").GetComponent<Text>().text = rank.users[i];
            go.transform.Find("Head/Text").GetComponent<Text>().text = rank.counts[i];
            if (i >= 3)
            {
                go.transform.Find("Text").GetComponent<Text>().text = (i + 1).ToString();
                Vector3 anchorPosition = templateTrans.GetComponent<RectTransform>().anchoredPosition;
                anchorPosition.y = yPos;
                go.GetComponent<RectTransform>().anchoredPosition = anchorPosition;

                yPos -= height;
                Vector2 newOffsetMin = scrollContentTrans.GetComponent<RectTransform>().offsetMin;
                newOffsetMin.y -= height;
                scrollContentTrans.GetComponent<RectTransform>().offsetMin = newOffsetMin;

            }
        }
    }

    /// <summary>
    /// Reply handler for the pay ranking; the busy flag is cleared before the error check so
    /// failures also allow a new request.
    /// </summary>
    void payrankList(string jsonData, string errorStr, string topic)
    {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        bGetingRankInfo = false;
        if (errorStr.Equals(string.Empty))
        {
            SCSuccessRank recordsRet = JsonReader.Deserialize<SCSuccessRank>(jsonData);
            Debug.Log("充值排行榜记录数目为： " + recordsRet.users.Length);
            Loom.QueueOnMainThread(() =>
            {
                updatePayRankUI(recordsRet);
            });
        }
        else
        {
            Debug.Log("获取充值排行榜失败: " + errorStr);
        }
    }

    public void GetSuccessRank()
    {
        MqttSingleton.Instance().SendCommand("Lobby/HD_GetSuccessRank", "1", rankList);
    }
    /// <summary>
    /// Same layout as the pay ranking, with rows 90 apart, frame sprites on every row, and
    /// alternating backgrounds from fourth place down.
    /// </summary>
    void updateSuccessRankUI(SCSuccessRank rank)
    {
        rankWindow.transform.Find("Dashen").gameObject.SetActive(true);
        rankWindow.transform.Find("Chongzhi").gameObject.SetActive(false);

        rankWindow.transform.Find("MyRanking/Head/Name").GetComponent<Text>().text = BrileZo.GlobalUserInfo_wawaji.getNickName();
        rankWindow.transform.Find("MyRanking/Head/Ranking").GetComponent<Text>().text = (rank.rank == 0) ? "暂未上榜" : rank.rank.ToString();
        rankWindow.transform.Find("MyRanking/Head/Number").GetComponent<Text>().text = rank.score.ToString();

        Image HeadImg = rankWindow.transform.Find("MyRanking/Head").GetComponent<Image>();
        int HeadIndex = int.Parse(BrileZo.GlobalUserInfo_wawaji.getHeadHttp());
        HeadImg.sprite = UserInfoWin.GetHeadPic(HeadIndex);

        rankWindow.transform.Find("MyRanking/Frame").GetComponent<Image>().sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(GameNet.GlobalUserInfo.getHeadIndex()));

        Transform scrollContentTrans = rankWindow.transform.Find("Dashen/Scroll View/Viewport/Content");

        for (int i = 0; i < scrollContentTrans.childCount; i++)
        {
            GameObject childObj = scrollContentTrans.GetChild(i).gameObject;
            if(childObj.name.Contains("Clone"))
            {
                Destroy(childObj);
            }
            else
            {
                childObj.SetActive(false);
            }
        }

        Vector2 offsetMin = scrollContentTrans.GetComponent<RectTransform>().offsetMin;
        offsetMin.y = -400;
        scrollContentTrans.GetComponent<RectTransform>().offsetMin = offsetMin;

        Transform templateTrans = scrollContentTrans.Find("4");
        if (templateTrans != null)
        {
            templateTrans.gameObject.SetActive(false);
        }
        float yPos = templateTrans.GetComponent<RectTransform>().anchoredPosition.y;
        int height = 90;

        for (int i = 0; i < rank.users.Length; i++)
        {
            GameObject go;
            if (i == 0)
            {
                go = rankWindow.transform.Find("Dashen/Scroll View/Viewport/Content/1").gameObject;
            }
            else if (i == 1)
            {
                go = rankWindow.transform.Find("Dashen/Scroll View/Viewport/Content/2").gameObject;
            }
            else if (i == 2)
            {
                go = rankWindow.transform.Find("Dashen/Scroll View/Viewport/Content/3").gameObject;
            }
            else {
                go = GameObject.Instantiate(templateTrans.gameObject);
                }
            
            go.transform.SetParent(scrollContentTrans);
            go.transform.localScale = templateTrans.localScale;
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            // Unlike the other lists, clones here are forced to x = 0 before the template's x is
            // copied below for rows from index 3.
            rectTransform.anchoredPosition3D = new Vector3(0, rectTransform.anchoredPosition3D.y, 0);
            go.SetActive(true);

            if (i >= 3)
            {
				// Even indices get RankDouble and odd ones RankSingle; e.g. fifth place (i = 4)
				// uses RankDouble and sixth (i = 5) RankSingle.
				if (i % 2 == 0)
					go.transform.Find("Panel").GetComponent<Image>().sprite = this.RankDouble;
				else
					go.transform.Find("Panel").GetComponent<Image>().sprite = this.RankSingle;
                go.transform.Find("Text").GetComponent<Text>().text = (i + 1).ToString();
                Vector3 anchorPosition = templateTrans.GetComponent<RectTransform>().anchoredPosition;
                anchorPosition.y = yPos;
                go.GetComponent<RectTransform>().anchoredPosition = anchorPosition;

                yPos -= height;
                Vector2 newOffsetMin = scrollContentTrans.GetComponent<RectTransform>().offsetMin;
                newOffsetMin.y -= height;
                scrollContentTrans.GetComponent<RectTransform>().offsetMin = newOffsetMin;
            }

            go.transform.Find("Head/Name").GetComponent<Text>().text = rank.users[i];
            go.transform.Find("Head/Text").GetComponent<Text>().text = rank.counts[i];
            Image headImg = go.transform.Find("Head").GetComponent<Image>();
            int headIndex = int.Parse(rank.head[i]);
            headImg.sprite = UserInfoWin.GetHeadPic(headIndex);
            // The frame is derived from the row's own head index, whereas the player's own frame
            // above uses getHeadIndex.
            go.transform.Find("Frame").GetComponent<Image>().sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(headIndex));
        }
    }
    /// <summary>
    /// Reply handler for the success ranking; mirrors payrankList but fills the success panel.
    /// </summary>
    void rankList(string jsonData, string errorStr, string topic)
    {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        bGetingRankInfo = false;
        if (errorStr.Equals(string.Empty))
        {
            SCSuccessRank recordsRet = JsonReader.Deserialize<SCSuccessRank>(jsonData);
            Debug.Log("排行榜记录数目为： " + recordsRet.users.Length);
            Loom.QueueOnMainThread(() =>
            {
                updateSuccessRankUI(recordsRet);
            });
        }
        else
        {
            Debug.Log("获取成功排行榜失败: " + errorStr);
        }
    }
    #endregion

    #region 地址管理
    /// <summary>
    /// Requests the saved addresses; addressCallback stores them and rebuilds the address list.
    /// </summary>
    public void GetAddrsInfo()
    {
        MqttSingleton.Instance().SendCommand("Lobby/HD_GetAddressInfo", "1", addressCallback);
    }

    /// <summary>
    /// Rebuilds the address list in the settings window with rows 110 apart, each with an edit
    /// button, and moves the add button below the last row.
    /// </summary>
    void updateAddressUI()
    {
        Transform scrollContentTrans = setWindow.transform.Find("AddresWindows/Scroll View/Viewport/Content");
        for (int i = 0; i < scrollContentTrans.childCount; i++)
        {
            GameObject childObj = scrollContentTrans.GetChild(i).gameObject;
            if(childObj.name.Contains("Clone"))
            {
                Destroy(childObj);
            }
            else
            {
                childObj.SetActive(false);
            }            
        }

        Vector2 offsetMin = scrollContentTrans.GetComponent<RectTransform>().offsetMin;
        offsetMin.y = -400;
        scrollContentTrans.GetComponent<RectTransform>().offsetMin = offsetMin;

        // The "Addresses" template was hidden by the loop above and stays hidden; only its clones
        // are activated.
        Transform templateTrans = scrollContentTrans.Find("Addresses");
        float yPos = templateTrans.GetComponent<RectTransform>().anchoredPosition.y;
        int height = 110;

        for (int i = 0; i < allAddressInfos.addrs.Length; i++)
        {
            GameObject go = GameObject.Instantiate(templateTrans.gameObject);
            go.transform.SetParent(scrollContentTrans);
            go.transform.localScale = templateTrans.localScale;
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.anchoredPosition3D = new Vector3(rectTransform.anchoredPosition3D.x, rectTransform.anchoredPosition3D.y, 0);
            go.SetActive(true);

            go.transform.Find("NameAndTel").GetComponent<Text>().text = string.Format("{0} {1}", allAddressInfos.addrs[i].name, allAddressInfos.addrs[i].tel);
            go.transform.Find("Address").GetComponent<Text>().text = string.Format("{0} {1}", allAddressInfos.addrs[i].area, allAddressInfos.addrs[i].addr);
            Button btn = go.transform.Find("Button").GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            int idx = i;
            // Passes the row index so ShowAddAddressUI opens in edit mode for that entry.
            btn.onClick.AddListener(() => { ShowAddAddressUI(idx); });
            
            Vector3 anchorPosition = templateTrans.GetComponent<RectTransform>().anchoredPosition;
            anchorPosition.y = yPos;
            go.GetComponent<RectTransform>().anchoredPosition = anchorPosition;

            yPos -= height;
            Vector2 newOffsetMin = scrollContentTrans.GetComponent<RectTransform>().offsetMin;
            newOffsetMin.y -= height;
            scrollContentTrans.GetComponent<RectTransform>().offsetMin = newOffsetMin;
        }

        Transform addBtnTrans = scrollContentTrans.Find("AddAddress");
        addBtnTrans.gameObject.SetActive(true);
        // The add button goes one row-height per address below the template; e.g. with 2 addresses
        // it sits at the template's y minus 220.
        addBtnTrans.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(templateTrans.transform.GetComponent<RectTransform>().anchoredPosition.x, templateTrans.transform.GetComponent<RectTransform>().anchoredPosition.y - height*allAddressInfos.addrs.Length);
    }

    /// <summary>
    /// Replaces allAddressInfos before queueing the redraw, so the redraw always reads the freshly
    /// parsed list.
    /// </summary>
    void addressCallback(string jsonData, string errorStr, string topic)
    {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        if (errorStr.Equals(string.Empty))
        {
            allAddressInfos = JsonReader.Deserialize<SCAddresss>(jsonData);
            Debug.Log("地址记录数目为： " + allAddressInfos.addrs.Length);
            Loom.QueueOnMainThread(updateAddressUI);
        }
        else
        {
            Debug.Log("获取地址失败: " + errorStr);
        }
    }

    /// <summary>
    /// Opens the address editor. An editIdx of 0 or more prefills the fields from that entry; a
    /// negative index clears them and shows the placeholder region label.
    /// </summary>
    public void ShowAddAddressUI(int editIdx)
    {
        setWindow.transform.Find("AddresWindows/NewAddres").gameObject.SetActive(true);
        setWindow.transform.Find("AddresWindows/NewAddres/AddressesTips1/Name/InputField").GetComponent<InputField>().text = editIdx >= 0 ? allAddressInfos.addrs[editIdx].name : string.Empty; ;
        setWindow.transform.Find("AddresWindows/NewAddres/AddressesTips1/Tel/InputField").GetComponent<InputField>().text = editIdx >= 0 ? allAddressInfos.addrs[editIdx].tel : string.Empty;
        setWindow.transform.Find("AddresWindows/NewAddres/AddressesTips2/Detail/InputField").GetComponent<InputField>().text = editIdx >= 0 ? allAddressInfos.addrs[editIdx].addr : string.Empty;
        setWindow.transform.Find("AddresWindows/NewAddres/AddressesTips2/Address/Text").GetComponent<Text>().text = editIdx >= 0 ? allAddressInfos.addrs[editIdx].area : string.Empty;
        setWindow.transform.Find("AddresWindows/NewAddres/AddressesTips2/Address/AddressSelect").GetComponent<Text>().text = editIdx >= 0 ? string.Empty : "地区信息";
        Button btn = setWindow.transform.Find("AddresWindows/NewAddres/Save").GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
        // Listeners are removed first so each opening leaves exactly one save action; it closes
        // the editor before AddAddress validates the input.
        btn.onClick.AddListener(() => {
            setWindow.transform.Find("AddresWindows/NewAddres").gameObject.SetActive(false);
            AddAddress(editIdx);
        });
    }

    /// <summary>
    /// Validates the editor fields and sends the complete address list. In edit mode the stored
    /// entry is changed in place before sending. In add mode a new array one longer is built with
    /// the new entry last. The local list is replaced only after the server reports no error.
    /// </summary>
    public void AddAddress(int editIdx)
    {
        SCAddresss newAddrs;
        InputField nameInput = setWindow.transform.Find("AddresWindows/NewAddres/AddressesTips1/Name/InputField").GetComponent<InputField>();
        string name = nameInput.text.Trim();
        if (string.IsNullOrEmpty(name))
        {
            Debug.Log("联系人不能为空！");
            return;
        }
        InputField telInput = setWindow.transform.Find("AddresWindows/NewAddres/AddressesTips1/Tel/InputField").GetComponent<InputField>();
        string tel = telInput.text.Trim();
        // Only the length is checked: any trimmed text of exactly 11 characters passes, digits or
        // not.
        if (tel.Length != 11)
        {
            Debug.Log("联系电话必须为11位！");
            return;
        }

        InputField detailInput = setWindow.transform.Find("AddresWindows/NewAddres/AddressesTips2/Detail/InputField").GetComponent<InputField>();
        string detail = detailInput.text.Trim();
        if (string.IsNullOrEmpty(detail))
        {
            Debug.Log("详细地址不能为空！");
            return;
        }

        Text addressT = setWindow.transform.Find("AddresWindows/NewAddres/AddressesTips2/Address/Text").GetComponent<Text>();
        // The region comes from the label written by ConfirmAreaInfo, not from a free input field.
        string area = addressT.text.Trim();
        if (string.IsNullOrEmpty(area))
        {
            Debug.Log("所在地区不能为空！");
            return;
        }

        // 修改现有地址
        if (editIdx >= 0)
        {
            allAddressInfos.addrs[editIdx].addr = detail;
            allAddressInfos.addrs[editIdx].area = area;
            allAddressInfos.addrs[editIdx].tel = tel;
            allAddressInfos.addrs[editIdx].name = name;
            newAddrs = allAddressInfos;
        }
        // 增加新地址
        else
        {
            // Example: with 2 saved addresses the new array has 3 slots, the new entry goes to
            // index 2 and the old ones are copied into 0 and 1. This path needs allAddressInfos to
            // be non-null.
            newAddrs = new SCAddresss()
            {
                addrs = new SCAddressInfo[allAddressInfos.addrs.Length + 1]
            };

            newAddrs.addrs[newAddrs.addrs.Length - 1] = new SCAddressInfo()
            {
                name = name,
                tel = tel,
                area = area,
                addr = detail,
            };
            for (int i = 0; i < allAddressInfos.addrs.Length; i++)
            {
                newAddrs.addrs[i] = allAddressInfos.addrs[i];
            }
        }

        // The whole list is serialized with JsonWriter; in edit mode newAddrs is the same object
        // as allAddressInfos, so the stored entry already holds the new values whatever the reply.
        MqttSingleton.Instance().SendCommand("Lobby/HD_AddAddress", JsonWriter.Serialize(newAddrs), (jsonData, errStr, topic) =>
        {
            MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
            if (errStr.Equals(string.Empty))
            {
                allAddressInfos = newAddrs;
                Loom.QueueOnMainThread(updateAddressUI);
            }
            else
            {
                Debug.Log("更新地址信息出错" + errStr);
            }
        });
    }

    /// <summary>
    /// Opens the region picker with its camera and feeds the province column from
    /// AllCurAreaInfo.State, so LoadLocalData must have finished first.
    /// </summary>
    public void ShowAreaSelect()
    {
        CurrentCamera.gameObject.SetActive(true);
        Transform addresWindowTrans = CurrentGameobj.transform.Find("AddressSelectWindow");
        addresWindowTrans.gameObject.SetActive(true);
        AreaSelectControl provinceCon = CurrentGameobj.transform.Find("AddressSelectWindow/Select/State").GetComponent<AreaSelectControl>();
        provinceCon.Init(AllCurAreaInfo.State);
    }


    /// <summary>
    /// Closes the picker and writes "province city district" into the editor's region label. A
    /// district of "无" becomes an empty string, leaving a trailing space.
    /// </summary>
    public void ConfirmAreaInfo()
    {
        CurrentCamera.gameObject.SetActive(false);
        Transform addresWindowTrans = CurrentGameobj.transform.Find("AddressSelectWindow");
        addresWindowTrans.gameObject.SetActive(false);
        AreaSelectControl provinceCon = CurrentGameobj.transform.Find("AddressSelectWindow/Select/State").GetComponent<AreaSelectControl>();
        AreaSelectControl cityCon = CurrentGameobj.transform.Find("AddressSelectWindow/Select/City").GetComponent<AreaSelectControl>();
        AreaSelectControl districtCon = CurrentGameobj.transform.Find("AddressSelectWindow/Select/Country").GetComponent<AreaSelectControl>();
        Text addressT = setWindow.transform.Find("AddresWindows/NewAddres/AddressesTips2/Address/Text").GetComponent<Text>();
        setWindow.transform.Find("AddresWindows/NewAddres/AddressesTips2/Address/AddressSelect").GetComponent<Text>().text = string.Empty;
        addressT.text = string.Format("{0} {1} {2}", provinceCon.SelectStr, cityCon.SelectStr, districtCon.SelectStr == "无" ? string.Empty : districtCon.SelectStr);

        // Labels longer than 19 characters turn on AddressTextMask; nothing here turns it off
        // again for a shorter label.
        if (addressT.text.Length > 19)
        {
            AddressTextMask.SetActive(true);
        }
    }

    #endregion

    #region 兑换
    /// <summary>
    /// Payment reply handler: on the main thread it stores the trade value in PlayerPrefs and calls
    /// PayH5 on the current Android activity through AndroidJavaClass, so this path depends on the
    /// Android player.
    /// </summary>
    void prePayIDInfo(string jsonData, string errorStr, string topic)
    {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        Debug.Log("支付返回：" + jsonData);
        if (errorStr.Equals(string.Empty))
        {
            Loom.QueueOnMainThread(() =>
            {
                SCPrePayID info = JsonReader.Deserialize<SCPrePayID>(jsonData);
                PlayerPrefs.SetString("H5PayURL", info.trade);
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                currentActivity.Call("PayH5", info.id);
            });
        }
        else
        {
            Debug.Log(errorStr);
        }
    }

    public void ShowInviteCodeUI()
    {
    }
    #endregion

    #region 娃娃仓廪
    /// <summary>
    /// Shows the doll storage window and requests the player's dolls; the reply replaces the global
    /// WawaList.
    /// </summary>
    public void ShowWaWaList()
    {
        wawaWindow.SetActive(true);
        MqttSingleton.Instance().SendCommand("Lobby/HD_GetWaWaInfo", "1", wawaListCallback);
    }

    /// <summary>
    /// Stores the parsed list on the global user info before queueing the redraw, so updateWawaList
    /// always reads the latest list.
    /// </summary>
    void wawaListCallback(string jsonData, string errorStr, string topic)
    {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        if (errorStr.Equals(string.Empty))
        {
            BrileZo.GlobalUserInfo_wawaji.GetInstance().WawaList = JsonReader.Deserialize<SCWawaList>(jsonData);
            Debug.Log("显示娃娃列表：" + jsonData + "111");
            Loom.QueueOnMainThread(updateWawaList);
        }
        else
        {
            Debug.Log(errorStr);
        }
    }

    /// <summary>
    /// Display text for doll states 1 to 3, read through state - 1; any other state value would
    /// index outside the array.
    /// </summary>
    string[] stateStr = new string[] { "寄存中", "待发货", "已发货" };
    /// <summary>
    /// Indices into the WawaList arrays for the dolls ticked for delivery; cleared whenever the
    /// list is rebuilt, because the toggles are recreated.
    /// </summary>
    List<int> selectedItems = new List<int>();
    /// <summary>
    /// Rebuilds the doll grid, two per row. Each doll shows name, date, state text, exchange value
    /// and thumbnail. Only state-1 dolls get the exchange button and the delivery toggle.
    /// </summary>
    public void updateWawaList()
    {
        Debug.Log("显示娃娃列表");
        selectedItems.Clear();
        Transform scrollContentTrans = wawaWindow.transform.Find("Scroll View/Viewport/Content");
        for (int i = 0; i < scrollContentTrans.childCount; i++)
        {
            GameObject childObj = scrollContentTrans.GetChild(i).gameObject;
            if (childObj.name.Contains("Clone"))
                Destroy(childObj);
            else
                childObj.SetActive(false);                
        }

        Vector2 offsetMin = scrollContentTrans.GetComponent<RectTransform>().offsetMin;
        offsetMin.y = -1;
        scrollContentTrans.GetComponent<RectTransform>().offsetMin = offsetMin;

        Transform templateTrans = scrollContentTrans.Find("Unit0");
        float yPos = templateTrans.GetComponent<RectTransform>().anchoredPosition.y;
        float templateXpos = templateTrans.GetComponent<RectTransform>().anchoredPosition.x;
        // Layout steps: 539 to the right column, then 530 back left and 200 down. Tracing from
        // template x0: doll 0 at x0, doll 1 at x0+539, doll 2 at x0+9 one row lower.
        int height = 200;
        int singleHeight = 539;

        SCWawaList wawaList = BrileZo.GlobalUserInfo_wawaji.GetInstance().WawaList;

        for (int i = 0; i < wawaList.name.Length; i++)
        {
            GameObject go = GameObject.Instantiate(templateTrans.gameObject);
            go.transform.SetParent(scrollContentTrans);
            go.transform.localScale = templateTrans.localScale;
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.anchoredPosition3D = new Vector3(rectTransform.anchoredPosition3D.x, rectTransform.anchoredPosition3D.y, 0);
            go.SetActive(true);

            go.transform.Find("Name").GetComponent<Text>().text = wawaList.name[i];
            go.transform.Find("Time").GetComponent<Text>().text = wawaList.records[i].date;
            go.transform.Find("State/Text").GetComponent<Text>().text = stateStr[wawaList.state[i]-1];
            go.transform.Find("ExchangeCoin").GetComponent<Text>().text = string.Format("可换<color=#323232FF>{0}</color>娃娃币", wawaList.exchange[i]);

            //娃娃图集
            if (MqttSingleton.Instance().HeadSprites.ContainsKey(wawaList.thub[i]))
            {
                go.GetComponent<Image>().sprite = MqttSingleton.Instance().HeadSprites[wawaList.thub[i]];
            }
            else
            {
                StartCoroutine(UserInfo_wawaji.LoadHeadImg(wawaList.thub[i], go.GetComponent<Image>()));
            }

            if (wawaList.state[i] == 1)
            {
                Button btn = go.transform.Find("ExchangeCoin/ModifyBtn").GetComponent<Button>();
                btn.onClick.RemoveAllListeners();
                int idx = i;
                // Exchanges this doll by its list index; exchangeCallback then replaces the list
                // and gold and redraws the grid.
                btn.onClick.AddListener(() => { CSWaWaExchange info = new CSWaWaExchange() { idx = idx }; MqttSingleton.Instance().SendCommand("Lobby/HD_ExchangeWawa", JsonWriter.Serialize(info), exchangeCallback); });
                Toggle toggle = go.transform.Find("Get").GetComponent<Toggle>();
                // The toggle is freshly cloned, so this is its only listener; ticking adds the
                // index and unticking removes it.
                toggle.onValueChanged.AddListener((bool bSelected) => {
                    if (bSelected)
                        selectedItems.Add(idx);
                    else
                        selectedItems.Remove(idx);
                });
            }
            else {
                go.transform.Find("ExchangeCoin").gameObject.SetActive(false);
                go.transform.Find("Get").gameObject.SetActive(false);
            }
            
            Vector3 anchorPosition = templateTrans.GetComponent<RectTransform>().anchoredPosition;
            anchorPosition.y = yPos;
            anchorPosition.x = templateXpos;
            go.GetComponent<RectTransform>().anchoredPosition = anchorPosition;

            if (i % 2 != 0)
            {
                yPos -= height;
                templateXpos -= 530;
            }
            else
            {
                templateXpos += singleHeight;
            }
            Vector2 newOffsetMin = scrollContentTrans.GetComponent<RectTransform>().offsetMin;
            // Content grows 120 per doll rather than per row of two; e.g. 4 dolls move the bottom
            // from -1 to -481.
            newOffsetMin.y -= 120;
            scrollContentTrans.GetComponent<RectTransform>().offsetMin = newOffsetMin;
        }
    }

    /// <summary>
    /// After an exchange the server's list and gold replace the stored ones; the gold label is set
    /// directly and the grid rebuilt, which also clears selectedItems.
    /// </summary>
    void exchangeCallback(string jsonData, string errorStr, string topic)
    {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        if (errorStr.Equals(string.Empty))
        {
            Debug.Log("兑换娃娃币后：" + jsonData);
            SCWaWaExchangeRet info = JsonReader.Deserialize<SCWaWaExchangeRet>(jsonData);
            BrileZo.GlobalUserInfo_wawaji.GetInstance().WawaList = info.list;
            BrileZo.GlobalUserInfo_wawaji.setUserGold(info.gold);
            Loom.QueueOnMainThread(() => {
                transform.Find("Window/Glod/GlodCount").GetComponent<Text>().text = BrileZo.GlobalUserInfo_wawaji.getUserGold().ToString();
                updateWawaList();
            });
        }
        else
        {
            Debug.Log(errorStr);
        }
    }

    /// <summary>
    /// Reply handler that sets the gold balance from a Hall user-info reply; gold is cast to int
    /// before storing.
    /// </summary>
    void EXChangeGold(string jsonData, string errorStr, string topic)
    {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        if (errorStr.Equals(string.Empty))
        {
            Debug.Log("人民币兑换娃娃币后：" + jsonData);
            Hall.SCUserInfoRet info = JsonReader.Deserialize<Hall.SCUserInfoRet>(jsonData);
            BrileZo.GlobalUserInfo_wawaji.setUserGold((int)info.gold);
            Loom.QueueOnMainThread(() => {
                transform.Find("Window/Glod/GlodCount").GetComponent<Text>().text = BrileZo.GlobalUserInfo_wawaji.getUserGold().ToString();
            });
        }
        else
        {
            Debug.Log(errorStr);
        }
    }

    #endregion

    #region 娃娃发货

    /// <summary>
    /// Index of the chosen delivery address, or -1 for none; addrMap maps each address index to its
    /// toggle so choosing one can untick the other.
    /// </summary>
    private int selectedAddr;
    private Dictionary<int, Toggle> addrMap = new Dictionary<int, Toggle>();
    /// <summary>
    /// Builds one toggle row per saved address, 80 apart, with the content growing 50 per row; the
    /// toggles act as a single choice through selectedAddr.
    /// </summary>
    void updateDeliveryAddrs()
    {
        addrMap.Clear();
        Transform scrollContentTrans = wawaDeliveryWindow.transform.Find("TotalView/Viewport/Content/AddressView/Viewport/Content");
        for (int i = 0; i < scrollContentTrans.childCount; i++)
        {
            GameObject childObj = scrollContentTrans.GetChild(i).gameObject;
            if (childObj.name.Contains("Clone"))
                Destroy(childObj);
            else
                childObj.SetActive(false);
        }

        Transform templateTrans = scrollContentTrans.Find("Address1");
        // With no addresses no rows are built and the "Address1" template itself is shown
        // unchanged.
        if (allAddressInfos.addrs == null || allAddressInfos.addrs.Length == 0)
        {
            templateTrans.gameObject.SetActive(true);
            return;
        }
        Vector2 offsetMin = scrollContentTrans.GetComponent<RectTransform>().offsetMin;
        offsetMin.y = -10;
        scrollContentTrans.GetComponent<RectTransform>().offsetMin = offsetMin;

        float yPos = templateTrans.GetComponent<RectTransform>().anchoredPosition.y;
        int height = 80;

        for (int i = 0; i < allAddressInfos.addrs.Length; i++)
        {
            GameObject go = GameObject.Instantiate(templateTrans.gameObject);
            go.transform.SetParent(scrollContentTrans);
            go.transform.localScale = templateTrans.localScale;
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.anchoredPosition3D = new Vector3(rectTransform.anchoredPosition3D.x, rectTransform.anchoredPosition3D.y, 0);
            go.SetActive(true);

            go.transform.Find("Address").GetComponent<Text>().text = string.Format("{0} {1}", allAddressInfos.addrs[i].area, allAddressInfos.addrs[i].addr);
            go.transform.Find("Name").GetComponent<Text>().text = string.Format("{0}   {1}", allAddressInfos.addrs[i].name, allAddressInfos.addrs[i].tel);
            Toggle toggle = go.transform.Find("Toggle").GetComponent<Toggle>();
            int idx = i;
            addrMap.Add(i, toggle);
            // Example: with address 0 chosen, ticking 1 first unticks 0, whose own listener sets
            // selectedAddr to -1, then this listener sets it to 1. Setting isOn to an unchanged
            // value raises no event, so the chain stops there.
            toggle.onValueChanged.AddListener((bool bSelected) => {
                if (selectedAddr != -1)
                {
                    addrMap[selectedAddr].isOn = false;
                }
                selectedAddr = bSelected? idx: -1;
            });

            Vector3 anchorPosition = templateTrans.GetComponent<RectTransform>().anchoredPosition;
            anchorPosition.y = yPos;
            go.GetComponent<RectTransform>().anchoredPosition = anchorPosition;

            yPos -= height;
            Vector2 newOffsetMin = scrollContentTrans.GetComponent<RectTransform>().offsetMin;
            newOffsetMin.y -= 50;
            scrollContentTrans.GetComponent<RectTransform>().offsetMin = newOffsetMin;
        }
    }

    /// <summary>
    /// Opens the delivery window for the ticked dolls, lists them, fills the address choices and
    /// sets up the pay-and-send button; nothing opens when no doll is ticked.
    /// </summary>
    public void AskForDelivery()
    {
        if(selectedItems.Count == 0)
        {
            Debug.Log("请选择至少一个娃娃再发货！");
            return;
        }
        // Reset before the address toggles are rebuilt, so no stale index from an earlier opening
        // points into a new addrMap.
        selectedAddr = -1;
        wawaDeliveryWindow.SetActive(true);
        Transform scrollContentTrans = wawaDeliveryWindow.transform.Find("TotalView/Viewport/Content/DollyView/Viewport/Content");
        for (int i = 0; i < scrollContentTrans.childCount; i++)
        {
            GameObject childObj = scrollContentTrans.GetChild(i).gameObject;
            if (childObj.name.Contains("Clone"))
                Destroy(childObj);
            else
                childObj.SetActive(false);
        }
        Vector2 offsetMin = scrollContentTrans.GetComponent<RectTransform>().offsetMin;
        offsetMin.y = -1;
        scrollContentTrans.GetComponent<RectTransform>().offsetMin = offsetMin;

        Transform templateTrans = scrollContentTrans.Find("Unit0");
        float yPos = templateTrans.GetComponent<RectTransform>().anchoredPosition.y;
        // Doll rows are 140 apart while the content grows 90 per row.
        int height = 140;
        SCWawaList wawaList = BrileZo.GlobalUserInfo_wawaji.GetInstance().WawaList;

        for (int i = 0; i < selectedItems.Count; i++)
        {
            GameObject go = GameObject.Instantiate(templateTrans.gameObject);
            go.transform.SetParent(scrollContentTrans);
            go.transform.localScale = templateTrans.localScale;
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.anchoredPosition3D = new Vector3(rectTransform.anchoredPosition3D.x, rectTransform.anchoredPosition3D.y, 0);
            go.SetActive(true);

            go.transform.Find("Name").GetComponent<Text>().text = wawaList.name[selectedItems[i]];
            go.transform.Find("Time").GetComponent<Text>().text = wawaList.records[selectedItems[i]].date;

            if (MqttSingleton.Instance().HeadSprites.ContainsKey(wawaList.thub[selectedItems[i]]))
            {
                go.transform.Find("UnitBtn").GetComponent<Image>().sprite = MqttSingleton.Instance().HeadSprites[wawaList.thub[selectedItems[i]]];
            }
            else
            {
                StartCoroutine(UserInfo_wawaji.LoadHeadImg(wawaList.thub[selectedItems[i]], go.transform.Find("UnitBtn").GetComponent<Image>()));
            }

            Vector3 anchorPosition = templateTrans.GetComponent<RectTransform>().anchoredPosition;
            anchorPosition.y = yPos;
            go.GetComponent<RectTransform>().anchoredPosition = anchorPosition;

            yPos -= height;
            Vector2 newOffsetMin = scrollContentTrans.GetComponent<RectTransform>().offsetMin;
            newOffsetMin.y -= 90;
            scrollContentTrans.GetComponent<RectTransform>().offsetMin = newOffsetMin;
        }

        // On first use the addresses are fetched and the choices built from the reply; otherwise
        // the cached list is used straight away.
        if (allAddressInfos == null)
        {
            MqttSingleton.Instance().SendCommand("Lobby/HD_GetAddressInfo", "1", (data, errstr, topic) =>
            {
                MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
                if (errstr.Equals(string.Empty))
                {
                    allAddressInfos = JsonReader.Deserialize<SCAddresss>(data);
                    Debug.Log("地址记录数目为： " + allAddressInfos.addrs.Length);
                    Loom.QueueOnMainThread(updateDeliveryAddrs);
                }
                else
                {
                    Debug.Log("获取地址失败: " + errstr);
                }
            });
        }
        else
        {
            updateDeliveryAddrs();
        }

        // More than one doll shows the free-postage text; a single doll shows the 6-coin cost.
        if (selectedItems.Count > 1)
        {
            wawaDeliveryWindow.transform.Find("TotalView/Viewport/Content/Mail/Cost").GetComponent<Text>().text = "超过两个免邮费";
        }
        else
        {
            wawaDeliveryWindow.transform.Find("TotalView/Viewport/Content/Mail/Cost").GetComponent<Text>().text = "6娃娃币";
        }
        wawaDeliveryWindow.transform.Find("TotalView/Viewport/Content/Mail/SurplusCost").GetComponent<Text>().text = string.Format("当前我的娃娃币：{0}", BrileZo.GlobalUserInfo_wawaji.getUserGold());
        Button askBtn = wawaDeliveryWindow.transform.Find("TotalView/Viewport/Content/Mail/SeedBtn").GetComponent<Button>();
        // The button is enabled whenever the balance is at least 6, whatever the number of dolls;
        // its listeners are replaced on each opening.
        if (BrileZo.GlobalUserInfo_wawaji.getUserGold() >= 6)
        {
            askBtn.interactable = true;
            askBtn.transform.Find("Text").GetComponent<Text>().text ="支付并发货";
            askBtn.onClick.RemoveAllListeners();
            askBtn.onClick.AddListener(() => {
                if (selectedAddr != -1)
                {
                    wawaDeliveryWindow.SetActive(false);
                    CSAskDelivery info = new CSAskDelivery() { addr = allAddressInfos.addrs[selectedAddr] };
                    // Sorting makes the id string ascending; e.g. picks made in the order 5, 0, 2
                    // send "0:2:5".
                    selectedItems.Sort();
                    info.ids = selectedItems[0].ToString();
                    for (int i = 1; i < selectedItems.Count; i++)
                    {
                        info.ids += string.Format(":{0}", selectedItems[i]);
                    }
                    Debug.Log(info.ids);
                    MqttSingleton.Instance().SendCommand("Lobby/HD_AskForDelivery", JsonWriter.Serialize(info), deliveryCallback);
                }
                else
                {
                    Debug.Log("请先选择收货地址后在申请发货！");
                }
            });
        }
        else
        {
            askBtn.interactable = false;
            askBtn.transform.Find("Text").GetComponent<Text>().text = "娃娃币不足";
        }
    }

    /// <summary>
    /// Delivery reply: like exchangeCallback, it replaces the doll list and gold, then redraws the
    /// label and the grid.
    /// </summary>
    void deliveryCallback(string jsonData, string errorStr, string topic)
    {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        if (errorStr.Equals(string.Empty))
        {
            Debug.Log("申请发货后：" + jsonData);
            SCWaWaExchangeRet info = JsonReader.Deserialize<SCWaWaExchangeRet>(jsonData);
            BrileZo.GlobalUserInfo_wawaji.GetInstance().WawaList = info.list;
            BrileZo.GlobalUserInfo_wawaji.setUserGold(info.gold);
            Loom.QueueOnMainThread(() => {
                transform.Find("Window/Glod/GlodCount").GetComponent<Text>().text = BrileZo.GlobalUserInfo_wawaji.getUserGold().ToString();
                updateWawaList();
            });
        }
        else
        {
            Debug.Log(errorStr);
        }
    }
    #endregion
    #region 游戏大厅

    /// <summary>
    /// Highlights one of the four tabs (0 All, 1 Hot, 2 New, 3 Sale) and asks Hall for that room
    /// type; if no Hall object is found, only the highlight changes.
    /// </summary>
    public void GetRoomsInfo(int type)
    {
        TipsButton.transform.parent.Find("Background/All/Select").gameObject.SetActive((type == 0));
        TipsButton.transform.parent.Find("Background/Hot/Select").gameObject.SetActive((type == 1));
        TipsButton.transform.parent.Find("Background/New/Select").gameObject.SetActive((type == 2));
        TipsButton.transform.parent.Find("Background/Sale/Select").gameObject.SetActive((type == 3));
        Hall hall = GameObject.FindObjectOfType<Hall>();
        if(hall != null)
        {
            hall.GetRoomInfo(type);
        }
    }
    #endregion
    #region 最新活动页面设置
    /// <summary>
    /// Banner rotation: AdAnim plays the transition between the Image1 and Image2 children of
    /// AdTransform, and PlayAdAnim holds the pending 10-second timer so OnDisable can stop it.
    /// </summary>
    [Header("广告图片动画预制件")]
    public Transform AdTransform;
    [Header("广告图片动画Animator")]
    public Animation AdAnim;
    private Coroutine PlayAdAnim;
    /// <summary>
    /// Collects every activity image URL and loads them through UserInfo_wawaji.LoadImg. When
    /// loading completes it shows the first banner and starts the timer, reading HeadSprites by URL
    /// directly.
    /// </summary>
    public void UpdateActivities()
    {
        Debug.Log("开始活动图片变换！");
        List<string> httpUrls = new List<string>();
        Hall.SCActiveInfo[] allActivities = BrileZo.GlobalUserInfo_wawaji.GetInstance().AllActives.actives;
        for(int i = 0; i < allActivities.Length; i++)
        {
            httpUrls.Add(allActivities[i].url);
        }

        StartCoroutine(UserInfo_wawaji.LoadImg(httpUrls, () => 
        {
            curIdx = 0;
            Image adImage = AdTransform.Find("Image1").GetComponent<Image>();
            adImage.sprite = MqttSingleton.Instance().HeadSprites[allActivities[curIdx].url];
            PlayAdAnim = StartCoroutine(updateAdImage(true));
        }));
    }

    /// <summary>
    /// Starts the next 10-second wait for the banner, replacing the handle that updateAdImage
    /// cleared when it finished.
    /// </summary>
    public void AnimDone()
    {
        
        PlayAdAnim = StartCoroutine(updateAdImage(true));
    }
    private int curIdx = 0;
    /// <summary>
    /// Steps forward: Image1 gets the current banner and Image2 the next one. Example with 3
    /// activities and curIdx 2: curIdx becomes 0, Image1 shows activity 2 and Image2 activity 0.
    /// </summary>
    public void RightButtonDown()
    {
        int first  = curIdx;
        int second = curIdx;
        Hall.SCActiveInfo[] allActivities = BrileZo.GlobalUserInfo_wawaji.GetInstance().AllActives.actives;
        curIdx = (curIdx + 1) % allActivities.Length;
        second = curIdx;
        Image adImage = AdTransform.Find("Image1").GetComponent<Image>();
        if (MqttSingleton.Instance().HeadSprites.ContainsKey(allActivities[first].url))
        {
            adImage.sprite = MqttSingleton.Instance().HeadSprites[allActivities[first].url];
        }
        else
        {
            StartCoroutine(UserInfo_wawaji.LoadHeadImg(allActivities[first].url, adImage));
        }
        adImage = AdTransform.Find("Image2").GetComponent<Image>();
        if (MqttSingleton.Instance().HeadSprites.ContainsKey(allActivities[second].url))
        {
            adImage.sprite = MqttSingleton.Instance().HeadSprites[allActivities[second].url];
        }
        else
        {
            StartCoroutine(UserInfo_wawaji.LoadHeadImg(allActivities[second].url, adImage));
        }

        // Four dots are recoloured, so Points/Point0 to Point3 must exist; the current index is
        // white and the rest are grey.
        for(int i = 0; i < 4; i++)
        {
            AdTransform.parent.Find(string.Format("Points/Point{0}", i)).GetComponent<Image>().color = i == curIdx? Color.white : Color.gray;
        }
    }
    /// <summary>
    /// Steps back: Image1 gets the previous banner and Image2 keeps the current one. Example with 3
    /// activities and curIdx 0: curIdx becomes 2, so Image1 shows activity 2 and Image2 activity 0.
    /// </summary>
    public void LeftButtonDown()
    {
        int first  = curIdx;
        int second = curIdx;
        Hall.SCActiveInfo[] allActivities = BrileZo.GlobalUserInfo_wawaji.GetInstance().AllActives.actives;
        // Adding Length before the modulo keeps the index non-negative; an empty activity list
        // makes the modulo throw DivideByZeroException.
        curIdx = (curIdx - 1 + allActivities.Length) % allActivities.Length;
        first = curIdx;
        Image adImage = AdTransform.Find("Image1").GetComponent<Image>();
        if (MqttSingleton.Instance().HeadSprites.ContainsKey(allActivities[first].url))
        {
            adImage.sprite = MqttSingleton.Instance().HeadSprites[allActivities[first].url];
        }
        else
        {
            StartCoroutine(UserInfo_wawaji.LoadHeadImg(allActivities[first].url, adImage));
        }
        adImage = AdTransform.Find("Image2").GetComponent<Image>();
        if (MqttSingleton.Instance().HeadSprites.ContainsKey(allActivities[second].url))
        {
            adImage.sprite = MqttSingleton.Instance().HeadSprites[allActivities[second].url];
        }
        else
        {
            StartCoroutine(UserInfo_wawaji.LoadHeadImg(allActivities[second].url, adImage));
        }

        for (int i = 0; i < 4; i++)
        {
            AdTransform.parent.Find(string.Format("Points/Point{0}", i)).GetComponent<Image>().color = i == curIdx ? Color.white : Color.gray;
        }
    }

    /// <summary>
    /// After 10 s plays the transition and moves one step forward or back using the same image
    /// assignment as the buttons. It then clears PlayAdAnim; the rotation continues only when
    /// AnimDone starts a new wait.
    /// </summary>
    IEnumerator updateAdImage(bool nextOrPre)
    {
        yield return new WaitForSeconds(10);
        AdAnim.Play();

        int first = curIdx;
        int second = curIdx;
        Hall.SCActiveInfo[] allActivities = BrileZo.GlobalUserInfo_wawaji.GetInstance().AllActives.actives;
        if (nextOrPre)
        {
            curIdx = (curIdx + 1) % allActivities.Length;
            second = curIdx;
        }
        else
        {
            curIdx = (curIdx - 1 + allActivities.Length) % allActivities.Length;
            first = curIdx;
        }
        Image adImage = AdTransform.Find("Image1").GetComponent<Image>();
        if (MqttSingleton.Instance().HeadSprites.ContainsKey(allActivities[first].url))
        {
            adImage.sprite = MqttSingleton.Instance().HeadSprites[allActivities[first].url];
        }
        else
        {
            StartCoroutine(UserInfo_wawaji.LoadHeadImg(allActivities[first].url, adImage));
        }
        adImage = AdTransform.Find("Image2").GetComponent<Image>();
        if (MqttSingleton.Instance().HeadSprites.ContainsKey(allActivities[second].url))
        {
            adImage.sprite = MqttSingleton.Instance().HeadSprites[allActivities[second].url];
        }
        else
        {
            StartCoroutine(UserInfo_wawaji.LoadHeadImg(allActivities[second].url, adImage));
        }

        for (int i = 0; i < 4; i++)
        {
            AdTransform.parent.Find(string.Format("Points/Point{0}", i)).GetComponent<Image>().color = i == curIdx ? Color.white : Color.gray;
        }
        PlayAdAnim = null;
    }

    /// <summary>
    /// Stops a pending banner wait when the lobby is disabled, so it cannot resume against a hidden
    /// or destroyed screen.
    /// </summary>
    private void OnDisable()
    {
        if(PlayAdAnim != null)
        {
            StopCoroutine(PlayAdAnim);
            PlayAdAnim = null;
        }
    }
    #endregion
    #region 联系我们
    /// <summary>
    /// Requests contact details; contactCallback fills the panel if it is still open.
    /// </summary>
    public void GetContactInfos()
    {
        MqttSingleton.Instance().SendCommand("Lobby/HD_Contact", "1", contactCallback);
    }

    /// <summary>
    /// Parses and writes the contact strings only if the "Contact us" panel is active when the
    /// queued action runs; otherwise the reply is dropped.
    /// </summary>
    void contactCallback(string jsonData, string errorStr, string topic)
    {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        if (errorStr.Equals(string.Empty))
        {
            Loom.QueueOnMainThread(() => {
                Transform contactTrans = SubWindow.transform.Find("Contact us");
                if (contactTrans.gameObject.activeInHierarchy)
                {
                    SCContactInfo info = JsonReader.Deserialize<SCContactInfo>(jsonData);
                    contactTrans.Find("Bg/QQ/number").GetComponent<Text>().text = info.qq;
                    contactTrans.Find("Bg/WX/number").GetComponent<Text>().text = info.wechat;
                    contactTrans.Find("Bg/GZH/number").GetComponent<Text>().text = info.kefu;
                }
            });
        }
        else
        {
            Debug.Log("获取联系信息出错： " + errorStr);
        }
    }
    #endregion

    #region  
    /// <summary>
    /// Hides the not-enough popup 0.8 s after Start showed it.
    /// </summary>
    private IEnumerator NumEnoughClose()
    {
        yield return new WaitForSeconds(0.8f);
        NumEnough.SetActive(false);
    }
    #endregion

    #region Diam
    /// <summary>
    /// Writes the current diamond balance straight into its label.
    /// </summary>
    public void ShowChangeDiam()
    {
        transform.Find("Window/Stone/GlodCount").GetComponent<Text>().text = GameNet.GlobalUserInfo.getUserInsure().ToString();
    }

    public void ReturnBackSeek() {
        SceneManager.LoadScene("GameHall");
    }

    #endregion
    /// <summary>
    /// Loads the GameHall scene, disables the singleton's audio source, calls its OnDisable method
    /// directly and sets Gloa.isLeave. LoadScene completes on the next frame, so these lines still
    /// run first.
    /// </summary>
    public void TurnBackSeek()
    {
        SceneManager.LoadScene("GameHall");
        MqttSingleton.Instance().GetComponent<AudioSource>().enabled = false;
        GameObject.Find("MqttSingleton").GetComponent<MqttSingleton>().OnDisable();
        Gloa.isLeave = true;
    }

    /// <summary>
    /// Five seconds after the flag set in Update, logs in to the hall again through Hall.LogInHall.
    /// </summary>
    IEnumerator UpdateWawabiForRmb()
    {
        yield return new WaitForSeconds(5);
        Debug.Log("dfdfs");
        GameObject.Find("MqttSingleton").GetComponent<Hall>().LogInHall();
    }
    /// <summary>
    /// Set while a ranking request is in flight; read and set in ShowRanks, cleared in rankList and
    /// payrankList.
    /// </summary>
    private bool bGetingRankInfo = false;
    /// <summary>
    /// Maps progress 0 to 35 onto a bar width of 80 to 470; e.g. progress 7 gives 80 + 390 * 0.2 =
    /// 158. Only a value of exactly 35 hides the mask, the bar and the bar's grandparent object.
    /// </summary>
    public void SetLoadingPercentage(int progress)
    {
        var w = 80.0f + 390.0f * (progress * 1.0f / 35.0f);
        this.LoadingImage.transform.rectTransform().sizeDelta = new Vector2(w, this.LoadingImage.transform.rectTransform().sizeDelta.y);
        if (progress == 35)
        {
            this.LoadMask.SetActive(false);
            this.LoadingImage.SetActive(false);
            this.LoadingImage.transform.parent.parent.gameObject.SetActive(false);
        }
    }
}
