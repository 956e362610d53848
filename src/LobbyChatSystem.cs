/*
 * The hall's lobby chat window (its tabs are the children Toggle/WorldToggle and Toggle/FriendToggle): it registers
 * itself with the lobby connection, which hands it the world chat and emotes on the network thread. On the main
 * thread each becomes a bubble in Scroll View/Viewport/Content, copied from Scroll View/Viewport/Message as the
 * friend chat's are: the sender's head and frame, name, level and gender, then the text or the emote; my own
 * bubbles are mirrored and right-aligned, another player's carries a report button. Past MaxChatCount bubbles the
 * oldest one is reused.
 */
using System.Collections.Generic;
using GameNet;
using UnityEngine;
using UnityEngine.UI;

public class LobbyChatSystem : MonoBehaviour
{
    private const int MaxChatCount = 30;
    private const float ChatItemHeight = 78f;
    private List<GameObject> m_listChatTextObj = new List<GameObject>();

    void Start()
    {
        CGPLobbyMission mission = CGPLobbyMission.GetInstance();
        if (mission != null)
        {
            mission.setLobbyChatSystem(this);
        }
    }

    public void onSubGPLobbyChat(CMD_GP_CHAT pNetInfo)
    {
        Loom.QueueOnMainThread(() =>
        {
            AddChatText(pNetInfo.dwUserID, pNetInfo.wHeadIndex, pNetInfo.cbCurLevel, pNetInfo.cbGender, pNetInfo.strNickName, pNetInfo.strChatData, 255);
        });
    }

    public void onSubGPLobbyExpression(CMD_GP_EXPRESSION pNetInfo)
    {
        Loom.QueueOnMainThread(() =>
        {
            AddChatText(pNetInfo.dwUserID, pNetInfo.wHeadIndex, pNetInfo.cbCurLevel, pNetInfo.cbGender, pNetInfo.strNickName, string.Empty, pNetInfo.cbExpressionIndex);
        });
    }

    /// <summary>
    /// One bubble, the newest at the bottom; cbExpressionIndex 255 means text.
    /// </summary>
    private void AddChatText(uint dwUserID, int headIndex, byte cbCurLevel, byte cbGender, string strNickName, string strChatData, byte cbExpressionIndex)
    {
        Transform viewPort = transform.Find("Scroll View/Viewport");
        Transform content = viewPort.Find("Content");
        GameObject message;
        if (m_listChatTextObj.Count < MaxChatCount)
        {
            message = Instantiate(viewPort.Find("Message").gameObject);
            message.transform.SetParent(content, false);
        }
        else
        {
            message = m_listChatTextObj[0];
            m_listChatTextObj.RemoveAt(0);
        }
        m_listChatTextObj.Add(message);

        bool bMine = dwUserID == GlobalUserInfo.getUserID();
        float scaleX = bMine ? -1f : 1f;
        TextAnchor alignment = bMine ? TextAnchor.MiddleRight : TextAnchor.MiddleLeft;
        message.transform.localScale = new Vector3(scaleX, 1f, 1f);
        message.transform.Find("HeadImageMask/HeadImage").GetComponent<Image>().sprite = UserInfoWin.GetHeadPic(headIndex);
        message.transform.Find("Headmask").GetComponent<Image>().sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(headIndex));
        message.transform.Find("Distinction_Boy").gameObject.SetActive(cbGender == 1);
        message.transform.Find("Distinction_Girl").gameObject.SetActive(cbGender != 1);
        foreach (string name in new string[] { "TextName", "LVText", "Text/Text" })
        {
            message.transform.Find(name).localScale = new Vector3(scaleX, 1f, 1f);
            message.transform.Find(name).GetComponent<Text>().alignment = alignment;
        }
        message.transform.Find("TextName").GetComponent<Text>().text = strNickName;
        message.transform.Find("LVText").GetComponent<Text>().text = string.Format("Lv.{0}", cbCurLevel);
        message.transform.Find("Text").GetComponent<Text>().text = strChatData;
        message.transform.Find("Text/Text").GetComponent<Text>().text = strChatData;
        message.transform.Find("Text").gameObject.SetActive(cbExpressionIndex == 255);
        message.transform.Find("Expression").gameObject.SetActive(cbExpressionIndex != 255);
        if (cbExpressionIndex != 255)
        {
            message.transform.Find("Expression").GetComponent<Image>().sprite = ExpressionAndConvenientDialog.Emotes[cbExpressionIndex];
        }
        // another player's bubble: its report button opens the report window (HNGameManager.Report) with that player
        Button report = message.transform.Find("ReportButton").GetComponent<Button>();
        report.gameObject.SetActive(!bMine);
        report.onClick.RemoveAllListeners();
        report.onClick.AddListener(() =>
        {
            HNGameManager.GetInstance.Report.SetActive(true);
            Report.GetInstance().SendReportInWorldChat(strNickName, dwUserID);
        });
        message.transform.SetAsLastSibling();
        message.SetActive(true);

        for (int i = 0; i < m_listChatTextObj.Count; i++)
        {
            RectTransform rectTrans = m_listChatTextObj[i].GetComponent<RectTransform>();
            rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, -ChatItemHeight * i);
        }
        RectTransform contentRectTrans = content.GetComponent<RectTransform>();
        contentRectTrans.sizeDelta = new Vector2(contentRectTrans.sizeDelta.x, ChatItemHeight * m_listChatTextObj.Count);
    }
}
