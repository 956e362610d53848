/*
 * Handles one claw-machine session's server traffic. Start subscribes to room topics through
 * MqttSingleton, and each handler deserializes its JSON and passes scene work to
 * WaWaCoinAndControl. Most handlers queue that work onto the main thread with Loom, while
 * countdown and user-entry updates go through CommandController, whose queued commands must end
 * with CmdDone. Outgoing coin, button and success-list requests read the device and room IDs from
 * GlobalUserInfo_wawaji.CurTableInfo. The nested classes are the JSON shapes of those messages.
 */
using Pathfinding.Serialization.JsonFx;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using MQTTNS;

/// <summary>
/// 娃娃机一局游戏中间设置
/// </summary>
public class Game : MonoBehaviour
{
    [SerializeField]
    public class SCTimeUpdate
    {
        public long time;     // 倒计时秒数
    }

    [SerializeField]       // 设备投币
    public class SCDeviceCoin
    {
        public string did; // 设备id
        public string rid; // 房间id
    }
    [SerializeField]       // 投币结果
    public class SCCoinRet
    {
        public bool state; // 设备投币是否成功
        public long gold;   // 设备剩余金币
        public string des;  // 设备投币失败原因
    }

    [SerializeField]       // 设备动作
    public class SCDeviceAction
    {
        public string id;   // 设备id
        public int action;  // 设备操作
    }

    [SerializeField]
    public class SCDeviceRegRet
    {
        public bool ok; // 是否成功
        public long user; // 玩家id
        public string des; // 描述
    }

    [SerializeField]
    public class SCRoomChat
    {
        public string user; // 说话人
        public string chat; // 说话内容
    }

    [SerializeField]
    public class SCSuccessRecord    // 成功记录
    {
        public string id;
        public string user;
        public string head;
        public string date;
        public string video;
        public string deviceID;
    }
    [SerializeField]
    public class SCWawaList
    {
        public SCSuccessRecord[] records;   // 协议中注明：(id user head date video)
        public string[] name;
        public string[] thub;
        public int[] state;
        public int[] exchange;
    }
    [SerializeField]
    public class CSSuccessList
    {
        public string did;
    }
    [SerializeField]
    public class SCSuccessList
    {
        public SCSuccessRecord[] records;   // 成功列表
    }

    public MediaPlayerCtrl VideoPlayerCtrl;
    public AudioClip[] AudioEffect;
    bool bPlayEffect;

	public void Start()
	{
        // Callbacks are registered once when the component starts. Handlers look up
        // WaWaCoinAndControl on each message instead of keeping a reference, and skip the UI work
        // when it is not found.
        MqttSingleton.Instance().RegisterServerTopicCallback("game/UserJoin", userEnter);
        MqttSingleton.Instance().RegisterServerTopicCallback("game/UserExit", userExit);
        MqttSingleton.Instance().RegisterServerTopicCallback("game/coin", coinCallback);
        MqttSingleton.Instance().RegisterServerTopicCallback("game/EnterIdle", enterIdle);
        MqttSingleton.Instance().RegisterServerTopicCallback("game/opUser", coinUser);
        MqttSingleton.Instance().RegisterServerTopicCallback("game/TimeUpdate", timeUpdate);
        MqttSingleton.Instance().RegisterServerTopicCallback("game/Caught", caught);
        MqttSingleton.Instance().RegisterServerTopicCallback("game/Judge", judge);
        MqttSingleton.Instance().RegisterServerTopicCallback("game/result", gameResult);
        MqttSingleton.Instance().RegisterServerTopicCallback("game/RoomChat", roomChat);
        // Keeps the video player alive through the load of the Game scene in LoadGameScene.
        DontDestroyOnLoad(VideoPlayerCtrl);
	}
    private void roomChat(string topic, string jsonData) 
    {
        // Deserialization runs in the callback itself; only the scene lookup and chat display are
        // queued to the main thread.
        SCRoomChat userChat = JsonReader.Deserialize<SCRoomChat>(jsonData);
        Debug.Log(userChat.user + " : " + userChat.chat);
        Loom.QueueOnMainThread(() =>
        {
            WaWaCoinAndControl wawaControl = GameObject.FindObjectOfType<WaWaCoinAndControl>();
            if (wawaControl != null)
            {
                wawaControl.RoomChat(userChat);
            }
        });
    }
    private void judge(string topic,string jsonData)
    {
        
    }

    private void caught(string topic, string jsonData)
    {
        Loom.QueueOnMainThread(() =>
        {
            WaWaCoinAndControl wawaControl = GameObject.FindObjectOfType<WaWaCoinAndControl>();
            if (wawaControl == null)
            {
                return;
            }
            // When a catch is reported, the controls are hidden and the countdown text is blanked
            // before the result display is shown.
            wawaControl.ShowController(false);
            GameObject Tips = GameObject.Find("Tips");
            if (Tips != null)
            {
                Tips.GetComponent<Text>().text = string.Empty;
            }
            wawaControl.ShowHoldGetResult(true);
        });
        
    }

    //其他用户下注了
    private void coinUser(string topic,string jsonData)
    {
        Debug.Log("下注成功玩家是:" + jsonData);
        Hall.SCUserInfoRet userInfo = JsonReader.Deserialize<Hall.SCUserInfoRet>(jsonData);
        Loom.QueueOnMainThread(() =>
        {
            // A match with the local user's ID only adds a log line; every payer, local or not, is
            // passed to UserCoinSuccess.
            if (userInfo.id == BrileZo.GlobalUserInfo_wawaji.getUserID())
            {
                Debug.Log("玩家自身下注成功！");
            }
            Debug.Log("下注成功玩家是:" + userInfo.nick);
            WaWaCoinAndControl wawaControl = GameObject.FindObjectOfType<WaWaCoinAndControl>();
            if (wawaControl != null)
            {
                wawaControl.UserCoinSuccess(userInfo);
            }
        });
    }

    private void gameResult(string topic, string jsonData)
    {
        //娃娃机响应结束
        SCDeviceRegRet regRet = JsonReader.Deserialize<SCDeviceRegRet>(jsonData);
        Debug.Log("新消息" + regRet);
        Debug.Log(regRet.des + "中奖信息");
        Loom.QueueOnMainThread(() =>
        {
            
            WaWaCoinAndControl wawaControl = GameObject.FindObjectOfType<WaWaCoinAndControl>();
            // A win plays effect 2 and refreshes the room's success list, and a loss plays effect
            // 0, so AudioEffect needs at least three clips when effects are on.
            if (regRet.ok)
            {
                if (bPlayEffect)
                {
                    MqttSingleton.Instance().BGSound.PlayOneShot(AudioEffect[2]);
                }
                Debug.Log(BrileZo.GlobalUserInfo_wawaji.GetInstance().WawaList);
                getRoomSuccessList();
            }
            else
            {
                if(bPlayEffect)
                {
                    MqttSingleton.Instance().BGSound.PlayOneShot(AudioEffect[0]);
                }
            }
            // After either outcome, paying is re-enabled and the playing-user display is cleared.
            if (wawaControl != null)
            {
                wawaControl.ShowGameResult(regRet.ok, regRet.user);
                Debug.Log("wwww" +regRet.ok+"eee"+regRet.user);
                wawaControl.EnablePay(true);
                wawaControl.ShowHidePlayingUser(null);
            }
        });
        
    }

    private void enterIdle(string topic, string jsonData)
    {
        Debug.Log("准备开始操作！");
        Loom.QueueOnMainThread(() =>
        {
            
            WaWaCoinAndControl wawaControl = GameObject.FindObjectOfType<WaWaCoinAndControl>();
            if (wawaControl != null)
            {
                wawaControl.EnablePay(false);
            }
        });
    }

    private void coinCallback(string topic,string jsonData)
    {
        SCCoinRet cointRet = JsonReader.Deserialize<SCCoinRet>(jsonData);
        if(cointRet.state)
        {
            Debug.Log("下注成功！开始操作");
            // Gold is stored before the main-thread work is queued, cast from the message's long
            // to the int that setUserGold takes.
            BrileZo.GlobalUserInfo_wawaji.setUserGold((int)cointRet.gold);
            Loom.QueueOnMainThread(() =>
            {
                // The effect setting is read from PlayerPrefs on each successful coin, with a
                // default of 1 meaning on. Until the first success, bPlayEffect keeps its default
                // false, so no effects play.
                bPlayEffect = PlayerPrefs.GetInt("PlayEffect", 1) == 1;
                
                WaWaCoinAndControl wawaControl = GameObject.FindObjectOfType<WaWaCoinAndControl>();
                if (wawaControl != null)
                {//开启遥控手柄
                    wawaControl.ShowController(true);
                }
            });
        }
        else
        {
            Debug.Log(cointRet.des);
            Loom.QueueOnMainThread(
                () =>
                {
                    WaWaCoinAndControl wawaControl = GameObject.FindObjectOfType<WaWaCoinAndControl>();
                    if (wawaControl == null)
                    {
                        return;
                    }
                    // A failed coin re-enables paying and clears the playing-user display without
                    // showing the controller.
                    wawaControl.EnablePay(true);
                    wawaControl.ShowHidePlayingUser(null);
                });
        }
    }

    IEnumerator timeUIUpdate(SCTimeUpdate time)
    {
        GameObject Tips = GameObject.Find("Tips");
        // Waits frame by frame for the Tips object, and reports CmdDone and gives up if
        // CommandController asks queued commands to exit.
        while(Tips == null)
        {
            if (CommandController.Instance().CommandsNeedExit())
            {
                CommandController.Instance().CmdDone();
                yield break;
            }
            yield return null;
            Tips = GameObject.Find("Tips");
        }

        Debug.Log(string.Format("倒计时：{0}", time.time));
        Tips.GetComponent<Text>().text = string.Format("倒计时：{0}", time.time);
        // On a whole-second count, the window (9.5, 10.5] matches only 10, so the warning clip
        // plays at ten seconds left; 11 or 9 play nothing.
        if (time.time <= 10.5 && time.time > 9.5)
        {
            if (bPlayEffect)
            {
                MqttSingleton.Instance().BGSound.PlayOneShot(AudioEffect[1]);
            }
        }
        // Reporting done lets CommandController move on to the next queued command.
        CommandController.Instance().CmdDone();
    }

    private void timeUpdate(string topic,string jsonData)
    {
        SCTimeUpdate time = JsonReader.Deserialize<SCTimeUpdate>(jsonData);
        // Queued rather than run at once, so countdown updates apply in order, after earlier
        // queued UI work.
        CommandController.Instance().AddQueueCmd(() =>
        {
            StartCoroutine(timeUIUpdate(time));
        });
    }

    void userUIUpdate(Hall.SCUserInfoRet userInfo)
    {
        Debug.Log(string.Format("user ; {0} enter room!", userInfo.nick));
        WaWaCoinAndControl wawaControl = GameObject.FindObjectOfType<WaWaCoinAndControl>();
        if (wawaControl != null)
        {
            wawaControl.UserEnter(userInfo);
        }
        // Done is reported even when the controller is missing, so the queue keeps moving.
        CommandController.Instance().CmdDone();
    }

    private void userEnter(string topic, string jsonData)
    {
        Loom.QueueOnMainThread(() =>
        {
            // The user record is activated on the main thread through GameController's manager,
            // which requires GameController.Instance() to be set. The UI refresh is then queued
            // behind earlier commands.
            Hall.SCUserInfoRet userInfo = JsonReader.Deserialize<Hall.SCUserInfoRet>(jsonData);

            //无论如何创建或激活对应用信息
            GameController.Instance().m_UserManager.ActiveUserItem(userInfo);
            //将场内信息刷新加入队列操作
            CommandController.Instance().AddQueueCmd(() =>
            {
                userUIUpdate(userInfo);
            });
        });
    }

    private void userExit(string topic, string jsonData)
    {
        Debug.Log(jsonData + "test");
        Loom.QueueOnMainThread(() =>
        {
            Debug.Log(jsonData + "test2");
            WaWaCoinAndControl wawaControl = GameObject.FindObjectOfType<WaWaCoinAndControl>();
            if (wawaControl != null)
            {
                // The raw JSON is handed over as it is; no user item is removed from UserManager
                // here.
                wawaControl.UserLeave(jsonData);
            }
        });
    }

    public void EnterGameScene(Hall.SCRoomLast2Players players)
    {
        StartCoroutine(LoadGameScene(players));
    }

    IEnumerator LoadGameScene(Hall.SCRoomLast2Players players)
    {
        // Loads the Game scene asynchronously, polling each frame and stopping early if queued
        // commands must exit.
        AsyncOperation operation = SceneManager.LoadSceneAsync("Game");
        while (!operation.isDone)
        {
            Debug.Log("加载场景进度：" + operation.progress);
            if (CommandController.Instance().CommandsNeedExit())
            {
                CommandController.Instance().CmdDone();
                yield break;
            }
            yield return null;
        }
        // CmdDone is reported as soon as loading finishes; the success-list request and the UI
        // setup that follow run in the same step.
        CommandController.Instance().CmdDone();
        getRoomSuccessList();

        WaWaCoinAndControl wawaControl = GameObject.FindObjectOfType<WaWaCoinAndControl>();
        if (wawaControl == null)
        {
            yield break;
        }
        // Paying is enabled only when players.play is false.
        wawaControl.EnablePay(!players.play);
        wawaControl.updateSameList();
        wawaControl.UpdateLastPlayers(players);
        wawaControl.updateDesUI();
    }

    void getRoomSuccessList()
    {
        CSSuccessList success = new CSSuccessList();
        // Requires CurTableInfo and its device to be set, as do PayCoin and the two button
        // methods.
        success.did = BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.id;
        Debug.Log("HD_RoomSuccessList :" + success.did);
        MqttSingleton.Instance().SendCommand("MatchRoom/HD_RoomSuccessList", JsonWriter.Serialize(success), getRecordsLists);
    }

    void getRecordsLists(string jsonData, string errorStr, string topic)
    {
        // The one-off response callback is removed first, whatever the outcome.
        MqttSingleton.Instance().RemoveClientSpecialCallback(topic);
        // An empty error string means success; any other text only logs an error.
        if (errorStr.Equals(string.Empty))
        {
            Debug.Log("成功记录数据为： " + jsonData);
            SCSuccessList recordsRet = JsonReader.Deserialize<SCSuccessList>(jsonData);
            
            if (recordsRet.records.Length > 0)
            {
                Debug.Log("成功记录数目为： " + recordsRet.records.Length);
            }
            Loom.QueueOnMainThread(() =>
            {
                WaWaCoinAndControl wawaControl = GameObject.FindObjectOfType<WaWaCoinAndControl>();
                if (wawaControl != null)
                {
                    wawaControl.updateSuccessList(recordsRet);
                }
            });
        }
        else
        {
            Debug.Log("获取最近成功记录列表出错");
        }
    }

    public void PayCoin()
    {
        SCDeviceCoin dCoin = new SCDeviceCoin();
        dCoin.did = BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.id;
        dCoin.rid = BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.id;
        Debug.Log("coin for device and room " + dCoin.did + dCoin.rid);
        // Sent without a response callback.
        MqttSingleton.Instance().SendCommand("MatchRoom/HD_UserPay", JsonWriter.Serialize(dCoin), null);
    }

    public void ButtonDown(int btnIdx)
    {
        SCDeviceAction dAction = new SCDeviceAction();
        dAction.id = BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.id;
        dAction.action = btnIdx;
        // The button index is sent as the action value for the current device.
        MqttSingleton.Instance().SendCommand("MatchRoom/HD_UserAction", JsonWriter.Serialize(dAction), null);
    }

    public void ButtonUp()
    {
        SCDeviceAction dAction = new SCDeviceAction();
        dAction.id = BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.id;
        // Release is sent as action 0 for the same device.
        dAction.action = 0;
        MqttSingleton.Instance().SendCommand("MatchRoom/HD_UserAction", JsonWriter.Serialize(dAction), null);
    }


}
