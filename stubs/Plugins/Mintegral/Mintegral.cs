// Stand-in for the Mintegral (Mobvista) ad plug-in (written from its callers in src): plays no video,
// but answers as the SDK does when a rewarded video has been watched to the end. Each answer comes
// on a later frame, through MintegralManager.
using System.Collections.Generic;
using UnityEngine;

public class Mintegral
{
    private static readonly HashSet<string> readyUnits = new HashSet<string>();
    private static bool inited;

    public static void initMTGSDK(string appId, string appKey)
    {
        inited = true;
        Debug.Log("Mintegral init " + appId);
    }

    public static void loadRewardedVideoPluginsForAdUnits(string[] unitIds)
    {
        Debug.Log("Mintegral rewarded units " + string.Join(",", unitIds ?? new string[0]));
    }

    // Answers loaded (or failed, before init) on the next frame.
    public static void requestRewardedVideo(string unitId)
    {
        if (!inited)
        {
            MintegralManager.Post(() => MintegralManager.RaiseFailed(unitId, "SDK not initialized"));
            return;
        }
        MintegralManager.Post(() =>
        {
            readyUnits.Add(unitId);
            MintegralManager.RaiseLoaded(unitId);
        });
    }

    public static bool isVideoReadyToPlay(string unitId)
    {
        return readyUnits.Contains(unitId);
    }

    // Answers shown on the next frame and closed (watched, converted) on the frame after.
    public static void showRewardedVideo(string unitId, string rewardId, string userId)
    {
        if (!readyUnits.Remove(unitId))
        {
            MintegralManager.Post(() => MintegralManager.RaiseShownFailed("video not ready: " + unitId));
            return;
        }
        Debug.Log("Mintegral show " + unitId + " for " + userId);
        MintegralManager.Post(() =>
        {
            MintegralManager.RaiseShown();
            MintegralManager.Post(() =>
            {
                MintegralManager.MTGRewardData data = new MintegralManager.MTGRewardData();
                data.converted = true;
                data.rewardName = rewardId;
                data.rewardAmount = 1;
                MintegralManager.RaiseClosed(data);
            });
        });
    }
}
