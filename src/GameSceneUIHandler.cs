/*
 * The in-game UI's static helpers; ShowLog shows a short message (a toast) for some seconds, from any thread.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSceneUIHandler : MonoBehaviour
{
    /// <summary>
    /// 显示提示信息 msg, seconds 秒后消失
    /// </summary>
    public static void ShowLog(string msg, float seconds)
    {
        // The lobby's answers show their texts from the network thread.
        if (!Loom.IsMainThread)
        {
            Loom.QueueOnMainThread(() => ShowLog(msg, seconds));
            return;
        }
        Debug.Log("ShowLog: " + msg);
        GameObject log = GameObject.Find("Canvas/LogText");
        log.GetComponent<Text>().text = msg;
        log.SetActive(true);
        LogTimer timer = log.GetComponent<LogTimer>() ?? log.AddComponent<LogTimer>();
        timer.Show(seconds);
    }

    private class LogTimer : MonoBehaviour
    {
        public void Show(float seconds)
        {
            CancelInvoke();
            Invoke("Hide", seconds);
        }

        void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
