/*
 * Shows a half-ring of action slices around a button while one finger is held, follows that finger
 * each frame to highlight the slice under it, and plays the chosen action when the finger lifts.
 * OnEnable picks the touch nearest the button. It then either builds the ring at once through
 * InitAction or first asks the server for the owned-action bit masks. Update does nothing until
 * InitAction has set isInitSuccess. The unlocked action ids drive both the slice layout and
 * GetItemIndex, which turns the finger's angle into a slice index. OnDisable destroys the built
 * ring, so every enable builds it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ActionMenu : MonoBehaviour
{
    public GameObject TempContent;
    public GameObject ItemPrefabs;
    public GameObject ActionButton;
    public Transform CurrentActionIcon;

    /// <summary>
    /// Icons indexed by action id, loaded from the entries of HNGameManager.listTaggerAction on the
    /// first enable and kept across later enables.
    /// </summary>
    private Sprite[] ActionSpr = null;

    private GameObject Content = null;          //实例化的内容预设体
    private GameObject Close = null;            //关闭按钮

    /// <summary>
    /// One entry per built slice, in the same order as the reversed m_ActionItem, so a slice index
    /// from GetItemIndex indexes this list directly.
    /// </summary>
    private List<ActionItem> ActionItemGameObjectList;      //全部按钮上的子节点  
    private List<int> m_ActionItem;                        //显示出来的动作按钮（包括已解锁的）

    private int ActionCount = 1;                //可用动作的数量
    /// <summary>
    /// For CurrentIndex and OldIndex, -1 means the finger is over the close area and any other
    /// value is a slice index.
    /// </summary>
    private int CurrentIndex;                   //当前触摸点所在的按钮索引
    private int OldIndex;

    private Color NormalColor;
    private Color HighlightedColor;

    //自身转换过来的屏幕坐标
    private Vector2 ActionButtonScreenPos;
    //按钮对应指针ID
    private int FingerId;
    public bool isInitSuccess = false;

    #region 单例
    static ActionMenu _instance = null;
    /// <summary>
    /// Finds the first ActionMenu in the loaded scenes on first use and caches it.
    /// </summary>
    public static ActionMenu GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ActionMenu>();
            }
            return _instance;
        }
    }
    #endregion

    void Start()
    {
        // Slices are white but fully transparent until highlighted, when their alpha becomes 255.
        NormalColor = new Color32(255, 255, 255, 0);
        HighlightedColor = new Color32(255, 255, 255, 255);
    }

    private void OnEnable()
    {
        isInitSuccess = false;
        if (TempContent == null || ItemPrefabs == null)
        {
            Destroy(this);
        }
        if (ActionSpr == null || ActionSpr.Length == 0)
        {
            ActionSpr = new Sprite[HNGameManager.listTaggerAction.Count];
            for (int i = 0; i < HNGameManager.listTaggerAction.Count; i++)
            {
                ActionSpr[i] = AssetManager.Load<Sprite>("UI/" + HNGameManager.listTaggerAction[i].IconPath);
            }
        }
        // The button's screen position is the centre used for both finger selection and the angle
        // math, and it is taken only once per enable.
        ActionButtonScreenPos = HNGameManager.GetInstance.m_cameraStoreAndEgg.GetComponent<Camera>().WorldToScreenPoint(ActionButton.transform.position);
        int tempId = 0;
        float tempDistance = float.MaxValue;
        // Picks the touch nearest the button as the finger that opened the menu; with no touches
        // at all, fingerId 0 is kept.
        for (int i = 0; i < Input.touchCount; i++)
        {
            float currentDistance = (Input.GetTouch(i).position - ActionButtonScreenPos).sqrMagnitude;
            if (currentDistance < tempDistance)
            {
                tempDistance = currentDistance;
                tempId = Input.GetTouch(i).fingerId;
            }
        }
        FingerId = tempId;
        GameNet.tagGlobalUserData userData = GameNet.GlobalUserInfo.GetInstance().GetGlobalUserData();
        // Without the owned-action masks, only the request is sent here; InitAction is not called
        // on this path, so isInitSuccess stays false and Update returns early until InitAction
        // runs.
        if (!userData.bIsGetActionIndexs)
        {
            GameNet.UserInfo.getInstance().QueryUserStoreItem(1);//数据为空再申请
        }
        else
        {
            InitAction();
        }
    }

    //初始化动作
    public void InitAction()
    {
        if(ActionItemGameObjectList == null)
        {
            ActionItemGameObjectList = new List<ActionItem>();
        }

        if(m_ActionItem == null)
        {
            m_ActionItem = new List<int>();
        }
        //清空缓存
        m_ActionItem.Clear();
        // Action 1 is always listed, whatever the masks hold.
        m_ActionItem.Add(1);
        GameNet.tagGlobalUserData userData = GameNet.GlobalUserInfo.GetInstance().GetGlobalUserData();
        // Each 32-bit word j holds flags for ids 32*j to 32*j+31, read from the low bit up.
        // Example: if the first word is 9 (binary 1001), ids 0 and 3 are added, giving [1, 0, 3].
        for (int j = 0; j < userData.dwActionIndexs.Length; j++)
        {
            uint id = userData.dwActionIndexs[j];
            if (id != 0)
            {
                for (int a = 0; a < 32; a++) //uint类型 32位
                {
                    if ((id & 0x1) != 0)
                    {
                        m_ActionItem.Add(a + 32 * j);
                    }
                    id = id >> 1;
                }
            }
        }
        // Drops the first id 0, so in the example the list becomes [1, 3] and ActionCount is 2.
        m_ActionItem.Remove(0);
        OldIndex = 0;
        ActionCount = m_ActionItem.Count;
        // Content is cloned under this object, and its Close child is the centre area that
        // cancels.
        Content = Instantiate(TempContent, transform);
        Close = Content.transform.Find("Close").gameObject;
        // The ring spans 180 degrees: each slice fills 0.5/ActionCount of a full circle and is
        // turned -180/ActionCount further than the one before. With 4 actions, each slice fills
        // 0.125 (45 degrees) and slice i is turned by -45*i.
        float widthAngle = 0.5f / ActionCount;
        float heightAngle = -180.0f / ActionCount;
        // Places the icon at radius 180 on the bisector of the first slice. With 4 actions the
        // half-angle is -22.5 degrees, giving about (-68.9, -166.3); rotating each slice then
        // carries its icon around with it.
        Vector2 iconposition = new Vector2(Mathf.Sin(heightAngle * Mathf.Deg2Rad / 2) * 180, Mathf.Cos(heightAngle * Mathf.Deg2Rad / 2) * -180);
        // Reversed so that slice 0 holds the highest id.
        m_ActionItem.Reverse();
        for (int i = 0; i < ActionCount; i++)
        {
            GameObject item = Instantiate(ItemPrefabs, Content.transform);
            item.name = m_ActionItem[i] + "";
            // Ids with no loaded sprite keep the prefab's default icon.
            if (m_ActionItem[i] < ActionSpr.Length)
                item.transform.Find("Icon").GetComponent<Image>().sprite = ActionSpr[m_ActionItem[i]];
            item.transform.Find("Icon").rectTransform().anchoredPosition = iconposition;
            item.GetComponent<Image>().fillAmount = widthAngle;
            item.transform.localEulerAngles = new Vector3(0, 0, i * heightAngle);
            // Resets the icon's world rotation so it stays upright inside its rotated slice.
            item.transform.Find("Icon").rectTransform().eulerAngles = Vector3.zero;
            item.SetActive(true);
            ActionItem aitem;
            aitem.ActionItemgGameObject = item;
            aitem.ActionItemIndex = m_ActionItem[i];
            ActionItemGameObjectList.Add(aitem);
        }
        Content.SetActive(true);
        isInitSuccess = true;
    }

    private void OnDisable()
    {
        if (ActionItemGameObjectList != null)
        {
            ActionItemGameObjectList.Clear();
        }
        if (Content != null)
        {
            Destroy(Content);
        }
    }

    void Update()
    {
        if (!isInitSuccess)
        {
            return;
        }
        Vector2 pos = Vector2.zero;
        TouchPhase TouchPhases = TouchPhase.Began;
        bool isCanFind = false;//是否找到有效手指ID
        // Only the finger chosen in OnEnable is followed; once it is no longer among the touches,
        // the menu closes without choosing anything.
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).fingerId == FingerId)
            {
                pos = Input.GetTouch(i).position;
                TouchPhases = Input.GetTouch(i).phase;
                isCanFind = true;
                break;
            }
        }
        if (!isCanFind)
        {
            Debug.Log("找不到fingerID");
            gameObject.SetActive(false);
            return;
        }
        //界面触发后，获取当前索引，设置颜色，获取动画
        CurrentIndex = GetItemIndex(pos);
        // Colours and the preview change only when the finger moves to a different slice or into
        // the close area.
        if (CurrentIndex != OldIndex)
        {
            if (CurrentIndex != (-1))
            {
                //恢复上一个颜色
                if (OldIndex == -1)
                {
                    Close.GetComponent<Image>().color = NormalColor;
                }
                else
                {
                    ActionItemGameObjectList[OldIndex].ActionItemgGameObject.GetComponent<Image>().color = NormalColor;
                }
                if (CurrentIndex < ActionItemGameObjectList.Count)
                {
                    //颜色
                    ActionItemGameObjectList[CurrentIndex].ActionItemgGameObject.GetComponent<Image>().color = HighlightedColor;
                    //图标
                    CurrentActionIcon.GetComponent<Image>().sprite = ActionItemGameObjectList[CurrentIndex].ActionItemgGameObject.transform.Find("Icon").GetComponent<Image>().sprite;
                    CurrentActionIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
                    CurrentActionIcon.localScale = Vector3.zero;
                    CurrentActionIcon.gameObject.SetActive(true);
                    // DOKill stops tweens left from a previous slice. The preview then restarts
                    // from scale 0 and alpha 0, growing to scale 2 and full opacity over one
                    // second.
                    CurrentActionIcon.DOKill();
                    CurrentActionIcon.DOScale(2, 1);
                    CurrentActionIcon.GetComponent<Image>().DOFade(1, 1);
                    //动作名字
                    int actionId = ActionItemGameObjectList[CurrentIndex].ActionItemIndex;
                    CurrentActionIcon.transform.Find("Text").GetComponent<Text>().text = actionId < HNGameManager.listTaggerAction.Count ? HNGameManager.listTaggerAction[actionId].Name : string.Empty;
                }
            }
            else
            {
                //高亮关闭按钮，恢复上一个颜色
                Close.GetComponent<Image>().color = HighlightedColor;
                if (OldIndex != -1 && OldIndex < ActionItemGameObjectList.Count)
                {
                    ActionItemGameObjectList[OldIndex].ActionItemgGameObject.GetComponent<Image>().color = NormalColor;
                }
            }
        }
        OldIndex = CurrentIndex;
        //松开触摸时调用
        if (TouchPhases == TouchPhase.Ended)
        {
            ChooseItem(CurrentIndex);
        }
    }
    /// <summary>
    /// 通过触摸位置，获取当前找到的索引
    /// </summary>
    /// <param name="position">当前触摸点</param>
    /// <returns></returns>
    private int GetItemIndex(Vector2 position)
    {
        // A touch within 100 pixels of the button centre (squared distance 10000) counts as the
        // close area. Otherwise Atan2(-x, -y) measures the angle from straight below the button: 0
        // below, 90 to the left, 180 above, and negative angles on the right are clamped to 0;
        // exactly 180 falls in the last slice.
        // With 4 actions, a touch at 100 degrees gives 100/45 = 2.2, which is index 2.
        Vector2 v = new Vector2(position.x - ActionButtonScreenPos.x, position.y - ActionButtonScreenPos.y);
        //100为触摸点离当前按钮中心距离，当触摸点在关闭按钮上，触摸距离在这个范围以内
        if (v.sqrMagnitude < 10000)
        {
            return -1;
        }
        //角度
        float a = (Mathf.Atan2(-v.x, -v.y)) * Mathf.Rad2Deg;
        a = Mathf.Clamp(a, 0, 180);
        return Mathf.Min((int)(a / (180d / ActionCount)), ActionCount - 1);
    }
    /// <summary>
    /// 选择对应的动作
    /// </summary>
    /// <param name="itemIndex"></param>
    private void ChooseItem(int itemIndex)
    {
        Debug.Log("选择" + itemIndex);
        if (itemIndex != (-1))
        {
            PlayerBase player = GameObjectsManager.GetInstance().GetLocalHuman();
            // Only a player on team 0 acts; for anyone else, only the click sound plays and the
            // menu closes.
            if (player != null && player.TeamType == 0)
            {
                // Queues the action in the shared PlayerEventList with event kind 0 and the action
                // id in nCustomData0, the same value used below to play the animation locally.
                GameNet.PlayerEventItem playeventitem = new GameNet.PlayerEventItem();
                playeventitem.cbTeamType = (byte)player.TeamType;
                playeventitem.wChairId = (ushort)player.ChairID;
                playeventitem.cbAIId = player.AIId;
                playeventitem.cbEventKind = 0; //自定义事件
                playeventitem.nCustomData0 = ActionItemGameObjectList[itemIndex].ActionItemIndex;
                GameObjectsManager.GetInstance().PlayerEventList.Add(playeventitem);
                Debug.Log("播放动作" + (PlayerBase.PlayerAnimKind)playeventitem.nCustomData0);
                //切换到行为地图摄像机朝向
                if (player != null && player.TeamType == 0 && ControlManager.isPerson_1st)
                {
                    if (Camera.main.transform.parent != null) Camera.main.transform.localPosition = new Vector3(0, 2.4f, -3);
                    ControlManager.isPerson_1st = false;

                    Camera.main.transform.gameObject.GetComponent<ObstructTransparent>().enabled = true;
                    player.SetGameObjRenderVisible(true);
                }
                player.StartPlayPeopleAnimAnim((PlayerBase.PlayerAnimKind)playeventitem.nCustomData0);

            }
            HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_BUTTON_CLICK);
        }
        else
        {
            HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_BUTTON_CANCEL);
        }

        // Choosing and cancelling both hide the menu and the preview icon, and hiding the menu
        // runs OnDisable, which tears down the ring.
        gameObject.SetActive(false);
        CurrentActionIcon.gameObject.SetActive(false);

    }
    //按钮上的布局相关信息
    struct ActionItem
    {
        /// <summary>
        /// The built slice and the action id it stands for.
        /// </summary>
        public GameObject ActionItemgGameObject;
        public int ActionItemIndex;
    }
}
