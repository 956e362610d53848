/*
 * Fetches the current time as text from a web service in a coroutine, retrying the request until
 * it completes without error, then parses it into the static time fields other code reads.
 * OnEnable starts the fetch. Update restarts it once enough unscaled time has built up, stopping
 * any fetch still running so only one runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckTimeFromNet : MonoBehaviour
{
    // 网站URL
    public string timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";
    // 时间组建
    public static int year = 0, mouth, day, hour, min, sec;
    // 系统时间
    public static DateTime LocalTime;
    // 登陆时的网络时间
    public static DateTime LoginTime;
    // 网络时间
    public static DateTime NetTime;
    // 协程
    public Coroutine GetTimeCoroutine;
    public static bool isGetNetTime = false;
    
    /// <summary>
    /// Counts unscaled seconds, so a paused or slowed timeScale does not delay the refresh. It is
    /// reset to zero after each refresh.
    /// </summary>
    private float _deltaTime;

    void Start()
    {
    }

    private void OnEnable()
    {
        if (GetTimeCoroutine != null)
        {
            StopCoroutine(GetTimeCoroutine);
            GetTimeCoroutine = null;
        }
        
        GetTimeCoroutine = StartCoroutine(GetTime());
    }

    private void Update()
    {
        _deltaTime += Time.unscaledDeltaTime;

        // 20*60 is 1200 seconds, so the refresh fires about every twenty minutes.
        if (_deltaTime > 20*60)
        {
            Debug.LogError("_deltaTime=" + _deltaTime+ "Time.unscaledDeltaTime=" + Time.unscaledDeltaTime);

            _deltaTime = 0;
            if (GetTimeCoroutine != null)
            {
                StopCoroutine(GetTimeCoroutine);
                GetTimeCoroutine = null;
            }
            GetTimeCoroutine = StartCoroutine(GetTime());

            GameNet.UserInfo.getInstance().QueryOrUpdateSawADInfo(0);
        }
    }

    // 获取网络时间协程方法
    IEnumerator GetTime()
    {
        // 获取时间模块
        WWW www = null;
        // Each failed attempt disposes its WWW, builds a new one and retries at once, ending only
        // when a response has a null error.
        do
        {
            if (www != null)
                www.Dispose();
            www = new WWW(timeURL);
            // 若未完成，则返回www
            while (!www.isDone)
            {
                yield return www;
            }
        }
        while(www.error != null);

        SplitTime(www.text);
        www.Dispose();
    }
    
    // 将网络获取的时间进行拆分
    // 转化成DateTime类型的输出
    void SplitTime(string dateTime)
    {
        // Mapping '-', ' ' and ':' to '|' lets one Split turn "year-month-day hour:minute:second"
        // into six fields.
        dateTime = dateTime.Replace("-", "|");
        dateTime = dateTime.Replace(" ", "|");
        dateTime = dateTime.Replace(":", "|");
        dateTime = dateTime.Replace("\n", string.Empty);
        string[] fields = dateTime.Split('|');
        Debug.LogError(dateTime);
        // On too few fields, a non-integer field or an out-of-range value, the method logs and
        // returns, so the fields keep their earlier values.
        if (fields.Length < 6)
        {
            Debug.LogError("Unexpected time format: " + dateTime);
            return;
        }
        int[] parts = new int[6];
        for (int i = 0; i < 6; i++)
        {
            if (!int.TryParse(fields[i], out parts[i]))
            {
                Debug.LogError("Unexpected time format: " + dateTime);
                return;
            }
        }
        // The day is checked against DaysInMonth, so a day 30 in February is rejected here instead
        // of making the DateTime constructor throw.
        if (parts[0] < 1 || parts[0] > 9999 ||
            parts[1] < 1 || parts[1] > 12 ||
            parts[2] < 1 || parts[2] > DateTime.DaysInMonth(parts[0], parts[1]) ||
            parts[3] < 0 || parts[3] > 23 ||
            parts[4] < 0 || parts[4] > 59 ||
            parts[5] < 0 || parts[5] > 59)
        {
            Debug.LogError("Unexpected time value: " + dateTime);
            return;
        }
        year = parts[0];
        mouth = parts[1];
        day = parts[2];
        hour = parts[3];
        min = parts[4];
        sec = parts[5];
        NetTime = new DateTime(year, mouth, day, hour, min, sec);
        LoginTime = new DateTime(year, mouth, day, hour, min, sec);
        isGetNetTime = true;
        // Records the device clock at the moment the network time was set.
        LocalTime = System.DateTime.Now;

        Loom.QueueOnMainThread(() =>
        {
            AdvertisementManager.Instance.RefeshAdvertisement();
            if (SpecialFavorable.GetInstance != null)
            {
                SpecialFavorable.Destroy();
                SpecialFavorable.GetInstance.ShowSpecialFavorable();    //重置限时优惠信息并显示

            }
        });
    }
}
