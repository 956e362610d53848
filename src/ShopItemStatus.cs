/*
 * One item of the shop's grids, added by Store: what it is, how it is paid, its state (0 on sale, 1 owned,
 * 2 chosen) and its "MakeSure" button: on sale it opens the shop's confirm window, owned it becomes the
 * chosen one of its kind (saved when the shop closes).
 */
using GameNet;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemStatus : MonoBehaviour
{
    /// <summary>
    /// 选中的角色 (the user's chosen tagger model)
    /// </summary>
    public static int wSelectModelIndex
    {
        get { return GlobalUserInfo.GetInstance().GetGlobalUserData().wSelectModelIndex; }
    }

    public Store.StoreGoodsType Type;
    public Store.PayType PayType;
    public string GoodsName;
    public int Number; //价格
    public int m_ItemStatus; //0 可购买, 1 已拥有, 2 使用中

    void Start()
    {
        transform.Find("MakeSure").GetComponent<Button>().onClick.AddListener(OnClickMakeSure);
    }

    /// <summary>
    /// The item's index: a cosmetic is named after its table Index, a gold item "Gold" + its place
    /// </summary>
    private int GoodsIndex
    {
        get { return int.Parse(gameObject.name.Replace("Gold", "")); }
    }

    private void OnClickMakeSure()
    {
        if (m_ItemStatus == 0)
        {
            Store.ShowBuyWindows(this);
        }
        else if (m_ItemStatus == 1)
        {
            Choose();
        }
    }

    public void buyGoodsHandler()
    {
        UserInfo.getInstance().BuyStoreItem(Type, GoodsIndex, PayType);
    }

    /// <summary>
    /// 购买成功: the item is owned
    /// </summary>
    public void OnBought()
    {
        m_ItemStatus = 1;
        SetMakeSure(true, false);
        transform.Find("Discount").gameObject.SetActive(false);
    }

    /// <summary>
    /// 使用: this item becomes its kind's chosen one, and the one chosen before is only owned again
    /// </summary>
    private void Choose()
    {
        foreach (ShopItemStatus item in transform.parent.GetComponentsInChildren<ShopItemStatus>())
        {
            if (item.m_ItemStatus == 2)
            {
                item.SetChosen(false);
            }
        }
        SetChosen(true);
        tagGlobalUserData userdata = GlobalUserInfo.GetInstance().GetGlobalUserData();
        ushort index = (ushort)GoodsIndex;
        switch (Type)
        {
            case Store.StoreGoodsType.TaggerModel:
                userdata.wSelectModelIndex = index;
                CreateOrJoinRoom.lastChooseModelIndex = index;
                if (CreateOrJoinRoom.GetInstance != null)
                    CreateOrJoinRoom.GetInstance.ChooseModel(index);
                break;
            case Store.StoreGoodsType.NameColor:
                userdata.wSelectColorIndex = index;
                break;
            case Store.StoreGoodsType.Effect:
                userdata.wSelectEffectIndex = index;
                CreateOrJoinRoom.lastChooseEffectIndex = index;
                if (CreateOrJoinRoom.GetInstance != null)
                    CreateOrJoinRoom.GetInstance.ChooseEffect(index);
                break;
            case Store.StoreGoodsType.HiderThrowObject:
                userdata.wSelectHiderThrowIndex = index;
                break;
            case Store.StoreGoodsType.Ghost:
                userdata.wSelectGhostIndex = index;
                break;
        }
    }

    private void SetChosen(bool bChosen)
    {
        m_ItemStatus = bChosen ? 2 : 1;
        SetMakeSure(!bChosen, bChosen);
        if (Type == Store.StoreGoodsType.TaggerModel)
            transform.Find("HighLight").gameObject.SetActive(bChosen);
    }

    private void SetMakeSure(bool bSelect, bool bTrue)
    {
        Transform makeSure = transform.Find("MakeSure");
        makeSure.Find("Select").gameObject.SetActive(bSelect);
        makeSure.Find("True").gameObject.SetActive(bTrue);
        makeSure.Find("Gold").gameObject.SetActive(false);
        makeSure.Find("Diamond").gameObject.SetActive(false);
    }
}
