/*
 * Builds the puzzle-exchange list. It reads the user's puzzle count from the global user data,
 * then makes one row for each entry of HNGameManager.Activities.CollectPuzzleList. The first time,
 * each row is cloned from Prefab under Content; after that, rows are found again by their index
 * name and reused. Award visuals are filled only when a row is created, but the exchange button
 * state is recomputed on every pass from ownership bitmasks and the puzzle count. Start does the
 * first build and OnEnable rebuilds on later activations, so reopening the window refreshes the
 * buttons. An enabled button sends its row index to the network layer through Exchange.
 */
using UnityEngine;
using UnityEngine.UI;
using GameNet;

public class CollectPuzzleWindow : MonoBehaviour
{
    /// <summary>
    /// Row template. Its size and anchored position set the spacing and origin of every cloned row,
    /// and its button text colors are the defaults restored on exchangeable rows.
    /// </summary>
    public GameObject Prefab;
    /// <summary>
    /// Parent of the cloned rows; its height is resized on each build to fit the whole list.
    /// </summary>
    public GameObject Content;

    /// <summary>
    /// Static, so every instance shares it. It stays false until the first Start, so the OnEnable
    /// call that comes before Start does not build the list a second time.
    /// </summary>
    static bool isStart = false;

    static CollectPuzzleWindow _instance;
    /// <summary>
    /// Finds the window in the scene on first access and caches it; it stays null while no such
    /// component exists.
    /// </summary>
    public static CollectPuzzleWindow Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<CollectPuzzleWindow>();
            }
            return _instance;
        }
    }

    // Use this for initialization
    private void Start()
    {
        ContentInit();
        isStart = true;
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnEnable()
    {
        // Unity calls OnEnable before Start on the first activation, so this guard leaves the
        // first build to Start and refreshes only on later re-enables.
        if (isStart)
        {
            ContentInit();
        }
    }

    public void ContentInit()
    {
        GlobalUserInfo info = GlobalUserInfo.GetInstance();
        tagGlobalUserData pUserData = info.GetGlobalUserData();

        transform.Find("ActivityIntroduction/PuzzleCount").GetComponent<Text>().text = string.Format("拥有   :{0}", pUserData.dwPuzzle);

        GameObject _prefab = null;
        Text _exchangeValue = null, _text = null;
        float _width = Prefab.transform.rectTransform().rect.width;
        // Row pitch is the template height plus 20 units of gap; with a 100-unit template, row 2
        // sits 240 units below the template position.
        float _height = Prefab.transform.rectTransform().rect.height + 20;
        // Sizes the scroll content to entry count times pitch so every row fits; for example, 5
        // entries at a 120 pitch give 600.
        Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, HNGameManager.Activities.CollectPuzzleList.Count * _height);
        GameObject go;
        for (int i = 0; i < HNGameManager.Activities.CollectPuzzleList.Count; i++)
        {
            // Rows are named by their list index, so a child with this name means the row was
            // built on an earlier pass and only its button needs refreshing.
            if (Content.transform.Find(i + "") == null)
            {
                go = GameObject.Instantiate(Prefab, Content.transform);
                go.name = i + "";
                go.transform.rectTransform().anchoredPosition = Prefab.transform.rectTransform().anchoredPosition + new Vector2(0, -i * _height);

                _exchangeValue = go.transform.Find("Puzzle/Text").GetComponent<Text>();
                _exchangeValue.text = HNGameManager.Activities.CollectPuzzleList[i].ExchangeValue.ToString();
                // AwardType picks which widget under BackGround is filled and shown. Counted types
                // show AwardNum as an amount, while item types use AwardNum as an index into the
                // matching HNGameManager list for the name and sprite.
                switch ((Store.StoreGoodsType)HNGameManager.Activities.CollectPuzzleList[i].AwardType)
                {
                    case Store.StoreGoodsType.Gold:
                        _text = go.transform.Find("BackGround/GoldObj/Text").GetComponent<Text>();
                        _text.text = HNGameManager.Activities.CollectPuzzleList[i].AwardNum.ToString();
                        _text.transform.parent.gameObject.SetActive(true);
                        break;
                    case Store.StoreGoodsType.Diamond:
                        _text = go.transform.Find("BackGround/DiamondObj/Text").GetComponent<Text>();
                        _text.text = HNGameManager.Activities.CollectPuzzleList[i].AwardNum.ToString();
                        _text.transform.parent.gameObject.SetActive(true);
                        break;
                    case Store.StoreGoodsType.EggCoin:
                        _text = go.transform.Find("BackGround/CardObj/Text").GetComponent<Text>();
                        _text.text = HNGameManager.Activities.CollectPuzzleList[i].AwardNum.ToString();
                        _text.transform.parent.gameObject.SetActive(true);
                        break;
                    case Store.StoreGoodsType.TaggerModel:
                        _text = go.transform.Find("BackGround/TaggerModelObj/Text").GetComponent<Text>();
                        _text.text = HNGameManager.listTagger[HNGameManager.Activities.CollectPuzzleList[i].AwardNum].Name;
                        _text.transform.parent.transform.Find("Sprite").GetComponent<Image>().sprite = AssetManager.Load<Sprite>("UI/TaggerSprite/" + HNGameManager.listTagger[HNGameManager.Activities.CollectPuzzleList[i].AwardNum].FileName, "");
                        _text.transform.parent.gameObject.SetActive(true);
                        break;
                    case Store.StoreGoodsType.Effect:
                        _text = go.transform.Find("BackGround/EffectObj/Text").GetComponent<Text>();
                        _text.text = HNGameManager.listEffect[HNGameManager.Activities.CollectPuzzleList[i].AwardNum].Name;
                        _text.transform.parent.transform.Find("Sprite").GetComponent<Image>().sprite = AssetManager.Load<Sprite>("UI/Store/" + HNGameManager.listEffect[HNGameManager.Activities.CollectPuzzleList[i].AwardNum].Path, "");
                        _text.transform.parent.gameObject.SetActive(true);
                        break;
                    case Store.StoreGoodsType.HiderThrowObject:
                        _text = go.transform.Find("BackGround/HideThrowObject/Text").GetComponent<Text>();
                        _text.text = HNGameManager.listHiderThrow[HNGameManager.Activities.CollectPuzzleList[i].AwardNum].Name;
                        _text.transform.parent.transform.Find("Sprite").GetComponent<Image>().sprite = AssetManager.Load<Sprite>("UI/Store/" + HNGameManager.listHiderThrow[HNGameManager.Activities.CollectPuzzleList[i].AwardNum].Path, "");
                        _text.transform.parent.gameObject.SetActive(true);
                        break;
                }
            }
            else
            {
                // Reused rows keep the award visuals set when they were built; only the button
                // below is redone.
                go = Content.transform.Find(i + "").gameObject;
            }
            // Copied on each iteration because the lambda below would otherwise capture the shared
            // loop variable, and every button would send the last index.
            byte index = (byte)i;
            // Cleared first so a reused row does not gain another handler on each rebuild.
            go.transform.Find("ExchangeButton").GetComponent<Button>().onClick.RemoveAllListeners();
            bool isOwning = false;
            // Ownership is kept as bit sets in 32-bit words; for example, AwardNum 37 gives word
            // 1, bit 5, mask 32.
            ushort wordIndex = (ushort)(HNGameManager.Activities.CollectPuzzleList[i].AwardNum / 32);
            ushort bitIndex = (ushort)(HNGameManager.Activities.CollectPuzzleList[i].AwardNum % 32);
            uint bitMask = (uint)1 << bitIndex;
            switch ((Store.StoreGoodsType)HNGameManager.Activities.CollectPuzzleList[i].AwardType)
            {
                case Store.StoreGoodsType.TaggerModel:
                    // The word is read only when wordIndex is at most the item count divided by
                    // 32; with 40 items, that allows words 0 and 1. Award types other than these
                    // three leave isOwning false.
                    if (wordIndex <= HNGameManager.listTagger.Count / 32)
                    {
                        if ((pUserData.dwTaggerModelIndexs[wordIndex] & bitMask) > 0)
                        {
                            isOwning = true;
                        }
                    }
                    break;
                case Store.StoreGoodsType.Effect:
                    if (wordIndex <= HNGameManager.listEffect.Count / 32)
                    {
                        if ((pUserData.dwEffectIndexs[wordIndex] & bitMask) > 0)
                        {
                            isOwning = true;
                        }
                    }
                    break;
                case Store.StoreGoodsType.HiderThrowObject:
                    if (wordIndex <= HNGameManager.listHiderThrow.Count / 32)
                    {
                        if ((pUserData.dwHiderThrowIndexs[wordIndex] & bitMask) > 0)
                        {
                            isOwning = true;
                        }
                    }
                    break;
            }
            // An owned item takes priority over the puzzle count: its button is greyed and
            // disabled even when enough puzzles are held.
            if (isOwning)
            {
                go.transform.Find("ExchangeButton").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/MovableWindows/CircleBtn2");
                go.transform.Find("ExchangeButton/Text").GetComponent<Text>().text = "已拥有";
                go.transform.Find("ExchangeButton/Text").GetComponent<Text>().color = new Color32(65, 84, 109, 255);
                go.transform.Find("ExchangeButton/Text").GetComponent<Shadow>().effectColor = new Color32(5, 20, 35, 200);
                go.transform.Find("ExchangeButton").GetComponent<Button>().enabled = false;
            }
            else if (pUserData.dwPuzzle >= HNGameManager.Activities.CollectPuzzleList[i].ExchangeValue)
            {
                // Exchangeable state. The text color and shadow are copied back from the template
                // to undo grey styling left on this row by an earlier pass.
                go.transform.Find("ExchangeButton").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/MovableWindows/CircleBtn1");
                go.transform.Find("ExchangeButton/Text").GetComponent<Text>().text = "兑换";
                go.transform.Find("ExchangeButton/Text").GetComponent<Text>().color = Prefab.transform.Find("ExchangeButton/Text").GetComponent<Text>().color;
                go.transform.Find("ExchangeButton/Text").GetComponent<Shadow>().effectColor = Prefab.transform.Find("ExchangeButton/Text").GetComponent<Shadow>().effectColor;
                go.transform.Find("ExchangeButton").GetComponent<Button>().enabled = true;
                go.transform.Find("ExchangeButton").GetComponent<Button>().onClick.AddListener(() => Exchange(index));
            }
            else
            {
                // Not enough puzzles: the same greyed, disabled styling as the owned state, with a
                // different label.
                go.transform.Find("ExchangeButton").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/MovableWindows/CircleBtn2");
                go.transform.Find("ExchangeButton/Text").GetComponent<Text>().text = "碎片不足";
                go.transform.Find("ExchangeButton/Text").GetComponent<Text>().color = new Color32(65, 84, 109, 255);
                go.transform.Find("ExchangeButton/Text").GetComponent<Shadow>().effectColor = new Color32(5, 20, 35, 200);
                go.transform.Find("ExchangeButton").GetComponent<Button>().enabled = false;
            }
            go.SetActive(true);
        }
        // Resets the content offset, which scrolls the list back to its top after each build.
        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Sends the row index, narrowed to a byte, to the network user-info singleton. Only rows whose
    /// item is not owned and whose ExchangeValue is covered by the puzzle count have a button wired
    /// to this.
    /// </summary>
    public void Exchange(byte index)
    {
        GameNet.UserInfo.getInstance().PuzzleExchange(index);
    }
}
