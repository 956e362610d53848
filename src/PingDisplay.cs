/*
 * Measures round-trip time to one fixed host with Unity's Ping about every five seconds while
 * enabled, and Update shows the latest value as colored rich text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Ping = UnityEngine.Ping;

public class PingDisplay : MonoBehaviour {
    Ping ping;
    private float delayTime;
    public Text Signal;
    private int pingCount;

    // Use this for initialization
    void Start () {
    }
    private void OnEnable()
    {
        // Coroutines stop when the object is disabled, so each enable restarts the loop; stopping
        // first keeps only one loop running.
        StopCoroutine("Ping");
        StartCoroutine("Ping");
    }

    // Update is called once per frame
    void Update () {
        // Above 500 ms shows red, 101 to 500 orange, and the rest green.
        if (delayTime > 500)
        {
            Signal.text = "<color=red>" + delayTime + "ms</color>";
        }
        else if (delayTime > 100)
        {
            Signal.text = "<color=orange>" + delayTime + "ms</color>";
        }
        else
        {
            Signal.text = "<color=green>" + delayTime + "ms</color>";
        }
    }

    private IEnumerator Ping()
    {

        while (true)
        {
            pingCount = 0;
            ping = new Ping("203.0.113.10");
            yield return new WaitForSecondsRealtime(1f);
            // A reply not received within one second, or a failed ping (time -1), counts as 999,
            // which shows red.
            if (ping != null && ping.isDone && ping.time >= 0)
            {
                delayTime = ping.time;
            }
            else
            {
                delayTime = 999;
            }
            yield return new WaitForSecondsRealtime(4f);
        }
    }
}
