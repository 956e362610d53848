// Stand-in for the Unity engine (no renderer, physics, sound or scene files): Ping. It never contacts the address
// the game names: it times a TCP connect to the address of the setting PING_ADDRESS (default 127.0.0.1), port
// PING_PORT (default 80). A connect that is accepted or refused is a reply; one with no answer within two seconds
// leaves the ping not done, as an ICMP ping with no reply.
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Ping
    {
        volatile bool m_Done;
        volatile int m_Time = -1;

        public Ping(string address)
        {
            string host = Environment.GetEnvironmentVariable("PING_ADDRESS");
            if (string.IsNullOrEmpty(host))
                host = "127.0.0.1";
            int port;
            if (!int.TryParse(Environment.GetEnvironmentVariable("PING_PORT"), out port))
                port = 80;
            Task.Run(() => Measure(host, port));
        }

        async Task Measure(string host, int port)
        {
            Stopwatch watch = Stopwatch.StartNew();
            try
            {
                using (Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp))
                using (CancellationTokenSource cts = new CancellationTokenSource(2000))
                    await socket.ConnectAsync(host, port, cts.Token);
            }
            catch (SocketException e) when (e.SocketErrorCode == SocketError.ConnectionRefused)
            {
            }
            catch (Exception)
            {
                return;
            }
            m_Time = (int)watch.ElapsedMilliseconds;
            m_Done = true;
        }

        public bool isDone { get { return m_Done; } }

        /// <summary>The round trip in milliseconds; -1 until done.</summary>
        public int time { get { return m_Time; } }

        public void DestroyPing() { }
    }
}
