/*
 * The match scene's UI: one instance (GetInstance) that the shop reaches for the red point of its
 * store button.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    private static UIManager _instance = null;

    public static UIManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<UIManager>();
        }
        return _instance;
    }

    /// <summary>
    /// 商城按钮的红点
    /// </summary>
    public GameObject StoreRedPoint;

    public void SetRedPointVisible(bool bVisible)
    {
        StoreRedPoint.SetActive(bVisible);
    }
}
