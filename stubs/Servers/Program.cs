// A plain stand-in of the game's servers: one program that serves them all on 127.0.0.1 until stopped.
// HTTP: the hot-update files and the network time (through http_proxy=http://127.0.0.1:8091); plaza and lobby
// TCP, the match's room server and the claw machine's MQTT gate on the ports of the game's
// Resources/ServerSettings.txt, with the users of ServerData.json.
using System;
using System.Collections.Generic;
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

            Dictionary<string, string> settings = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(baseDir, "Resources", "ServerSettings.txt")))
            {
                string[] kv = line.Split('=');
                if (kv.Length == 2)
                    settings[kv[0].Trim()] = kv[1].Trim();
            }
            ServerData data = ServerData.Load(Path.Combine(baseDir, "ServerData.json"));
            PlazaServer plaza = new PlazaServer(data);
            plaza.Start(IPAddress.Loopback, int.Parse(settings["PlazaPort"]), int.Parse(settings["LobbyPort"]));
            Console.WriteLine("Servers: plaza on 127.0.0.1:" + settings["PlazaPort"] + ", lobby on 127.0.0.1:" + settings["LobbyPort"]);
            RoomServer room = new RoomServer();
            room.Start(IPAddress.Loopback, int.Parse(settings["RoomPort"]));
            Console.WriteLine("Servers: room server on 127.0.0.1:" + settings["RoomPort"]);
            ClawGate gate = new ClawGate();
            new ClawRoom(data, gate, new ClawHall(data, gate));
            plaza.LoggedOn += gate.LoggedOn;
            gate.Start(IPAddress.Loopback, int.Parse(settings["WawajiPort"]));
            Console.WriteLine("Servers: claw machine gate (MQTT) on 127.0.0.1:" + settings["WawajiPort"]);

            // Ctrl-C and SIGTERM end the program.
            ManualResetEvent stop = new ManualResetEvent(false);
            Action<PosixSignalContext> onSignal = c => { c.Cancel = true; stop.Set(); };
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
            {
                stop.WaitOne();
            }
            http.Stop();
            plaza.Stop();
            room.Stop();
            gate.Stop();
            Console.WriteLine("Servers: stopped");
            return 0;
        }
    }
}
