/*
 * A team of the match; PlayerTeamType is each player's TeamType (the match comes with its own issue).
 */
public class PlayerTeam
{
    public enum PlayerTeamType
    {
        TaggerTeam = 0, //抓捕者
        HideTeam = 1, //躲藏者
        TeamNum //队伍数
    }
}
