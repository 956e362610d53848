// Stand-in for the Mintegral (Mobvista) ad plug-in (written from its callers in src): holds the
// rewarded-video callbacks and raises them on the main thread, one step a frame, from a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MintegralManager : MonoBehaviour
{
    public class MTGRewardData
    {
        public bool converted;
        public string rewardName;
        public float rewardAmount;
    }

    private static Action<string> onClicked;
    private static Action<MTGRewardData> onClosed;
    private static Action<string> onFailed;
    private static Action<string> onLoaded;
    private static Action onShown;
    private static Action<string> onShownFailed;

    private static readonly List<Action> pending = new List<Action>();
    private static MintegralManager instance;

    public static void SetRewardCallBack(Action<string> clicked, Action<MTGRewardData> closed, Action<string> failed,
        Action<string> loaded, Action shown, Action<string> shownFailed)
    {
        onClicked = clicked;
        onClosed = closed;
        onFailed = failed;
        onLoaded = loaded;
        onShown = shown;
        onShownFailed = shownFailed;
    }

    // Runs the action on a later frame.
    internal static void Post(Action action)
    {
        if (instance == null || instance.gameObject == null)
        {
            // First use, or the engine was reset: answers of the old run are dropped.
            pending.Clear();
            GameObject go = new GameObject("MintegralManager");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            instance = go.AddComponent<MintegralManager>();
        }
        pending.Add(action);
    }

    internal static void RaiseLoaded(string unitId)
    {
        if (onLoaded != null)
        {
            onLoaded(unitId);
        }
    }

    internal static void RaiseFailed(string unitId, string error)
    {
        if (onFailed != null)
        {
            onFailed(error + " (" + unitId + ")");
        }
    }

    internal static void RaiseShown()
    {
        if (onShown != null)
        {
            onShown();
        }
    }

    internal static void RaiseShownFailed(string error)
    {
        if (onShownFailed != null)
        {
            onShownFailed(error);
        }
    }

    internal static void RaiseClosed(MTGRewardData data)
    {
        if (onClosed != null)
        {
            onClosed(data);
        }
    }

    void Update()
    {
        // Actions posted while these run wait for the next frame.
        Action[] due = pending.ToArray();
        pending.Clear();
        foreach (Action action in due)
        {
            action();
        }
    }
}
