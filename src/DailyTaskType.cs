/// <summary>
/// 活动窗口的页签 (the index of MovableWindow.MovableToggles)
/// </summary>
public enum DailyTaskType
{
    Daily,
    Sign,
    LevelUp,
    NewGift,
    FirstRecharge,
}
