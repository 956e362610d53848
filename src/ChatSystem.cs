/*
 * The match's team chat, one instance in the match (GetInstance). Its phrases and emotes go over the match's
 * room server, which this repo does not have yet: a send says so.
 */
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
        Debug.LogError("ChatSystem:SendChatData: no room server for \"" + chatText + "\"");
    }

    public void SendExpressionChat(byte cbExpressionIndex)
    {
        Debug.LogError("ChatSystem:SendExpressionChat: no room server for emote " + cbExpressionIndex);
    }
}
