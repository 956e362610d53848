// Stand-in for the M2Mqtt client library (written from its callers in src): an MQTT 3.1.1 client that
// hands on to MQTTnet's client. Every PUBLISH the broker delivers (no subscription needed) and the
// closing of the connection are raised on the client's own dispatch thread, in order.
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using uPLibrary.Networking.M2Mqtt.Exceptions;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    public class MqttClient
    {
        public delegate void MqttMsgPublishEventHandler(object sender, MqttMsgPublishEventArgs e);
        public delegate void ConnectionClosedEventHandler(object sender, EventArgs e);

        public event MqttMsgPublishEventHandler MqttMsgPublishReceived;
        public event ConnectionClosedEventHandler ConnectionClosed;

        private const int KeepAliveSeconds = 60;

        private readonly string brokerHostName;
        private readonly int brokerPort;
        private readonly bool secure;
        private MQTTnet.IMqttClient client;
        private BlockingCollection<Action> dispatchQueue;
        private int closedRaised;
        private int messageId;

        // Certificates and SSL version are only used when secure is true.
        public MqttClient(string brokerHostName, int brokerPort, bool secure, X509Certificate caCert,
            X509Certificate clientCert, MqttSslProtocols sslProtocol)
        {
            // caCert, clientCert and sslProtocol are dropped, so with secure on, TLS runs on
            // MQTTnet's own settings, whereas M2Mqtt checks the broker against caCert and presents
            // clientCert.
            this.brokerHostName = brokerHostName;
            this.brokerPort = brokerPort;
            this.secure = secure;
        }

        public bool IsConnected
        {
            get { return client != null && client.IsConnected; }
        }

        // Connects with a clean session and no will; returns the CONNACK code (0 = accepted).
        public byte Connect(string clientId)
        {
            if (client != null)
            {
                client.ApplicationMessageReceivedAsync -= OnMessage;
                client.DisconnectedAsync -= OnDisconnected;
                client.Dispose();
            }
            client = new MQTTnet.MqttClientFactory().CreateMqttClient();
            client.ApplicationMessageReceivedAsync += OnMessage;
            client.DisconnectedAsync += OnDisconnected;

            MQTTnet.MqttClientOptionsBuilder builder = new MQTTnet.MqttClientOptionsBuilder()
                .WithTcpServer(brokerHostName, brokerPort)
                .WithClientId(clientId)
                .WithProtocolVersion(MQTTnet.Formatter.MqttProtocolVersion.V311)
                .WithCleanSession(true)
                .WithKeepAlivePeriod(TimeSpan.FromSeconds(KeepAliveSeconds));
            if (secure)
            {
                builder.WithTlsOptions(o => o.UseTls(true).WithTargetHost(brokerHostName));
            }

            StartDispatcher();
            MQTTnet.MqttClientConnectResult result;
            try
            {
                MQTTnet.IMqttClient c = client;
                MQTTnet.MqttClientOptions options = builder.Build();
                result = Task.Run(() => c.ConnectAsync(options, CancellationToken.None)).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                StopDispatcher();
                throw new MqttConnectionException("Exception connecting to the broker", ex);
            }
            byte code = ToReturnCode(result.ResultCode);
            if (code != 0)
            {
                StopDispatcher();
            }
            return code;
        }

        // Publishes with QoS 0, retain off; returns the message id.
        public ushort Publish(string topic, byte[] message)
        {
            ushort id = (ushort)Interlocked.Increment(ref messageId);
            if (id == 0)
            {
                id = (ushort)Interlocked.Increment(ref messageId);
            }
            MQTTnet.MqttApplicationMessage msg = new MQTTnet.MqttApplicationMessageBuilder()
                .WithTopic(topic)
                .WithPayload(message ?? new byte[0])
                .WithQualityOfServiceLevel(MQTTnet.Protocol.MqttQualityOfServiceLevel.AtMostOnce)
                .WithRetainFlag(false)
                .Build();
            try
            {
                MQTTnet.IMqttClient c = client;
                if (c == null)
                {
                    throw new InvalidOperationException("not connected");
                }
                // This blocks until MQTTnet has sent the message and turns any failure, a missing
                // client included, into MqttConnectionException, whereas M2Mqtt's Publish only
                // queues the message for its sending thread and returns the id.
                Task.Run(() => c.PublishAsync(msg, CancellationToken.None)).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                throw new MqttConnectionException("Exception publishing on " + topic, ex);
            }
            return id;
        }

        public void Disconnect()
        {
            MQTTnet.IMqttClient c = client;
            if (c == null)
            {
                return;
            }
            try
            {
                MQTTnet.MqttClientDisconnectOptions options = new MQTTnet.MqttClientDisconnectOptionsBuilder()
                    .WithReason(MQTTnet.MqttClientDisconnectOptionsReason.NormalDisconnection)
                    .Build();
                Task.Run(() => c.DisconnectAsync(options, CancellationToken.None)).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                // Already gone: closing is raised below all the same.
            }
            RaiseClosed();
        }

        private Task OnMessage(MQTTnet.MqttApplicationMessageReceivedEventArgs e)
        {
            string topic = e.ApplicationMessage.Topic;
            byte[] payload = e.ApplicationMessage.Payload.ToArray();
            Dispatch(() =>
            {
                MqttMsgPublishEventHandler handler = MqttMsgPublishReceived;
                if (handler != null)
                {
                    handler(this, new MqttMsgPublishEventArgs(topic, payload));
                }
            });
            return Task.CompletedTask;
        }

        private Task OnDisconnected(MQTTnet.MqttClientDisconnectedEventArgs e)
        {
            if (e.ClientWasConnected)
            {
                RaiseClosed();
            }
            return Task.CompletedTask;
        }

        // Raises ConnectionClosed once per connection, after the messages already received.
        private void RaiseClosed()
        {
            if (Interlocked.Exchange(ref closedRaised, 1) != 0)
            {
                return;
            }
            Dispatch(() =>
            {
                ConnectionClosedEventHandler handler = ConnectionClosed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            });
            StopDispatcher();
        }

        private void StartDispatcher()
        {
            BlockingCollection<Action> queue = new BlockingCollection<Action>();
            dispatchQueue = queue;
            closedRaised = 0;
            Thread thread = new Thread(() =>
            {
                foreach (Action action in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogException(ex);
                    }
                }
            });
            thread.Name = "M2Mqtt dispatch";
            thread.IsBackground = true;
            thread.Start();
        }

        private void StopDispatcher()
        {
            BlockingCollection<Action> queue = dispatchQueue;
            if (queue != null)
            {
                queue.CompleteAdding();
            }
        }

        private void Dispatch(Action action)
        {
            BlockingCollection<Action> queue = dispatchQueue;
            if (queue == null)
            {
                return;
            }
            try
            {
                queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The connection is closed.
            }
        }

        // MQTT 3.1.1 CONNACK return codes.
        private static byte ToReturnCode(MQTTnet.MqttClientConnectResultCode code)
        {
            switch (code)
            {
                case MQTTnet.MqttClientConnectResultCode.Success:
                    return 0;
                case MQTTnet.MqttClientConnectResultCode.UnsupportedProtocolVersion:
                    return 1;
                case MQTTnet.MqttClientConnectResultCode.ClientIdentifierNotValid:
                    return 2;
                case MQTTnet.MqttClientConnectResultCode.ServerUnavailable:
                    return 3;
                case MQTTnet.MqttClientConnectResultCode.BadUserNameOrPassword:
                    return 4;
                default:
                    return 5;
            }
        }
    }
}
