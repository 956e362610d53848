/*
 * The hall's world chat (its tabs are the children Toggle/WorldToggle and Toggle/FriendToggle): it registers
 * itself with the lobby connection, which hands it the world chat and emotes on the network thread; they go
 * on to the main thread here. The chat window's drawing comes with the lobby chat's own issue.
 */
using GameNet;
using UnityEngine;

public class LobbyChatSystem : MonoBehaviour
{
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
            Debug.Log("LobbyChatSystem: " + pNetInfo.strNickName + ": " + pNetInfo.strChatData);
        });
    }

    public void onSubGPLobbyExpression(CMD_GP_EXPRESSION pNetInfo)
    {
        Loom.QueueOnMainThread(() =>
        {
            Debug.Log("LobbyChatSystem: " + pNetInfo.strNickName + ": emote " + pNetInfo.cbExpressionIndex);
        });
    }
}
