using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts a fresh player with its own persistent data folder.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataPath;

        protected EngineTest()
        {
            EngineHost.Reset();
            EngineHost.SceneBuilder = null;
            // What an earlier test's links handed to the main thread (Loom's static queues) is not this test's.
            foreach (string queue in new[] { "_actions", "_delayed" })
            {
                IList items = (IList)typeof(Loom).GetField(queue, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                lock (items)
                    items.Clear();
            }
            // The quick chat's cooldown counts from an earlier test's clock.
            typeof(ExpressionAndConvenientDialog).GetField("LastSendConvenientDialogTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
            DataPath = Path.Combine(Path.GetTempPath(), "engine-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Application.persistentDataPath = DataPath;
            Screen.width = 1920;
            Screen.height = 1080;
        }

        /// <summary>Runs frames of 20 ms for the given time.</summary>
        protected static void Run(float seconds) { EngineHost.Run(seconds); }

        protected static void Frame() { EngineHost.Tick(0.02f); }

        /// <summary>Runs frames in real time (threads answer meanwhile) until done, at most the given seconds.</summary>
        protected static void RunUntil(Func<bool> done, float seconds = 20f)
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && sw.Elapsed.TotalSeconds < seconds)
            {
                Frame();
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(done(), "timed out");
        }

        /// <summary>As at the game's start, before a login of the user: no lobby link (an earlier test's is closed, and the
        /// servers stand-in no longer knows the user on it); the login makes a new one.</summary>
        protected static void NewLobbyLink(uint dwUserID)
        {
            TestPlaza.Start();
            FieldInfo instance = typeof(Loom).Assembly.GetType("GameNet.CGPLobbyMission").GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            object mission = instance.GetValue(null);
            if (mission != null)
                ((TcpClient)typeof(GameNet.CSocketMission).GetField("m_client", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mission))?.Close();
            instance.SetValue(null, null);
            RunUntil(() => !TestPlaza.Server.IsLobbyUser(dwUserID));
        }

        public virtual void Dispose()
        {
            EngineHost.Reset();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>An engine test that keeps what the game logs (from any thread) while it runs.</summary>
    public abstract class LoggedEngineTest : EngineTest
    {
        protected readonly List<string> m_Log = new List<string>();

        protected LoggedEngineTest()
        {
            Debug.Logged += OnLogged;
        }

        public override void Dispose()
        {
            Debug.Logged -= OnLogged;
            base.Dispose();
        }

        void OnLogged(LogType type, string text)
        {
            lock (m_Log)
                m_Log.Add(text);
        }

        protected bool Logged(string text)
        {
            lock (m_Log)
                return m_Log.Contains(text);
        }
    }
}
