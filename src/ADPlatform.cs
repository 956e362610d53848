/// <summary>
/// 广告平台 (Channel.ADPlatform)
/// </summary>
public enum ADPlatform
{
    None,
    Mobvista,
    Ploy,
    Other,
}
