/*
 * Controls a store window: each tab view is shown or hidden to match its toggle, and the diamond
 * tab is filled from shared user data. Start sets up whichever tab is on. After that,
 * ToggleValueChange refreshes a tab each time it is switched on, and the isStart flag keeps toggle
 * events raised before Start ends from refreshing anything. The diamond tab builds week and month
 * card entries and a grid of diamond items. Their buttons call buyDiamondCard and buyProduct,
 * which pass an index and a product type to a cached EventHandle. The wawabi tab only activates
 * its view.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class Store_Wawaji : MonoBehaviour
{
    public enum StoreGoodsType
    {
        Gold,
        Diamond,
        NameColor,
        TaggerModel,
        Effect,
        SpecialFavorable,
        DiamondCard,
        HiderThrowObject,
        Ghost,
        EggCoin
    }

    public enum PayType
    {
        Gold,
        Diamond,
        Yuan
    }

    public GameObject m_Canvas;

    public GameObject WawabiView;

    public Toggle[] StoreToggles;
    public GameObject[] StoreViews;
    public GameObject CheckMark;
    /// <summary>
    /// Indexed in parallel with StoreToggles, so it needs at least as many entries. An entry turns
    /// true once Start has handled that tab.
    /// </summary>
    public bool[] isInit;

    /// <summary>
    /// Number of diamond items per grid row. It is also the number of Diamond0..Diamond2 prefabs
    /// loaded, and each item takes its look from its column.
    /// </summary>
    public const int MaxColumnNum = 3;

    public static bool isRedPointNeedShow = true;

    /// <summary>
    /// Stays false until Start finishes, so toggle events raised during startup only show or hide
    /// views without refreshing them.
    /// </summary>
    private bool isStart = false;
    private static GameObject StoreCheckWindow = null;
    private EventHandle m_eventHandle;

    //Sprite
    private Sprite GoldBack;
    private Sprite DiamondBack;

    private Color32 GoldColor;
    private Color32 DiamondColor;

    // Diamond
    public GameObject SureExChangeWindow;
    public GameObject NotEnoughDiamWindow;
    public GameObject OverEXChangeWindow;
    private uint DiamNum;
    private uint WawabiForDiam;

    void Start()
    {
        Debug.Log("Stroe Start()!!!");
        isStart = false;

        GameNet.GlobalUserInfo info = GameNet.GlobalUserInfo.GetInstance();
        GameNet.tagGlobalUserData globalUserData = info.GetGlobalUserData();

        GoldBack = Resources.Load<Sprite>("UI/Store/Sprite/YellowBack");
        DiamondBack = Resources.Load<Sprite>("UI/Store/Sprite/BlueBack");

        GoldColor = new Color32(66, 45, 5, 255);
        DiamondColor = new Color32(7, 31, 84, 255);

        // Only a tab that is on and not yet initialized is refreshed. Tab 0 is wawabi and tab 1 is
        // diamond; any other index is only marked as initialized.
        for (int i = 0;i < StoreToggles.Length;i ++)
        {
            if(StoreToggles[i].isOn && !isInit[i])
            {
                switch (i)
                {
                    case 0:
                        RefreshWawabiWind();
                        break;
                    case 1:
                        RefreshDiamonWind();
                        break;
                }
                isInit[i] = true;
            }
        }
        isStart = true;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        StoreCheckWindow = null;
    }

    public void ToggleValueChange(bool isOn)
    {
        // Calls with isOn false are ignored. A true call re-syncs every view with its toggle, so
        // one pass both hides the old tab and shows and refreshes the new one.
        if (isOn)
        {
            for (int i = 0; i < StoreToggles.Length; i++)
            {
                if (StoreToggles[i].isOn)
                {
                    StoreViews[i].SetActive(true);
                    if (isStart)
                    {
                        switch (i)
                        {
                            case 0:
                                RefreshWawabiWind();
                                break;
                            case 1:
                                RefreshDiamonWind();
                                break;
                        }
                    }
                }
                else
                {
                    StoreViews[i].SetActive(false);
                }
            }
        }
    }

    // 刷新钻石
    private void RefreshDiamonWind()
    {
        GameNet.GlobalUserInfo info = GameNet.GlobalUserInfo.GetInstance();
        GameObject StoreObj = m_Canvas.transform.Find("Window/StoreWindow").gameObject;
        GameObject Content = StoreObj.transform.Find("DiamondView/Viewport/Content").gameObject;
        GameObject Bar = Resources.Load("UI/Store/Prefabs/Bar_Diamond") as GameObject;

        GameObject[] DiamondItem = new GameObject[MaxColumnNum];

        GameObject[] CardItem = new GameObject[2]; //月卡，周卡只有两种

        for (int i = 0; i < MaxColumnNum; i++)
        {
            DiamondItem[i] = Resources.Load("UI/Store/Prefabs/Diamond" + i) as GameObject;
        }

        // The height is one row block (200 plus bar height plus item height) for each started row
        // of three items. For example, 7 items give ceil(7/3.0) = 3 rows; with a bar of 40 and an
        // item of 260 the height is (200+40+260)*3 = 1500.
        Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, (200 + Bar.transform.rectTransform().rect.height + DiamondItem[0].transform.rectTransform().rect.height) * (float)Math.Ceiling(info.m_DiamondItemInfoList.Count / 3.0));
        Content.transform.localPosition = new Vector3(0, 0, 0);

        // The two card entries already exist under Content by name. Index 0 is the week card and
        // index 1 the month card, matching the order of m_DiamondCardInfoDetailList.
        CardItem[0] = Content.transform.Find("WeekCard").gameObject;
        CardItem[1] = Content.transform.Find("MonthCard").gameObject;

        bool isBuyAll = false;
        for (int m = 0; m < info.m_DiamondCardInfoDetailList.Count; m++)
        {
            // Detail entries beyond the two card slots are ignored.
            if(m >= CardItem.Length)
            {
                break;
            }

            int ImmediatelyNum = info.m_DiamondCardInfoDetailList[m].DiamondImmediatelyNum;
            int DailyNum = info.m_DiamondCardInfoDetailList[m].DailyDiamondNum;
            int TotalNum = info.m_DiamondCardInfoDetailList[m].TotalDiamondNum;

            // The card's position is captured now so the tip window opened by the click handler
            // can be placed 50 units below the card.
            Vector2 anchoredPosition = CardItem[m].transform.rectTransform().anchoredPosition;

            int day = 0;
            // Card 0 shows a 7-day term and card 1 a 30-day term in the tip.
            switch (m)
            {
                case 0:
                    day = 7;
                    break;
                case 1:
                    day = 30;
                    break;
            }

            if(isBuyAll)
            {
                CardItem[m].transform.Find("Back/Title").GetComponent<Text>().text = string.Empty;
                CardItem[m].transform.Find("Back/Image").GetComponent<Button>().onClick.RemoveAllListeners();
            }
            else
            {
                // Listeners are removed before adding because this method runs on every activation
                // of the tab. Otherwise one click would fire one handler per past refresh.
                CardItem[m].transform.Find("Back/Image").GetComponent<Button>().onClick.RemoveAllListeners();
                CardItem[m].transform.Find("Back/Image").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameObject CardWindow = StoreObj.transform.Find("DiamondView/DiamondCardTip/CardWindow").gameObject;
                    CardWindow.transform.parent.gameObject.SetActive(true);

                    CardWindow.transform.rectTransform().anchoredPosition = anchoredPosition + new Vector2(0, -50);

                    CardWindow.transform.Find("Function").GetComponent<Text>().text = string.Format("<color=#87C855FF>功能：</color><color=#FFFFFFFF>立即获得{0}钻，每天再获得{1}钻，总共{2}钻</color>", ImmediatelyNum, DailyNum, TotalNum);
                    CardWindow.transform.Find("Date").GetComponent<Text>().text = string.Format("<color=#87C855FF>时效：</color><color=#FFFFFFFF>{0}天</color>", day);
                    CardWindow.transform.Find("Notice").GetComponent<Text>().text = string.Format("<color=#87C855FF>备注：</color><color=red>在拥有期间不可重复购买</color>", day);
                    
                });
            }

            CardItem[m].transform.Find("Back/Button/DiamondCount").GetComponent<Text>().text = "￥" + info.m_DiamondCardInfoDetailList[m].Price;


            // The loop variable is copied because a for-loop variable is shared by all closures.
            // Capturing m directly would make every button use the value m holds after the loop
            // ends.
            int cardIdx = m;
            CardItem[m].transform.Find("Back/Button").GetComponent<Button>().onClick.RemoveAllListeners();
            CardItem[m].transform.Find("Back/Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                buyDiamondCard(cardIdx);
            });
        }

        // The ownership flags in user data override what the loop set: the price label is replaced
        // and the button is disabled, so an owned card can't be bought again.
        if(info.GetGlobalUserData().isBuyWeekCard)
        {
            CardItem[0].transform.Find("Back/Button/DiamondCount").GetComponent<Text>().text = "已购买";
            CardItem[0].transform.Find("Back/Button").GetComponent<Button>().onClick.RemoveAllListeners();
            CardItem[0].transform.Find("Back/Button").GetComponent<Button>().interactable = false;
        }
        if (info.GetGlobalUserData().isBuyMonthCard)
        {
            CardItem[1].transform.Find("Back/Button/DiamondCount").GetComponent<Text>().text = "已购买";
            CardItem[1].transform.Find("Back/Button").GetComponent<Button>().onClick.RemoveAllListeners();
            CardItem[1].transform.Find("Back/Button").GetComponent<Button>().interactable = false;
        }


        for (int i = 0; i < info.m_DiamondItemInfoList.Count; i++)
        {
            int nItemIdx = i;
            // Items fill rows of three from left to right. For example, i = 4 gives row 1, column
            // 1, so it uses prefab Diamond1 and sits one row block below the first row.
            int nRow = i / MaxColumnNum;
            int nColumn = i % MaxColumnNum;

            // A bar is created once per row, at column 0. The name check lets later refreshes
            // reuse it instead of stacking copies.
            if ((nColumn == 0) && Content.transform.Find("Bar" + nRow) == null)
            {
                GameObject objBar = GameObject.Instantiate(Bar);
                objBar.transform.SetParent(Content.transform, false);
                objBar.name = "Bar" + nRow;
                objBar.transform.localPosition = new Vector3(objBar.transform.localPosition.x, objBar.transform.localPosition.y - nRow * (objBar.transform.rectTransform().rect.height + DiamondItem[nColumn].transform.rectTransform().rect.height), 0);
                objBar.SetActive(true);
            }

            GameObject objDiamondItem;
            // Items are found by the name Diamond{i} and are only instantiated on the first
            // refresh; after that, existing items only get new text, a new sprite and a new
            // listener. Each new item is shifted down by its row number times (bar height + item
            // height) from the prefab's own position.
            if (Content.transform.Find("Diamond" + i) == null)
            {
                objDiamondItem = GameObject.Instantiate(DiamondItem[nColumn]);
                objDiamondItem.transform.SetParent(Content.transform, false);
                objDiamondItem.name = "Diamond" + i;
                objDiamondItem.transform.localPosition = new Vector3(objDiamondItem.transform.localPosition.x, objDiamondItem.transform.localPosition.y - nRow * (Bar.transform.rectTransform().rect.height + DiamondItem[nColumn].transform.rectTransform().rect.height), 0);
            }
            else
            {
                objDiamondItem = Content.transform.Find("Diamond" + i).gameObject;
            }

            Transform Title = objDiamondItem.transform.Find("Back/Title");
            if (Title != null)
            {
                // The title shows Price*10 diamonds as the base amount; for example, a price of 6
                // reads 60.
                Title.GetComponent<Text>().text = (info.m_DiamondItemInfoList[i].Price * 10) + "钻";
            }

            Transform trAdd = objDiamondItem.transform.Find("Back/Add");
            if (trAdd != null)
            {
                // The bonus is Num minus the base amount. With price 6 and Num 66 it shows 6
                // extra. The label is hidden when Num equals the base, meaning there is no bonus.
                trAdd.GetComponent<Text>().text = "再送" + (info.m_DiamondItemInfoList[i].Num - (info.m_DiamondItemInfoList[i].Price * 10)) + "钻";
                if (info.m_DiamondItemInfoList[i].Num == (info.m_DiamondItemInfoList[i].Price * 10))
                {
                    trAdd.gameObject.SetActive(false);
                }
                else
                {
                    trAdd.gameObject.SetActive(true);
                }
            }

            Transform DiamondCount = objDiamondItem.transform.Find("Back/Button/DiamondCount");
            if (DiamondCount != null)
            {
                DiamondCount.GetComponent<Text>().text = "￥" + info.m_DiamondItemInfoList[i].Price;
                
            }

            Transform Image = objDiamondItem.transform.Find("Back/Image");
            if (Image != null)
            {
                // The icon sprite is chosen by item index, not by column, so each item needs its
                // own Diamond{i} sprite; Resources.Load gives null when none exists.
                Image.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Store/Money/Diamond" + i);
            }

            Transform trBtn = objDiamondItem.transform.Find("Back/Button");
            if (trBtn != null)
            {
                // Cleared first for the same reason as the card buttons. nItemIdx is a
                // per-iteration copy, so each button keeps its own index.
                trBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                trBtn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    
                    Debug.LogError("RefreshDiamonWind MakeSure onClick: nItemIdx=" + nItemIdx);
                    buyProduct(nItemIdx);
                });
            }
        }

    }

    // 刷新娃娃
    private void RefreshWawabiWind()
    {
        WawabiView.SetActive(true);
    }


    //购买相关处理
    private void buyProduct(int iapID)
    {
        // The first EventHandle found in the scene is cached here, and all three buy methods reuse
        // it.
        if (m_eventHandle == null)
        {
            m_eventHandle = GameObject.FindObjectOfType<EventHandle>();
        }

        // The index passes through unchanged; for diamonds it is the item's position in
        // m_DiamondItemInfoList.
        m_eventHandle.onPay(iapID, EventHandle.ProductType.Diamond);
    }

    //购买娃娃
    public void buyWawabiProduct(int iapID)
    {
        if (m_eventHandle == null)
        {
            m_eventHandle = GameObject.FindObjectOfType<EventHandle>();
        }

        m_eventHandle.onPay(iapID, EventHandle.ProductType.Wawabi);
    }

    //购买礼包
    private void buyDiamondCard(int iapID)
    {
        if (m_eventHandle == null)
        {
            m_eventHandle = GameObject.FindObjectOfType<EventHandle>();
        }

        // cardIdx is 0 for the week card and 1 for the month card, and it is forwarded as a
        // DiamondCard purchase.
        m_eventHandle.onPay(iapID, EventHandle.ProductType.DiamondCard);
    }

    //商店窗口显示钻石页
    public void ShowWinForDiamond()
    {
        // Every toggle is switched off first, and then index 1 is switched on. The explicit
        // ToggleValueChange(true) then syncs the views, and refreshes the tab once Start has run.
        // This needs at least two toggles.
        for(int i = 0;i < StoreToggles.Length;i ++)
        {
            StoreToggles[i].isOn = false;
        }

        StoreToggles[1].isOn = true;
        ToggleValueChange(true);
    }

    //娃娃页
    public void ShowWinForWawabi()
    {
        // Same sequence as the diamond page, but it turns on toggle 0.
        for (int i = 0; i < StoreToggles.Length; i++)
        {
            StoreToggles[i].isOn = false;
        }

        StoreToggles[0].isOn = true;
        ToggleValueChange(true);
    }

}
