namespace BrileZo
{
    /// <summary>
    /// 场内用户接口 (ClientUserItem; the room's user list hands users on through it)
    /// </summary>
    public interface IClientUserItem
    {
        bool GetGender();
        long GetUserID();
        string GetNickName();
        byte GetUserStatus();
        long GetUserScore();
        string GetHeadURL();
        ushort GetTableID();
    }
}
