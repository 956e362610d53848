/*
 * Tracks the users present in a room and reports their arrival and departure. GameController
 * builds a UserManager in Start and registers itself as its sink, so ActiveUserItem and
 * DeleteUserItem end in its two logging callbacks, and its Update runs the shared
 * CommandController each frame. UserManager keeps active ClientUserItem objects in one list and
 * recycles removed ones through a last-in-first-out pool, so items are reused rather than
 * reallocated. ClientUserItem reads its fields straight from a server user record, so it must hold
 * a record before its getters run. WaWaPlayer keeps a per-seat queue of UI commands stamped from a
 * shared counter, and GlobalUserInfo_wawaji is a lazily created holder for the local user and hall
 * data, reached through static accessors.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using BrileZo;

/// <summary>
/// Scene component that owns the room's UserManager, publishes itself through a static instance,
/// and runs the shared command queue once per frame.
/// </summary>
public class GameController : MonoBehaviour, IUserManagerSink{
    public UserManager m_UserManager;
    //整个程序运行的控制器
    private static GameController m_instance;
    /// <summary>
    /// Sink callback fired by UserManager.ActiveUserItem each time a record is applied, including
    /// when an already active user's record is replaced.
    /// </summary>
    public void OnUserItemAcitve(IClientUserItem pIClientUserItem)
    {
        Debug.Log("user created now" + pIClientUserItem.GetNickName() +" : " + pIClientUserItem.GetUserID());
    }
    /// <summary>
    /// Sink callback fired by DeleteUserItem before the item is reset, and by ResetUserItem for
    /// each active item, so the nickname and ID can still be read here.
    /// </summary>
    public void OnUserItemDelete(IClientUserItem pIClientUserItem)
    {
        Debug.Log("user leave now" + pIClientUserItem.GetNickName() + " : " + pIClientUserItem.GetUserID());
    }

    public static GameController Instance()
    {
        return m_instance;
    }

    void Start()
    {
        // The manager is created and wired to this sink before the instance is published, so
        // callers that reach it through Instance() find it ready.
        m_UserManager = new UserManager();
        m_UserManager.SetUserManagerSink(this);
        m_instance = this;
    }

	void Update () 
    {
        // Advances the queued commands once per frame; Game's countdown and user-entry updates
        // need this to run.
        CommandController.Instance().UpdateCmds();
	}
}
    
namespace BrileZo
{
    /// <summary>
    /// 场内用户信息
    /// </summary>
    public class ClientUserItem : IClientUserItem
    {
        /// <summary>
        /// The server record that the getters read from. It is null after UserReset, and those
        /// getters then throw NullReferenceException until SetUserInfo is called again.
        /// </summary>
        private Hall.SCUserInfoRet userInfo;
        /// <summary>
        /// Stores the reference as given; UserManager.ActiveUserItem calls this on both fresh and
        /// reused items.
        /// </summary>
        public void SetUserInfo(Hall.SCUserInfoRet info)
        {
            userInfo = info;
        }
        public Hall.SCUserInfoRet GetUserInfo()
        {
            return userInfo;
        }
        public void UserReset()
        {
            userInfo = null;
        }

        /// <summary>
        /// 获取性别
        /// </summary>
        public bool GetGender()
        {
            return userInfo.sex;
        }

        /// <summary>
        /// 获取用户ID
        /// </summary>
        public long GetUserID()
        {
            return userInfo.id;
        }

        /// <summary>
        /// 获取昵称
        /// </summary>
        public string GetNickName()
        {
            return userInfo.nick;
        }

        /// <summary>
        /// 用户经验
        /// </summary>
        public uint GetUserExperience()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 用户状态
        /// </summary>
        public byte GetUserStatus()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 用户积分
        /// </summary>
        public long GetUserScore()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 用户奖牌
        /// </summary>
        public long GetUserGold()
        {
            return userInfo.gold;
        }

        /// <summary>
        /// 用户保险箱
        /// </summary>
        public long GetUserInsure()
        {
            throw new System.NotImplementedException();
        }


        /// <summary>
        /// 用户胜利数
        /// </summary>
        public uint GetUserWinCount()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 用户失败数
        /// </summary>
        public uint GetUserLostCount()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 用户和局数
        /// </summary>
        public uint GetUserDrawCount()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 用户断线数
        /// </summary>
        public uint GetUserFleeCount()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 用户游戏局数
        /// </summary>
        public uint GetUserPlayCount()
        {
            return GetUserWinCount() + GetUserLostCount() + GetUserDrawCount() + GetUserFleeCount();
        }

        /// <summary>
        /// 用户头像：http
        /// </summary>
        public string GetHeadURL()
        {
            return userInfo.head;
        }

        public ushort GetTableID()
        {
            throw new System.NotImplementedException();
        }
    };

    /// <summary>
    /// Owns the active user list and a pool of spare items. Items move from active to pool on
    /// delete or reset, and from pool to active on activation, and the sink, if set, is told about
    /// each move.
    /// </summary>
    public class UserManager
    {
        // 用户信息
        //可获取
        protected List<ClientUserItem> m_UserItemActive;

        // 缓冲池
        protected List<ClientUserItem> m_PoolItem;

        // 用户事件
        protected IUserManagerSink m_pIUserManagerSink;

        public UserManager()
        {
            m_UserItemActive = new List<ClientUserItem>();
            m_PoolItem = new List<ClientUserItem>();
        }

        //addPool方法
        private void addPool(ClientUserItem pIClientUserItem)
        {
            // The Contains check stops an item from being pooled twice, which would let getPool
            // hand the same object to two users.
            if (m_PoolItem.Contains(pIClientUserItem))
            {
                return;
            }
            m_PoolItem.Add(pIClientUserItem);
        }

        //getPool方法

        private ClientUserItem getPool()
        {
            ClientUserItem pUserPool = null;
            // Takes from the end of the pool, so the most recently released item is reused first.
            // With an empty pool a fresh item is created, so a result is always returned.
            if (m_PoolItem.Count > 0)
            {
                pUserPool = m_PoolItem.Last();
                m_PoolItem.RemoveAt(m_PoolItem.Count - 1);
                return pUserPool;
            }
            pUserPool = new ClientUserItem();
            return pUserPool;
        }

        /// <summary>
        /// Replaces any earlier sink; passing null silences the callbacks, because every call site
        /// checks for null.
        /// </summary>
        public bool SetUserManagerSink(IUserManagerSink pIUserManagerSink)
        {
            this.m_pIUserManagerSink = pIUserManagerSink;
            return true;
        }

        //重置用户列表
        public bool ResetUserItem()
        {
            //通知删除
            for (int i = 0; i < m_UserItemActive.Count; i++)
            {
                // All deletion notices go out before any item is pooled or the list is cleared, so
                // the sink sees the complete active list.
                if (m_pIUserManagerSink != null)
                {
                    m_pIUserManagerSink.OnUserItemDelete(m_UserItemActive[i]);
                }
            }

            //加入池
            for (int i = 0; i < m_UserItemActive.Count; i++)
            {
                // Unlike DeleteUserItem, items are pooled here without UserReset, so they keep
                // their previous record until ActiveUserItem overwrites it.
                addPool(m_UserItemActive[i]);
            }
            // Clearing after both loops, not during them, keeps the indexes in each loop valid.
            m_UserItemActive.Clear();
            return true;
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <returns></returns>
        public bool DeleteUserItem(IClientUserItem pIClientUserItem)
        {
            ClientUserItem pItem = null;
            // Compares by reference, so only the exact object held in the active list matches. The
            // method returns right after the one removal, so the cached count j is not read again
            // after RemoveAt.
            for (int i = 0, j = m_UserItemActive.Count; i < j; i++)
            {
                pItem = m_UserItemActive[i];
                if (pIClientUserItem == pItem)
                {
                    //删除后加入 m_PoolItem 最后
                    m_UserItemActive.RemoveAt(i);
                    addPool(pItem);

                    //事件通知
                    if (m_pIUserManagerSink != null)
                    {
                        // The sink is notified before UserReset because GameController's handler
                        // reads the nickname and ID, which would throw once the record is cleared.
                        m_pIUserManagerSink.OnUserItemDelete(pItem);
                    }

                    //重置对象
                    pItem.UserReset();

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 激活用户
        /// </summary>
        /// <returns></returns>
        public IClientUserItem ActiveUserItem(Hall.SCUserInfoRet userInfo)
        {
            // Looks the user up by ID first, so a repeated join for the same ID updates the
            // existing item instead of adding a second entry. The cast holds because the active
            // list stores ClientUserItem objects.
            ClientUserItem pClientUserItem = (ClientUserItem)this.SearchUserByUserID(userInfo.id);
            if (pClientUserItem == null)
            {
                pClientUserItem = getPool();
                if (pClientUserItem == null)
                {
                    return null;
                }
                // Only new items are appended, so the list keeps arrival order and existing users
                // keep their EnumUserItem indexes until one is removed.
                m_UserItemActive.Add(pClientUserItem);
            }

            //激活用户
            pClientUserItem.SetUserInfo(userInfo);

            //事件通知
            if (m_pIUserManagerSink != null)
            {
                this.m_pIUserManagerSink.OnUserItemAcitve(pClientUserItem);
            }
            return pClientUserItem;
        }

        /// <summary>
        /// 枚举用户
        /// </summary>
        /// <returns></returns>
        public IClientUserItem EnumUserItem(ushort wEnumIndex)
        {
            // An index equal to or past the count returns null. With three active users, index 3
            // gives null, while 0 to 2 return items in arrival order.
            if (wEnumIndex >= m_UserItemActive.Count)
            {
                return null;
            }

            return m_UserItemActive[wEnumIndex];
        }

        /// <summary>
        /// 搜索用户：UserID
        /// </summary>
        /// <returns></returns>
        public IClientUserItem SearchUserByUserID(long dwUserID)
        {
            // Linear scan that calls GetUserID on each item, which relies on every active item
            // having a record set.
            for (int i = 0, j = m_UserItemActive.Count; i < j; i++)
            {
                ClientUserItem pItem = m_UserItemActive[i];
                if (pItem.GetUserID() == dwUserID)
                {
                    return pItem;
                }
            }
            return null;
        }

        /// <summary>
        /// 删除用户：UserID
        /// </summary>
        /// <returns></returns>
        public bool DeleteUserItem(long dwUserID)
        {
            // Resolves the ID to the stored object and reuses the reference overload, so removal,
            // pooling, notification and reset happen in the same order.
            IClientUserItem pUserItem = SearchUserByUserID(dwUserID);
            if (pUserItem != null)
            {
                return DeleteUserItem(pUserItem);
            }

            return false;
        }

        /// <summary>
        /// 获取用户活跃数
        /// </summary>
        /// <returns></returns>
        public uint GetActiveUserCount()
        {
            return (uint)m_UserItemActive.Count;
        }
    };

    /// <summary>
    /// Base wrapper around an optional user item. While no item is set, each getter returns a
    /// neutral value (0, false or an empty string); otherwise it forwards to the item. The four
    /// event methods are empty hooks for subclasses.
    /// </summary>
    public class GamePlayer
    {
        public enum PlayerAnimType
        {
            NewCardIn = 0,          ///< 发牌
            QiePai,                 ///< 切牌
            TouZi,                  ///< 骰子
            UserOutCard,            ///< 出牌
            ShowLeftOutCard,        ///< 显示剩牌
            SetOperateResoult,      ///< 设置操作
            ResetHandcardBeforeGameEnd, ///< 结算前重置手牌
            GameEndShowCard,            ///< 显示结算牌
            SetCurrentPlayer,           ///< 设置操作位置
            RemoveOutCardLogic,         ///< 从出牌队列删牌逻辑牌
            RemoveChiHuCard,            ///< 接炮胡时删除接炮牌
            GameStart,                  ///< 游戏开始
            GameStartKaiPai,            ///< 游戏开始开牌
        };

        //用户信息
        protected IClientUserItem m_pUserItem;
        

        //构造函数
        public GamePlayer(IClientUserItem pUserItem)
        {
            // May be null; WaWaPlayer passes null, so its getters return the neutral values until
            // setUserItem is called.
            m_pUserItem = pUserItem;
        }

        // 数据管理
        public void setUserItem(IClientUserItem pItem)
        {
            m_pUserItem = pItem;
        }

        public IClientUserItem getUserItem(bool bAssert = true)
        {
            return m_pUserItem;
        }

        // 用户属性
        //获取桌子号
        public ushort GetTableID()
        {
            if (m_pUserItem == null)
            {
                return 0;
            }

            return m_pUserItem.GetTableID();
        }

        //获取用户状态
        public byte GetUserStatus()
        {
            if (m_pUserItem == null)
            {
                return 0;
            }

            return m_pUserItem.GetUserStatus();
        }

        //获取用户财富
        public long GetUserScore()
        {
            if (m_pUserItem == null)
            {
                return 0;
            }
            return m_pUserItem.GetUserScore();
        }

        //获取性别
        public bool GetGender()
        {
            if (m_pUserItem == null)
            {
                return false;
            }

            return m_pUserItem.GetGender();
        }

        //获取用户ID
        public long GetUserID()
        {
            if (m_pUserItem == null) {
                return 0;
            }

            return m_pUserItem.GetUserID();
        }

        //获取头像：http
        public string GetHeadHttp()
        {
            if (m_pUserItem == null)
            {
                return string.Empty;
            }
            return m_pUserItem.GetHeadURL();
        }

        //获取昵称
        public string GetNickName()
        {
            if (m_pUserItem == null)
            {
                return string.Empty;
            }

            return m_pUserItem.GetNickName();
        }

        // 用户事件
        //用户进入
        public virtual void PlayerEnter()
        {
        }

        //用户离开
        public virtual void PlayerLeave()
        {

        }

        //更新信息
        public virtual void updatePlayerInfo()
        {

        }

        //更新状态
        public virtual void updatePlayerState()
        {
        }
    };

    /// <summary>
    /// Player seat with a first-in-first-out queue of UI commands. AddCommand appends with a global
    /// sequence number, UpdateAnim marks the front command running, and AnimDone removes it so the
    /// next one can start.
    /// </summary>
    class WaWaPlayer : GamePlayer
    {
        /// <summary>
        /// Static, so the lock and the counter below are shared by every WaWaPlayer, and sequence
        /// numbers rise across all seats.
        /// </summary>
        private static System.Object lockObj = new System.Object();
        private static int CommandNum = 0;
        public class PlayerUICommand
        {
            public GamePlayer.PlayerAnimType type = GamePlayer.PlayerAnimType.NewCardIn;
            public byte[] cardData = null;
            public bool bRunning = false;   //播放中
            /// <summary>
            /// Stays at long.MaxValue until AddCommand assigns a sequence number.
            /// </summary>
            public long cmdIdx = long.MaxValue;

            public PlayerUICommand(GamePlayer.PlayerAnimType t, byte[] v)
            {
                type = t;
                cardData = v;
                bRunning = false;
            }
        };
        
        /// <summary>
        /// Seat index fixed at construction and returned by getIdex.
        /// </summary>
        private int m_iIdex;
        private List<PlayerUICommand> selfUICommandList = new List<PlayerUICommand>();

        public WaWaPlayer(int iIdex): base(null)
        {
            this.m_iIdex = iIdex;
        }
        /// <summary>
        /// initializing
        /// </summary>
        public void init()
        {
            // Initialization resets the seat through the leave path, which ends in
            // updatePlayerState.
            this.PlayerLeave();
        }

        /// <summary>
        /// 获得该玩家的位置
        /// </summary>
        /// <returns>index</returns>
        public int getIdex()
        {
            return m_iIdex;
        }

        //返回默认状态
        public void defaultState()
        {
            updatePlayerState();
        }

        // 用户事件
        //用户进入
        public override void PlayerEnter()
        {
            
        }

        //用户离开
        public override void PlayerLeave()
        {
            defaultState();
        }

        //更新信息
        public override void updatePlayerInfo()
        {
            
        }

        //更新状态
        public override void updatePlayerState()
        {
        }

        public void LogList()
        {
            string str = "";
            foreach (var item in selfUICommandList)
            {
                str += " " + item.type + " " + item.cmdIdx;
            }
            Debug.Log(str);
        }

        public void AnimDone()
        {
            // Assumes a front command exists; on an empty queue RemoveAt throws
            // ArgumentOutOfRangeException.
            selfUICommandList.RemoveAt(0);
        }

        public int AnimCount()
        {
            return selfUICommandList.Count;
        }

        public void ClearAllAnimsForReply()
        {
            // Drops every queued command, including one marked running, without any completion
            // step.
            selfUICommandList.Clear();
        }

        public void AddCommand(PlayerUICommand comd)
        {
            // Numbering and appending happen together under the shared lock, so two concurrent
            // calls cannot take the same number.
            lock(lockObj)
            {
                // Post-increment: the first command queued on any seat gets 0, the next gets 1,
                // and so on.
                comd.cmdIdx = CommandNum++;
                selfUICommandList.Add(comd);
            }
        }

        public bool IsAnimUpdating()
        {
            if (selfUICommandList.Count > 0)
            {
                return selfUICommandList.First().bRunning;
            }
            return false;
        }

        /// <summary>
        /// Comparing this value across seats finds the seat whose front command was queued first.
        /// An empty queue returns long.MaxValue, so it sorts after every numbered command.
        /// </summary>
        public long GetFirstCmdIdx()
        {
            if (selfUICommandList.Count > 0)
            {
                return selfUICommandList.First().cmdIdx;
            }
            return long.MaxValue;
        }

        public PlayerUICommand GetFirstCommand()
        {
            PlayerUICommand cmd = null;
            if (selfUICommandList.Count > 0)
            {
                cmd = selfUICommandList[0];
            }
            return cmd;
        }

        public void UpdateAnim()
        {
            // Starts the front command only once. While its bRunning flag is set, later calls do
            // nothing until AnimDone removes it.
            if (selfUICommandList.Count > 0 && !selfUICommandList.First().bRunning)
            {
                PlayerUICommand cmd = selfUICommandList[0];
                cmd.bRunning = true;

                Debug.Log(cmd.type);
            }
            else
            {
            }
        }
    };
    /// <summary>
    /// Lazily created process-wide holder for the local user's item plus hall state: table, mails,
    /// invites, prize list, activities, notice and store flag. The static user accessors all go
    /// through the single instance.
    /// </summary>
    class GlobalUserInfo_wawaji
    {
        private ClientUserItem m_userData;          // 用户数据
        /// <summary>
        /// Created by GetInstance. The static get and set methods dereference it directly, so
        /// GetInstance and SetClientUserItem must both have run first, or those methods throw
        /// NullReferenceException.
        /// </summary>
        protected static GlobalUserInfo_wawaji m_pGlobalUserInfo;

        private string publicNotice;
        private bool isAppStoreVersion;

        public Hall.SCTableInfoRet CurTableInfo
        {
            get { return curTableInfo; }
            set { curTableInfo = value; }
        }

        public Hall.SCAllMainInfo AllMails
        {
            get
            {
                return allMails;
            }
            set
            {
                allMails = value;
            }
        }

        public HallUIHandler.SCInviteInfo InvitesInfo
        {
            get
            {
                return invitesInfo;
            }
            set
            {
                invitesInfo = value;
            }
        }

        public Game.SCWawaList WawaList
        {
            get
            {
                return wawaList;
            }

            set
            {
                wawaList = value;
            }
        }

        public Hall.SCActivesInfo AllActives
        {
            get
            {
                return allActives;
            }

            set
            {
                allActives = value;
            }
        }

        public string PublicNotice
        {
            get
            {
                return publicNotice;
            }

            set
            {
                publicNotice = value;
            }
        }

        public bool IsAppStoreVersion
        {
            get
            {
                return isAppStoreVersion;
            }

            set
            {
                isAppStoreVersion = value;
            }
        }

        private Hall.SCTableInfoRet curTableInfo;
        private Hall.SCAllMainInfo allMails;
        private HallUIHandler.SCInviteInfo invitesInfo;
        private Game.SCWawaList wawaList;
        private Hall.SCActivesInfo allActives;

        private GlobalUserInfo_wawaji()
        {
            
        }

        /// <summary>
        /// 设置本地默认用户信息
        /// </summary>
        public void SetClientUserItem(ClientUserItem user)
        {
            m_userData = user;
        }
        /// <summary>
        /// 用户信息：gb编码转utf8显示
        /// </summary>
        /// <returns></returns>
        static public string GBToUtf8(byte[] bytes){
			// Converts the whole array from the code page given to GetEncoding into UTF-8 bytes,
			// then decodes those bytes into a string.
			byte[] utf8Bytes = System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding(936), System.Text.Encoding.UTF8, bytes);
			return System.Text.Encoding.UTF8.GetString(utf8Bytes);
		}
		static public string GBToUtf8(byte[] bytes, int startIdx, int len){
			byte[] utf8Bytes = System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding(936), System.Text.Encoding.UTF8, bytes, startIdx, len);
			return System.Text.Encoding.UTF8.GetString(utf8Bytes);
		}
		static public string GBToUtf8Safe(byte[] bytes){
			// Defaults to the full length, so an array with no zero byte is converted whole, and
			// an empty array converts nothing.
			int startAt = bytes.Length;
			for (int i = 0; i < bytes.Length; i++) {
				// Stops at the first zero byte. For the bytes 0x41 0x42 0x00 0x43 the scan stops
				// at index 2, and only the first two bytes are converted.
				if (bytes[i] == 0) {
					startAt = i;
					break;
				}
			}
			return GBToUtf8(bytes, 0, startAt);
		}
        //设置用户信息
        static public void setNickName(string kName)
        {
            // Writes into the record held by the stored user item, so getNickName and anything
            // else that reads that record see the new name.
            m_pGlobalUserInfo.m_userData.GetUserInfo().nick = kName;
        }

        /// <summary>
        /// 设置用户积分
        /// </summary>
        static public void setUserScore(int iScore)
        {
        }

        /// <summary>
        /// 设置用户奖牌
        /// </summary>
        static public void setUserGold(int iGold)
        {
            // Writes into the same shared record as setNickName; Game.coinCallback passes the
            // server's remaining gold here after a successful coin.
            m_pGlobalUserInfo.m_userData.GetUserInfo().gold = iGold;
        }



        /// <summary>
        /// 设置用户保险箱钱
        /// </summary>
        static public void setUserInsure(int iInsure)
        {
            throw new System.NotImplementedException();
        }
        //以下为获取用户信息
        /// <summary>
        /// 用户信息：用户ID
        /// </summary>
        static public long getUserID()
        {
            return m_pGlobalUserInfo.m_userData.GetUserID();
        }
        /// <summary>
        /// 用户信息：性别
        /// </summary>
        static public bool getGender()
        {
            return m_pGlobalUserInfo.m_userData.GetGender();
        }
        /// <summary>
        /// 用户信息：昵称
        /// </summary>
        static public string getNickName()
        {
            return m_pGlobalUserInfo.m_userData.GetNickName();
        }

        /// <summary>
        /// 用户信息：头像
        /// </summary>
        static public string getHeadHttp()
        {
            return m_pGlobalUserInfo.m_userData.GetHeadURL();
        }

        /// <summary>
        /// 获取用户积分
        /// </summary>
        static public long getUserScore()
        {
            return m_pGlobalUserInfo.m_userData.GetUserScore();
        }

        /// <summary>
        /// 获取用户奖牌
        /// </summary>
        static public long getUserGold()
        {
            return m_pGlobalUserInfo.m_userData.GetUserGold();
        }

        /// <summary>
        /// 获取用户保险箱钱
        /// </summary>
        static public long getUserInsure()
        {
            return m_pGlobalUserInfo.m_userData.GetUserInsure();
        }

        /// <summary>
        /// 获取实例句柄
        /// </summary>
        static public GlobalUserInfo_wawaji GetInstance()
        {
            // Created on the first call and reused afterwards.
            if (null == m_pGlobalUserInfo)
            {
                m_pGlobalUserInfo = new GlobalUserInfo_wawaji();
            }
            return m_pGlobalUserInfo;
        }
    };

    /// <summary>
    /// Receiver of UserManager events; GameController implements it.
    /// </summary>
    public interface IUserManagerSink
    {
        /// <summary>
        /// 用户激活：创建时调用
        /// </summary>
        void OnUserItemAcitve(IClientUserItem pIClientUserItem);
        /// <summary>
        /// 用户删除
        /// </summary>
         void OnUserItemDelete(IClientUserItem pIClientUserItem);
    };
}
