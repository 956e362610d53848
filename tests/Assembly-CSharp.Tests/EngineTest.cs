using System;
using System.IO;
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
}
