/*
 * The lobby's create/join room screen in GameHall: one instance (GetInstance) that other windows reach
 * for its buttons, the user's texts, the shop's red point, the previewed model and effect, and the shared
 * confirmation window; its buttons start a match: the public match and the single game against the AI. Its start
 * offers the tutorial (NewGuideMgr) and takes the user back from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateOrJoinRoom : MonoBehaviour
{
    private static CreateOrJoinRoom _instance = null;

    public static CreateOrJoinRoom GetInstance
    {
        get { return _instance; }
    }

    /// <summary>
    /// 上次选择的模型和特效 (the equipped ones, that the lobby shows again when the shop closes)
    /// </summary>
    public static int lastChooseModelIndex = 0;
    public static int lastChooseEffectIndex = 0;

    /// <summary>
    /// 特惠礼包按钮
    /// </summary>
    public GameObject SpecialFavorableButton;

    /// <summary>
    /// 昵称, 金币, 钻石
    /// </summary>
    public Text NickNameText;
    public Text GoldText;
    public Text DiamondText;

    /// <summary>
    /// 头像和头像框 (on the button of the player panel)
    /// </summary>
    public Image HeadImage;
    public Image HeadFrame;

    /// <summary>
    /// 商城按钮的红点
    /// </summary>
    public GameObject StoreRedPoint;

    /// <summary>
    /// 大厅展示的模型和特效 (the model and effect objects stand under them)
    /// </summary>
    public Transform ModelStand;
    public Transform EffectStand;

    /// <summary>
    /// 通用提示窗口 (children "Text" and the "MakeSure" button)
    /// </summary>
    public GameObject UserDefineTipsWindow;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        UpdateInfo();
        NewGuide();
        if (AudioManager.GetInstance != null)
        {
            AudioManager.GetInstance.PlayHallBGM();
        }
        ShowChosenOnStands();
    }

    /// <summary>
    /// 新手引导 (NewGuideMgr, on the game's manager): offered to a user who has not done it here (PlayerPrefs "NewGuide" and
    /// the user ID); back from its match the hall marks it done, ends its loading and leads on to the egg (扭蛋)
    /// </summary>
    private void NewGuide()
    {
        NewGuideMgr guide = NewGuideMgr.GetInstance();
        string strKey = "NewGuide" + GameNet.GlobalUserInfo.getUserID();
        if (guide == null)
            return;
        if (NewGuideMgr.m_eGuideStep == NewGuideMgr.GuideStep.TaggerEnd)
        {
            PlayerPrefs.SetInt(strKey, 1);
            guide.m_NewGuideLoading.SetActive(false);
            guide.SetGuideStep(NewGuideMgr.GuideStep.GuideNiuDan);
        }
        else if (NewGuideMgr.m_eGuideStep == NewGuideMgr.GuideStep.GuideUnknow && PlayerPrefs.GetInt(strKey, 0) == 0)
        {
            guide.SetGuideStep(NewGuideMgr.GuideStep.GuideCheck);
        }
    }

    /// <summary>
    /// 刷新用户信息
    /// </summary>
    public void UpdateInfo()
    {
        NickNameText.text = GameNet.GlobalUserInfo.getNickName();
        GoldText.text = GameNet.GlobalUserInfo.getUserScore().ToString();
        DiamondText.text = GameNet.GlobalUserInfo.getUserInsure().ToString();
        HeadImage.overrideSprite = UserInfoWin.GetHeadPic(GameNet.GlobalUserInfo.getHeadIndex());
        HeadFrame.overrideSprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(GameNet.GlobalUserInfo.getHeadIndex()));
    }

    public void SetRedPointVisible(bool bVisible)
    {
        StoreRedPoint.SetActive(bVisible);
    }

    /// <summary>
    /// 展示模型 (listTagger's position)
    /// </summary>
    public void ChooseModel(int index)
    {
        ShowOnStand(ModelStand, HNGameManager.listTagger[index].Path);
    }

    /// <summary>
    /// 展示特效 (listEffect's position)
    /// </summary>
    public void ChooseEffect(int index)
    {
        ShowOnStand(EffectStand, HNGameManager.listEffect[index].Path);
    }

    /// <summary>
    /// 展示选择的模型和特效 (the user's chosen ones)
    /// </summary>
    public void ShowChosenOnStands()
    {
        GameNet.tagGlobalUserData userdata = GameNet.GlobalUserInfo.GetInstance().GetGlobalUserData();
        ChooseModel(userdata.wSelectModelIndex);
        ChooseEffect(userdata.wSelectEffectIndex);
    }

    private void ShowOnStand(Transform stand, string path)
    {
        foreach (Transform child in stand)
        {
            Destroy(child.gameObject);
        }
        GameObject shown = Instantiate(Resources.Load<GameObject>(path), stand, false);
        shown.name = path;
    }

    /// <summary>
    /// 自由匹配: a room of the public match
    /// </summary>
    public void OnJoinPublic_MJ()
    {
        HNGameManager.GetInstance.SetLoading(true);
        HNGameManager.GetInstance.playAgain = false;
        HNGameManager.GetInstance.JoinPublic_MJ(0);
    }

    /// <summary>
    /// 人机模式: a single game on a map of the map table
    /// </summary>
    public void CreateSingleGame()
    {
        HNGameManager.m_iLocalChairID = 0;
        HNGameManager.GetInstance.LoadGameScene(GameSingleMultiType.SingleGame, Random.Range(0, HNGameManager.listItem.Count));
    }

    public void PlaySound(int index)
    {
        if (AudioManager.GetInstance != null)
        {
            AudioManager.GetInstance.PlaySound(index);
        }
    }

    #region 娃娃机

    /// <summary>
    /// 进入娃娃机大厅: the first entry makes the persistent "MqttSingleton" object (MqttSingleton, Hall, the machine
    /// room's Game and the command pump GameController, and the music's AudioSource); it connects to the gate of
    /// Resources/ServerSettings, then Hall loads scene "Hall".
    /// </summary>
    public void EnterWawaji()
    {
        StartCoroutine(EnterWawajiHall());
    }

    private System.Collections.IEnumerator EnterWawajiHall()
    {
        if (MQTTNS.MqttSingleton.Instance() == null)
        {
            GameObject mqtt = new GameObject("MqttSingleton", typeof(AudioSource), typeof(MQTTNS.MqttSingleton), typeof(Hall), typeof(Game), typeof(GameController));
            mqtt.GetComponent<MQTTNS.MqttSingleton>().BGSound = mqtt.GetComponent<AudioSource>();
            mqtt.GetComponent<Game>().AudioEffect = new AudioClip[3]; // its lose, ten-second and win sounds (no art here)
            yield return null; // Hall's Start registers the gate's pushes before the connection
        }
        MQTTNS.MqttSingleton.Instance().GetComponent<AudioSource>().enabled = true;
        System.Collections.Generic.Dictionary<string, string> kSettings = new System.Collections.Generic.Dictionary<string, string>();
        foreach (string line in Resources.Load<TextAsset>("ServerSettings").text.Split('\n'))
        {
            string[] kv = line.Split('=');
            if (kv.Length == 2)
                kSettings[kv[0].Trim()] = kv[1].Trim();
        }
        if (MQTTNS.MqttSingleton.Instance().ConnectServer(kSettings["WawajiAddress"], int.Parse(kSettings["WawajiPort"])))
        {
            MQTTNS.MqttSingleton.Instance().GetComponent<Hall>().LoadHall();
        }
    }

    #endregion
}
