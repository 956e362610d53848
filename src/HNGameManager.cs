/*
 * The start scene's manager, kept across scenes: one instance (GetInstance), the static config tables
 * that ReadJsonFile fills from the "jsonfile" bundle (or from Resources when no bundle was downloaded),
 * the plaza version-check result that the login flow sets, and the way into a match (a room of the room
 * server, or a single game, then the map's scene).
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using HotUpdate;
using Pathfinding.Serialization.JsonFx;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;

public class HNGameManager : MonoBehaviour
{
    private static HNGameManager _instance = null;

    public static HNGameManager GetInstance
    {
        get { return _instance; }
    }

    /// <summary>
    /// 广场版本检测结果
    /// </summary>
    public static PlazaVersionCheckResul s_ePlazaVersionCheckResult = PlazaVersionCheckResul.NotAvailable;

    /// <summary>
    /// 登录场景 (GameLand's; the scene wires it)
    /// </summary>
    public LoginScene m_loginScene;

    /// <summary>
    /// 游戏类型 (13 关灯模式, 0 普通)
    /// </summary>
    public static int GameType = 0;

    /// <summary>
    /// 当前广告平台
    /// </summary>
    public static ADPlatform CurrentAdPlatform = ADPlatform.None;

    /// <summary>
    /// 等待广告加载的界面
    /// </summary>
    public GameObject AdWaitingUI;

    /// <summary>
    /// 加载界面 (shown while a room is joined)
    /// </summary>
    public GameObject LoadingUI;

    /// <summary>
    /// 再来一局 (the next match is a replay of the last one)
    /// </summary>
    public bool playAgain = false;

    //比赛 (the match)
    /// <summary>
    /// 本地玩家的椅子号
    /// </summary>
    public static int m_iLocalChairID = 0;

    /// <summary>
    /// 游戏界面 (the match's play HUD, shown when the match's loading ends) and the report window
    /// </summary>
    public GameObject gamePlayUI_HT;
    public GameObject Report;

    /// <summary>
    /// 商城和扭蛋的相机 (it carries the UI camera)
    /// </summary>
    public GameObject m_cameraStoreAndEgg;

    /// <summary>
    /// 约战邀请的倒计时 (秒)
    /// </summary>
    private const int FRIEND_PLAY_TOGETHER_HANDLE_SECONDS = 10;

    //静态表
    public static List<Tagger> listTagger = new List<Tagger>();
    public static List<Item> listItem = new List<Item>();
    public static List<Task> listTask = new List<Task>();
    public static List<Effect> listEffect = new List<Effect>();
    public static List<HiderThrow> listHiderThrow = new List<HiderThrow>();
    public static List<Ghost> listGhost = new List<Ghost>();
    public static List<TaggerAction> listTaggerAction = new List<TaggerAction>();
    public static List<Personality_Color> listPersonalityColors = new List<Personality_Color>();
    public static List<ConvenientDialog> listTaggerConvenientDialog = new List<ConvenientDialog>();
    public static List<ConvenientDialog> listHiderConvenientDialog = new List<ConvenientDialog>();
    public static List<ConvenientDialog> listHallConvenientDialog = new List<ConvenientDialog>();
    public static List<ConvenientDialog> listFriendConvenientDialog = new List<ConvenientDialog>();
    public static List<Channel> ChannelInfo = new List<Channel>();
    public static List<SystemParameter> SystemParameterList = new List<SystemParameter>();
    public static StaticActivity Activities = new StaticActivity();

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        // Fixed text on the wire is GBK.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        DeviceGeneration.JudgeDevice();
    }

    /// <summary>
    /// 读取静态表: every JSON file of the "jsonfile" bundle, or Resources' "Items" when there is none
    /// </summary>
    public void ReadJsonFile()
    {
        string[] files = AssetManager.GetAllJsonFile() ?? new string[] { "Items" };
        foreach (string file in files)
        {
            string name = file.EndsWith(".json") ? file.Substring(0, file.Length - 5) : file;
            TextAsset text = AssetManager.Load<TextAsset>(name, "jsonfile");
            if (text == null)
            {
                Debug.LogError("HNGameManager:ReadJsonFile: missing " + name);
                continue;
            }
            Items items = JsonReader.Deserialize<Items>(text.text);
            listTagger = items.TaggerList;
            listItem = items.ItemList;
            listTask = items.TaskList;
            listEffect = items.EffectList;
            listHiderThrow = items.HiderThrowList;
            listGhost = items.GhostList;
            listTaggerAction = items.TaggerActionList;
            listPersonalityColors = PersonalityColor.ToPersonality_ColorLst(items.PersonalityColorList);
            listTaggerConvenientDialog = items.TaggerConvenientDialogList;
            listHiderConvenientDialog = items.HiderConvenientDialogList;
            listHallConvenientDialog = items.HallConvenientDialogList;
            listFriendConvenientDialog = items.FriendConvenientDialogList;
            ChannelInfo = items.ChannelInfo;
            SystemParameterList = items.SystemParameterList;
            Activities = items.Activities;
            GameNet.GlobalUserInfo.GetInstance().m_GoldItemInfoList = items.ShopItemList.FindAll(s => s.Type == (int)Store.StoreGoodsType.Gold);
            GameNet.GlobalUserInfo.GetInstance().m_DiamondItemInfoList = items.ShopItemList.FindAll(s => s.Type == (int)Store.StoreGoodsType.Diamond);
            GameNet.GlobalUserInfo.GetInstance().m_DiamondCardInfoDetailList = items.DiamondCardDetailInfo;
            foreach (HSParameter p in items.HSParameterList)
            {
                GameNet.GlobalUserInfo.GetInstance().m_fHSParameters[p.Index] = p.Value;
            }
        }
        Debug.Log("HNGameManager:ReadJsonFile: " + listItem.Count + " maps, " + listTagger.Count + " taggers, " + ChannelInfo.Count + " channels");
    }

    public void ShowHideAdWaitingUI(bool bShow)
    {
        AdWaitingUI.SetActive(bShow);
    }

    public void SetLoading(bool bShow)
    {
        LoadingUI.SetActive(bShow);
    }

    /// <summary>
    /// 匹配公共房间, or with a friend the room of a team-up (the lobby hands the friend its number): the room
    /// server gives the room, then the match loads (EnterRoom)
    /// </summary>
    public void JoinPublic_MJ(uint dwFriendUserID)
    {
        GameNet.CGRRoomMission.GetInstance().sendCreatePrivate(dwFriendUserID);
    }

    /// <summary>
    /// 加入房间 that a friend started a team-up in
    /// </summary>
    public void JoinRoom(int iRoomNum, uint dwSendUserID)
    {
        GameNet.CGRRoomMission.GetInstance().sendJoinPrivate((uint)iRoomNum, dwSendUserID);
    }

    /// <summary>
    /// 约战申请的等待: without an answer after iSeconds the request is cancelled. It runs on the friend
    /// system, which stops it when the answer comes.
    /// </summary>
    public Coroutine FriendPlayTogetherRequestWait(int iSeconds, uint dwReceiveUserID)
    {
        LobbyFriendSystem friendSystem = FindObjectOfType<LobbyFriendSystem>();
        return friendSystem.StartCoroutine(FriendPlayTogetherRequestTimeout(friendSystem, iSeconds, dwReceiveUserID));
    }

    private IEnumerator FriendPlayTogetherRequestTimeout(LobbyFriendSystem friendSystem, int iSeconds, uint dwReceiveUserID)
    {
        yield return new WaitForSeconds(iSeconds);
        Debug.Log("HNGameManager: no answer from " + dwReceiveUserID + " to the team-up");
        friendSystem.CancelFriendPlayTogether();
    }

    /// <summary>
    /// 约战邀请的倒计时, shown in timeText: at 0 the invitation is refused and its window hidden. It runs on
    /// the friend system, which stops it when the player answers.
    /// </summary>
    public Coroutine FriendPlayTogetherHandleWait(Text timeText, uint dwSendUserID)
    {
        LobbyFriendSystem friendSystem = FindObjectOfType<LobbyFriendSystem>();
        return friendSystem.StartCoroutine(FriendPlayTogetherHandleCountdown(friendSystem, timeText, dwSendUserID));
    }

    private IEnumerator FriendPlayTogetherHandleCountdown(LobbyFriendSystem friendSystem, Text timeText, uint dwSendUserID)
    {
        for (int i = FRIEND_PLAY_TOGETHER_HANDLE_SECONDS; i > 0; i--)
        {
            timeText.text = i.ToString();
            yield return new WaitForSeconds(1);
        }
        timeText.text = "0";
        friendSystem.HideFriendInvite();
        friendSystem.SendRefuseFriendPlayRequest(dwSendUserID);
    }

    /// <summary>
    /// 进入房间 (the room server's answer): the match on the room's map, as a multi game
    /// </summary>
    public void EnterRoom(uint dwRoomNum, int iChairID)
    {
        m_iLocalChairID = iChairID;
        LoadGameScene(GameSingleMultiType.MultiGame, (int)(dwRoomNum % listItem.Count));
    }

    /// <summary>
    /// 进入房间失败: the room server's text
    /// </summary>
    public void OnRoomError(string strError)
    {
        SetLoading(false);
        GameSceneUIHandler.ShowLog(strError, 3f);
    }

    /// <summary>
    /// 进入比赛: the map's scene (listItem)
    /// </summary>
    public void LoadGameScene(GameSingleMultiType eType, int iMapIndex)
    {
        GameManager.s_gameSingleMultiType = eType;
        SetLoading(false);
        UnityEngine.SceneManagement.SceneManager.LoadScene(listItem[iMapIndex].SceneFileName);
    }

    /// <summary>
    /// 新手引导的比赛: a single game on the first map; NewGuideMgr, on this object, leads it
    /// </summary>
    public void LoadNewGuideScene()
    {
        m_iLocalChairID = 0;
        LoadGameScene(GameSingleMultiType.SingleGame, 0);
    }

    /// <summary>
    /// 奖励窗口 (children Gold, Diamond and EggCoin, each with its Text "Num")
    /// </summary>
    public GameObject AwardUI;

    /// <summary>
    /// 显示奖励: the gold, diamonds and egg coins received (those above 0). The award's own type and index and
    /// its other award (type and index, -1 for none) are not shown: the mailbox, the one caller, gives none.
    /// </summary>
    public void ShowAward(int nAwardType, int nAwardIndex, int nGold, int nDiamond, int nEggCoin, int nOtherAwardType, int nOtherAwardIndex)
    {
        ShowAwardItem("Gold", nGold);
        ShowAwardItem("Diamond", nDiamond);
        ShowAwardItem("EggCoin", nEggCoin);
        AwardUI.SetActive(true);
    }

    private void ShowAwardItem(string name, int nNum)
    {
        Transform item = AwardUI.transform.Find(name);
        item.Find("Num").GetComponent<Text>().text = "x" + nNum;
        item.gameObject.SetActive(nNum > 0);
    }

    //------------------------------- 分享 -----------------------------------//

    /// <summary>
    /// 分享的每日任务 (MovableWindow's TaskDetail.Share): a share gives its award, once a day
    /// </summary>
    private const int SHARE_TASK_INDEX = 3;

    /// <summary>
    /// 分享游戏 (the channel's download page)
    /// </summary>
    public static void Share(Platform p)
    {
        ShareContent(p, "躲猫猫 " + VersionCheck.ThisChannel.UpdateUrl);
    }

    /// <summary>
    /// 分享截图 (the screen's rectangle at origin, of size)
    /// </summary>
    public static void ShareImage(Platform p, Vector2 origin, Vector2 size)
    {
        ShareContent(p, "screenshot " + new Rect(origin, size));
    }

    private static void ShareContent(Platform p, string content)
    {
        ShareSDK ssdk = GetInstance.GetComponent<ShareSDK>();
        if (ssdk == null)
        {
            ssdk = GetInstance.gameObject.AddComponent<ShareSDK>();
        }
        ssdk.shareHandler = OnShareResult;
        ssdk.ShareContent(p, content);
    }

    private static void OnShareResult(Platform p, bool bSuccess)
    {
        if (bSuccess)
        {
            GameNet.UserInfo.getInstance().PerformUserAward(GameNet.UserAwardId.Task, SHARE_TASK_INDEX);
        }
    }

    public void PlaySoundEffect(AudioManager.Sound_Effect_Defines eSound)
    {
        if (AudioManager.GetInstance != null)
        {
            AudioManager.GetInstance.PlaySound((int)eSound);
        }
    }
}
