/*
 * Drives the start screen. Start prints the packed client version, hides the login and update
 * controls, and starts two coroutines. HandleVersionCheckResult waits for the hot update to finish
 * and loads the JSON config. It then resolves ThisChannel from the host's channel codes, applies
 * that channel's ad limit and blocks while maintenance is on. Last, it waits for the server
 * version result to choose between the login button and the update window. CheckInit runs
 * alongside and keeps a network-error box up while isInitSuccess, which this class never assigns,
 * or the version result is pending.
 */
using DG.Tweening;
using GameNet;
using HotUpdate;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class VersionCheck : MonoBehaviour {
    public GameObject LoginButton;
	public GameObject YouKeLoginButton;
	public GameObject UpdateWindow;
	public GameObject MessageBox_OK;
	public static bool isInitSuccess = false;
	public static Channel ThisChannel; //当前渠道
	public static bool IsUnderMaintenance;//是否停服维护
	public static string UnderMaintenanceMessage;//停服维护内容

    // Use this for initialization
    void Start() {
        UnityEngine.UI.Text textVersion = GetComponent<UnityEngine.UI.Text>();
        if (textVersion != null) {
            uint uiVersion = GameServerDefines.VERSION_PLAZA;
            byte bMainVer = (byte)((uiVersion >> 24) & 0xFF);              //主版本
            byte bSubVer = (byte)((uiVersion >> 16) & 0xFF);                 //次版本
            byte bDevelopVer = (byte)((uiVersion >> 8) & 0xFF);          //开发版本
            byte bExtVer = (byte)(uiVersion & 0xFF);                             //扩展版本
            textVersion.text = string.Format("{0}.{1}.{2}.{3}", bMainVer, bSubVer, bDevelopVer, bExtVer);
        }
        // These controls start hidden, and only HandleVersionCheckResult shows them once a version
        // result exists.
        if (LoginButton != null) {
            LoginButton.SetActive(false);
        }
		if(YouKeLoginButton!=null) {
			YouKeLoginButton.SetActive(false);
		}
		if (UpdateWindow!=null) {
			UpdateWindow.SetActive(false);
		}
		StartCoroutine(HandleVersionCheckResult());
		StartCoroutine(CheckInit());

    }
	/// <summary>
	/// 跳转至下载页面
	/// </summary>
	public void RedirectToDownloadPage() {
		EventHandle eventHandle = FindObjectOfType<EventHandle>();
		if (eventHandle != null) {
            // Channel code 23 jumps to a store through EventHandle, and every other channel opens
            // its UpdateUrl. onExit is called either way. Nothing happens if no EventHandle is
            // found.
            if (ThisChannel.Code == 23) //OPPO渠道的应用商店跳转
            {
                eventHandle.onRequestJumpToOppoStore();
            }
            else
            {
                Application.OpenURL(ThisChannel.UpdateUrl);
            }


			eventHandle.onExit();
		}
	}

    /// <summary>
    /// 获取渠道ifo
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
	public Channel GetChannelByCode(int code,string childCode = "default") {
        // Returns the first entry matching both code and child code, or null, which
        // HandleVersionCheckResult replaces with the 134 default entry.
        foreach(Channel ch in HNGameManager.ChannelInfo) {
            if(ch.Code == code && ch.ChildCode.Equals(childCode)) {
                return ch;
            }
        }
        return null;
	}

    /// <summary>
    /// 开始协程获取版本检测数据
    /// </summary>
    /// <returns></returns>
    IEnumerator HandleVersionCheckResult() {
        // Realtime waits keep polling even when Time.timeScale is zero.
        while (HotFix.State != HotFix.HotFixState.UpdateComplete)
            yield return new WaitForSecondsRealtime(0.1f);

        if (HNGameManager.GetInstance != null)
            HNGameManager.GetInstance.ReadJsonFile();
		var eventH = FindObjectOfType<EventHandle>();
		if(eventH != null) {
            int channelCode = eventH.onRequestChannelType();
            string childChannelCode = "default";
            // Only channel 134 asks the host for a child code; other channels always look up their
            // "default" entry.
            if (channelCode == 134)//判断是否为H5充值
            {
                childChannelCode = eventH.onRequestChildChannelCode();
            }
            ThisChannel = GetChannelByCode(channelCode, childChannelCode);
        }
        if (ThisChannel == null)
        {
            // No EventHandle, or unknown channel or child codes, fall back to the code 134 "default" entry.
            ThisChannel = GetChannelByCode(134, "default");
        }

		ModifyByChannel();
	    // Re-shows the maintenance box every frame. This class never clears IsUnderMaintenance, so
	    // the flow stays here until other code does.
	    while(IsUnderMaintenance) {
			SetMessageBox_OKVisable(true, UnderMaintenanceMessage);
	        yield return new WaitForEndOfFrame();
        }
		while (HNGameManager.s_ePlazaVersionCheckResult == PlazaVersionCheckResul.NotAvailable) {
            yield return new WaitForSecondsRealtime(0.1f);
            // Each 0.1 s tick adds to the timer. After just over 5 s it resets and asks the login
            // scene to send the version check again.
            sinceLastCheckVersionTime += 0.1f;
            if(sinceLastCheckVersionTime > 5.0f) {
                sinceLastCheckVersionTime = 0;
                if((HNGameManager.GetInstance != null) && (HNGameManager.GetInstance.m_loginScene != null))
                    HNGameManager.GetInstance.m_loginScene.CheckPlazaVersion();
            }
        }
		//根据版本检测结果确定界面
		if (HNGameManager.s_ePlazaVersionCheckResult != PlazaVersionCheckResul.NotAvailable) {
			// AdviceUpdate counts as current, so login is shown. Any other result shows the update
			// window and hides login.
			bool bEqual = HNGameManager.s_ePlazaVersionCheckResult == PlazaVersionCheckResul.Equal || HNGameManager.s_ePlazaVersionCheckResult == PlazaVersionCheckResul.AdviceUpdate;
			if (UpdateWindow != null) {
				UpdateWindow.SetActive(!bEqual);

			}
			if (LoginButton != null) {
				LoginButton.SetActive(bEqual);
			}
		}
	}
    /// <summary>
    /// 检测初始化SDK是否成功
    /// </summary>
    /// <returns></returns>
	IEnumerator CheckInit() {
        // Nothing is shown for the first 5 s, so a startup that finishes sooner never sees the
        // error box.
        yield return new WaitForSecondsRealtime(5.0f);
		while (!VersionCheck.isInitSuccess || HNGameManager.s_ePlazaVersionCheckResult == PlazaVersionCheckResul.NotAvailable) {
            if (HotFix.State == HotFix.HotFixState.UnCheck || IsUnderMaintenance == false) {
                SetMessageBox_OKVisable(true, "网络错误,\n请检查网络是否已经连接");
                isSetNetWorkError = true;

            }
            yield return new WaitForSecondsRealtime(0.5f);
        }
		// The box is hidden only if this coroutine showed the error.
		if(isSetNetWorkError) {
            SetMessageBox_OKVisable(false,string.Empty);
        }
	}
	/// <summary>
	/// 设置 MessageBox_OK 是否可见
	/// </summary>
	/// <param name="visiable"></param>
	public void SetMessageBox_OKVisable(bool visiable,string text) {
		// MessageBox_OK needs a child named "Text" with a Text component, and the text is set
		// before the box is shown.
		MessageBox_OK.transform.Find("Text").GetComponent<Text>().text = text;
		MessageBox_OK.SetActive(visiable);
	}
	float sinceLastCheckVersionTime = 0;
    bool isSetNetWorkError = false;

	// Update is called once per frame
	void Update() {


    }
    //根据渠道设置相关
    public void ModifyByChannel()
    {
        GlobalUserInfo userInfo = GlobalUserInfo.GetInstance();
        tagGlobalUserData globalUser = userInfo.GetGlobalUserData();
        // Copies the channel's daily ad-watch cap into the global user data. ThisChannel must
        // already be resolved here.
        globalUser.dwMaxADWatchNumPerDay = (uint)ThisChannel.MaxADWatchNumPerDay;
    }
}
