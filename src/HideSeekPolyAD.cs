/*
 * Plain stand-in for the game's wrapper of a second rewarded-ad SDK (neither the wrapper nor the SDK is in the
 * repo): it has no video to play, so it leaves the hall's ad buttons as they are and logs each request.
 */
using UnityEngine;

public class HideSeekPolyAD : MonoBehaviour
{
    public static HideSeekPolyAD GetInstance
    {
        get { return FindObjectOfType<HideSeekPolyAD>(); }
    }

    public void CheckToHideADButtonOfHall() { }

    public void RewardClick(AdvertisementType type)
    {
        Debug.Log("HideSeekPolyAD: no video for " + type);
    }
}
