/*
 * Checks scene-level components on the engine host. These cover DontDestroyTool keeping one
 * persistent instance across scene loads, the screen-shape adapters for cameras and canvases,
 * Billboard and InventoryRotate motion, DeviceGeneration's pad detection, AudioManager's pool of
 * effect sources, and SceneCheck's furniture error logs. Tests build GameObjects directly and set
 * Screen.width and Screen.height wherever the result depends on the screen shape. They call Frame
 * so the components' per-frame code runs before asserting. Scenes maps scene names to builder
 * actions, so SceneManager.LoadScene and EngineHost.Boot make the named scene's objects.
 */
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
            // An unknown name returns false, so the host finds no such scene; a known name runs
            // its builder and returns true.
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
            // The static Instance is cleared so the Keeper built by scene A becomes Instance,
            // whatever an earlier test left behind.
            DontDestroyTool.Instance = null;
            EngineHost.Boot("A");
            DontDestroyTool first = DontDestroyTool.Instance;
            SceneManager.LoadScene("B");
            Frame();
            // Assert.True on a UnityEngine.Object uses its implicit bool, which turns false once
            // the object is destroyed, so this proves the keeper survived loading B.
            Assert.True(first);
            Assert.Same(first, GameObject.FindObjectOfType<DontDestroyTool>());
            // Reloading A builds a second Keeper; afterwards Instance is still the first one, and
            // it is the only DontDestroyTool left.
            SceneManager.LoadScene("A");
            Frame();
            Assert.Same(first, DontDestroyTool.Instance);
            Assert.Single(GameObject.FindObjectsOfType<DontDestroyTool>());
        }

        [Fact]
        public void DontDestroyToolLeavesItsObjectWhenPersistenceIsOff()
        {
            Scenes(new Dictionary<string, Action>
            {
                ["A"] = () => new GameObject("Keeper", typeof(DontDestroyTool)).GetComponent<DontDestroyTool>().DontDestroyOnLoad = false,
                ["B"] = () => new GameObject("Other"),
            });
            DontDestroyTool.Instance = null;
            EngineHost.Boot("A");
            SceneManager.LoadScene("B");
            Frame();
            Assert.Null(GameObject.FindObjectOfType<DontDestroyTool>());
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
            // The cameras list includes a null slot, which the adapter must get past while still
            // adapting the real camera.
            adapt.cameras = new[] { cam.GetComponent<Camera>(), null };
            GameObject canvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler));
            // Starting from 0.5 shows that CanvasAdaption writes either 0 or 1 instead of leaving
            // the value as it was.
            canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.5f;
            canvas.AddComponent<CanvasAdaption>();
            Frame();
            Assert.Equal(60f * fovFactor, cam.GetComponent<Camera>().fieldOfView, 3);
            // Whatever the screen size, the camera's aspect ends at 854/480.
            Assert.Equal(854f / 480f, cam.GetComponent<Camera>().aspect, 4);
            Assert.Equal(match, canvas.GetComponent<CanvasScaler>().matchWidthOrHeight);
        }
    }

    public class SceneHelperTests : EngineTest
    {
        [Fact]
        public void BillboardFacesTheMainCameraAndInventoryRotateSpins()
        {
            GameObject cam = new GameObject("Main Camera", typeof(Camera));
            cam.tag = "MainCamera";
            // The camera sits on +X from the board at the origin, so facing it means a yaw of 90.
            cam.transform.position = new Vector3(10, 0, 0);
            GameObject board = new GameObject("Board", typeof(Billboard));
            InventoryRotate spin = new GameObject("Spin").AddComponent<InventoryRotate>();
            // After the two Frame calls the spinner's yaw reads 340, that is 20 degrees in the
            // negative direction about Y.
            spin._RotationSpeed = 10f;
            Frame();
            Frame();
            Assert.Equal(90f, board.transform.eulerAngles.y, 2);
            Assert.Equal(340f, spin.transform.eulerAngles.y, 2);
        }

        [Fact]
        public void CameraAdaptationWidensNarrowScreensOnly()
        {
            Screen.width = 1024;
            Screen.height = 768;
            Camera ortho = new GameObject("Ortho", typeof(Camera)).GetComponent<Camera>();
            ortho.orthographic = true;
            ortho.orthographicSize = 1f;
            ortho.gameObject.AddComponent<CameraAdaptation>();
            Camera persp = new GameObject("Persp", typeof(Camera)).GetComponent<Camera>();
            persp.fieldOfView = 60f;
            persp.gameObject.AddComponent<CameraAdaptation>();
            Frame();
            // On a 4:3 screen the orthographic size grows from 1 to 1.2. The perspective view
            // becomes 16/9 × 40 / (4/3) ≈ 53.33 degrees, replacing the 60.
            Assert.Equal(1.2f, ortho.orthographicSize, 3);
            Assert.Equal(16f / 9f * 40f / (4f / 3f), persp.fieldOfView, 2);

            Screen.width = 2160;
            Screen.height = 1080;
            Camera wide = new GameObject("Wide", typeof(Camera)).GetComponent<Camera>();
            wide.fieldOfView = 60f;
            wide.gameObject.AddComponent<CameraAdaptation>();
            Frame();
            // A 2:1 screen is wider than 16:9, so the field of view stays at 60.
            Assert.Equal(60f, wide.fieldOfView);
        }

        [Fact]
        public void DeviceGenerationTellsPadsFromPhones()
        {
            Screen.width = 2732; // 8.5 inches at the screen's dpi
            Screen.height = 2048;
            DeviceGeneration.JudgeDevice();
            Assert.True(DeviceGeneration.isPad);
            // 800x480 must read as a phone.
            Screen.width = 800;
            Screen.height = 480;
            DeviceGeneration.JudgeDevice();
            Assert.False(DeviceGeneration.isPad);
        }

        [Fact]
        public void AudioManagerPoolsEffectSourcesAndKeepsTheVolume()
        {
            AudioManager audio = new GameObject("Audio", typeof(AudioManager)).GetComponent<AudioManager>();
            GameObject tagged = new GameObject("Tagged", typeof(AudioSource));
            Frame();
            // The tag is added after the manager's first frame, and the tagged source is then at
            // full volume.
            tagged.AddComponent<AudioSourceTag>();
            Assert.Equal(1f, tagged.GetComponent<AudioSource>().volume);
            // Later pool sizes are checked against the count after setup.
            int pooled = audio.soundEffectList.Count;

            // Two sounds in the same frame grow the pool by exactly one source.
            audio.PlaySound(0);
            audio.PlaySound(1);
            Assert.Equal(pooled + 1, audio.soundEffectList.Count);
            Frame();
            // After a frame has passed, the third sound reuses a pooled source, so the count stays
            // the same.
            audio.PlaySound(2);
            Assert.Equal(pooled + 1, audio.soundEffectList.Count);

            // The new volume reaches tagged sources and is stored in PlayerPrefs under
            // SoundEffectVolume.
            audio.ChangeSoundEffectVolume(0.3f);
            Assert.Equal(0.3f, tagged.GetComponent<AudioSource>().volume);
            Assert.Equal(0.3f, PlayerPrefs.GetFloat("SoundEffectVolume"));
            // Once the tagged object is destroyed and a frame has run, its source is no longer in
            // soundEffectList.
            UnityEngine.Object.Destroy(tagged);
            Frame();
            Assert.DoesNotContain(tagged.GetComponent<AudioSource>(), audio.soundEffectList);
        }

        [Fact]
        public void AReEnabledTaggedSourceLeavesThePoolWithItsTag()
        {
            AudioManager audio = new GameObject("Audio", typeof(AudioManager)).GetComponent<AudioManager>();
            GameObject tagged = new GameObject("Tagged", typeof(AudioSource), typeof(AudioSourceTag));
            Frame();
            AudioSource source = tagged.GetComponent<AudioSource>();
            // Disabling and re-enabling the object, then removing its tag, must also take the
            // source out of the pool.
            tagged.SetActive(false);
            tagged.SetActive(true);
            UnityEngine.Object.Destroy(tagged.GetComponent<AudioSourceTag>());
            Frame();
            Assert.DoesNotContain(source, audio.soundEffectList);
        }
    }

    public class SceneCheckTests : EngineTest
    {
        [Fact]
        public void ReportsMisnamedAndMisplacedFurniture()
        {
            List<string> errors = new List<string>();
            // Only Error log lines are collected; the handler is removed in finally so later log
            // lines don't land in this list.
            Action<LogType, string> onLog = (type, text) => { if (type == LogType.Error) errors.Add(text); };
            Debug.Logged += onLog;
            try
            {
                GameObject parent = new GameObject("RandomFurniture");
                // Sofa_3 is named with a suffix and sits under the RandomFurniture parent, so it
                // logs nothing. Sofa lacks the suffix and Chair_1 sits outside the parent, so each
                // gives one error.
                GameObject good = new GameObject("Sofa_3");
                good.transform.SetParent(parent.transform);
                good.tag = "RandomFurniture";
                GameObject misnamed = new GameObject("Sofa");
                misnamed.transform.SetParent(parent.transform);
                misnamed.tag = "RandomFurniture";
                GameObject loose = new GameObject("Chair_1");
                loose.tag = "RandomFurniture";
                new GameObject("Check", typeof(SceneCheck));
                Frame();
            }
            finally
            {
                Debug.Logged -= onLog;
            }
            // Exactly two errors, each ending with the name of the object at fault.
            Assert.Equal(2, errors.Count);
            Assert.Contains(errors, e => e.EndsWith("Sofa"));
            Assert.Contains(errors, e => e.EndsWith("Chair_1"));
        }
    }
}
