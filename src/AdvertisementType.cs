/// <summary>
/// 激励视频广告位 (the index of the reward video unit)
/// </summary>
public enum AdvertisementType
{
    Hall_REWARD,
    RoleDead_REWARD,
    Lottery_REWARD,
}
