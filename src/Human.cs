/*
 * The local player's character (GameObjectsManager.GetLocalHuman); its object is tagged "LocalHuman".
 */
using UnityEngine;

public class Human : PlayerBase
{
    public bool m_bIsDead = false;

    /// <summary>
    /// 死亡: bShowModel leaves the model shown; killer is the player who found it (null when none)
    /// </summary>
    public void MakeDead(bool bShowModel, PlayerBase killer)
    {
        m_bIsDead = true;
        SetGameObjRenderVisible(bShowModel);
        Debug.Log("Human:MakeDead: " + GetNickName() + (killer != null ? " found by " + killer.GetNickName() : ""));
    }
}
