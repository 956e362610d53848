// Stand-in for the share targets of Umeng's social-share plug-in (written from its callers in src):
// Share.cs names them without a using, so the enum is global.
public enum Platform
{
    WEIXIN,
    WEIXIN_CIRCLE,
    QQ,
    SINA
}
