/*
 * Drives rewarded video ads through the Mintegral SDK. A click shows a waiting overlay and
 * requests an ad for the unit chosen by ad type. The loaded callback shows the video if it is
 * ready, and the closed callback grants an award based on which unit played. The overlay is hidden
 * when the ad shows, when it fails to show, or after ten seconds. Lobby ad buttons are toggled
 * from the user's daily view count and the minutes since the last view.
 */
using UnityEngine;
using UnityEngine.UI;
using Umeng;
using System;
using System.Collections;
using GameNet;
using cn.sharesdk.unity3d;
using cn.sharesdk;
using System.Collections.Generic;
using DG.Tweening;

public class HideSeekMobvistaAD : MonoBehaviour
{
    /// <summary>
    /// Cached by GetInstance on first access and not assigned anywhere else, so it stays null until
    /// a component is found in the scene.
    /// </summary>
    private static HideSeekMobvistaAD _instance = null;
    private bool inited = false;
    private bool isInitSDK = false;
    private float m_fAdDeltaTime = 0f;
    /// <summary>
    /// RewardClick indexes this array by the integer value of AdvertisementType, and the close
    /// callback compares against it by index, so its order must match the enum.
    /// </summary>
    private string[] rewardVideoUnits = { "YOUR_REWARD_UNIT_ID_1", "YOUR_REWARD_UNIT_ID_2", "YOUR_REWARD_UNIT_ID_1", };
    private Text m_AdvertiseMessageBoxText = null;
    private GameObject m_advertisement = null;
    private GameObject m_HelpAdvertisement = null;

    public bool isRewardLoadSuccess = false;


    /// <summary>
    /// Unit id of the last video that reported ready and was shown; the close callback uses it to
    /// pick the award.
    /// </summary>
    private string currentRewardVideoUnitId;

    public static HideSeekMobvistaAD GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<HideSeekMobvistaAD>();
            }

            return _instance;
        }
    }
    void Start()
    {
        InitPolyAd();
        m_fAdDeltaTime = 0.0f;
        // Clearing the cached references makes the next CheckToHideADButtonOfHall look the buttons
        // up again.
        m_AdvertiseMessageBoxText = null;
        m_advertisement = null;
    }

    /// <summary>
    /// Shows both buttons while the daily count is under the limit. Once the limit is reached, it
    /// shows them only after the cool-down in minutes has passed since the last view, and hides
    /// them otherwise.
    /// </summary>
    public void CheckToHideADButtonOfHall()
    {
        if (m_advertisement == null)
        {
            m_advertisement = GameObject.Find("Canvas/Window/Advertisement"); 
        }
        if (m_HelpAdvertisement == null)
        {
            // Looked up only while CreateOrJoinRoom has an instance, so the lookup is retried on
            // later calls until it succeeds.
            if (CreateOrJoinRoom.GetInstance != null)
                m_HelpAdvertisement = CreateOrJoinRoom.GetInstance.transform.Find("HelpWindow/Money/Scroll View/Viewport/Content/Unit6").gameObject;
        }


        if (m_advertisement != null || m_HelpAdvertisement != null)
        {
            GlobalUserInfo user = GlobalUserInfo.GetInstance();
            tagGlobalUserData _userdata = user.GetGlobalUserData();
            if (_userdata.cbDailySawADCount >= _userdata.dwMaxADWatchNumPerDay)
            {

                systemtime lastwatch = _userdata.tLastSawADDate;
                System.DateTime lastwatchtime = new System.DateTime(lastwatch.wYear, lastwatch.wMonth, lastwatch.wDay, lastwatch.wHour, lastwatch.wMinute, lastwatch.wSecond);
                TimeSpan dValue = CheckTimeFromNet.NetTime - lastwatchtime;

                float maxwatchtime = user.m_fHSParameters[17];
                // Counts whole minutes and drops seconds: 1 day 2 h 30 min 45 s gives 1440 + 120 +
                // 30 = 1590.
                float timeelapsed = dValue.Days * 24f * 60f + dValue.Hours * 60f + dValue.Minutes;
                if (timeelapsed >= maxwatchtime)
                {
                    if (m_advertisement != null)
                        m_advertisement.SetActive(true);
                    if (m_HelpAdvertisement != null)
                        m_HelpAdvertisement.SetActive(true);
                }
                else
                {
                    if (m_advertisement != null)
                        m_advertisement.SetActive(false);
                    if (m_HelpAdvertisement != null)
                        m_HelpAdvertisement.SetActive(false);
                }
            }
            else
            {
                if (m_advertisement != null)
                    m_advertisement.SetActive(true);
                if (m_HelpAdvertisement != null)
                    m_HelpAdvertisement.SetActive(true);

            }
        }
    }


    void Update()
    {

    }

    /// <summary>
    /// Shows the overlay, requests the ad, then records the view for its type; the award itself
    /// waits for the closed callback.
    /// </summary>
    public void RewardClick(AdvertisementType type)
    {
        if (HNGameManager.GetInstance != null)
        {
            HNGameManager.GetInstance.ShowHideAdWaitingUI(true);
            // The real-time wait still clears the overlay if no SDK callback arrives or the time
            // scale is zero.
            StartCoroutine(WaitToHideAdWaitingUI(10f));
        }
        // The enum's integer value selects the unit id, which is why the array order matters.
        Mintegral.requestRewardedVideo(rewardVideoUnits[(int)type]);
        switch (type)
        {
            case AdvertisementType.Hall_REWARD:
            case AdvertisementType.Lottery_REWARD:
                {
                    if(type == AdvertisementType.Lottery_REWARD)
                    {
                        UserInfo.getInstance().QueryOrUpdateSawADInfo(2);
                        GlobalUserInfo user = GlobalUserInfo.GetInstance();
                        tagGlobalUserData _userdata = user.GetGlobalUserData();
                        // Sets the lowest bit of the flag on the shared user data.
                        _userdata.cbOnOffFlag |= 0x01;
                    }
                    else
                    {
                        UserInfo.getInstance().QueryOrUpdateSawADInfo(1);
                        // The counter update and the button refresh go through Loom's main-thread
                        // queue because they touch Unity scene objects.
                        Loom.QueueOnMainThread(() => 
                        {
                            GlobalUserInfo user = GlobalUserInfo.GetInstance();
                            tagGlobalUserData _userdata = user.GetGlobalUserData();
                            _userdata.cbDailySawADCount++;
                            if (_userdata.cbDailySawADCount >= 5)
                            {
                                // Math.Pow(2, 2) is 4, so bit 2 of dwCompleteTask is set once the
                                // daily count reaches 5.
                                if((_userdata.dwCompleteTask & (uint)(Math.Pow(2, 2))) == 0)
                                {
                                    _userdata.dwCompleteTask |= (uint)(Math.Pow(2, 2));
                                }  
                            }
                            CheckToHideADButtonOfHall();
                        });
                    } 
                    Umeng.Analytics.Event("ClickAd", "大厅广告");
                    break;
                }
            // Apart from the analytics event, this type gets no bookkeeping here.
            case AdvertisementType.RoleDead_REWARD:
                {
                    Umeng.Analytics.Event("ClickAd", "游戏内广告");
                    break;
                }
        }
        
    }

    public void HideAdWaitingUI()
    {
        if (HNGameManager.GetInstance != null)
        {
            HNGameManager.GetInstance.ShowHideAdWaitingUI(false);
        }
    }

    IEnumerator WaitToHideAdWaitingUI(float fTime)
    {
        Debug.LogError("WaitToHideAdWaitingUI start");
        yield return new WaitForSecondsRealtime(fTime);
        HideAdWaitingUI();
        Debug.LogError("WaitToHideAdWaitingUI end");
    }

    public void InitPolyAd()
    {
        Mintegral.initMTGSDK("YOUR_MINTEGRAL_APP_ID", "YOUR_MINTEGRAL_APP_KEY");
        MintegralManager.SetRewardCallBack(onRewardedVideoClickedEvent, onRewardedVideoClosedEvent, onRewardedVideoFailedEvent, onRewardedVideoLoadedEvent,
           onRewardedVideoShownEvent, onRewardedVideoShownFailedEvent);
        Mintegral.loadRewardedVideoPluginsForAdUnits(rewardVideoUnits);
    }

    private void onRewardedVideoShownFailedEvent(string obj)
    {
        HideAdWaitingUI();
        GameSceneUIHandler.ShowLog("广告播放失败"+obj,3f);
        Debug.Log("onRewardedVideoShownFailedEvent" + obj);
    }

    private void onRewardedVideoShownEvent()
    {
        HideAdWaitingUI();
        Debug.Log("onRewardedVideoShownEvent");
    }

    private void onRewardedVideoLoadedEvent(string obj)
    {
        Debug.Log("onRewardedVideoLoadedEvent" + obj);
        // Only a ready video is shown and recorded. A load that is not ready leaves the previous
        // unit id in place, and the overlay then waits for the timer.
        bool r = Mintegral.isVideoReadyToPlay(obj);
        if (r)
        {
            currentRewardVideoUnitId = obj;
            Mintegral.showRewardedVideo(obj, "rewardid", "userId");
        }
    }

    /// <summary>
    /// A load failure is only logged; the overlay is cleared by the ten-second coroutine.
    /// </summary>
    private void onRewardedVideoFailedEvent(string obj)
    {
        Debug.Log("onRewardedVideoFailedEvent" + obj);
    }

    private void onRewardedVideoClosedEvent(MintegralManager.MTGRewardData obj)
    {
        Debug.Log("converted" + obj.converted);
        Debug.Log("rewardName" + obj.rewardName);
        Debug.Log("rewardAmount" + obj.rewardAmount);

        // Awards are granted only when converted is true. Units 0 and 2 give the award with
        // argument 2 on the first lobby view of the day and 0 otherwise; unit 1 gives argument 1.
        if (obj.converted)
        {
            if (currentRewardVideoUnitId == rewardVideoUnits[0] || currentRewardVideoUnitId == rewardVideoUnits[2])
            {
                Debug.Log("大厅广告");
                GlobalUserInfo user = GlobalUserInfo.GetInstance();
                tagGlobalUserData _userdata = user.GetGlobalUserData();
                // Lobby clicks increment the count before the video closes, so 1 here marks the
                // day's first lobby view.
                if (_userdata.cbDailySawADCount == 1)
                {
                    UserInfo.getInstance().PerformUserAward(UserAwardId.Advertise, 2);
                }
                else
                {
                    UserInfo.getInstance().PerformUserAward(UserAwardId.Advertise, 0);
                }
            }
            else if (currentRewardVideoUnitId == rewardVideoUnits[1])
            {
                Debug.Log("死亡后广告");
                UserInfo.getInstance().PerformUserAward(UserAwardId.Advertise, 1);
            }
        }
        // Volume is restored whether or not the view converted.
        AudioListener.volume = 1.0f;
    }

    private void onRewardedVideoClickedEvent(string obj)
    {
        Debug.Log("onRewardedVideoClickedEvent" + obj);
    }
}
