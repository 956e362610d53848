/*
 * The start scene's login: the plaza connection (its address from Resources/ServerSettings, which also names
 * the lobby and the match's room server), the plaza version check, account login (game ID and password) and visitor login. A logon success
 * fills GlobalUserInfo and loads "GameHall"; an operate failure shows its text.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GameNet;
using HotUpdate;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginScene : MonoBehaviour
{
    public InputField AccountInput;  //账号 (游戏 I D)
    public InputField PasswordInput; //密码

    private CGPLoginMission m_mission;
    private byte[] m_szPassword; //登录密码 (MD5), kept in GlobalUserInfo on success

    /// <summary>
    /// Runs before Start, so the settings and the plaza connection object exist by the time
    /// CheckPlazaVersion sends. A missing key makes the dictionary indexer throw, and a non-numeric
    /// port or lobby ID makes Parse throw.
    /// </summary>
    void Awake()
    {
        // 服务器设置: "key=value" lines
        Dictionary<string, string> kSettings = new Dictionary<string, string>();
        // Lines are split on '\n' only, and Trim removes a trailing '\r'. A line with no '=' or
        // with more than one '=' gives a length other than 2 and is skipped. A repeated key keeps
        // its last value.
        foreach (string line in Resources.Load<TextAsset>("ServerSettings").text.Split('\n'))
        {
            string[] kv = line.Split('=');
            if (kv.Length == 2)
                kSettings[kv[0].Trim()] = kv[1].Trim();
        }
        DF.shared().m_szPlazaAddr = Encoding.ASCII.GetBytes(kSettings["PlazaAddress"]);
        DF.shared().m_wPlazaPort = int.Parse(kSettings["PlazaPort"]);
        DF.shared().m_szRoomAddr = Encoding.ASCII.GetBytes(kSettings["RoomAddress"]);
        DF.shared().m_wRoomPort = int.Parse(kSettings["RoomPort"]);
        // The connection is only constructed here; SendPlaza starts it on the first send.
        m_mission = new CGPLoginMission(this, DF.shared().m_szPlazaAddr, DF.shared().m_wPlazaPort);
        // The lobby entry is registered now. onSubGPLogonSuccess looks it up by ID 1 after a logon
        // succeeds.
        tagGameLobby kLobby = new tagGameLobby();
        kLobby.wLobbyID = ushort.Parse(kSettings["LobbyID"]);
        kLobby.wLobbyPort = ushort.Parse(kSettings["LobbyPort"]);
        kLobby.szLobbyAddr = Encoding.ASCII.GetBytes(kSettings["LobbyAddress"]);
        CServerListData.shared().insertGameLobby(kLobby);
    }

    void Start()
    {
        CheckPlazaVersion();
    }

    /// <summary>
    /// 广场版本检测: the answer sets HNGameManager.s_ePlazaVersionCheckResult
    /// </summary>
    public void CheckPlazaVersion()
    {
        CMD_GP_PlazaVersion kNetInfo = new CMD_GP_PlazaVersion();
        kNetInfo.dwPlazaVersion = DF.shared().GetPlazaVersion();
        SendPlaza(PlazaCmd.SUB_GP_PLAZA_VERSION, kNetInfo);
    }

    /// <summary>
    /// 账号登录 (LoginButton)
    /// </summary>
    public void Login()
    {
        CMD_GP_LogonByUserID kNetInfo = new CMD_GP_LogonByUserID();
        // A non-numeric or empty account leaves TryParse's out value at 0, so game ID 0 is sent.
        uint.TryParse(AccountInput.text, out kNetInfo.dwGameID);
        m_szPassword = new byte[33];
        // The password's UTF-8 bytes are hashed with MD5. The 16-byte digest becomes 32 uppercase
        // hex characters, written as ASCII into bytes 0 to 31. Byte 32 stays zero and ends the
        // string.
        Encoding.ASCII.GetBytes(Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(PasswordInput.text))), 0, 32, m_szPassword, 0);
        kNetInfo.szPassword = m_szPassword;
        SendPlaza(PlazaCmd.SUB_GP_LOGON_GAMEID, kNetInfo);
    }

    /// <summary>
    /// 游客登录 (YouKeLoginButton): the server makes a new user
    /// </summary>
    public void YouKeLogin()
    {
        CMD_GP_VisitorLogon kNetInfo = new CMD_GP_VisitorLogon();
        kNetInfo.dwPlazaVersion = DF.shared().GetPlazaVersion();
        // A visitor sends no password, so the all-zero 33-byte buffer is what onSubGPLogonSuccess
        // later stores.
        m_szPassword = new byte[33];
        SendPlaza(PlazaCmd.SUB_GP_VISITOR_LOGON, kNetInfo);
    }

    /// <summary>
    /// Each request is serialized, the mission is started, and then the request is sent under the
    /// logon main command. Login, YouKeLogin and CheckPlazaVersion all go through here.
    /// </summary>
    private void SendPlaza(int sub, object cmd)
    {
        byte[] cbuf = StructConverterByteArray.StructToBytes(cmd);
        m_mission.start();
        m_mission.send(PlazaCmd.MDM_GP_LOGON, sub, cbuf, cbuf.Length);
    }

    /// <summary>
    /// Runs on the main thread, queued by CGPLoginMission.onEventTCPSocketRead. Sub commands not
    /// listed here are ignored.
    /// </summary>
    private void onSubGPLogon(int sub, byte[] data)
    {
        switch (sub)
        {
            case PlazaCmd.SUB_GP_PLAZA_VERSION:
                // Only the answer's first byte is read, and it is cast to the result enum.
                HNGameManager.s_ePlazaVersionCheckResult = (PlazaVersionCheckResul)data[0];
                break;
            case PlazaCmd.SUB_GP_SPECIAL_FAVORABLE:
                List<serverSpecialFavorableInfo> kList = GlobalUserInfo.GetInstance().m_SpecialFavorableDetailInfoList;
                kList.Clear();
                // With Pack = 1, the record's three UInt32 fields make 12 bytes.
                int kSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(serverSpecialFavorableInfo));
                // The answer is cut into whole 12-byte records. With 30 bytes, records start at 0
                // and 12; the one at 24 would end at 36, so it stops and the trailing 6 bytes are
                // dropped. Empty data leaves the list cleared and empty.
                for (int i = 0; i + kSize <= data.Length; i += kSize)
                    kList.Add((serverSpecialFavorableInfo)StructConverterByteArray.BytesToStruct(data.AsSpan(i, kSize).ToArray(), typeof(serverSpecialFavorableInfo)));
                break;
            case PlazaCmd.SUB_GP_LOGON_SUCCESS:
                onSubGPLogonSuccess((CMD_GP_LogonSuccess)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_LogonSuccess)));
                break;
            case PlazaCmd.SUB_GP_OPERATE_FAILURE:
                CMD_GP_OperateFailure kFailure = (CMD_GP_OperateFailure)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_OperateFailure));
                // The failure text comes as GBK bytes and is converted before it is shown for 3
                // seconds.
                GameSceneUIHandler.ShowLog(GlobalUserInfo.GBToUtf8(kFailure.szDescribeString), 3.0f);
                break;
        }
    }

    private void onSubGPLogonSuccess(CMD_GP_LogonSuccess kNetInfo)
    {
        // The user data is a class, so these assignments change the shared object that
        // GlobalUserInfo hands out.
        tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
        userdata.dwUserID = kNetInfo.dwUserID;
        userdata.cbCurLevel = kNetInfo.cbCurLevel;
        userdata.cbMailCount = kNetInfo.cbMailCount;
        userdata.lUserScore = kNetInfo.lUserScore;
        userdata.lUserInsure = kNetInfo.lUserInsure;
        userdata.lCardPack = kNetInfo.lCardPack;
        userdata.dwPuzzle = kNetInfo.dwPuzzle;
        userdata.dwCarbon = kNetInfo.dwCarbon;
        userdata.cbGender = kNetInfo.cbGender;
        userdata.szNickName = kNetInfo.szNickName;
        // This is the buffer that Login or YouKeLogin filled just before the request. It is not
        // part of the server's answer.
        userdata.szPassword = m_szPassword;
        userdata.wHeadPicIdx = kNetInfo.wHeadPicIdx;
        userdata.cbOnOffFlag = kNetInfo.cbOnOffFlag;
        userdata.cbDailySawADCount = kNetInfo.cbDailySawADCount;
        userdata.tLastSawADDate = kNetInfo.tLastSawADDate;
        // 排行数值, in MatchScore.RankBoardType's order
        userdata.dwRankBoardValues = new uint[] { kNetInfo.dwExperience, kNetInfo.dwKillCount, kNetInfo.dwTodayKillCount, kNetInfo.dwThisWeekKillCount,
            kNetInfo.dwSurviveTime, kNetInfo.dwTodaySurviveTime, kNetInfo.dwThisWeekSurviveTime, kNetInfo.dwLoveLiness, kNetInfo.dwTodayLoveLiness, kNetInfo.dwThisWeekLoveLiness };
        // Of the five shop choices, only the model comes from the logon answer. The store queries
        // below supply the others.
        userdata.wSelectModelIndex = kNetInfo.wSelectModelIndex;
        userdata.isBuyWeekCard = kNetInfo.cbIsBuyWeekCard != 0;
        userdata.isBuyMonthCard = kNetInfo.cbIsBuyMonthCard != 0;
        userdata.lAmount = kNetInfo.lAmount;
        userdata.ActivityEndTime = kNetInfo.ActivityEndTime;
        userdata.IsGetUserServerStoreItem = new bool[5]; // cleared: the five kinds asked below set them again as their answers come
        userdata.IsGetUserHideModel = new bool[userdata.IsGetUserHideModel.Length]; // and the avatar picker this user's hidden models
        // the user's five choices (with each shop kind's owned items), known before anything saves them, and the notice
        foreach (Store.StoreGoodsType eType in new[] { Store.StoreGoodsType.TaggerModel, Store.StoreGoodsType.NameColor, Store.StoreGoodsType.Effect, Store.StoreGoodsType.HiderThrowObject, Store.StoreGoodsType.Ghost })
            UserInfo.getInstance().QueryUserStoreItem((byte)eType);
        UserInfo.getInstance().QueryPublicNotice();
        Debug.Log("LoginScene: logon success: " + GlobalUserInfo.getNickName() + ", gold " + userdata.lUserScore + ", diamonds " + userdata.lUserInsure);
        // The lobby connection is made only when the lobby with ID 1 was registered in Awake.
        tagGameLobby kLobby;
        if (CServerListData.shared().getGameLobbyByLobbyId(1, out kLobby))
        {
            CGPLobbyMission.CreateInstance(kLobby.szLobbyAddr, kLobby.wLobbyPort, kLobby.wLobbyID).ConnectToServer();
        }
        // The hall scene loads at once; the answers to the queries above arrive afterwards.
        SceneManager.LoadScene("GameHall");
    }

    //广场连接: its packets go to the main thread
    private class CGPLoginMission : CSocketMission
    {
        private LoginScene m_loginScene;

        public CGPLoginMission(LoginScene loginScene, byte[] url, int port) : base(url, port)
        {
            m_loginScene = loginScene;
        }

        /// <summary>
        /// Socket errors are only logged; the login screen shows nothing.
        /// </summary>
        public override void onEventTCPSocketError(Exception errorCode)
        {
            Debug.LogError("CGPLoginMission exception: " + errorCode.Message);
        }

        public override bool onEventTCPSocketRead(int main, int sub, byte[] data, int dataSize)
        {
            // Returning false leaves packets of other main commands to be handled elsewhere.
            if (main != PlazaCmd.MDM_GP_LOGON)
                return false;
            // The read arrives on the socket's thread, so the handler is queued to run on Unity's
            // main thread, with sub and data captured by the lambda.
            Loom.QueueOnMainThread(() => m_loginScene.onSubGPLogon(sub, data));
            return true;
        }
    }
}
