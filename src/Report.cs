/*
 * Drives a report window where the user picks a player and a report type and writes text. OnEnable
 * rebuilds the player dropdown from every non-local player in all teams. It keeps PlayerUserIDList
 * index-aligned with the options and ends both with a "无" entry whose ID is 0. SendReport checks
 * that player-targeted types have a real player chosen and that the text is 10 to 100 characters
 * long. It then uploads the text, the selected ID and the type index through UserInfo. Other entry
 * points preset the window for world chat or the hall.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameNet;

public class Report : MonoBehaviour
{
    public Dropdown PlayerNameDropdown;
    public Dropdown ReportTypeDropdown;
    public InputField ReportContent;
    /// <summary>
    /// Labels are kept in the same order as ReportType, because the dropdown index is cast straight
    /// to that enum.
    /// </summary>
    private string[] ReportTypeStr = new string[] {"谩骂", "涉嫌使用外挂", "进行广告宣传", "Bug反馈", "建议", "大厅反馈", "其他"};

    private List <uint> PlayerUserIDList = new List <uint>();
    enum ReportType
    {
        Abuse = 0,
        Cheater,
        Advertisement,
        Bug,
        Suggest,
        SuggestInHall,
        Other,
        /// <summary>
        /// ReportTypeNum counts the real types and bounds the loop that fills the dropdown.
        /// </summary>
        ReportTypeNum
    };

    private static Report _instance = null;
    public static Report GetInstance()
    {
        if (!_instance)
        {
            // Looks for an instance in the scene first, and only then falls back to the component
            // on HNGameManager's Report object.
            _instance = (Report)FindObjectOfType(typeof(Report));
            if ((!_instance) && (HNGameManager.GetInstance != null))
            {
                _instance = HNGameManager.GetInstance.Report.GetComponent <Report>();
            }
        }
        return _instance;
    }

    // Use this for initialization
    void Start()
    {
        // Appends seven entries to whatever options the dropdown already has.
        for (int i = 0; i < (int)ReportType.ReportTypeNum; ++i)
        {
            Dropdown.OptionData op = new Dropdown.OptionData();
            op.text = ReportTypeStr[i];
            ReportTypeDropdown.options.Add(op);
        }
        ReportTypeDropdown.value = (int)ReportType.Abuse;
        ReportTypeDropdown.RefreshShownValue();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        transform.Find("MaskImage").gameObject.SetActive(false);
        PlayerNameDropdown.ClearOptions();
        PlayerUserIDList.Clear();
        // Walks the team types from TaggerTeam up to TeamNum, skipping empty slots and the local
        // player.
        for (PlayerTeam.PlayerTeamType teamIndex = PlayerTeam.PlayerTeamType.TaggerTeam; teamIndex < PlayerTeam.PlayerTeamType.TeamNum; ++teamIndex)
        {
            PlayerTeam tmpTeam = GameObjectsManager.GetInstance().GetPlayerTeam(teamIndex);
            for (int i = 0; i < tmpTeam.GetPlayerNum(); ++i)
            {
                PlayerBase tmpPlayer = GameObjectsManager.GetInstance().GetPlayer(teamIndex, i);
                if (tmpPlayer != null)
                {
                    if (!tmpPlayer.IsLocalHuman())
                    {
                        Dropdown.OptionData op = new Dropdown.OptionData();
                        op.text = tmpPlayer.GetNickName();
                        PlayerNameDropdown.options.Add(op);
                        PlayerUserIDList.Add(tmpPlayer.UserID);
                    }
                }
            }
        }
        PlayerNameDropdown.options.Add(new Dropdown.OptionData("无"));
        // ID 0 paired with "无" means no player; it always ends the list, and
        // OnReportTypeSelectChange relies on that.
        PlayerUserIDList.Add(0);
        PlayerNameDropdown.value = 0;
        PlayerNameDropdown.RefreshShownValue();

        ReportTypeDropdown.value = (int)ReportType.Abuse;
        ReportTypeDropdown.RefreshShownValue();
        ReportContent.text = string.Empty;
    }
    public void SendReport()
    {
        switch ((ReportType)ReportTypeDropdown.value)
        {
        case ReportType.Abuse:
        case ReportType.Cheater:
        case ReportType.Advertisement:
            // For abuse, cheating and advertising reports, a selection with ID 0 labelled "无" is
            // refused.
            if ((PlayerUserIDList[PlayerNameDropdown.value] == 0) && (PlayerNameDropdown.options[PlayerNameDropdown.value].text == "无"))
            {
                GameSceneUIHandler.ShowLog("请选择玩家名!", 3f);
                return;
            }
            break;
        default:
            break;
        }

        // For example, 5 or 120 characters are rejected with a message and nothing is sent;
        // lengths from 10 to 100 inclusive pass.
        if (ReportContent.text.Length > 100)
        {
            GameSceneUIHandler.ShowLog("字数过长!", 3f);
            return;
        }
        else if (ReportContent.text.Length < 10)
        {
            GameSceneUIHandler.ShowLog("至少输入10个字!", 3f);
            return;
        }
        else
        {
            UserInfo.getInstance().uploadReport(ReportContent.text, PlayerUserIDList[PlayerNameDropdown.value], (byte)ReportTypeDropdown.value);
        }
    }

    public void HideThisWindows()
    {
        if (gameObject.activeSelf == true)
        {
            gameObject.SetActive(false);
        }
    }

    public void SendReportInWorldChat(string PlayerName, uint UserID)
    {
        PlayerNameDropdown.gameObject.SetActive(true);
        ReportTypeDropdown.gameObject.SetActive(true);
        PlayerNameDropdown.ClearOptions();
        PlayerUserIDList.Clear();
        // Replaces the list with only the given player and no "无" entry, so that player is the
        // only choice.
        PlayerNameDropdown.options.Add(new Dropdown.OptionData(PlayerName));
        PlayerUserIDList.Add(UserID);
        PlayerNameDropdown.value = 0;
        PlayerNameDropdown.RefreshShownValue();
    }

    public void SendReportInHall()
    {
        ReportTypeDropdown.value = (int)ReportType.SuggestInHall;
        ReportTypeDropdown.RefreshShownValue();
    }

    public void OnReportTypeSelectChange(int index)
    {
        switch ((ReportType)index)
        {
        case ReportType.Bug:
        case ReportType.Suggest:
        case ReportType.SuggestInHall:
        case ReportType.Other:
            // Bug, suggestion, hall and other reports move the player selection to the last
            // option, which after OnEnable is "无".
            PlayerNameDropdown.value = PlayerNameDropdown.options.Count - 1;
            break;
        default:
            break;
        }
    }
}
