/*
 * The match's players, one instance (GetInstance): the teams with their players, the local human, and the AI
 * players by the chair that hosts them. The match scene's GameManager fills it at its start and empties it when
 * the scene ends; outside a match the teams are empty and there is no local human.
 */
using System.Collections.Generic;
using GameNet;

public class GameObjectsManager
{
    private static GameObjectsManager _instance = new GameObjectsManager();

    private PlayerTeam[] m_Teams = new PlayerTeam[] { new PlayerTeam(), new PlayerTeam() };
    private Human m_LocalHuman = null;

    /// <summary>
    /// 玩家事件 (what the local players did, for the other players of the room)
    /// </summary>
    public List<PlayerEventItem> PlayerEventList = new List<PlayerEventItem>();

    public static GameObjectsManager GetInstance()
    {
        return _instance;
    }

    public PlayerTeam GetPlayerTeam(PlayerTeam.PlayerTeamType eTeam)
    {
        return m_Teams[(int)eTeam];
    }

    /// <summary>
    /// The team's index-th player, null past the last
    /// </summary>
    public PlayerBase GetPlayer(PlayerTeam.PlayerTeamType eTeam, int index)
    {
        List<PlayerBase> players = m_Teams[(int)eTeam].Players;
        return index < players.Count ? players[index] : null;
    }

    public Human GetLocalHuman()
    {
        return m_LocalHuman;
    }

    /// <summary>
    /// 该椅子的 AI 数量
    /// </summary>
    public int GetAINum(PlayerTeam.PlayerTeamType eTeam, int iChairID)
    {
        return m_Teams[(int)eTeam].Players.FindAll(p => p is AI && p.ChairID == iChairID).Count;
    }

    /// <summary>
    /// The index-th AI of the team that the chair hosts, null when there is none
    /// </summary>
    public PlayerBase GetPlayerByChairID(PlayerTeam.PlayerTeamType eTeam, int iChairID, int index)
    {
        List<PlayerBase> ais = m_Teams[(int)eTeam].Players.FindAll(p => p is AI && p.ChairID == iChairID);
        return index < ais.Count ? ais[index] : null;
    }

    public void AddPlayer(PlayerBase player)
    {
        m_Teams[(int)player.TeamType].Players.Add(player);
        if (player is Human)
        {
            m_LocalHuman = (Human)player;
        }
    }

    public void Clear()
    {
        foreach (PlayerTeam team in m_Teams)
        {
            team.Players.Clear();
        }
        m_LocalHuman = null;
        PlayerEventList.Clear();
    }
}
