/*
 * Runs the lobby side of the client over the MQTT wrapper. Each public method sends a command
 * together with a reply callback, and Start subscribes to two server push topics. Every reply
 * callback first unregisters its own topic callback and checks that the error string is empty. It
 * then deserializes the JSON into one of the nested classes and stores the result in the
 * GlobalUserInfo_wawaji singleton or in the static CurRoomInfo. UI work is queued through
 * Loom.QueueOnMainThread, or through CommandController for joins. The room flow is GetRoomInfo,
 * then roomsInfo, then updateRoomUI; each machine button calls EnterRoomTable, and
 * joinTableCallback passes the reply to Game.EnterGameScene.
 */
using System;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using MQTTNS;
using MiniJSON;
using UnityEngine.SceneManagement;
using DateTime = System.DateTime;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using BrileZo;
using UnityEngine.Events;

public class Hall : MonoBehaviour
{
    int m_progress = 0;

    /// <summary>
    /// Login reply read by loginHallResult and passed to ClientUserItem.SetUserInfo; the field
    /// names match the reply's JSON keys because JsonReader maps them by name.
    /// </summary>
    [SerializeField]
    public class SCUserInfoRet{
        public long id;
        public String nick;
        public String head;
        public bool sex;
        public long gold;

    }

    /// <summary>
    /// Request body for Lobby/HD_GetRoomsInfo, serialized by JsonWriter; id carries the type
    /// argument given to GetRoomInfo.
    /// </summary>
    [SerializeField]
    public class CSQueryRoomInfo
    {
        public int id;  
    }

    /// <summary>
    /// One machine as updateRoomUI uses it: thub is the key for the thumbnail sprite cache and the
    /// image load, id fills Title, des fills Text, and cost fills the gold label. A nonzero state
    /// shows the Youxi marker and zero shows Kongxian.
    /// </summary>
    [SerializeField]
    public class SCDeviceInfo
    {
        public int state;
        public int group;
        public int sub;
        public string id;
        public string rtmp1;
        public string rtmp2;
        public string des;
        public string thub;
        public string cost;
        public string desImgUrl;
        public int play;
        public int success;
        public int left;
        public int force;
        public int exchange;
    }


    /// <summary>
    /// One table in a room reply; num is the online count shown on the card, and id is the payload
    /// sent to MatchRoom/HD_Join when the card is clicked.
    /// </summary>
    [SerializeField]
    public class SCTableInfoRet
    {
        public SCDeviceInfo dev;
        public int num;
        public string id;
    }

    /// <summary>
    /// Room reply; roomsInfo rebuilds the list only when ok is true and tables is not null.
    /// </summary>
    [SerializeField]
    public class SCRoomInfoRet
    {
        public bool ok;
        public SCTableInfoRet[] tables;
    }

    [SerializeField]
    public class SCMainInfo {
        public string mailID;
        public bool sys;
        public string title;
        public string mail;
        public bool read;
        public int reward;
        public string date;
    }

    [SerializeField]
    public class SCAllMainInfo
    {
        public SCMainInfo[] mail;
    }

    /// <summary>
    /// Check-in reply handed unchanged to HallUIHandler.UpdateSignUI.
    /// </summary>
    [SerializeField]
    public class SCCheckInCount {
        public bool today;
        public int sign;
        public int gold;
    }

    /// <summary>
    /// Join reply passed to Game.EnterGameScene.
    /// </summary>
    [SerializeField]
    public class SCRoomLast2Players {
        public string[] ids;
        public string[] heads;
        public bool play;
    }

    /// <summary>
    /// Pushed activity update; id is used directly as the index into AllActives.actives.
    /// </summary>
    [SerializeField]
    public class SCActiveInfo {
        public int id;
        public string url;
    }

    [SerializeField]
    public class SCActivesInfo {
        public SCActiveInfo[] actives;
    }

    /// <summary>
    /// Latest room reply. updateRoomUI reads CurRoomInfo.tables[i] while looping over its tables
    /// argument, so both must be the same array, as roomsInfo guarantees.
    /// </summary>
    public static SCRoomInfoRet CurRoomInfo;


    /// <summary>
    /// These push handlers stay registered, unlike command callbacks, which remove themselves when
    /// their reply arrives.
    /// </summary>
    void Start()
    {
        MqttSingleton.Instance().RegisterServerTopicCallback("Update/pubChange", pubchange);
        MqttSingleton.Instance().RegisterServerTopicCallback("Update/activeChange", activeChange);
    }

    /// <summary>
    /// Replaces one slot in place, so AllActives must already be loaded (by activesInfo) and id
    /// must fall inside the array, or the assignment throws.
    /// </summary>
    private void activeChange(string topic, string jsonData) {
        SCActiveInfo activeInfo = JsonReader.Deserialize<SCActiveInfo>(jsonData);
        GlobalUserInfo_wawaji.GetInstance().AllActives.actives[activeInfo.id] = activeInfo;
    }

    /// <summary>
    /// Stores the raw payload as the notice text; the queued block only logs it when a
    /// HallUIHandler is present.
    /// </summary>
    private void pubchange(string topic, string jsonData) {
        GlobalUserInfo_wawaji.GetInstance().PublicNotice = jsonData;
        Loom.QueueOnMainThread(() => {
            HallUIHandler handler = GameObject.FindObjectOfType<HallUIHandler>();
            if (handler!=null)
            {
                Debug.Log(jsonData);
            }
        });
    }

    /// <summary>
    /// The reply is handled by mailLists, which caches the list and refreshes the badge.
    /// </summary>
    public void getMailLists()
    {
        MqttSingleton.Instance().SendCommand("Mail/HD_GetMailList", "1", mailLists);
    }
    /// <summary>
    /// The reply is handled by loginHallResult, which stores the user in the global singleton.
    /// </summary>
    public void LogInHall()
    {
        MqttSingleton.Instance().SendCommand("Lobby/HD_LoginLobby", "1", loginHallResult);
        Debug.Log("LogInHall msg sent");
    }

    public void LoadHall()
    {
        // Unity performs the scene switch on a later frame, so the log below runs before the Hall
        // scene is active.
        SceneManager.LoadScene("Hall");
        Debug.Log("Enter Hall over");
    }


    /// <summary>
    /// Sends the type as JSON in a CSQueryRoomInfo; roomsInfo handles the reply.
    /// </summary>
    public void GetRoomInfo(int type)
    {

        CSQueryRoomInfo query = new CSQueryRoomInfo();
        query.id = type;

        MqttSingleton.Instance().SendCommand("Lobby/HD_GetRoomsInfo", JsonWriter.Serialize(query), roomsInfo);
    }

    /// <summary>
    /// Replaces the whole activity list, then asks the hall UI to redraw its activities on the main
    /// thread.
    /// </summary>
    public void activesInfo(string jsonData, string errorStr, string topic) {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        if (errorStr.Equals(string.Empty))
        {
            Debug.Log("activesInfo info : "+jsonData);
            GlobalUserInfo_wawaji.GetInstance().AllActives = JsonReader.Deserialize<SCActivesInfo>(jsonData);

            Loom.QueueOnMainThread(() => {
                HallUIHandler handler = GameObject.FindObjectOfType<HallUIHandler>();
                if (handler!=null) {
                    handler.UpdateActivities();
                }
            });
        }else {
            Debug.Log(errorStr);
        }
    }

    private void loginHallResult(string data, string errStr,string topic)
    {     
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        if (errStr.Equals(string.Empty))
        {
            Debug.Log("user info : " + data);
            SCUserInfoRet userRet = JsonReader.Deserialize<SCUserInfoRet>(data);
            
            ClientUserItem user = new ClientUserItem();
            user.SetUserInfo(userRet);
            GlobalUserInfo_wawaji.GetInstance().SetClientUserItem(user);        
        }
        else
        {
            Debug.Log("登陆大厅失败：" + errStr);       
        }  
    }

    /// <summary>
    /// Deserializes the check-in state off the UI path and defers the sign panel update to the main
    /// thread through checkInUpdate.
    /// </summary>
    public void checkInfoRet(string jsonData, string errorStr,string topic) {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        if (errorStr.Equals(string.Empty))
        {
            SCCheckInCount checkIn = JsonReader.Deserialize<SCCheckInCount>(jsonData);
            Loom.QueueOnMainThread(()=> {
                checkInUpdate(checkIn);
            });
        }
        else
        {
            Debug.Log("获取签到信息失败" + errorStr);
        }
    }

    void checkInUpdate(SCCheckInCount checkIn) {
        HallUIHandler handler = GameObject.FindObjectOfType<HallUIHandler>();
        if (handler!=null)
        {
            handler.UpdateSignUI(checkIn,false);
        }
    }

    /// <summary>
    /// Shows the badge if any cached mail is unread. Example: read flags true, false, true stop the
    /// loop at index 1 with showTip true; an empty list leaves it false.
    /// </summary>
    private static void CheckAndShowNewTips(){
        SCMainInfo[] infos = GlobalUserInfo_wawaji.GetInstance().AllMails.mail;
        Debug.Log("邮件列表： " + infos.Length + (infos.Length > 0 ? infos[0].mailID : string.Empty));
        bool showTip = false;

        for (int i = 0; i < infos.Length; i++)
        {
            if (!infos[i].read)
            {
                showTip = true;
                break;
            }
        }

        HallUIHandler handler = GameObject.FindObjectOfType<HallUIHandler>();
        if (handler != null){
            handler.ShowNewTips(showTip);
        }
    }

    /// <summary>
    /// On success, overwrites AllMails before queueing CheckAndShowNewTips, which reads it.
    /// </summary>
    private void mailLists(string jsonData, string errorStr, string topic)
    {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        Debug.Log(topic + "邮件列表：" + jsonData);
        if (errorStr.Equals(string.Empty))
        {
            GlobalUserInfo_wawaji.GetInstance().AllMails = JsonReader.Deserialize<SCAllMainInfo>(jsonData);
            Loom.QueueOnMainThread(CheckAndShowNewTips);
        }else{
            Debug.Log("获取邮件列表失败" + errorStr);
        }

    }

    /// <summary>
    /// Sends the table id as a raw string rather than JSON; the reply goes to the static
    /// joinTableCallback.
    /// </summary>
    public static void EnterRoomTable(string bigRoomId) {
        Debug.Log("join room " + bigRoomId);
        MqttSingleton.Instance().SendCommand("MatchRoom/HD_Join", bigRoomId, joinTableCallback);
    }

    /// <summary>
    /// Rebuilds the machine list as rows of three slots (Wawaji_0 to Wawaji_2) cloned from the
    /// hidden Jiqi row template.
    /// </summary>
    void updateRoomUI(SCTableInfoRet[] tables)
    {
        Debug.Log("updateRoomUI " + tables.Length);
        HallUIHandler handler = GameObject.FindObjectOfType<HallUIHandler>();
        if (handler == null) {
            return;
        }
        Transform content = handler.transform.Find("Scroll View/Scroll View/Viewport/Content");
        Vector2 offsetMin = content.GetComponent<RectTransform>().offsetMin;
        // Resets the content's bottom edge to a fixed baseline so that each rebuild grows it from
        // the same point.
        offsetMin.y = -1;
        content.GetComponent<RectTransform>().offsetMin = offsetMin;

        // Destroy takes effect at the end of the frame, so childCount and the indices stay stable
        // during this loop; only the template survives.
        for (int i = 0; i < content.childCount; i++){
            GameObject child = content.GetChild(i).gameObject;
            if (child.name != "Jiqi"){
                Destroy(child); 
            }
        }

        Transform rowTemplate = content.Find("Jiqi");
        if (rowTemplate == null) {
            return;
        }
        rowTemplate.gameObject.SetActive(false);

        Debug.Log("updateRoomUI " + tables.Length);
        // Row pitch in content units. Example: 7 tables create rows at i = 0, 3 and 6, placed at
        // y, y-410 and y-820, and the content bottom ends at -1 - 1230 = -1231.
        int offsetY = 410;
        float curY = rowTemplate.GetComponent<RectTransform>().anchoredPosition.y;
        GameObject lastItem = null;
        for (int i = 0; i < tables.Length; i++)
        {
            GameObject item;
            // A new row begins at every multiple of three. Its other two slots start hidden and
            // are shown only when tables fill them, so a last row holding one table shows only
            // Wawaji_0.
            if (i % 3 == 0)
            {
                item = GameObject.Instantiate(rowTemplate.gameObject);
                lastItem = item;
                item.transform.SetParent(content);
                item.transform.localScale = rowTemplate.localScale;
                RectTransform rect = item.GetComponent<RectTransform>();
                // Clears the z offset that reparenting can leave on the clone.
                rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x, rect.anchoredPosition3D.y, 0);

                Vector2 itemPos = rowTemplate.GetComponent<RectTransform>().anchoredPosition;
                itemPos.y = curY;
                item.GetComponent<RectTransform>().anchoredPosition = itemPos;
                curY -= offsetY;

                Vector2 contentOffsetMin = content.GetComponent<RectTransform>().offsetMin;
                contentOffsetMin.y -= offsetY;
                content.GetComponent<RectTransform>().offsetMin = contentOffsetMin;
                item.SetActive(true);

                item.transform.Find("Wawaji_1").gameObject.SetActive(false);
                item.transform.Find("Wawaji_2").gameObject.SetActive(false);
                item = item.transform.Find("Wawaji_0").gameObject;   
            }
            else if (i % 3 == 1)
            {
                item = lastItem.transform.Find("Wawaji_1").gameObject;
                item.SetActive(true);
            }
            else {
                item = lastItem.transform.Find("Wawaji_2").gameObject;
                item.SetActive(true);           
            }
                     
            // Uses a cached sprite when the thumbnail key is already known; otherwise it starts a
            // coroutine to load the image into this Image.
            Image thumb = item.transform.Find("Image/thum_mask/thum").GetComponent<Image>();
            if (MqttSingleton.Instance().HeadSprites.ContainsKey(CurRoomInfo.tables[i].dev.thub)){
                thumb.sprite = MqttSingleton.Instance().HeadSprites[CurRoomInfo.tables[i].dev.thub];
            } else {
                StartCoroutine(UserInfo_wawaji.LoadHeadImg(CurRoomInfo.tables[i].dev.thub, thumb));
            }
            item.transform.Find("Title").GetComponent<Text>().text = CurRoomInfo.tables[i].dev.id;
            item.transform.Find("Text").GetComponent<Text>().text = CurRoomInfo.tables[i].dev.des;

            // Random.Range on ints excludes the upper bound, so 2 to 7 is added; num 5 shows
            // between 7 and 12.
            int add = Random.Range(2, 8);
            int cnt = CurRoomInfo.tables[i].num;
            item.transform.Find("PeopleNum").GetComponent<Text>().text = (cnt + add) +"人在线";
            
            Debug.Log("PeopleNum:" + CurRoomInfo.tables[i].num);
            // More than 19 players on any table sets the flag; nothing here clears it.
            if (CurRoomInfo.tables[i].num > 19)
            {
                Gloa.IsEnough = true;
            }
            if (CurRoomInfo.tables[i].dev.state != 0)
            {
                item.transform.Find("Zhuangtai/Youxi").gameObject.SetActive(true);
                item.transform.Find("Zhuangtai/Kongxian").gameObject.SetActive(false);
            }
            else
            {
                item.transform.Find("Zhuangtai/Youxi").gameObject.SetActive(false);
                item.transform.Find("Zhuangtai/Kongxian").gameObject.SetActive(true);
            }
            item.transform.Find("Glod/Text").GetComponent<Text>().text = CurRoomInfo.tables[i].dev.cost;

            Button joinBtn = item.GetComponent<Button>();
            // The table is copied to a local so that each lambda captures its own table rather
            // than the loop index. RemoveAllListeners drops any listener copied in from the
            // template.
            SCTableInfoRet curTable = tables[i];
            joinBtn.onClick.RemoveAllListeners();
            joinBtn.onClick.AddListener(() => {
                GlobalUserInfo_wawaji.GetInstance().CurTableInfo = curTable;
                EnterRoomTable(GlobalUserInfo_wawaji.GetInstance().CurTableInfo.id);
            });
        }

    }

    /// <summary>
    /// Unlike the other callbacks, this one compares with == and queues its work through
    /// CommandController, not Loom.
    /// </summary>
    static void joinTableCallback(string jsonData, string errorStr, string topic) {
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        Debug.Log("join room " + topic);
        if (errorStr == string.Empty) {
            SCRoomLast2Players lastPlayers = JsonReader.Deserialize<Hall.SCRoomLast2Players>(jsonData);
            CommandController.Instance().AddQueueCmd(()=> { 
                Game gameMgr = GameObject.FindObjectOfType<Game>();
                if (gameMgr!=null) {
                    gameMgr.EnterGameScene(lastPlayers);
                }
            });
        } else {
            Debug.Log("加入table失败：" + errorStr);
        }
    }

    /// <summary>
    /// The reply is stored in CurRoomInfo even when ok is false; the UI is rebuilt only for an ok
    /// reply with tables.
    /// </summary>
    void roomsInfo(string jsonData, string errorStr,string topic)
    {
        Debug.Log("获取房间信息成功" + topic + jsonData);
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        if (errorStr.Equals(string.Empty))
        {
            CurRoomInfo = JsonReader.Deserialize<SCRoomInfoRet>(jsonData); 
            if (CurRoomInfo.ok)
            {
                Debug.Log("获取房间信息成功" + (CurRoomInfo.tables!=null ? CurRoomInfo.tables.Length : 0));
                if (CurRoomInfo.tables != null)
                {
                    Loom.QueueOnMainThread(()=> {
                        updateRoomUI(CurRoomInfo.tables);      
                    });
                }
            }
            else
            {
                Debug.Log("获取房间信息失败");
            }
        }
        else
        {
            Debug.Log("获取房间信息失败：" + errorStr);
        }
    }

    /// <summary>
    /// The same closure over mailId serves both system and user mail. Success means the payload is
    /// exactly "ok"; every cached entry with that id is then marked read before the badge and
    /// notices are refreshed on the main thread.
    /// </summary>
    public static void ReadMail(string mailId, bool bSys){

        Debug.Log("读邮件：" + mailId);
        MqttSingleton.ClientCmdCallback callback = 
            (string jsonData, string errStr, string topic) =>{
                MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
                Debug.Log(topic + "读邮件返回：" + jsonData);
                if (jsonData == "ok")
                {
                    SCMainInfo[] mInfos = GlobalUserInfo_wawaji.GetInstance().AllMails.mail;
                    for(int i = 0; i<mInfos.Length; i++ ){
                        if (mInfos[i].mailID == mailId)
                        {
                            mInfos[i].read = true;
                        }
                    }

                    Loom.QueueOnMainThread(()=> { 
                        CheckAndShowNewTips();

                        HallUIHandler handler = GameObject.FindObjectOfType<HallUIHandler>();
                        if (handler!=null)
                        {
                            handler.ShowNotices();
                        }
       
                    });
                }else{
                    Debug.Log("读邮件失败：" + errStr);
                }
            };
        if (bSys)
        {
            MqttSingleton.Instance().SendCommand("Mail/HD_ReadSystemMail", mailId, callback);
        }else{
            MqttSingleton.Instance().SendCommand("Mail/HD_ReadUserMail", mailId, callback);
        }
    }
}
