/*
 * The bridge to the phone's platform SDK (channel, store, payment, exit). A plain stand-in of the
 * native side answers here: the channel codes come from the inspector, the SDK reports its
 * initialisation as done when the bridge starts, and the store's billing answers unpaid.
 */
using UnityEngine;

public class EventHandle : MonoBehaviour
{
    /// <summary>
    /// 支付商品类型
    /// </summary>
    public enum ProductType
    {
        Diamond,
        DiamondCard,
        Wawabi,
        SpecialFavorable,
    }

    public int ChannelType = 134;
    public string ChildChannelCode = "default";

    void Start()
    {
        // The platform SDK answers its init.
        VersionCheck.isInitSuccess = true;
    }

    /// <summary>
    /// 渠道号
    /// </summary>
    public int onRequestChannelType()
    {
        return ChannelType;
    }

    /// <summary>
    /// 子渠道号
    /// </summary>
    public string onRequestChildChannelCode()
    {
        return ChildChannelCode;
    }

    /// <summary>
    /// 跳转到应用商店
    /// </summary>
    public void onRequestJumpToOppoStore()
    {
        Debug.Log("EventHandle: jump to the store");
    }

    /// <summary>
    /// 支付: no payment is made here, so nothing is bought.
    /// </summary>
    public void onPay(int id, ProductType type)
    {
        Debug.Log("EventHandle: pay " + type + " " + id + ": not paid");
    }

    public void onExit()
    {
        Application.Quit();
    }
}
