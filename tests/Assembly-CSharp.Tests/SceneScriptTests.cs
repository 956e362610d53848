using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SceneScriptTests : EngineTest
    {
        /// <summary>Scenes made of the given builders, as the host's scene list is.</summary>
        static void Scenes(Dictionary<string, Action> scenes)
        {
            EngineHost.SceneBuilder = name =>
            {
                Action build;
                if (!scenes.TryGetValue(name, out build))
                    return false;
                build();
                return true;
            };
        }

        [Fact]
        public void DontDestroyToolKeepsOneInstanceAcrossSceneLoads()
        {
            Scenes(new Dictionary<string, Action>
            {
                ["A"] = () => new GameObject("Keeper", typeof(DontDestroyTool)),
                ["B"] = () => new GameObject("Other"),
            });
            DontDestroyTool.Instance = null;
            EngineHost.Boot("A");
            DontDestroyTool first = DontDestroyTool.Instance;
            SceneManager.LoadScene("B");
            Frame();
            Assert.True(first);
            Assert.Same(first, GameObject.FindObjectOfType<DontDestroyTool>());
            SceneManager.LoadScene("A");
            Frame();
            Assert.Same(first, DontDestroyTool.Instance);
            Assert.Single(GameObject.FindObjectsOfType<DontDestroyTool>());
        }

        [Theory]
        [InlineData(1024, 768, 1.375f, 0f)]
        [InlineData(1920, 1080, 1f, 0f)]
        [InlineData(2160, 1080, 0.875f, 1f)]
        public void ScreenAdaptersFollowTheScreenShape(int width, int height, float fovFactor, float match)
        {
            Screen.width = width;
            Screen.height = height;
            GameObject cam = new GameObject("Camera", typeof(Camera));
            cam.GetComponent<Camera>().fieldOfView = 60f;
            cam.AddComponent<CameraFieldofView>();
            ScreenAdaptation adapt = new GameObject("Adapt").AddComponent<ScreenAdaptation>();
            adapt.cameras = new[] { cam.GetComponent<Camera>(), null };
            GameObject canvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler));
            canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.5f;
            canvas.AddComponent<CanvasAdaption>();
            Frame();
            Assert.Equal(60f * fovFactor, cam.GetComponent<Camera>().fieldOfView, 3);
            Assert.Equal(854f / 480f, cam.GetComponent<Camera>().aspect, 4);
            Assert.Equal(match, canvas.GetComponent<CanvasScaler>().matchWidthOrHeight);
        }
    }
}
