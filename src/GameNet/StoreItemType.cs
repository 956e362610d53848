namespace GameNet
{
    /// <summary>
    /// 物品类型
    /// </summary>
    public enum StoreItemType
    {
        Gold = 0,                                   // 金币
        Diamond = 1,                                // 砖石
        Selfdom = 2,                                // 房卡ID
        TaggerModel = 3,                            // 标签模型
        Effect = 4,                                 // 特效
        SpecialFavorable = 5,                       // 超级优惠
        UserCard = 6,                               // 会员特惠
        /// <summary>
        /// StoreItemTypeNum must stay last; it counts the types above and relies on values running
        /// 0 upward without gaps.
        /// </summary>
        StoreItemTypeNum
    }
}
