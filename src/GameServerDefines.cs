namespace HotUpdate
{
    public class GameServerDefines
    {
        /// <summary>
        /// 广场版本 (主版本 &lt;&lt; 24 | 次版本 &lt;&lt; 16 | 开发版本 &lt;&lt; 8 | 扩展版本)
        /// </summary>
        public const uint VERSION_PLAZA = (1u << 24) | (0u << 16) | (3u << 8) | 1u;
    }
}
