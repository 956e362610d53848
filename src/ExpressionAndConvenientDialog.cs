/*
 * Builds and drives the chat panel's two tabs: a list of quick phrases and a grid of emotes, each
 * built the first time its tab is shown and then reused. OnEnable and the top toggles call
 * OnToggleValueChange, which shows the chosen view and fills it; each button captures its index
 * and later sends that entry. In GameHall, phrases come from the hall or friend lists and go to
 * world or friend chat; elsewhere they come from the local player's team list and go to
 * ChatSystem. Phrases and emotes share one static five-second cooldown, and a send hides the
 * panel.
 */
using GameNet;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ExpressionAndConvenientDialog : MonoBehaviour
{
    /// <summary>
    /// Indexes isDialogInit. TaggerTeam and HideTeam come first because in game the player's
    /// TeamType is cast straight to this enum, so their numeric values must match; Max_Num only
    /// sizes the array.
    /// </summary>
    private enum ConvenientDialogType
    {
        TaggerTeam,
        HideTeam,
        Hall,
        Friend,
        Max_Num
    }

    /// <summary>
    ///  最上面两个页签
    /// </summary>
    public Toggle[] ViewToggles;

    public GameObject[] Views;

    /// <summary>
    /// 便捷发言的两个页签
    /// </summary>
    public Toggle[] ConvenientDialogToggles;

    /// <summary>
    /// 0: 大厅的，1：好友的
    /// </summary>
    public GameObject[] ConvenientDialogViews;

    public GameObject DialogPrefabs;

    public GameObject ExpressionPrefabs;
    public GameObject ExpressionContent;

    private const int Max_Expression_Num = 18;
    
    /// <summary>
    /// Static, so the cooldown is shared by phrases, emotes and every instance of this panel.
    /// Starting at 0 means nothing can be sent during the first five seconds of Time.time.
    /// </summary>
    private static float LastSendConvenientDialogTime = 0;

    private bool isExpressionInit;
    /// <summary>
    /// One flag per dialog type. Once a type's buttons exist they are never rebuilt, so later
    /// changes to the source lists do not appear.
    /// </summary>
    private bool[] isDialogInit = new bool[(int)ConvenientDialogType.Max_Num];
    private Sprite[] TextBackSpr;

    //表情内容
    private static Sprite[] emotes;

    public static Sprite[] Emotes
    {
        get
        {
            // Reloads when the cached array is empty as well as null, so an empty load is retried
            // on the next access.
            if (emotes == null || emotes.Length == 0)
            {
                emotes = AssetManager.LoadAll<Sprite>("Emotes/AnimeEmotes", string.Empty);
            }
            return emotes;
        }
    }

    /// <summary>
    /// The list last chosen by RefreshDialogContent. SendChatData indexes into it by row, so it
    /// must be the list behind the buttons currently shown.
    /// </summary>
    private List<ConvenientDialog> ConvenientDialogList;

    private void Awake()
    {
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void OnEnable()
    {
        OnToggleValueChange(true);
    }

    /// <summary>
    /// Plays the menu sound on every call but acts only when isOn is true, so the deselected
    /// toggle's off event is ignored. Views is indexed in step with ViewToggles and needs at least
    /// as many entries; index 0 is phrases and 1 is emotes.
    /// </summary>
    public void OnToggleValueChange(bool isOn)
    {
        HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SECOND_LEVEL_MENU_BUTTON);
        if (isOn)
        {
            for (int i = 0; i < ViewToggles.Length; i++)
            {
                if (ViewToggles[i].isOn)
                {
                    switch (i)
                    {
                        case 0:
                            RefreshDialogContent();
                            break;
                        case 1:
                            RefreshExpressionContent();
                            break;
                    }
                    Views[i].SetActive(true);
                }
                else
                {
                    Views[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Picks the phrase list, scroll view and dialog type from the scene and the tab or team, then
    /// shows that view. It instantiates the view's buttons only the first time that type is shown.
    /// </summary>
    private void RefreshDialogContent()
    {
        //先确定现在在大厅还是一局游戏中
        //isHall==>Hall/Friend
        //!isHall==>Team/Hider
        ConvenientDialogType ConvenientDialogTypeEnum = ConvenientDialogType.TaggerTeam;
        GameObject dialogContent = null;
        if (SceneManager.GetActiveScene().name == "GameHall")
        {
            if (ConvenientDialogToggles[0].isOn)
            {
                ConvenientDialogTypeEnum = ConvenientDialogType.Hall;
                ConvenientDialogViews[0].SetActive(true);
                ConvenientDialogViews[1].SetActive(false);
                ConvenientDialogList = HNGameManager.listHallConvenientDialog;
                dialogContent = ConvenientDialogViews[0].GetComponent<ScrollRect>().content.gameObject;
            }
            else if (ConvenientDialogToggles[1].isOn)
            {
                ConvenientDialogTypeEnum = ConvenientDialogType.Friend;
                ConvenientDialogViews[0].SetActive(false);
                ConvenientDialogViews[1].SetActive(true);
                ConvenientDialogList = HNGameManager.listFriendConvenientDialog;
                dialogContent = ConvenientDialogViews[1].GetComponent<ScrollRect>().content.gameObject;
            }
            // Checked after the views are switched, so an already built list is still made
            // visible. If neither tab toggle is on, dialogContent stays null and the next check
            // returns.
            if (isDialogInit[(int)ConvenientDialogTypeEnum])
            {
                return;
            }
            if (dialogContent == null)
            {
                return;
            }
            TextBackSpr = Resources.LoadAll<Sprite>("UI/MVP/TextBack");
            float ImageWidth = DialogPrefabs.transform.rectTransform().rect.width;
            float ImageHeight = (DialogPrefabs.transform.rectTransform().rect.height) + 10;
            // Content height fits every row plus a margin: with a 60-high prefab each row takes
            // 70, so 5 phrases give 70*5+10 = 360.
            dialogContent.transform.rectTransform().sizeDelta = new Vector2(0, (ImageHeight * ConvenientDialogList.Count + 10));

            for (int i = 0; i < ConvenientDialogList.Count; i++)
            {
                GameObject addObj = Instantiate(DialogPrefabs, dialogContent.transform);
                addObj.GetComponent<Image>().sprite = TextBackSpr[i % TextBackSpr.Length];
                addObj.transform.Find("Text").GetComponent<Text>().text = ConvenientDialogList[i].Text;
                // Rows stack downward from y = -20; with a row height of 70, row 2 sits at y =
                // -160.
                addObj.transform.rectTransform().anchoredPosition = new Vector2(20, -20 + (i * (-ImageHeight)));
                // A fresh copy per iteration, so each listener captures its own row index rather
                // than the loop variable's final value.
                int index = i;
                addObj.GetComponent<Button>().onClick.AddListener(() => SendChatData(index));
                addObj.SetActive(true);
            }
            isDialogInit[(int)ConvenientDialogTypeEnum] = true;
        }
        else
        {
            PlayerBase localhuman = GameObjectsManager.GetInstance().GetLocalHuman();
            if (localhuman == null)
            {
                return;
            }
            // In game the enum value comes from the team's numeric value. Hiders use view 0 and
            // taggers view 1; any other team returns before anything is built.
            ConvenientDialogTypeEnum = (ConvenientDialogType)localhuman.TeamType;
            if (localhuman.TeamType == PlayerTeam.PlayerTeamType.HideTeam)
            {
                ConvenientDialogList = HNGameManager.listHiderConvenientDialog;
                ConvenientDialogViews[0].SetActive(true);
                ConvenientDialogViews[1].SetActive(false);
                dialogContent = ConvenientDialogViews[0].GetComponent<ScrollRect>().content.gameObject;
            }
            else if (localhuman.TeamType == PlayerTeam.PlayerTeamType.TaggerTeam)
            {
                ConvenientDialogList = HNGameManager.listTaggerConvenientDialog;
                ConvenientDialogViews[0].SetActive(false);
                ConvenientDialogViews[1].SetActive(true);
                dialogContent = ConvenientDialogViews[1].GetComponent<ScrollRect>().content.gameObject;
            }
            else
            {
                return;
            }
            if (isDialogInit[(int)ConvenientDialogTypeEnum])
            {
                return;
            }
            if (dialogContent == null)
            {
                return;
            }
            TextBackSpr = Resources.LoadAll<Sprite>("UI/MVP/TextBack");
            float ImageWidth = DialogPrefabs.transform.rectTransform().rect.width;
            float ImageHeight = (DialogPrefabs.transform.rectTransform().rect.height) + 10;
            dialogContent.transform.rectTransform().sizeDelta = new Vector2(0, (ImageHeight * ConvenientDialogList.Count + 10));

            for (int i = 0; i < ConvenientDialogList.Count; i++)
            {
                GameObject addObj = Instantiate(DialogPrefabs, dialogContent.transform);
                addObj.GetComponent<Image>().sprite = TextBackSpr[i % TextBackSpr.Length];
                addObj.transform.Find("Text").GetComponent<Text>().text = ConvenientDialogList[i].Text;
                // Same layout as the hall branch, except rows start 5 units from the left instead
                // of 20.
                addObj.transform.rectTransform().anchoredPosition = new Vector2(5, -20 + (i * (-ImageHeight)));
                int index = i;
                addObj.GetComponent<Button>().onClick.AddListener(() => SendChatData(index));
                addObj.SetActive(true);
            }
            isDialogInit[(int)ConvenientDialogTypeEnum] = true;
        }
    }

    /// <summary>
    /// Sends the phrase at index from the current list if more than five seconds have passed since
    /// the last phrase or emote. Otherwise it shows a warning for three seconds.
    /// </summary>
    private void SendChatData(int index)
    {
        string chatContent = ConvenientDialogList[index].Text;
        if (Time.time - LastSendConvenientDialogTime > 5)
        {
            if (SceneManager.GetActiveScene().name == "GameHall")
            {
                LobbyChatSystem lobbyChatSystem = FindObjectOfType<LobbyChatSystem>();
                if (lobbyChatSystem != null)
                {
                    GameObject chatModule = lobbyChatSystem.gameObject;
                    if (chatModule != null)
                    {
                        // The lobby channel is read from the lobby chat module's own toggles,
                        // found by these child paths. If neither is on, nothing is sent and the
                        // panel stays open.
                        Toggle worldToggle = chatModule.transform.Find("Toggle/WorldToggle").GetComponent<Toggle>();
                        Toggle friendToggle = chatModule.transform.Find("Toggle/FriendToggle").GetComponent<Toggle>();
                        if (worldToggle.isOn)
                        {
                            CGPLobbyMission lobbyMission = CGPLobbyMission.GetInstance();
                            if (lobbyMission != null && lobbyMission.isLobbyChatSystemSetted())
                            {
                                lobbyMission.SendChatData(chatContent);
                            }
                            this.gameObject.SetActive(false);
                        }
                        else if (friendToggle.isOn)
                        {
                            LobbyFriendSystem friendSystem = FindObjectOfType<LobbyFriendSystem>();
                            if(friendSystem != null)
                            {
                                friendSystem.SendFriendChatData(chatContent);
                            }
                            this.gameObject.SetActive(false);
                        }
                    }

                }
            }
            else
            {
                ChatSystem system = ChatSystem.GetInstance;
                if (system != null)
                {
                    system.SendChatData(chatContent);
                }
                this.gameObject.SetActive(false);
            }
            // Reached whenever the cooldown had passed, so the timer restarts even if no chat
            // system was found or no lobby toggle was on.
            LastSendConvenientDialogTime = Time.time;
        }
        else
            GameSceneUIHandler.ShowLog("发言太快，喝口水吧！", 3f);
    }

    /// <summary>
    /// Lays out every emote in a grid of 5 columns in GameHall and 4 elsewhere, spaced at 1.1 times
    /// the prefab size. The grid is built once per panel instance.
    /// </summary>
    private void RefreshExpressionContent()
    {
        if (isExpressionInit)
        {
            return;
        }
        float ImageWidth = ExpressionPrefabs.transform.rectTransform().rect.width;
        float ImageHeight = ExpressionPrefabs.transform.rectTransform().rect.height;
        float space_y = ImageHeight * 1.1f;
        float space_x = ImageWidth * 1.1f;
        int Column_Num = 0;
        if (SceneManager.GetActiveScene().name == "GameHall")
        {
            Column_Num = 5;
        }
        else
        {
            Column_Num = 4;
        }
        // Height covers the row count rounded up: 18 emotes in 5 columns need ceil(3.6) = 4 rows.
        ExpressionContent.transform.rectTransform().sizeDelta = new Vector2(0, space_y * Mathf.CeilToInt(Emotes.Length / (Column_Num * 1.0f)));
        for (int i = 0; i < Emotes.Length; i++)
        {
            GameObject addObj = Instantiate(ExpressionPrefabs, ExpressionContent.transform);
            addObj.GetComponent<Image>().sprite = Emotes[i];
            // Column is i mod Column_Num and row is i div Column_Num. With 5 columns, emote 7
            // lands in column 2, row 1, at x = 20 + 2*space_x and y = -space_y.
            addObj.transform.rectTransform().anchoredPosition = new Vector2(20 + ((i % (Column_Num * 1.0f))) * space_x, (i / Column_Num) * (-space_y));
            addObj.SetActive(true);
            // The emote is identified by its position in Emotes, passed as a byte.
            byte expressionByte = (byte)i;
            addObj.GetComponent<Button>().onClick.AddListener(() => SendExpression(expressionByte));
        }
        isExpressionInit = true;
    }
    /// <summary>
    /// Mirrors SendChatData but sends an emote index, with the same shared cooldown and the same
    /// channel choice.
    /// </summary>
    private void SendExpression(byte cbExpression)
    {
        if (Time.time - LastSendConvenientDialogTime > 5)
        {
            if (SceneManager.GetActiveScene().name == "GameHall")
            {
                LobbyChatSystem lobbyChatSystem = FindObjectOfType<LobbyChatSystem>();
                if (lobbyChatSystem != null)
                {
                    GameObject chatModule = lobbyChatSystem.gameObject;
                    if (chatModule != null)
                    {
                        Toggle worldToggle = chatModule.transform.Find("Toggle/WorldToggle").GetComponent<Toggle>();
                        Toggle friendToggle = chatModule.transform.Find("Toggle/FriendToggle").GetComponent<Toggle>();
                        if (worldToggle.isOn)
                        {
                            CGPLobbyMission lobbyMission = CGPLobbyMission.GetInstance();
                            if (lobbyMission != null && lobbyMission.isLobbyChatSystemSetted())
                            {
                                lobbyMission.SendChatExpression(cbExpression);
                            }
                            this.gameObject.SetActive(false);
                        }
                        else if (friendToggle.isOn)
                        {
                            LobbyFriendSystem friendSystem = FindObjectOfType<LobbyFriendSystem>();
                            if (friendSystem != null)
                            {
                                friendSystem.SendFriendChatExpression(cbExpression);
                            }
                            this.gameObject.SetActive(false);
                        }
                    }

                }
            }
            else
            {
                //游戏内_给队伍发表情(MyselfTeamPlayer/EnemyTeamPlayer都行)
                ChatSystem system = ChatSystem.GetInstance;
                if (system != null)
                {
                    system.SendExpressionChat(cbExpression);
                }
                this.gameObject.SetActive(false);
            }
            LastSendConvenientDialogTime = Time.time;
        }
        else
            GameSceneUIHandler.ShowLog("发言太快，喝口水吧！", 3f);
    }
}
