/*
 * A player of the match, the local human or an AI: its team, its chair (an AI's is the chair that hosts it), its
 * name, and its model (the child "Model", with the animator that plays its actions and walks as fast as the player
 * moves, which its steps follow).
 */
using UnityEngine;

public class PlayerBase : MonoBehaviour
{
    /// <summary>
    /// 动作 (the Index of HNGameManager.listTaggerAction)
    /// </summary>
    public enum PlayerAnimKind
    {
        Wave = 0, //挥手
        Dance = 1, //跳舞
        Clap = 2 //鼓掌
    }

    /// <summary>
    /// 所在队伍
    /// </summary>
    public PlayerTeam.PlayerTeamType TeamType;

    /// <summary>
    /// 椅子号 (an AI: the chair that hosts it), AI 编号, 用户 I D (0 for an AI)
    /// </summary>
    public int ChairID;
    public byte AIId;
    public uint UserID;

    public string NickName;

    /// <summary>
    /// 是否在跳跃
    /// </summary>
    public bool m_Jumping = false;

    /// <summary>
    /// 上一帧的位置 (whether there is one yet)
    /// </summary>
    private Vector3 m_LastPosition;
    private bool m_bHasLastPosition = false;

    /// <summary>
    /// 移动速度: the model's animator gets how fast the player moved this frame ("Speed_f")
    /// </summary>
    void LateUpdate()
    {
        if (m_bHasLastPosition && Time.deltaTime > 0)
        {
            transform.Find("Model").GetComponent<Animator>().SetFloat("Speed_f", Vector3.Distance(transform.position, m_LastPosition) / Time.deltaTime);
        }
        m_LastPosition = transform.position;
        m_bHasLastPosition = true;
    }

    public bool IsLocalHuman()
    {
        return this == GameObjectsManager.GetInstance().GetLocalHuman();
    }

    public string GetNickName()
    {
        return NickName;
    }

    /// <summary>
    /// 显示或隐藏模型
    /// </summary>
    public void SetGameObjRenderVisible(bool bVisible)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            r.enabled = bVisible;
        }
    }

    /// <summary>
    /// 播放动作: the model's animator plays it ("Animation_int")
    /// </summary>
    public void StartPlayPeopleAnimAnim(PlayerAnimKind eAnimKind)
    {
        transform.Find("Model").GetComponent<Animator>().SetInteger("Animation_int", (int)eAnimKind);
    }
}
