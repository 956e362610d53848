/*
 * The lobby's create/join room screen in GameHall: one instance (GetInstance) that other windows reach
 * for its buttons, the user's texts, the shop's red point, the previewed model and effect, and the shared
 * confirmation window.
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

    private void ShowOnStand(Transform stand, string path)
    {
        foreach (Transform child in stand)
        {
            Destroy(child.gameObject);
        }
        GameObject shown = Instantiate(Resources.Load<GameObject>(path), stand, false);
        shown.name = path;
    }

    public void PlaySound(int index)
    {
        if (AudioManager.GetInstance != null)
        {
            AudioManager.GetInstance.PlaySound(index);
        }
    }
}
