/*
 * Plain stand-in for the game's wrapper of the "other" rewarded-ad SDK (neither the wrapper nor the SDK is in
 * the repo): it has no video to play, so it leaves the hall's ad buttons as they are and logs each request.
 */
using UnityEngine;

public class OtherAdSDK : MonoBehaviour
{
    public static OtherAdSDK GetInstance
    {
        get { return FindObjectOfType<OtherAdSDK>(); }
    }

    public void CheckToHideADButtonOfHall() { }

    public void RewardClick(AdvertisementType type)
    {
        Debug.Log("OtherAdSDK: no video for " + type);
    }
}
