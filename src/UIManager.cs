/*
 * The match scene's UI: one instance (GetInstance) that the shop reaches for the red point of its
 * store button, and the egg gacha for the user's gold and diamonds and what a draw changed of them.
 */
using UnityEngine;
using UnityEngine.UI;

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

    /// <summary>
    /// 金币, 钻石, and the change of each (shown while it isn't zero)
    /// </summary>
    public Text GoldCoinText;
    public Text DiamondText;
    public Text GoldCoinChangeText;
    public Text DiamondChangeText;

    public void ShowGoldCoin(long lChange)
    {
        ShowChange(GoldCoinChangeText, lChange);
    }

    public void ShowDiamond(long lChange)
    {
        ShowChange(DiamondChangeText, lChange);
    }

    private void ShowChange(Text text, long lChange)
    {
        text.text = (lChange > 0 ? "+" : "") + lChange;
        text.gameObject.SetActive(lChange != 0);
    }

    /// <summary>
    /// 刷新用户信息
    /// </summary>
    public void UpdateUIInfo()
    {
        GoldCoinText.text = GameNet.GlobalUserInfo.getUserScore().ToString();
        DiamondText.text = GameNet.GlobalUserInfo.getUserInsure().ToString();
    }
}
