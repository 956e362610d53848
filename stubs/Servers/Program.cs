// A plain stand-in of the game's servers: one program that serves them all on 127.0.0.1 until stopped.
// For now its HTTP side: the hot-update files and the network time (through http_proxy=http://127.0.0.1:8091).
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace Servers
{
    public static class Program
    {
        public const int HttpPort = 8091;

        public static int Main(string[] args)
        {
            string baseDir = AppContext.BaseDirectory;
            string updateDir = Path.Combine(baseDir, "update");
            UpdateFiles.Pack(Path.Combine(baseDir, "update-src"), updateDir);
            Console.Write(File.ReadAllText(Path.Combine(updateDir, "MD5.txt")));

            HttpServer http = new HttpServer(IPAddress.Loopback, HttpPort, updateDir);
            http.Start();
            Console.WriteLine("Servers: HTTP on 127.0.0.1:" + HttpPort);

            // Ctrl-C and SIGTERM end the program.
            ManualResetEvent stop = new ManualResetEvent(false);
            Action<PosixSignalContext> onSignal = c => { c.Cancel = true; stop.Set(); };
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
            {
                stop.WaitOne();
            }
            http.Stop();
            Console.WriteLine("Servers: stopped");
            return 0;
        }
    }
}
