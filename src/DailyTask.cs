using System;

/// <summary>
/// 每日任务奖励 (a row of HNGameManager.listTask, as MovableWindow keeps it)
/// </summary>
[Serializable]
public struct DailyTask
{
    public uint dwAwardCardPack;
    public uint dwAwardDegree;
    public uint dwAwardExp;
    public uint dwAwardGold;
    public uint dwAwardDiamond;
    public uint dwAwardPuzzle;
}
