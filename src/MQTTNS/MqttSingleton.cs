/*
 * Wraps an M2Mqtt client in a scene-surviving MonoBehaviour that publishes commands and routes
 * incoming messages by exact topic. Server callbacks receive the raw payload string. Client
 * callbacks receive the Result and Error fields of a JSON PackageInfo. SendCommand with a callback
 * appends a running command id to the topic and registers the callback under that extended topic,
 * so a reply on it reaches that caller. msgReceived calls callbacks directly from the client's
 * event, while the disconnect handler queues its scene change onto the main thread through Loom.
 */
using UnityEngine;
using MQTTNS;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;
using System.Security.Cryptography.X509Certificates;

using Pathfinding.Serialization.JsonFx;

using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using uPLibrary.Networking.M2Mqtt.Exceptions;
using GameNet;

using UnityEngine.Networking;
using UnityEngine.UI;

namespace MQTTNS
{
    public class MqttSingleton : MonoBehaviour
    {
        [SerializeField]
        public class PackageInfo
        {
            public string Error;
            public string Result;
        }

        public delegate void ClientCmdCallback(string jsonData, string errorStr, string topic);
        public delegate void ServerCmdCallback(string topic, string jsonData);

        public Dictionary<string, Sprite> HeadSprites = new Dictionary<string, Sprite>();

        MqttClient mqttClient;
        /// <summary>
        /// Concurrent dictionaries because registration and sending happen from callers while
        /// msgReceived reads them from the client's event.
        /// </summary>
        ConcurrentDictionary<string, ClientCmdCallback> ClientCallbackList;
        ConcurrentDictionary<string, ServerCmdCallback> ServerCallbackList;

        static private MqttSingleton _Instance;
        /// <summary>
        /// Returns the component from the most recent Awake, or null if none has run yet.
        /// </summary>
        static public MqttSingleton Instance()
        {
            if (_Instance == null)
            {
            }
            return _Instance;
        }

        public AudioSource BGSound;
        void Awake()
        {
            // Each Awake overwrites the instance and recreates both callback maps, dropping
            // earlier registrations.
            _Instance = this;
            ClientCallbackList = new ConcurrentDictionary<string, ClientCmdCallback>();
            ServerCallbackList = new ConcurrentDictionary<string, ServerCmdCallback>();
            UnityEngine.Random.InitState((int)DateTime.UtcNow.Ticks);

            DontDestroyOnLoad(gameObject);
            // The pref defaults to 1 when unset, so music is stopped only after it has been stored
            // as 0.
            if (PlayerPrefs.GetInt("BGMusic", 1) == 0)
            {
                BGSound.Stop();
            }
        }

        /// <summary>
        /// Returns true without reconnecting if already connected. Otherwise it builds a new client
        /// and attaches both handlers, then connects with a fresh 32-hex-digit GUID client id. Any
        /// exception from Connect is caught and reported as false.
        /// </summary>
        public bool ConnectServer(string IP, int port)
        {
            if (mqttClient != null && mqttClient.IsConnected)
            {
                return true;
            }

            mqttClient = new MqttClient(IP, port, false, new X509Certificate(),
                new X509Certificate(), MqttSslProtocols.SSLv3);

            mqttClient.MqttMsgPublishReceived += msgReceived;
            mqttClient.ConnectionClosed += MqttDisconected;

            try
            {
                mqttClient.Connect(Guid.NewGuid().ToString("N"));
            }
            catch (System.Exception)
            {
                Debug.Log("连接失败，请稍后再试！");
                return false;
            }
            return true;
        }

        private void MqttDisconected(object sender, EventArgs eventArgs)
        {
            Debug.Log("连接断开" + eventArgs.ToString());
            // The scene load is queued onto the main thread because Unity's SceneManager must be
            // called there. It is skipped when GameHall is already active.
            Loom.QueueOnMainThread(()=>
            {
                if( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "GameHall")
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("GameHall");
                }
            });
        }

        //接受服务器消息的注册
        public void RegisterServerTopicCallback(string topic, ServerCmdCallback callback)
        {
            // The first registration for a topic wins; a duplicate is logged and ignored.
            if (ServerCallbackList.ContainsKey(topic))
            {
                Debug.Log("重复注册topic处理函数！ " + topic);
                return;
            }
            ServerCallbackList.TryAdd(topic, callback);
        }


        //作为客户端接受消息的注册
        public void RegisterClientTopicCallback(string topic, ClientCmdCallback callback)
        {
            if (ClientCallbackList.ContainsKey(topic))
            {
                Debug.Log("重复注册topic处理函数！ " + topic);
                return;
            }
            ClientCallbackList.TryAdd(topic, callback);
        }


        public void RemoveClientSpecialCallback(string topic)
        {
            if (!ClientCallbackList.ContainsKey(topic))
            {
                Debug.Log("注销不存在的topic处理函数！ " + topic);
                return;
            }
            ClientCallbackList.TryRemove(topic, out _);
        }

        //发送命令 分为是否有回复两种情况
        public void SendCommand(string topic, string msg, ClientCmdCallback callback = null)
        {
            // Example: topic "X" with m_lCommandId 7 publishes to "X/7", registers the callback
            // under "X/7", and moves the counter to 8. The entry stays until
            // RemoveClientSpecialCallback is called for it.
            if (callback != null)
            {
                
                topic += string.Format("/{0}", m_lCommandId++);
                ClientCallbackList.TryAdd(topic, callback);
            }
            Debug.Log("发送消息:" + topic);
            // The payload is the UTF-8 bytes of msg with one space prepended.
            mqttClient.Publish(topic, System.Text.Encoding.UTF8.GetBytes(" " + msg));
        }

        /// <summary>
        /// Starts at 1 and grows only for sends that register a callback.
        /// </summary>
        ulong m_lCommandId = 1;
        void msgReceived(object sender, MqttMsgPublishEventArgs e)
        {
            
            Debug.Log(DateTime.Now.ToLongTimeString() + e.Topic + "服务器返回数据");
            // Messages on this topic are dropped before any callback lookup.
            if (e.Topic == "Table/HB")
            {
                return;
            }

            // Server callbacks take precedence: a topic registered here never reaches the client
            // map.
            if (ServerCallbackList.ContainsKey(e.Topic))
            {
                ServerCallbackList[e.Topic](e.Topic, System.Text.Encoding.UTF8.GetString(e.Message));
            }
            else
            {
                // The payload is parsed as PackageInfo before the client lookup, so it is
                // deserialized even when no callback exists.
                PackageInfo receivedMsg = JsonReader.Deserialize<PackageInfo>(System.Text.Encoding.UTF8.GetString(e.Message));
                if (ClientCallbackList.ContainsKey(e.Topic))
                {
                    ClientCallbackList[e.Topic](receivedMsg.Result, receivedMsg.Error, e.Topic);
                }
                else
                {
                    Debug.Log("Mqtt Topic 没有对应处理函数！" + e.Topic);
                }
            }
         }

        /// <summary>
        /// Because the object survives scene loads, this runs when it is disabled or destroyed, for
        /// example when the application quits.
        /// </summary>
        public void OnDisable()
        {
            if (mqttClient != null && mqttClient.IsConnected)
            {
                mqttClient.Disconnect();
            }
        }
    }
}
