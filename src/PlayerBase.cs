/*
 * A player of the match, the local human or an AI (the match comes with its own issue).
 */
using UnityEngine;

public class PlayerBase : MonoBehaviour
{
    /// <summary>
    /// 所在队伍
    /// </summary>
    public PlayerTeam.PlayerTeamType TeamType;
}
