/*
 * The match's team chat, one instance in the match (GetInstance): its phrases and emotes go over the room
 * connection to the players of the team, and theirs come back here (the sender's too).
 */
using GameNet;
using UnityEngine;

public class ChatSystem : MonoBehaviour
{
    private static ChatSystem _instance = null;

    public static ChatSystem GetInstance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    public void SendChatData(string chatText)
    {
        CGRRoomMission.GetInstance().sendTeamChat(chatText);
    }

    public void SendExpressionChat(byte cbExpressionIndex)
    {
        CGRRoomMission.GetInstance().sendTeamExpression(cbExpressionIndex);
    }

    public void OnTeamChat(CMD_GP_CHAT pNetInfo)
    {
        Debug.Log("ChatSystem: " + pNetInfo.strNickName + ": " + pNetInfo.strChatData);
    }

    public void OnTeamExpression(CMD_GP_EXPRESSION pNetInfo)
    {
        Debug.Log("ChatSystem: " + pNetInfo.strNickName + ": emote " + pNetInfo.cbExpressionIndex);
    }
}
