/*
 * Handles a diamond-for-Wawabi exchange dialog. ExChangeWawabiForDiam reads the reward and diamond
 * price from the chosen card's labels under Content. It copies both into the confirm and result
 * windows and keeps them in DiamNum and WawabiForDiam. EXChangeWawabiForDiam later checks that
 * price against GameNet.GlobalUserInfo.getUserInsure(). It then either flashes the not-enough
 * window or sends the exchange request and shows the result window for one second. The card must
 * be chosen first, because the second call reads the stored price.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;
#region  EXChangeWawabi 需求

/// <summary>
///  EXChangeWawabi 需求 
/// </summary>
public class ExChangeWawabi : MonoBehaviour
{
    public GameObject SureExChangeWindow;
    public GameObject NotEnoughDiamWindow;
    public GameObject OverEXChangeWindow;
    public GameObject Content;

    /// <summary>
    /// Both stay 0 until ExChangeWawabiForDiam has read a card; EXChangeWawabiForDiam sends
    /// whatever DiamNum holds.
    /// </summary>
    private uint DiamNum;
    private uint WawabiForDiam;

	// Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
    void Update ()
    {
	}

    public void ExChangeWawabiForDiam(int type)
    {
        if (type == 0)
        {
            // int.Parse throws if the label is not an integer, and a negative value cast to uint
            // wraps, for example -1 becomes 4294967295.
            int WawaAward =int.Parse(Content.transform.Find("WeekCard/Back/Title").GetComponent<Text>().text);
            WawabiForDiam =  (uint)WawaAward;

            int DiamNumber = int.Parse(Content.transform.Find("WeekCard/Back/Button/DiamondCount").GetComponent<Text>().text);
            DiamNum = (uint)DiamNumber;

            SureExChangeWindow.transform.Find("Goods/Text").GetComponent<Text>().text = WawabiForDiam.ToString();
            SureExChangeWindow.transform.Find("ConsumptionText/Number").GetComponent<Text>().text = DiamNum.ToString();
        }

        if (type == 6)
        {
            int No5Award = int.Parse(Content.transform.Find("No5/Back/Title").GetComponent<Text>().text);
            WawabiForDiam = (uint)No5Award;

            int No5DiamNumber = int.Parse(Content.transform.Find("No5/Back/Button/DiamondCount").GetComponent<Text>().text);
            DiamNum = (uint)No5DiamNumber;

            SureExChangeWindow.transform.Find("Goods/Text").GetComponent<Text>().text = WawabiForDiam.ToString();
            SureExChangeWindow.transform.Find("ConsumptionText/Number").GetComponent<Text>().text = DiamNum.ToString();
        }

        OverEXChangeWindow.transform.Find("ServerLogText/DianNum").GetComponent<Text>().text = DiamNum.ToString();
        OverEXChangeWindow.transform.Find("ServerLogText/WaWaNum").GetComponent<Text>().text = WawabiForDiam.ToString();

    }

    public void SureExchangeWindow()
    {
        SureExChangeWindow.SetActive(true);

    }

    public void CloseSureWindow()
    {
        SureExChangeWindow.SetActive(false);
    }

    public void ShowNotEnoughDiam()
    {
        NotEnoughDiamWindow.SetActive(true);
        SureExChangeWindow.SetActive(false);
        StartCoroutine(DisableNotEnough());
    }

    public void EXChangeWawabiForDiam()
    {
        // A price equal to the balance is allowed; only a strictly greater price is refused.
        if (DiamNum > GameNet.GlobalUserInfo.getUserInsure())
        {
            ShowNotEnoughDiam();
        }
        else
        {
            // The result window appears right after the request is sent; nothing here waits for a
            // server reply.
            GameNet.UserInfo.getInstance().requestExchangeWaWaBi(0, DiamNum);
            SureExChangeWindow.SetActive(false);
            OverEXChangeWindow.SetActive(true);
            StartCoroutine(DisableOverEXChangeWindow());
        }      
    }

    IEnumerator DisableNotEnough()
    {
        // The window hides after one second of scaled time; if this component is disabled first,
        // the coroutine stops and the window stays open.
        yield return new WaitForSeconds(1f);
        NotEnoughDiamWindow.SetActive(false);

    }

    IEnumerator DisableOverEXChangeWindow()
    {
        yield return new WaitForSeconds(1f);
        OverEXChangeWindow.SetActive(false);

    }
}

#endregion
