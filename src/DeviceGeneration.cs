/*
 * Classifies the device as tablet or phone from its physical screen diagonal, and flags one exact
 * resolution. Both results live in static fields that read false until JudgeDevice runs.
 */
using UnityEngine;

/// <summary>
/// 设备的一些设置
/// </summary>
public class DeviceGeneration : ScriptableObject
{
    /// <summary>
    /// 是否为苹果X
    /// </summary>
    static public bool isiPhoneX;

    /// <summary>
    /// 是平板
    /// </summary>
    static public bool isPad = false;

    static public void JudgeDevice()
    {
        //通过屏幕宽高计算出屏幕的尺寸(单位为英寸)
        float SizeOfScreen = Mathf.Sqrt((Screen.width * Screen.width) + (Screen.height * Screen.height)) / Screen.dpi;
        Debug.Log("ScreenWidth:" + Screen.width + ",ScreenHeight:" + Screen.height + ",ScreenDpi:" + Screen.dpi);
        //通过手机屏幕的尺寸判断是平板还是手机，我把大于等于7寸（SizeIpad）的设备判定为平板
        if (SizeOfScreen >= 7.0f)
        {
            isPad = true;
            //安卓平板
            Debug.Log("安卓平板");
        }
        else
        {
            isPad = false;
            //安卓手机
            Debug.Log("安卓手机");
        }
        if (Screen.width == 2280 && Screen.height == 1080)
        {
            isiPhoneX = true;
        }
    }
}
