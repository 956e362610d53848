/*
 * A team of the match and its players, in the order they joined; PlayerTeamType is each player's TeamType.
 */
using System.Collections.Generic;

public class PlayerTeam
{
    public enum PlayerTeamType
    {
        TaggerTeam = 0, //抓捕者
        HideTeam = 1, //躲藏者
        TeamNum //队伍数
    }

    public readonly List<PlayerBase> Players = new List<PlayerBase>();

    public int GetPlayerNum()
    {
        return Players.Count;
    }
}
