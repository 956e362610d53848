/*
 * Keeps a queue of actions and runs them one at a time. AddQueueCmd appends through
 * Loom.QueueOnMainThread, UpdateCmds starts the head action once, and CmdDone removes the head
 * only after it has started. ResetAllCommnads sets a reset flag that CommandsNeedExit reports and
 * every CmdDone call clears. A started action must lead to a CmdDone call, or the head stays
 * running and later actions never start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 命令进度类
/// </summary>
public class CommandController
{
    static CommandController m_pInstance = null;

    /// <summary>
    /// 命令队列
    /// </summary>
    List<queueCMD> m_pQueueCmds = null;
    bool m_bReset = false;

    public CommandController(){}

    /// <summary>
    /// Creates the shared instance on the first call, with an empty queue and a cleared reset flag;
    /// later calls return the same object.
    /// </summary>
    public static CommandController Instance()
    {
        if (m_pInstance == null)
        {
            m_pInstance = new CommandController();
            m_pInstance.m_pQueueCmds = new List<queueCMD>();
            m_pInstance.m_bReset = false;
        }

        return m_pInstance;
    }

    /// <summary>
    /// 添加命令
    /// </summary>
    /// <param name="ac">Ac.</param>
    public void AddQueueCmd(Action ac)
    {
        Loom.QueueOnMainThread(() =>
            {
                m_pQueueCmds.Add(new queueCMD(ac));
            });
    }
    
    /// <summary>
    /// 重置所有命令
    /// </summary>
    public void ResetAllCommnads()
    {
        // With an empty queue the flag stays false, so a reset request made when nothing is queued
        // is dropped.
        if (m_pQueueCmds.Count > 0)
        {
            m_bReset = true;
        }
    }

    /// <summary>
    /// 是否需要重置当前命令，即结束当前命令
    /// </summary>
    /// <returns><c>true</c>, if commands need exit was ised, <c>false</c> otherwise.</returns>
    public bool CommandsNeedExit()
    {
        return m_bReset;
    }

    /// <summary>
    /// 当前命令执行结束，命令队列移除该命令
    /// </summary>
    public void CmdDone()
    {
        if (m_pQueueCmds.Count > 0)
        {
            queueCMD cmd = m_pQueueCmds.First();
            // Only a head that has started is removed, so calling CmdDone before UpdateCmds has
            // run it leaves the queue unchanged.
            if (cmd.bRunning)
            {
                // 移除已执行命令
                m_pQueueCmds.RemoveAt(0);
            }
            else
            {
                Debug.Log("命令并未正在执行！");
            }
        }
        else
        {
            Debug.Log("命令执行错误！！！");
        }
        // Cleared on every call, even when nothing was removed.
        m_bReset = false;
    }
    
    /// <summary>
    /// 命令执行调度
    /// </summary>
    public void UpdateCmds()
    {
        if (m_pQueueCmds.Count > 0)
        {
            queueCMD cmd = m_pQueueCmds.First();
            // Because of this check, each action is invoked once however often UpdateCmds is
            // called, until CmdDone removes it.
            if (!cmd.bRunning)
            {
                cmd.bRunning = true;
                cmd.action();
            }
        }
    }
    
    // 队列命令类
    private class queueCMD
    {
        public bool bRunning;
        public System.Action action;

        public queueCMD(Action ac)
        {
            bRunning = false;
            action = ac;
        }
    }
}
