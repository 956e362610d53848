/*
 * Runs the help viewer. Each GoTo...Operation button loads one category's sprites from Resources
 * on first use, makes it the current set and calls InitContent, which resets to the first page and
 * shows the panel. The arrow buttons page through the set with wraparound, and RefreshContent
 * draws the page and its row of dots. GoToFreeMatch and GoToSingleMatch reuse the tip window owned
 * by CreateOrJoinRoom to confirm before starting public matchmaking or a game against the
 * computer.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpSystem : MonoBehaviour {

    public GameObject HelpContent;
    private Image Img;
    private GameObject Circles;
    private GameObject LeftButton;
    private GameObject RightButton;

    private Sprite[] BallSpr;
    private Sprite[] EggSpr;
    private Sprite[] GameSpr;
    private Sprite[] GrounpSpr;
    private Sprite[] MVPSpr;
    private Sprite[] SkillSpr;

    /// <summary>
    /// Points at whichever category was opened last, and all paging works on it.
    /// </summary>
    private Sprite[] CurSpr;
    private Sprite PointTrue;
    private Sprite PointFalse;

    private int currentPage;
    /// <summary>
    /// Set from CurSpr.Length in InitContent, so paging relies on a category having been opened
    /// first.
    /// </summary>
    private int SumPageCount;
    // Use this for initialization
    void Start () {
        Img = this.HelpContent.transform.Find("Content_Unit/Image").GetComponent<Image>();
        Circles = this.HelpContent.transform.Find("Content_Unit/Circles").gameObject;
        PointTrue = Resources.Load<Sprite>("UI/HelpContent/PointTrue");
        PointFalse = Resources.Load<Sprite>("UI/HelpContent/PointFalse");
        LeftButton = this.HelpContent.transform.Find("Content_Unit/LeftBtn").gameObject;
        RightButton = this.HelpContent.transform.Find("Content_Unit/RightBtn").gameObject;
        // On that device both arrows move 120 units in from their sides and keep their height.
        if (DeviceGeneration.isiPhoneX)
        {
            LeftButton.transform.rectTransform().anchoredPosition = new Vector2(120f, LeftButton.transform.rectTransform().anchoredPosition.y);
            RightButton.transform.rectTransform().anchoredPosition = new Vector2(-120f, RightButton.transform.rectTransform().anchoredPosition.y);
        }
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void OnClickLeftButton()
    {
        currentPage--;
        // Wraps from the first page to the last. With 4 pages, 0 becomes 3.
        if (currentPage < 0)
        {
            currentPage = SumPageCount - 1;
        }
        if (currentPage > SumPageCount - 1)
        {
            currentPage = 0;
        }
        RefreshContent();
    }

    public void OnClickRightButton()
    {
        currentPage++;
        if (currentPage < 0)
        {
            currentPage = SumPageCount - 1;
        }
        if (currentPage > SumPageCount - 1)
        {
            // Wraps past the last page to the first. With 4 pages, 3 becomes 4 and then 0.
            currentPage = 0;
        }

        RefreshContent();
    }

    public void InitContent()
    {
        SumPageCount = CurSpr.Length;
        // A single page gets no dots or arrows.
        if (SumPageCount == 1)
        {
            Circles.SetActive(false);
            LeftButton.SetActive(false);
            RightButton.SetActive(false);
        }
        else
        {
            Circles.SetActive(true);
            LeftButton.SetActive(true);
            RightButton.SetActive(true);
        }
        currentPage = 0;
        RefreshContent();
        HelpContent.SetActive(true);
    }

    public void RefreshContent()
    {
        Img.sprite = CurSpr[currentPage];
        int i = 0;
        // The search includes inactive dots and Circles itself, which is skipped, so i counts the
        // remaining transforms in hierarchy order.
        foreach (var item in Circles.GetComponentsInChildren<Transform>(true))
        {
            Debug.Log(item.gameObject.name);
            if (item.gameObject.Equals(Circles))
            {
                continue;
            }

            // Dots beyond the page count are hidden. With 3 pages and 5 dots, dots 3 and 4 are
            // turned off, and only the current page's dot uses PointTrue.
            if (i < CurSpr.Length)
            {
                item.gameObject.SetActive(true);
                if (i == currentPage)
                {                   
                    item.GetComponent<Image>().sprite = PointTrue;
                }
                else
                {
                    item.GetComponent<Image>().sprite = PointFalse;
                }
            }
            else
            {
                item.gameObject.SetActive(false);
            }
            i++;
        }
    }

    public void GoToGroupOperation()
    {
        // Loads once and caches the result. Resources.LoadAll returns an empty array when nothing
        // is found, so an empty folder is retried on the next click and the pages already shown
        // stay unchanged.
        if (GrounpSpr == null || GrounpSpr.Length == 0)
        {
            GrounpSpr = Resources.LoadAll<Sprite>("UI/HelpContent/Group");
        }
        if (GrounpSpr == null || GrounpSpr.Length == 0)
        {
            return;
        }
        CurSpr = GrounpSpr;
        InitContent();
    }
    public void GoToGameOperation()
    {
        if (GameSpr == null || GameSpr.Length == 0)
        {
            GameSpr = Resources.LoadAll<Sprite>("UI/HelpContent/Game");
        }
        if (GameSpr == null || GameSpr.Length == 0)
        {
            return;
        }
        CurSpr = GameSpr;
        InitContent();
    }
    public void GoToEggOperation()
    {
        if (EggSpr == null || EggSpr.Length == 0)
        {
            EggSpr = Resources.LoadAll<Sprite>("UI/HelpContent/Egg");
        }
        if (EggSpr == null || EggSpr.Length == 0)
        {
            return;
        }
        CurSpr = EggSpr;
        InitContent();
    }
    public void GoToMVPOperation()
    {
        if (MVPSpr == null || MVPSpr.Length == 0)
        {
            MVPSpr = Resources.LoadAll<Sprite>("UI/HelpContent/MVP");
        }
        if (MVPSpr == null || MVPSpr.Length == 0)
        {
            return;
        }
        CurSpr = MVPSpr;
        InitContent();
    }
    public void GoToSkillOperation()
    {
        if (SkillSpr == null || SkillSpr.Length == 0)
        {
            SkillSpr = Resources.LoadAll<Sprite>("UI/HelpContent/Skill");
        }
        if (SkillSpr == null || SkillSpr.Length == 0)
        {
            return;
        }
        CurSpr = SkillSpr;
        InitContent();
    }
    public void GoToBallOperation()
    {
        if (BallSpr == null || BallSpr.Length == 0)
        {
            BallSpr = Resources.LoadAll<Sprite>("UI/HelpContent/Ball");
        }
        if (BallSpr == null || BallSpr.Length == 0)
        {
            return;
        }
        CurSpr = BallSpr;
        InitContent();
    }

    public void GoToFreeMatch()
    {
        if (CreateOrJoinRoom.GetInstance != null)
        {
            // The confirmation window belongs to CreateOrJoinRoom and is shared, so its text and
            // confirm action are rewritten on every use.
            GameObject TipWindows = CreateOrJoinRoom.GetInstance.UserDefineTipsWindow;
            if (TipWindows != null)
            {
                // Asks whether to enter free matching.
                TipWindows.transform.Find("Text").GetComponent<Text>().text = "是否进入自由匹配？";
                // Clearing first stops an action left by an earlier use of the window from running
                // as well.
                TipWindows.transform.Find("MakeSure").GetComponent<Button>().onClick.RemoveAllListeners();
                TipWindows.transform.Find("MakeSure").GetComponent<Button>().onClick.AddListener(() =>
                {
                    CreateOrJoinRoom.GetInstance.PlaySound(0);
                    // Confirming joins public matchmaking and then closes the window.
                    CreateOrJoinRoom.GetInstance.OnJoinPublic_MJ();
                    TipWindows.SetActive(false);
                });
                TipWindows.SetActive(true);
            }
        }
        
    }

    public void GoToSingleMatch()
    {
        if (CreateOrJoinRoom.GetInstance != null)
        {
            GameObject TipWindows = CreateOrJoinRoom.GetInstance.UserDefineTipsWindow;
            if (TipWindows != null)
            {
                // Asks whether to enter the mode against the computer.
                TipWindows.transform.Find("Text").GetComponent<Text>().text = "是否进入人机模式？";
                TipWindows.transform.Find("MakeSure").GetComponent<Button>().onClick.RemoveAllListeners();
                TipWindows.transform.Find("MakeSure").GetComponent<Button>().onClick.AddListener(() =>
                {
                    CreateOrJoinRoom.GetInstance.PlaySound(0);
                    // Confirming starts a single game through CreateSingleGame and then closes the
                    // window.
                    CreateOrJoinRoom.GetInstance.CreateSingleGame();
                    TipWindows.SetActive(false);
                });
                TipWindows.SetActive(true);
            }
        }
        
    }
}
