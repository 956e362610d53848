/*
 * Chooses the advertising SDK component for the release channel and routes rewarded-ad requests to
 * it. RefeshAdvertisement must run first. It stores the channel's platform in
 * HNGameManager.CurrentAdPlatform and keeps only the matching SDK component on this GameObject.
 * ShowRewardAdvertisement later switches on that stored value.
 */
using UnityEngine;
using UnityEngine.UI;
using GameNet;

public class AdvertisementManager : MonoBehaviour
{
    private static AdvertisementManager _instance;
    /// <summary>
    /// Finds the first AdvertisementManager in the loaded scenes on first use and caches it.
    /// </summary>
    public static AdvertisementManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AdvertisementManager>();
            }
            return _instance;
        }
    }

    // Use this for initialization
    void Start()
    {

    }


    //在游戏开始加载刷新
    public void RefeshAdvertisement()
    {
        //刷新当前游戏的广告平台
        HideSeekMobvistaAD tempHideSeekMobvistaAD = transform.GetComponent<HideSeekMobvistaAD>();
        HideSeekPolyAD tempHideSeekPolyAD = transform.GetComponent<HideSeekPolyAD>();
        OtherAdSDK tempOtherSDK = transform.GetComponent<OtherAdSDK>();

        // The channel value is cast straight to ADPlatform; a value that matches none of the four
        // cases leaves the existing components untouched.
        HNGameManager.CurrentAdPlatform = ((ADPlatform)VersionCheck.ThisChannel.ADPlatform);
     
        // With no platform, every SDK component is destroyed and both ad entry points are hidden:
        // the hall panel and the Unit6 entry on the help window's money page. Each lookup is
        // null-checked, so a missing panel is simply skipped.
        if (HNGameManager.CurrentAdPlatform == ADPlatform.None)
        {
            if (tempHideSeekMobvistaAD != null)
            {
                Destroy(tempHideSeekMobvistaAD);
            }
            if (tempHideSeekPolyAD != null)
            {
                Destroy(tempHideSeekPolyAD);
            }
            if (tempOtherSDK != null)
            {
                Destroy(tempOtherSDK);
            }
            //隐藏大厅的广告界面
            GameObject go = GameObject.Find("Canvas/Window/Advertisement");
            if (go != null)
            {
                go.SetActive(false);
            }
            //帮助窗口中的广告界面
            if(CreateOrJoinRoom.GetInstance != null)
            {
                Transform  AdTransform = CreateOrJoinRoom.GetInstance.transform.Find("HelpWindow/Money/Scroll View/Viewport/Content/Unit6");
                if(AdTransform != null)
                {
                    AdTransform.gameObject.SetActive(false);
                }
            }
         

        }
        else if (HNGameManager.CurrentAdPlatform == ADPlatform.Mobvista)
        {
            // Each SDK branch adds its own component if it is absent and destroys the other two,
            // so at most one SDK stays attached. The kept component then decides whether the
            // hall's ad button is shown.
            if (tempHideSeekMobvistaAD == null)
            {
                tempHideSeekMobvistaAD = this.gameObject.AddComponent<HideSeekMobvistaAD>();

            }
            if (tempHideSeekPolyAD != null)
            {
                Destroy(tempHideSeekPolyAD);
            }
            if (tempOtherSDK != null)
            {
                Destroy(tempOtherSDK);
            }
            tempHideSeekMobvistaAD.CheckToHideADButtonOfHall();
        }
        else if (HNGameManager.CurrentAdPlatform == ADPlatform.Ploy)
        {
            if (tempHideSeekMobvistaAD != null)
            {
                Destroy(tempHideSeekMobvistaAD);
            }
            if (tempHideSeekPolyAD == null)
            {
                tempHideSeekPolyAD = this.gameObject.AddComponent<HideSeekPolyAD>();
            }
            if (tempOtherSDK != null)
            {
                Destroy(tempOtherSDK);
            }
            tempHideSeekPolyAD.CheckToHideADButtonOfHall();

        }
        else if (HNGameManager.CurrentAdPlatform == ADPlatform.Other)
        {
            if (tempHideSeekMobvistaAD != null)
            {
                Destroy(tempHideSeekMobvistaAD);
            }
            if (tempHideSeekPolyAD != null)
            {
                Destroy(tempHideSeekPolyAD);
            }
            if (tempOtherSDK == null)
            {
                tempOtherSDK = this.gameObject.AddComponent<OtherAdSDK>();
            }
            tempOtherSDK.CheckToHideADButtonOfHall();
        }
    }


    //广告显示方法
    public void ShowRewardAdvertisement(int type)
    {
        // The int is cast to AdvertisementType without a range check and passed to the current
        // SDK's singleton; with ADPlatform.None the request is dropped.
        switch (HNGameManager.CurrentAdPlatform)
        {
            case ADPlatform.None: break;
            case ADPlatform.Mobvista:
                HideSeekMobvistaAD.GetInstance.RewardClick((AdvertisementType)type);
                break;
            case ADPlatform.Ploy:
                HideSeekPolyAD.GetInstance.RewardClick((AdvertisementType)type);
                break;
            case ADPlatform.Other:
                OtherAdSDK.GetInstance.RewardClick((AdvertisementType)type);
                break;
        }
    }

}
