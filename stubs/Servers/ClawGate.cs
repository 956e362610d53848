// A plain stand-in of the game's servers: the MQTT gate of the claw machine (MQTTnet.Server does the MQTT work).
// The game never subscribes: it publishes a request on "<topic>/<n>" (a reply wanted) or on "<topic>" (none), with
// a leading space before the body. The gate hands the trimmed body to the handler of <topic>, answers on the full
// topic to the asking client alone with {"Error":"","Result":"<text>"}, never routes a request on to anyone, and
// delivers pushes straight into a client's session. Each connection's client id gets "#<n>" added, so each
// connection is a session of its own; its user is the game's, by the last plaza logon made from the same process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using MQTTnet;
using MQTTnet.Packets;
using MQTTnet.Server;

namespace Servers
{
    public class ClawGate
    {
        /// <summary>One game's connection and the game's user behind it (0 when no logon is known).</summary>
        public class Client
        {
            public string Id;
            public uint UserID;
        }

        /// <summary>A request's answer: the Result text. Throwing Refused answers its text as the Error.</summary>
        public delegate string Handler(Client client, string body);

        public class Refused : Exception
        {
            public Refused(string error) : base(error) { }
        }

        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static readonly FieldInfo s_ConnectPacket = typeof(ValidatingConnectionEventArgs).GetField("_connectPacket", BindingFlags.NonPublic | BindingFlags.Instance);

        readonly Dictionary<string, Handler> m_Handlers = new Dictionary<string, Handler>();
        readonly Dictionary<string, Client> m_Clients = new Dictionary<string, Client>();
        readonly Dictionary<int, uint> m_Logons = new Dictionary<int, uint>();
        MqttServer m_Server;
        int m_Port;
        int m_Connections;

        /// <summary>A client has connected (its user is known by then) or gone.</summary>
        public event Action<Client> Connected, Disconnected;

        /// <summary>Answers requests on the topic (without the request number).</summary>
        public void Handle(string topic, Handler handler)
        {
            m_Handlers[topic] = handler;
        }

        public void Start(IPAddress address, int port)
        {
            m_Port = port;
            m_Server = new MqttServerFactory().CreateMqttServer(new MqttServerOptionsBuilder().WithDefaultEndpoint()
                .WithDefaultEndpointBoundIPAddress(address).WithDefaultEndpointPort(port).Build());
            m_Server.ValidatingConnectionAsync += e =>
            {
                MqttConnectPacket connect = (MqttConnectPacket)s_ConnectPacket.GetValue(e);
                connect.ClientId += "#" + Interlocked.Increment(ref m_Connections);
                uint user;
                Client client = new Client { Id = connect.ClientId };
                lock (m_Logons)
                    client.UserID = m_Logons.TryGetValue(ProcessOf(e.RemoteEndPoint as IPEndPoint, m_Port), out user) ? user : 0;
                lock (m_Clients)
                    m_Clients[client.Id] = client;
                Console.WriteLine("Gate: " + client.Id + " connected, user " + client.UserID);
                return System.Threading.Tasks.Task.CompletedTask;
            };
            m_Server.ClientConnectedAsync += e =>
            {
                Client client;
                lock (m_Clients)
                    m_Clients.TryGetValue(e.ClientId, out client);
                if (client != null)
                    Connected?.Invoke(client);
                return System.Threading.Tasks.Task.CompletedTask;
            };
            m_Server.ClientDisconnectedAsync += e =>
            {
                Client client;
                lock (m_Clients)
                    if (m_Clients.Remove(e.ClientId, out client))
                        Disconnected?.Invoke(client);
                return System.Threading.Tasks.Task.CompletedTask;
            };
            m_Server.InterceptingPublishAsync += e =>
            {
                e.ProcessPublish = false;
                Client client;
                lock (m_Clients)
                    m_Clients.TryGetValue(e.ClientId, out client);
                if (client != null)
                    Request(client, e.ApplicationMessage.Topic, Encoding.UTF8.GetString(e.ApplicationMessage.Payload).Trim());
                return System.Threading.Tasks.Task.CompletedTask;
            };
            m_Server.StartAsync().GetAwaiter().GetResult();
        }

        public void Stop()
        {
            m_Server.StopAsync().GetAwaiter().GetResult();
        }

        /// <summary>The connected clients.</summary>
        public List<Client> Clients()
        {
            lock (m_Clients)
                return new List<Client>(m_Clients.Values);
        }

        /// <summary>Delivers a message to the client's session, whatever it subscribed to.</summary>
        public void Push(Client client, string topic, string payload)
        {
            MqttApplicationMessage message = new MqttApplicationMessageBuilder().WithTopic(topic).WithPayload(payload).Build();
            foreach (MqttSessionStatus session in m_Server.GetSessionsAsync().GetAwaiter().GetResult())
                if (session.Id == client.Id)
                    session.TryEnqueueApplicationMessage(message, out _);
        }

        /// <summary>The plaza's logon of a user on a link: later gate connections from the link's process are that user's.</summary>
        public void LoggedOn(Socket plazaLink, uint userID)
        {
            int process = ProcessOf(plazaLink.RemoteEndPoint as IPEndPoint, ((IPEndPoint)plazaLink.LocalEndPoint).Port);
            lock (m_Logons)
                m_Logons[process] = userID;
        }

        void Request(Client client, string topic, string body)
        {
            int slash = topic.LastIndexOf('/');
            bool reply = slash > 0 && ulong.TryParse(topic.Substring(slash + 1), out _);
            Handler handler;
            if (!m_Handlers.TryGetValue(reply ? topic.Substring(0, slash) : topic, out handler))
            {
                Console.WriteLine("Gate: no handler for " + topic);
                if (reply)
                    Push(client, topic, JsonSerializer.Serialize(new { Error = "unknown topic", Result = "" }, Json));
                return;
            }
            string error = "", result = "";
            try
            {
                result = handler(client, body);
            }
            catch (Refused r)
            {
                error = r.Message;
            }
            catch (Exception ex)
            {
                error = "bad request";
                Console.WriteLine("Gate: " + topic + ": " + ex.Message);
            }
            Console.WriteLine("Gate: " + client.Id + " " + topic + " " + body + " -> " + (error.Length > 0 ? error : result));
            if (reply)
                Push(client, topic, JsonSerializer.Serialize(new { Error = error, Result = result }, Json));
        }

        /// <summary>The process that holds the client end of a loopback TCP link (Linux /proc); 0 when unknown.</summary>
        static int ProcessOf(IPEndPoint client, int serverPort)
        {
            if (client == null || !File.Exists("/proc/net/tcp"))
                return 0;
            string local = ":" + client.Port.ToString("X4"), remote = ":" + serverPort.ToString("X4");
            string inode = null;
            foreach (string table in new[] { "/proc/net/tcp", "/proc/net/tcp6" })
                foreach (string line in File.ReadLines(table))
                {
                    string[] f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (f.Length > 9 && f[1].EndsWith(local) && f[2].EndsWith(remote))
                        inode = "socket:[" + f[9] + "]";
                }
            if (inode == null)
                return 0;
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                int pid;
                if (!int.TryParse(Path.GetFileName(dir), out pid))
                    continue;
                try
                {
                    foreach (string fd in Directory.GetFiles(Path.Combine(dir, "fd")))
                        if (new FileInfo(fd).LinkTarget == inode)
                            return pid;
                }
                catch (Exception)
                {
                    // gone, or not ours to read
                }
            }
            return 0;
        }
    }
}
