/*
 * The start scene's manager, kept across scenes: one instance (GetInstance), the static config tables
 * that ReadJsonFile fills from the "jsonfile" bundle (or from Resources when no bundle was downloaded),
 * and the plaza version-check result that the login flow sets.
 */
using System.Collections.Generic;
using System.Text;
using HotUpdate;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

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

    public void PlaySoundEffect(AudioManager.Sound_Effect_Defines eSound)
    {
        if (AudioManager.GetInstance != null)
        {
            AudioManager.GetInstance.PlaySound((int)eSound);
        }
    }
}
