/*
 * Times how long the overlay has been enabled. Once that time passes AnimTime, it sets the
 * gameplay panel from the active scene name and then disables itself. OnEnable zeroes the counter,
 * so each re-enable restarts the wait.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading界面
/// </summary>
public class Loading : MonoBehaviour
{
    /// <summary>
    /// Loading界面显示的等待时间
    /// </summary>
    public float AnimTime;

    /// <summary>
    /// Loading已经显示的时间
    /// </summary>
    private float ElapsedTime;

	// Use this for initialization
	void Start ()
    {
    }
    void OnEnable()
    {
        ElapsedTime = 0;
    }
    // Update is called once per frame
    void Update ()
    {
        ElapsedTime += Time.deltaTime;
        // The comparison is strict: with AnimTime 2, the first frame whose total exceeds 2 (for
        // example 2.01) triggers it.
        if (ElapsedTime > AnimTime) 
        {
            if (HNGameManager.GetInstance != null && HNGameManager.GetInstance.gamePlayUI_HT != null)
            {
                String sceneName = SceneManager.GetActiveScene().name;
                if (sceneName == "GameHall" || sceneName == "GameLand")
                {
                    GameSceneUIHandler.ShowLog("亲爱的猫猫，出现异常，请尝试大退再进！", 3f);
                    HNGameManager.GetInstance.gamePlayUI_HT.SetActive(false);
                }
                else
                {
                    HNGameManager.GetInstance.gamePlayUI_HT.SetActive(true);
                }
               
            }
            // This runs even when the manager or panel is null, so the overlay always closes after
            // the wait.
            this.gameObject.SetActive (false);
        }
    }
}
