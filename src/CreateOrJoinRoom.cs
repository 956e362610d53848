/*
 * The lobby's create/join room screen in GameHall: one instance (GetInstance) that other windows reach
 * for its buttons.
 */
using UnityEngine;

public class CreateOrJoinRoom : MonoBehaviour
{
    private static CreateOrJoinRoom _instance = null;

    public static CreateOrJoinRoom GetInstance
    {
        get { return _instance; }
    }

    /// <summary>
    /// 特惠礼包按钮
    /// </summary>
    public GameObject SpecialFavorableButton;

    void Awake()
    {
        _instance = this;
    }
}
