/*
 * Shows the first-recharge reward tiers from HNGameManager.Activities.FirstRechargeList as a
 * vertical list of rows cloned from RechargeAwardObj under Content. Each row shows its recharge
 * target, the progress toward it and its rewards. Start asks the network layer for completion data
 * and marks the component started; the list itself is built by ContentInit on later OnEnable
 * calls. Update watches the global user data and, once the recharge query has succeeded, sets a
 * completion bit for each tier the recharged amount reaches. Each row's button reflects the
 * received bits and the amount, and an enabled button forwards its tier index to
 * ReceiveLevelAward.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class FirstRechargeAward : MonoBehaviour
{
    /// <summary>
    /// Row template. Its height fixes the row pitch, and its button text colors are restored on
    /// claimable rows.
    /// </summary>
    public GameObject RechargeAwardObj;
    public GameObject Content;

    /// <summary>
    /// Static and shared by all instances. It is set in Start, so only OnEnable calls after the
    /// first Start rebuild the list.
    /// </summary>
    static bool isStart = false;

    static FirstRechargeAward _instance;
    /// <summary>
    /// Compared with the user's lAmount in Update to decide whether the tier bits are recomputed.
    /// </summary>
    long amount = 0;
    /// <summary>
    /// Finds the component in the scene on first call and caches it; it returns null while none
    /// exists.
    /// </summary>
    public static FirstRechargeAward GetInstance()
    {
        if (_instance == null)
        {
            _instance = GameObject.FindObjectOfType<FirstRechargeAward>();
        }
        return _instance;
    }

    // Use this for initialization
    void Start()
    {
        // Requests completion data with argument 3; the list is not built here, only flagged as
        // started.
        GameNet.UserInfo.getInstance().QueryCompleteDegree(3);
        isStart = true;
    }

    // Update is called once per frame
    void Update()
    {
        GameNet.GlobalUserInfo info = GameNet.GlobalUserInfo.GetInstance();
        GameNet.tagGlobalUserData pUserData = info.GetGlobalUserData();
        // Runs every frame, but acts only after FirstRechargeQuerySuccess is set and while lAmount
        // differs from amount.
        if (pUserData.FirstRechargeQuerySuccess && amount != pUserData.lAmount)
        {
            for (int i = 0; i < HNGameManager.Activities.FirstRechargeList.Count; i++)
            {
                // Sets bit i for every tier whose RechargeValue is met; for example, an amount of
                // 50 against tiers 6, 30 and 68 sets bits 0 and 1, giving 3. Bits are only added
                // here, never cleared.
                if (pUserData.lAmount >= HNGameManager.Activities.FirstRechargeList[i].RechargeValue)
                {
                    pUserData.dwCompleteFirstRecharge |= (((uint)1) << i);
                }
            }
        }
    }

    private void OnEnable()
    {
        // Skips the first OnEnable, which Unity runs before Start; later activations rebuild from
        // the current data.
        if (isStart == true)
        {
            ContentInit();
        }
    }

    public void ContentInit()
    {
        GameNet.GlobalUserInfo info = GameNet.GlobalUserInfo.GetInstance();
        GameNet.tagGlobalUserData pUserData = info.GetGlobalUserData();

        GameObject _prefab = null;
        Text _text = null;
        Text _awardGold = null, _awardCard = null, _awardDiamond = null;
        Text _completeDegree = null;
        GameObject _special = null;
        Text _specialDes = null;
        float _width = RechargeAwardObj.transform.rectTransform().rect.width;
        // Row pitch is the template height plus 10 units of gap.
        float _height = RechargeAwardObj.transform.rectTransform().rect.height + 10;
        // Counts the rows placed in the list; it sets the content height at the end.
        int showNum = 0;
        for(int i = 0; i < HNGameManager.Activities.FirstRechargeList.Count; i++)
        {

            GameObject go;
            // Rows are named by tier index, so a missing child means this tier has not been built
            // yet.
            if(Content.transform.Find(i + "") == null)
            {
                // Unless all tiers are opened, rows past index 2 are revealed only two tiers ahead
                // of progress: tier i is built once the amount reaches tier i-2. With tiers 6, 30,
                // 68, 128, 328 and an amount of 50, tier 3 passes (50 ≥ 30) and tier 4 ends the
                // loop (50 < 68), so tiers 0–3 show. The check runs only for rows not yet built,
                // so rows already built are kept.
                if (pUserData.bIsOpenAllRechargeActivity == false && i > 2 && pUserData.lAmount < HNGameManager.Activities.FirstRechargeList[i - 2].RechargeValue)
                {
                    break;
                }
                go = GameObject.Instantiate(RechargeAwardObj, Content.transform);
                go.name = i + "";
                // Places each row its index times the pitch below the template position.
                go.transform.rectTransform().anchoredPosition = RechargeAwardObj.transform.rectTransform().anchoredPosition + new Vector2(0, -i * _height);

                go.transform.Find("Titel/Text").GetComponent<Text>().text = string.Format("充值满<color=#FFE600>{0}</color>元", HNGameManager.Activities.FirstRechargeList[i].RechargeValue);

                _completeDegree = go.transform.Find("CompleteDegree").GetComponent<Text>();
                // Progress text is the recharged amount over the target, with the target part
                // colored through rich-text tags; for example, 50 against a 68 target reads 50/68.
                _completeDegree.text = string.Format("{0}<color=#FFE600>/{1}</color>", pUserData.lAmount, HNGameManager.Activities.FirstRechargeList[i].RechargeValue);

                _awardGold = go.transform.Find("BackGround/GoldObj/Text").GetComponent<Text>();
                // Each currency widget is shown only for a nonzero amount and hidden otherwise, so
                // a default left in the template does not show on the row.
                if(HNGameManager.Activities.FirstRechargeList[i].AwardGold != 0)
                {
                    _awardGold.text = HNGameManager.Activities.FirstRechargeList[i].AwardGold.ToString();
                    _awardGold.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    _awardGold.transform.parent.gameObject.SetActive(false);
                }

                _awardCard = go.transform.Find("BackGround/CardObj/Text").GetComponent<Text>();
                if(HNGameManager.Activities.FirstRechargeList[i].AwardCard != 0)
                {
                    _awardCard.text = HNGameManager.Activities.FirstRechargeList[i].AwardCard.ToString();
                    _awardCard.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    _awardCard.transform.parent.gameObject.SetActive(false);
                }

                _awardDiamond = go.transform.Find("BackGround/DiamondObj/Text").GetComponent<Text>();
                if (HNGameManager.Activities.FirstRechargeList[i].AwardDiamond != 0)
                {
                    _awardDiamond.text = HNGameManager.Activities.FirstRechargeList[i].AwardDiamond.ToString();
                    _awardDiamond.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    _awardDiamond.transform.parent.gameObject.SetActive(false);
                }

                _special = go.transform.Find("SpecialObj").gameObject;
                // An AwardOtherType of 0 means no special item. Otherwise, AwardOtherIndex indexes
                // the HNGameManager list for that type, which supplies the name and sprite.
                if (HNGameManager.Activities.FirstRechargeList[i].AwardOtherType != 0)
                {
                    int awardOtherIndex = HNGameManager.Activities.FirstRechargeList[i].AwardOtherIndex;
                    _specialDes = go.transform.Find("Limit").GetComponent<Text>();
                    // Image is switched on for every type before the switch; only the NameColor
                    // case hides it again and shows the color swatches instead.
                    _special.transform.Find("Image").gameObject.SetActive(true);
                    switch ((Store.StoreGoodsType)HNGameManager.Activities.FirstRechargeList[i].AwardOtherType)
                    {
                        case Store.StoreGoodsType.TaggerModel:
                            _specialDes.text = "角色:" + HNGameManager.listTagger[awardOtherIndex].Name;
                            _special.transform.Find("Image").GetComponent<Image>().sprite = AssetManager.Load<Sprite>("UI/Store/Sprite/" + HNGameManager.listTagger[awardOtherIndex].FileName, "");
                            _special.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                            break;
                        case Store.StoreGoodsType.Effect:
                            _specialDes.text = "特效:" + HNGameManager.listEffect[awardOtherIndex].Name;
                            // Sprite paths drop the list entry's folder prefix and load from a
                            // sprite folder under UI/Store. Size and offset are fixed for each
                            // type, or taken from the sprite's native size.
                            _special.transform.Find("Image").GetComponent<Image>().sprite = AssetManager.Load<Sprite>("UI/Store/EffectSprite/" + HNGameManager.listEffect[awardOtherIndex].Path.Replace("Effect_Prefabs/", ""), "");
                            _special.transform.Find("Image").rectTransform().anchoredPosition = new Vector2(0, 10);
                            _special.transform.Find("Image").rectTransform().sizeDelta = new Vector2(193, 193);
                            break;
                        case Store.StoreGoodsType.HiderThrowObject:
                            _specialDes.text = "皮弹:" + HNGameManager.listHiderThrow[awardOtherIndex].Name;
                            _special.transform.Find("Image").GetComponent<Image>().sprite = AssetManager.Load<Sprite>("UI/Store/HiderThrowSprite/" + HNGameManager.listHiderThrow[awardOtherIndex].Path.Replace("HiderThrowObject/", ""), "");
                            _special.transform.Find("Image").rectTransform().anchoredPosition = Vector2.zero;
                            _special.transform.Find("Image").rectTransform().sizeDelta = new Vector2(255, 255);
                            break;
                        case Store.StoreGoodsType.Ghost:
                            _specialDes.text = "幽灵:" + HNGameManager.listGhost[awardOtherIndex].Name;
                            _special.transform.Find("Image").GetComponent<Image>().sprite = AssetManager.Load<Sprite>("UI/Store/GhostSprite/" + HNGameManager.listGhost[awardOtherIndex].Path.Replace("GhostPrefabs/", ""), "");
                            _special.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                            _special.transform.Find("Image").rectTransform().anchoredPosition = new Vector2(-5, 9);
                            break;
                        case Store.StoreGoodsType.NameColor:
                            _specialDes.text = "昵称:" + HNGameManager.listPersonalityColors[awardOtherIndex].ColorName;
                            _special.transform.Find("NameColor/Cans").GetComponent<Image>().color = HNGameManager.listPersonalityColors[awardOtherIndex].NickNameColor;
                            _special.transform.Find("NameColor/Paint").GetComponent<Image>().color = HNGameManager.listPersonalityColors[awardOtherIndex].NickNameColor;
                            _special.transform.Find("NameColor").gameObject.SetActive(true);
                            _special.transform.Find("Image").gameObject.SetActive(false);
                            break;
                    }
                    _special.SetActive(true);
                }
                else
                {
                    _special.SetActive(false);
                }
            }
            else
            {
                // Reused rows keep their award widgets and only get their progress text refreshed,
                // because the amount may have changed.
                go = Content.transform.Find(i + "").gameObject;
                _completeDegree = go.transform.Find("CompleteDegree").GetComponent<Text>();
                _completeDegree.text = string.Format("{0}<color=#FFE600>/{1}</color>", pUserData.lAmount, HNGameManager.Activities.FirstRechargeList[i].RechargeValue);
            }
            // Counted after the break check, so the height covers exactly the rows processed.
            showNum++;
            // Copied on each iteration so each button lambda captures its own tier, not the shared
            // loop variable.
            int index = i;
            // Cleared so reused rows do not collect duplicate claim handlers.
            go.transform.Find("ReceiveBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            // Bit i of dwReceiveFirstRecharge marks tier i as already claimed. This state
            // overrides the amount, shows full progress and disables the button.
            if (((pUserData.dwReceiveFirstRecharge >> i) & 1) == 1)
            {
                _completeDegree.text = HNGameManager.Activities.FirstRechargeList[i].RechargeValue + "/" + HNGameManager.Activities.FirstRechargeList[i].RechargeValue;
                go.transform.Find("ReceiveBtn").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/MovableWindows/CircleBtn3");
                go.transform.Find("ReceiveBtn/Text").GetComponent<Text>().text = "已完成";
                go.transform.Find("ReceiveBtn/Text").GetComponent<Text>().color = new Color32(200, 212, 236, 255);
                go.transform.Find("ReceiveBtn/Text").GetComponent<Shadow>().effectColor = new Color32(21, 41, 98, 200);
                go.transform.Find("ReceiveBtn").GetComponent<Button>().enabled = false;
            }
            else if (pUserData.lAmount >= HNGameManager.Activities.FirstRechargeList[i].RechargeValue)
            {
                // Target reached but not yet claimed: progress shows target/target rather than an
                // amount above the target, and the button gets the claim handler.
                _completeDegree.text = HNGameManager.Activities.FirstRechargeList[i].RechargeValue + "/" + HNGameManager.Activities.FirstRechargeList[i].RechargeValue;
                go.transform.Find("ReceiveBtn").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/MovableWindows/CircleBtn1");
                go.transform.Find("ReceiveBtn/Text").GetComponent<Text>().text = "领取";
                go.transform.Find("ReceiveBtn/Text").GetComponent<Text>().color = RechargeAwardObj.transform.Find("ReceiveBtn/Text").GetComponent<Text>().color;
                go.transform.Find("ReceiveBtn/Text").GetComponent<Shadow>().effectColor = RechargeAwardObj.transform.Find("ReceiveBtn/Text").GetComponent<Shadow>().effectColor;
                go.transform.Find("ReceiveBtn").GetComponent<Button>().enabled = true;
                go.transform.Find("ReceiveBtn").GetComponent<Button>().onClick.AddListener(() => ReceiveLevelAward(index));
            }
            else
            {
                // Target not reached: the button is greyed and disabled, and the amount/target
                // progress text set above stays.
                go.transform.Find("ReceiveBtn").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/MovableWindows/CircleBtn2");
                go.transform.Find("ReceiveBtn/Text").GetComponent<Text>().text = "未完成";
                go.transform.Find("ReceiveBtn/Text").GetComponent<Text>().color = new Color32(65, 84, 109, 255);
                go.transform.Find("ReceiveBtn/Text").GetComponent<Shadow>().effectColor = new Color32(5, 20, 35, 200);
                go.transform.Find("ReceiveBtn").GetComponent<Button>().enabled = false;
            }
            go.SetActive(true);
        }
        // Content height is rows shown times pitch; for example, 4 rows at a 110 pitch give 440.
        Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, showNum * _height);
    }

    /// <summary>
    /// Forwards the tier index, narrowed to a byte, together with the FirstRecharge award id. Only
    /// rows whose amount reaches the target and whose received bit is clear have a button wired to
    /// this.
    /// </summary>
    public void ReceiveLevelAward(int index)
    {
        GameNet.UserInfo.getInstance().ReceiveLevelUpAward(GameNet.UserAwardId.FirstRecharge, (byte)index);
    }
}
