namespace HotUpdate
{
    /// <summary>
    /// 广场版本检测结果 (NotAvailable until the plaza server answers the version check)
    /// </summary>
    public enum PlazaVersionCheckResul
    {
        NotAvailable,
        Equal,
        AdviceUpdate,
        MustUpdate,
    }
}
