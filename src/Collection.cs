/*
 * Builds a collection screen that shows, for each map, which hide models the user owns, as a grid
 * of 3D cards seen through a separate camera, and lets the user unlock ("fuse") a missing one.
 * Start creates one toggle per map and loads saved "new" model ids. StartEnumerator then spawns
 * one hidden Point per model slot, up to the largest map's model count, plus one card background
 * per row. Turning a map toggle on runs CollectionInitEnumerator, which either calls
 * QueryUserHideModel or starts CollectionInit to fill, sort and place the cards. Update moves the
 * camera with the UI scroll and turns short taps into raycast picks. FuseModelResult plays
 * FuseAnim and OnComplete, and all these steps share the ownership lists, the static
 * NewHiderObjectList and the per-user text file.
 */
using DG.Tweening;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Collection : MonoBehaviour {
    public GameObject Content;
    public Camera CollectionCamera;
    public GameObject PointPrefab;
    public GameObject PointCardBg;
    public GameObject CollectionCameraBack;
    /// <summary>
    /// Camera position captured in Start; Update offsets the camera from it by the scroll amount.
    /// </summary>
    private Vector3 originalCameraVector3;
    /// <summary>
    /// Local position of the top-left card. Each column adds HorizontalOffset to x and each row
    /// subtracts VerticallOffset from y.
    /// </summary>
    public Vector3 originalHideVector3;
    public float HorizontalOffset;
    public float VerticallOffset;
    public int Row;
    /// <summary>
    /// Cards per grid row. It is used as a divisor everywhere, so it must be nonzero.
    /// </summary>
    public int Columns;
    private Toggle[] MapToggles;
    public Toggle[] RarityToggles;
    public Toggle[] CostTypeToggles;
    public GameObject MapImage;
    /// <summary>
    /// Handle of the running CollectionInit, kept so a new selection can stop the previous build.
    /// </summary>
    public Coroutine c;
    public GameObject Wait;
    public Color LegendColor;
    public Color EpicColor;
    public Color UnusualColor;
    public Color NormalColor;
    public Text CollectNumText;
    public Text[] RarityCollectNumText;
    public GameObject MapTogglePrefabs;
    public Transform MapToggleContent;
    /// <summary>
    /// One color per model rarity 0 to 4, indexed directly by the rarity value.
    /// </summary>
    private Rarity[] Rarities;
    /// <summary>
    /// One entry per map, holding the owned slot indices decoded from that map's 64-bit ownership
    /// mask.
    /// </summary>
    private HideModelItem[] m_HideModelItemOfOwned;
    /// <summary>
    /// False until Start has finished, so OnEnable and ResetHideModelItemsOfOwned do nothing before
    /// setup.
    /// </summary>
    private bool isStart;
    private ToggleGroup MapToggleGroup;
    private string FilePath;
    private Material _notContainMaterial;
    private Material _dissolveSurfaceMaterial;
    private float time;
    private float anchoredPositionY;
    /// <summary>
    /// Seconds since the last pick attempt. Taps are ignored until it passes 0.5.
    /// </summary>
    private float _pastTimeSinceChooseModel;
    /// <summary>
    /// Counts how long the fuse background button has been non-interactable. After 5 seconds Update
    /// frees it again.
    /// </summary>
    private float _timeSinceFuse;
    private RaycastHit HitObj;
    private Ray CameraRay;
    /// <summary>
    /// Card currently pulled toward the camera, or null before the first pick.
    /// </summary>
    private Transform ChooseObj;
    public GameObject Fuse;
    public ScrollRect CollectionScrollView;
    public Canvas CollectionCanvas;
    /// <summary>
    /// Set when every FuseAnim tween has finished, which tells ControlHideModelScale to stop.
    /// </summary>
    private bool _isTweenComplete;
    /// <summary>
    /// Makes sure only the first cube arrival in FuseAnim runs OnComplete.
    /// </summary>
    private bool _isFristTweenComplete;
    public GameObject HeadTip;
    /// <summary>
    /// Pending growth for the fused model: each arriving cube adds 0.08, and ControlHideModelScale
    /// consumes it every frame.
    /// </summary>
    private float _scale;
    private System.Collections.Generic.List<HideModel> _collectHideModelList = new System.Collections.Generic.List<HideModel>();
    /// <summary>
    /// Indexed by touch fingerId, so these hold slots 0 to 19, one per finger.
    /// </summary>
    private float[] _timeWhenTouchBegan = new float[20];
    private Vector2[] m_touchPosOfBegin = new Vector2[20];
    private float _animTime = 1f;
    private System.Collections.Generic.List<GameObject> _cubeList = new System.Collections.Generic.List<GameObject>();
    private System.Collections.Generic.List<Tween> _tweenList = new System.Collections.Generic.List<Tween>();

    /// <summary>
    /// Finds the scene's Collection on the first call and caches it in the static _instance for
    /// later calls.
    /// </summary>
    public static Collection GetInstance() {
        if (_instance == null)
            _instance = FindObjectOfType<Collection>();

        return _instance;
    }

    private void Start() {
        // One map toggle is created for each entry in HNGameManager.listItem.
        int nMapCount = HNGameManager.listItem.Count;

        MapToggles = new Toggle[nMapCount];
        MapToggleGroup = gameObject.AddComponent<ToggleGroup>();

        // The content grows 67 px per map, while toggles step 65 px down from the prefab position.
        // For 3 maps the height is 201 and the toggles sit at y, y-65 and y-130.
        MapToggleContent.rectTransform().sizeDelta = new Vector2(0, nMapCount * 67);

        for (int i = 0; i < nMapCount; i++) {
            GameObject MapToggle = GameObject.Instantiate(MapTogglePrefabs, MapToggleContent) as GameObject;

            MapToggle.name = "Toggle" + i;
            MapToggle.transform.Find("Background/Label").GetComponent<Text>().text = HNGameManager.listItem[i].MapName;
            MapToggle.transform.Find("Background/Checkmark/Label").GetComponent<Text>().text = HNGameManager.listItem[i].MapName;
            MapToggle.transform.rectTransform().anchoredPosition = new Vector2(MapToggle.transform.rectTransform().anchoredPosition.x, MapToggle.transform.rectTransform().anchoredPosition.y - i * 65);
            MapToggles[i] = MapToggle.GetComponent<Toggle>();
            MapToggles[i].isOn = false;
            // Every toggle reports to OnMapToggleValueChange, which ignores off events, so only
            // the newly selected map triggers a refresh.
            MapToggles[i].onValueChanged.AddListener((isOn) => { OnMapToggleValueChange(isOn); });

            // Sharing one ToggleGroup means that turning a map on turns the previously selected
            // map off.
            MapToggles[i].group = MapToggleGroup;

            MapToggle.SetActive(true);
        }
        // On this device class the toggles shrink to 80% and the toggle list, map image and frame
        // move to fixed x positions.
        if (DeviceGeneration.isiPhoneX) {
            for (int i = 0; i < MapToggles.Length; i++) {
                MapToggles[i].transform.localScale = Vector3.one * 0.8f;
            }
            (MapToggles[0].transform.parent.parent.parent.parent as RectTransform).anchoredPosition = new Vector2(737, (MapToggles[0].transform.parent.parent.parent.parent as RectTransform).anchoredPosition.y);
            (MapImage.transform.parent as RectTransform).anchoredPosition = new Vector2(-195, (MapImage.transform.parent as RectTransform).anchoredPosition.y);
            ((MapImage.transform.parent.parent as RectTransform).Find("MapFrame") as RectTransform).anchoredPosition = new Vector2(-195, ((MapImage.transform.parent.parent as RectTransform).Find("MapFrame") as RectTransform).anchoredPosition.y);
        }
        // Pads use a wider column spacing and a different grid origin.
        if (DeviceGeneration.isPad) {
            HorizontalOffset = 1.9f;
            originalHideVector3 = new Vector3(-3, 1.5f, 0);
        }
        isStart = false;
        // The flag is static, so it is cleared here to make CollectionInit wait for this
        // instance's freshly built slots.
        isCompleteLoad64 = false;
        PointPrefab = Resources.Load("Collection/Point") as GameObject;
        originalCameraVector3 = CollectionCamera.gameObject.transform.position;
        // The collection sits on the camera's x and y at z -5, so the card grid is laid out around
        // the camera's axis.
        gameObject.transform.position = new Vector3(CollectionCamera.gameObject.transform.position.x, CollectionCamera.gameObject.transform.position.y, -5);
        // Filters stay locked until CollectionInit finishes building the grid.
        for (int i = 0; i < MapToggles.Length; i++) {
            MapToggles[i].interactable = false;
        }
        for (int i = 0; i < RarityToggles.Length; i++) {
            RarityToggles[i].interactable = false;
        }

        // Rarities 0 and 1 both use NormalColor. Rarities 2 to 4 get the unusual, epic and legend
        // colors.
        Rarities = new Rarity[5];
        Rarities[0].color = NormalColor;
        Rarities[1].color = NormalColor;
        Rarities[2].color = UnusualColor;
        Rarities[3].color = EpicColor;
        Rarities[4].color = LegendColor;
        _notContainMaterial = Resources.Load("Collection/NotContain") as Material;
        _dissolveSurfaceMaterial = Resources.Load("Collection/DissolveSurface") as Material;
        // Per-user file of space-separated "new" ids, where each id is mapIndex * 64 + slot.
        FilePath = Application.persistentDataPath + "/" + GameNet.GlobalUserInfo.getUserID() + "NewHiderObject.txt";

        NewHiderObjectList.Clear();
        if (File.Exists(FilePath)) {
            string text = File.ReadAllText(FilePath);

            // A trailing space leaves an empty token, which TryParse skips. For example, "3 70 "
            // yields 3 (map 0, slot 3) and 70 (map 1, slot 6).
            string[] codes = text.Split(' ');
            for (int i = 0; i < codes.Length; i++) {
                int index;
                if (int.TryParse(codes[i], out index)) {
                    NewHiderObjectList.Add(index);
                }
            }
        }
        else {
            // Dispose closes the stream that File.Create opens, so later WriteAllText calls can
            // open the file.
            File.Create(FilePath).Dispose();
        }
        // Set last, after the toggles, materials and saved ids exist, so that OnEnable and the
        // refresh methods can run.
        isStart = true;
        StartCoroutine(StartEnumerator());
    }

    /// <summary>
    /// OnEnable also runs before Start on the first activation. At that point only the camera
    /// backdrop is shown, because isStart is still false.
    /// </summary>
    private void OnEnable() {
        CollectionCameraBack.SetActive(true);
        if (isStart == false)
            return;
        // If the slot build has not completed, it is started again before the grid is refreshed.
        if (isCompleteLoad64 == false) {
            StopCoroutine(StartEnumerator());
            StartCoroutine(StartEnumerator());
        }
        ResetHideModelItemsOfOwned();
        OnMapToggleValueChange(true);
    }

    /// <summary>
    /// Makes sure one map and one rarity filter are on, falling back to the first of each, and
    /// rebuilds the owned-slot lists from the user's masks. Rarity toggles are checked only once
    /// some map toggle is found on.
    /// </summary>
    public void ResetHideModelItemsOfOwned() {
        if (isStart == false)
            return;
        bool isOnOfRarityToggle = false;

        bool isOnOfMapToggle = false;

        for (int i = 0; i < MapToggles.Length; i++) {
            if (MapToggles[i].isOn) {
                isOnOfMapToggle = true;
                for (int j = 0; j < RarityToggles.Length; j++) {
                    if (RarityToggles[j].isOn) {
                        isOnOfRarityToggle = true;
                        break;
                    }
                }
                break;
            }
        }
        // Turning MapToggles[0] on fires its listener, which already starts a refresh. The
        // explicit refresh below runs only when both filters were already on.
        if (isOnOfMapToggle == false || isOnOfRarityToggle == false) {
            MapToggles[0].isOn = true;
            RarityToggles[0].isOn = true;
        }
        GameNet.GlobalUserInfo pGlobalUserInfo = GameNet.GlobalUserInfo.GetInstance();
        GameNet.tagGlobalUserData pGlobalUserData = pGlobalUserInfo.GetGlobalUserData();

        m_HideModelItemOfOwned = new HideModelItem[HNGameManager.listItem.Count];

        for (int i = 0; i < HNGameManager.listItem.Count; i++) {
            m_HideModelItemOfOwned[i].MapID = i;
            m_HideModelItemOfOwned[i].HideModelItemList = new System.Collections.Generic.List<int>();
            // Each set bit j of the map's mask marks slot j as owned. For example, mask 0b1011
            // gives the list [0, 1, 3].
            if (pGlobalUserData.LHideModelIndexs[i] != 0) {
                for (int j = 0; j < 64; j++) {
                    if ((((pGlobalUserData.LHideModelIndexs[i] >> j) & 1) != 0))
                        m_HideModelItemOfOwned[i].HideModelItemList.Add(j);
                }
            }
        }
        if (isOnOfMapToggle && isOnOfRarityToggle) {
            OnMapToggleValueChange(true);
        }


    }

    /// <summary>
    /// Destroys all existing children, then creates maxHideNum Points named "0", "1" and so on,
    /// plus one PointCardBg_row at the start of each row, one slot per frame. With Columns 4 and 10
    /// slots, this makes Points 0 to 9 and backgrounds for rows 0, 1 and 2.
    /// </summary>
    private System.Collections.IEnumerator StartEnumerator() {
        int maxHideNum = 0;
        // The starting value reads map 0, so at least one map must exist. The loop then keeps the
        // largest model count of any map.
        maxHideNum = HNGameManager.listItem[0].SchemeItem.ModelNameList.Count;
        for (int i = 0; i < HNGameManager.listItem.Count; i++) {
            if (HNGameManager.listItem[i].SchemeItem.ModelNameList.Count > maxHideNum)
                maxHideNum = HNGameManager.listItem[i].SchemeItem.ModelNameList.Count;
        }
        GameObject Point = null;
        Debug.LogError("Collection:StartEnumerator maxHideNum=" + maxHideNum);
        System.Collections.Generic.List<Transform> children = new System.Collections.Generic.List<Transform>();
        // The children are copied into a list first, so destroying them does not change the set
        // being walked.
        foreach (Transform child in transform)
            children.Add(child);
        for (int i = 0; i < children.Count; i++)
            Destroy(children[i].gameObject);
        for (int i = 0; i < maxHideNum; i++) {
            // The Point is named by its slot index. CollectionInit finds it by that name, and
            // JudgeSelectObject parses that name back from a raycast hit.
            Point = GameObject.Instantiate(PointPrefab, gameObject.transform, false) as GameObject;

            Point.name = i + string.Empty;
            Point.SetActive(false);

            int row = i / Columns;
            int columns = i % Columns;
            if (columns == 0) {
                GameObject pointCardBg = GameObject.Instantiate(PointCardBg, gameObject.transform, false) as GameObject;
                pointCardBg.name = ("PointCardBg_" + row);
                pointCardBg.SetActive(false);
            }
            // Creating one slot per frame spreads the work out. isCompleteLoad64 is set only after
            // the last slot exists.
            yield return null;
        }
        isCompleteLoad64 = true;
    }

    /// <summary>
    /// Off events are ignored. On an on event, the method shows the collection, refreshes the "New"
    /// badges on the maps, locks the filters and restarts the grid build.
    /// </summary>
    public void OnMapToggleValueChange(bool isOn) {
        if (isOn) {
            gameObject.SetActive(true);
            if (CollectionCamera.gameObject.activeSelf) {
                for (int i = 0; i < MapToggles.Length; i++) {
                    MapToggles[i].transform.Find("Background/New").gameObject.SetActive(false);
                }
                for (int i = 0; i < NewHiderObjectList.Count; i++) {
                    // Dividing an id by 64 gives its map. For example, id 70 marks map 1.
                    int nModelMapIndex = NewHiderObjectList[i] / 64;
                    MapToggles[nModelMapIndex].transform.Find("Background/New").gameObject.SetActive(true);
                }
            }
            for (int i = 0; i < MapToggles.Length; i++) {
                MapToggles[i].interactable = false;
            }

            for (int i = 0; i < RarityToggles.Length; i++) {
                RarityToggles[i].interactable = false;
            }
            // Stops a CollectionInit that is still running, so two builds never place cards at the
            // same time.
            if (c != null) {
                StopCoroutine(c);
                c = null;
            }
            StartCoroutine("CollectionInitEnumerator");
        }
    }

    /// <summary>
    /// Hides every slot and background, then works on the first map toggle that is on. If that
    /// map's models are already known, it builds the grid for the first rarity toggle that is on.
    /// Otherwise it shows the loading indicator and calls QueryUserHideModel for the map.
    /// </summary>
    private System.Collections.IEnumerator CollectionInitEnumerator() {
        GameNet.GlobalUserInfo pGlobalUserInfo = GameNet.GlobalUserInfo.GetInstance();
        GameNet.tagGlobalUserData pGlobalUserData = pGlobalUserInfo.GetGlobalUserData();
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(false);
        for (int i = 0; i < MapToggles.Length; i++) {
            if (MapToggles[i].isOn) {
                MapImage.GetComponent<Image>().sprite = AssetManager.Load<Sprite>("UI/HandBook/" + HNGameManager.listItem[i].Map, "CollectionMapSprite");
                if (pGlobalUserData.IsGetUserHideModel[i]) {
                    for (int j = 0; j < RarityToggles.Length; j++) {
                        if (RarityToggles[j].isOn) {
                            SetLoadingVisible(true);
                            c = StartCoroutine(CollectionInit(i, j));
                            break;
                        }
                    }
                }

                else {
                    SetLoadingVisible(true);
                    GameNet.UserInfo.getInstance().QueryUserHideModel((byte)i);
                }
                break;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Returns how many of the map's models pass the rarity filter: 0 passes all, 1 passes rarities
    /// 0 and 1, and any other value passes only that rarity. Along the way it writes the
    /// owned/total label and the four per-bucket labels.
    /// </summary>
    public int CalaCollectionCount(int MapID, int Rarity) {
        int nOwnCount = 0;
        // Buckets: rarities 0 and 1 fall in bucket 0, and rarities 2, 3 and 4 fall in buckets 1, 2
        // and 3.
        int[] AllCount = new int[4];//一星,二星,三星,四星模型数量统计
        int[] AllHasCount = new int[4];//当前地图各星级拥有的模型数量统计

        int nTotalCount = 0;//搜集中代表的总模型数

        for (int i = 0; i < HNGameManager.listItem[MapID].SchemeItem.ModelNameList.Count; i++) {
            bool ContainThisHideModel = m_HideModelItemOfOwned[MapID].HideModelItemList.Contains(i);
            switch (HNGameManager.listItem[MapID].SchemeItem.ModelNameList[i].Rarity) {
                case 0:
                case 1:
                    AllCount[0]++;
                    break;
                case 2:
                    AllCount[1]++;
                    break;
                case 3:
                    AllCount[2]++;
                    break;

                case 4:
                    AllCount[3]++;
                    break;

                default:
                    break;
            }
            // For rarities [0, 1, 2, 4] with filter 1, the first two models pass, so the method
            // returns 2.
            if (Rarity == 0
                || (HNGameManager.listItem[MapID].SchemeItem.ModelNameList[i].Rarity == Rarity)
                || (Rarity == 1 && HNGameManager.listItem[MapID].SchemeItem.ModelNameList[i].Rarity == 0)) {
                nTotalCount++;
            }


            if (ContainThisHideModel) {
                switch (HNGameManager.listItem[MapID].SchemeItem.ModelNameList[i].Rarity) {
                    case 0:
                    case 1:
                        AllHasCount[0]++;
                        break;
                    case 2:
                        AllHasCount[1]++;
                        break;
                    case 3:
                        AllHasCount[2]++;
                        break;

                    case 4:
                        AllHasCount[3]++;
                        break;

                    default:
                        break;
                }
                // Owned models are counted regardless of the filter, so the main label always
                // covers the whole map. With slots 1 and 3 owned, it shows 2/4.
                nOwnCount++;
            }
        }

        if (CollectNumText != null) {
            CollectNumText.text = string.Format("已搜集：{0}/{1}", nOwnCount, HNGameManager.listItem[MapID].SchemeItem.ModelNameList.Count);
        }
        // Each label is paired by index with one of the four buckets. In the example above, they
        // read 1/2, 0/1, 0/0 and 1/1.
        for (int i = 0; i < RarityCollectNumText.Length; i++) {
            if (RarityCollectNumText[i] != null) {
                RarityCollectNumText[i].text = string.Format("{0}/{1}", AllHasCount[i], AllCount[i]);
            }
        }
        return nTotalCount;
    }

    public void SetLoadingVisible(bool isVisible) {
        Wait.SetActive(isVisible);
    }

    /// <summary>
    /// Waits for the slots to exist, sizes the scroll content, then fills one card for each model
    /// that passes the filter. It then sorts the cards, places them in the grid, unlocks the
    /// filters and clears the shown map's "new" ids.
    /// </summary>
    private System.Collections.IEnumerator CollectionInit(int MapID, int Rarity) {
        if (HNGameManager.GetInstance != null)
            HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_SECOND_LEVEL_MENU_BUTTON);
        yield return new WaitUntil(() => { return isCompleteLoad64; });

        GameObject HidePrefab = null;
        GameObject Hide = null;
        GameObject Point = null;
        int row = 0;
        int columns = 0;
        _collectHideModelList.Clear();
        int nModelCountToShow = CalaCollectionCount(MapID, Rarity);
        float rowHeight = 256;
        // This is ceiling division. For example, 9 models in 4 columns need 3 rows.
        int rowCount = (nModelCountToShow % Columns == 0 ? nModelCountToShow / Columns : nModelCountToShow / Columns + 1);

        float hegiht = rowCount * rowHeight;
        // Content shorter than 620 is padded to 620; for example, 2 rows give 512, so 620 is used.
        // From 3 to 16 rows a fixed height is used, such as 760 instead of 768 for 3 rows. Any
        // other row count keeps rowCount * 256.
        if (hegiht < 620) {
            Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 620);
        }
        else {
            switch (rowCount) {
                case 3: hegiht = 760; break;
                case 4: hegiht = 1063; break;
                case 5: hegiht = 1367; break;
                case 6: hegiht = 1664; break;
                case 7: hegiht = 1962; break;
                case 8: hegiht = 2258; break;
                case 9: hegiht = 2567; break;
                case 10: hegiht = 2864; break;
                case 11: hegiht = 3165; break;
                case 12: hegiht = 3461; break;
                case 13: hegiht = 3762; break;
                case 14: hegiht = 4064; break;
                case 15: hegiht = 4365; break;
                case 16: hegiht = 4665; break;
            }
            Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, hegiht);
        }

        int currentPoint = 0;

        for (int i = 0; i < HNGameManager.listItem[MapID].SchemeItem.ModelNameList.Count; i++) {
            Model tmpHideModel = HNGameManager.listItem[MapID].SchemeItem.ModelNameList[i];

            // Same filter as CalaCollectionCount, so the grid matches the returned count.
            if (Rarity != 0
                && Rarity != tmpHideModel.Rarity) {
                if (Rarity == 1) {
                    if (tmpHideModel.Rarity != 0)
                        continue;
                }
                else
                    continue;
            }
            // Loads the display variant of the model by swapping the path folder, from the map's
            // asset bundle.
            HidePrefab = AssetManager.Load<GameObject>(tmpHideModel.Path.Replace("SceneObjs", "MVPObjs"), HNGameManager.listItem[MapID].Map + "_mvpobj");
            // The slot is found by its index name. It exists because StartEnumerator created as
            // many slots as the largest map has models.
            Point = transform.Find(i + string.Empty).gameObject;

            // A model is "new" when the stored ids contain slot + mapID * 64.
            if (NewHiderObjectList.Contains(i + MapID * 64)) {
                Point.transform.Find("New").gameObject.SetActive(true);
            }
            else {
                Point.transform.Find("New").gameObject.SetActive(false);
            }

            GameObject Card = Point.transform.Find("Card").gameObject;
            //删除上一次剩下的hide
            for (int j = 0; j < Card.transform.childCount; j++) {
                Transform tf = Card.transform.GetChild(j);
                if (tf != null && tf.transform != null && tf.name != "Name")
                    GameObject.Destroy(tf.gameObject);
            }
            // If the prefab is missing, the slot is skipped: its Point stays hidden, it is left
            // out of the sorted list, and currentPoint does not advance.
            if (HidePrefab == null) {
                Debug.LogError("MVP obj 缺少" + tmpHideModel.Path);
                continue;
            }
            else
                Hide = GameObject.Instantiate(HidePrefab, Card.transform, false) as GameObject;
            Hide.name = "Hide";

            InventoryRotate inventoryRotate = Hide.AddComponent<InventoryRotate>();
            inventoryRotate._RotationSpeed = 0.5f;
            Hide.transform.localPosition += new Vector3(0, 0.3f, -1);

            bool bHasThisHideModel = m_HideModelItemOfOwned[MapID].HideModelItemList.Contains(i);
            // Unowned models get the silhouette material, and the name is masked with one '?' per
            // character. For example, a 4-letter name shows "????".
            if (!bHasThisHideModel) {
                MeshRenderer[] MeshRendererList = Hide.transform.Find("Model").GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer mr in MeshRendererList) {
                    mr.material = _notContainMaterial;
                }
                Card.transform.Find("Name").GetComponent<TextMesh>().text = new string('?', tmpHideModel.Name.Length);
                Card.transform.Find("Name/Shadow").GetComponent<TextMesh>().text = new string('?', tmpHideModel.Name.Length);
            }
            else {
                Card.transform.Find("Name").GetComponent<TextMesh>().text = tmpHideModel.Name;
                Card.transform.Find("Name/Shadow").GetComponent<TextMesh>().text = tmpHideModel.Name;
            }
            // The name color comes from Rarities, so the model's rarity must be 0 to 4.
            Card.transform.Find("Name").GetComponent<TextMesh>().color = Rarities[tmpHideModel.Rarity].color;
            row = currentPoint / Columns;
            columns = currentPoint % Columns;
            HideModel hideModel = new HideModel(Point, (byte)tmpHideModel.Rarity, bHasThisHideModel, (byte)i);
            _collectHideModelList.Add(hideModel);
            // At the first column of each row, that row's background is placed and kept hidden
            // until the sorted layout is known. The method also yields one frame per row.
            if (columns == 0) {
                Transform tfPointCardBg = transform.Find("PointCardBg_" + row);
                if (tfPointCardBg != null) {
                    // With columns 0, the y value is the origin y minus row * VerticallOffset plus
                    // 0.2. x is then forced to 0, and z steps 0.01 per row so the backgrounds do
                    // not overlap in depth.
                    Vector3 forPointCardBg = originalHideVector3 - new Vector3(-columns * HorizontalOffset, row * VerticallOffset - 0.2f, 0);
                    forPointCardBg.x = 0;
                    forPointCardBg.z = row * 0.01f;
                    tfPointCardBg.transform.localPosition = forPointCardBg;
                    tfPointCardBg.gameObject.SetActive(false);
                }
                yield return new WaitForEndOfFrame();
            }
            currentPoint++;
        }
        // CompareTo sorts unowned first, lower rarity first and higher index first. The Reverse
        // that follows gives owned first, higher rarity first and lower index first.
        _collectHideModelList.Sort(
            delegate(HideModel h1, HideModel h2) {
                return CompareTo(h1, h2);
            }
        );
        _collectHideModelList.Reverse();
        for (int i = 0; i < _collectHideModelList.Count; i++) {
            HideModel hideModel = _collectHideModelList[i];
            row = i / Columns;
            columns = i % Columns;
            // The card goes right by columns * HorizontalOffset and down by row * VerticallOffset.
            // For example, with column 2, row 1, offsets 1.9 and 2.5 and origin (-3, 1.5), the
            // card lands at (0.8, -1).
            hideModel.Point.transform.localPosition = originalHideVector3 - new Vector3(-columns * HorizontalOffset, row * VerticallOffset, 0);
            hideModel.Point.SetActive(true);
        }

        // Only the rows that actually hold sorted cards get their background shown.
        for (int i = 0; i < _collectHideModelList.Count; i++) {
            row = i / Columns;
            columns = i % Columns;

            if (columns == 0) {
                Transform tfPointCardBg = transform.Find("PointCardBg_" + row);
                if (tfPointCardBg != null) {
                    tfPointCardBg.gameObject.SetActive(true);
                }
            }
        }
        // Scrolls back to the top, and Update turns that into a camera reset.
        Content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        for (int i = 0; i < MapToggles.Length; i++) {
            MapToggles[i].interactable = true;
        }

        for (int i = 0; i < RarityToggles.Length; i++) {
            RarityToggles[i].interactable = true;
        }
        SetLoadingVisible(false);
        // After one frame, and only while the collection camera is visible, the shown map's ids
        // are removed from the "new" list and the file is rewritten. The badges already set stay
        // visible for this build.
        yield return null;
        //输出新模型栏
        if (CollectionCamera.gameObject.activeSelf) {
            for (int j = 0; j < MapToggles.Length; j++) {
                if (MapToggles[j].isOn) {
                    // Walks backward so that removing entries does not shift the ones not yet
                    // checked. The range [j*64, (j+1)*64) covers exactly map j.
                    for (int i = NewHiderObjectList.Count - 1; i >= 0; i--) {
                        if ((NewHiderObjectList[i] >= j * 64) && (NewHiderObjectList[i] < ((j + 1) * 64))) {
                            NewHiderObjectList.Remove(NewHiderObjectList[i]);
                        }
                    }
                    break;
                }
            }
            string text = string.Empty;
            foreach (int item in NewHiderObjectList) {
                text += item + " ";
            }
            File.WriteAllText(FilePath, text);
        }

        // Releases assets no longer referenced, such as the previous map sprite and the destroyed
        // card models.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Orders by ownership first, then rarity, then index. A smaller index counts as greater, so
    /// after the Reverse the lowest index comes first.
    /// </summary>
    private int CompareTo(HideModel m1, HideModel m2) {
        if ((m1.IsContain == true ? 1 : 0) > (m2.IsContain == true ? 1 : 0))
            return 1;
        else if ((m1.IsContain == true ? 1 : 0) < (m2.IsContain == true ? 1 : 0))
            return -1;

        if (m1.Rarity > m2.Rarity)
            return 1;
        else if (m1.Rarity < m2.Rarity)
            return -1;

        if (m1.Index < m2.Index)
            return 1;
        else if (m1.Index > m2.Index)
            return -1;

        return 0;
    }
	/// <summary>
	/// 设置一些模型已经浏览过了。将他们从新模型变为非新模型
	/// </summary>
	public static void WriteNew() {
		// Builds the same per-user path and space-separated format that Start reads. It is static,
		// so it works without a Collection instance.
		string filePath = Application.persistentDataPath + "/" + GameNet.GlobalUserInfo.getUserID() + "NewHiderObject.txt";
		string text = string.Empty;
		foreach (int item in NewHiderObjectList) {
			text += item + " ";
		}
		File.WriteAllText(filePath, text);
	}
	/// <summary>
	/// Each frame the method moves the camera with the scroll, times out a pending fuse, and turns
	/// a short tap into a model pick.
	/// </summary>
	private void Update() {
		anchoredPositionY = Content.GetComponent<RectTransform>().anchoredPosition.y;
		if (anchoredPositionY < 0)
			anchoredPositionY = 0;
		// Scroll offset in UI pixels becomes world units at 0.01 each, moving the camera down. For
		// example, 300 px moves it 3 units. Overscroll above the top is clamped to 0.
		CollectionCamera.gameObject.transform.position = originalCameraVector3 + new Vector3(0, anchoredPositionY * -0.01f, 0);
		_pastTimeSinceChooseModel += Time.unscaledDeltaTime;
		// The background button is locked by FuseByCarbon. If no OnComplete unlocks it within 5
		// unscaled seconds, FreeFuse does.
		if (!Fuse.transform.Find("Background").GetComponent<Button>().interactable) {
			_timeSinceFuse += Time.unscaledDeltaTime;
			if (_timeSinceFuse > 5) {
				FreeFuse();
				_timeSinceFuse = 0.0f;
			}
		}
		else
			_timeSinceFuse = 0.0f;
		// Picks are allowed only after the 0.5 s cooldown, while the collection camera is visible
		// and the fuse panel is closed. The map used is the first toggle that is on, or 0 if none
		// is on.
		if (_pastTimeSinceChooseModel > 0.5f && Input.touchCount > 0 && CollectionCamera.gameObject.activeSelf && !Fuse.activeSelf) {
			byte cbMapId = 0;
			for (byte i = 0; i < MapToggles.Length; i++) {
				if (MapToggles[i].isOn) {
					cbMapId = i;
					break;
				}
			}
			for (int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began) {
					m_touchPosOfBegin[touch.fingerId] = touch.position;
					_timeWhenTouchBegan[touch.fingerId] = Time.unscaledTime;
				}
				else if (touch.phase == TouchPhase.Ended) {
					Vector2 distance = touch.position - m_touchPosOfBegin[touch.fingerId];
					Debug.Log(touch.position);
					// A tap must move less than 15 px and last under 0.4 s. The loop stops at the
					// first ended touch, so at most one pick happens per frame.
					if (distance.magnitude < 15 && (Time.unscaledTime - _timeWhenTouchBegan[touch.fingerId]) < 0.4f)
						JudgeSelectObject(touch.position, cbMapId);
					break;
				}
			}

		}
	}

	/// <summary>
	/// Casts a 120-unit ray from the tap. A hit counts only if the collider's object name parses as
	/// a slot index and the tap lies inside the scroll view. The chosen card then flies to the
	/// camera and the fuse panel opens. The cooldown resets on every call, including misses.
	/// </summary>
	private void JudgeSelectObject(Vector3 pos, byte cbMapId) {
		if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
			Debug.Log("Event" + UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		Debug.Log("Screen:" + pos);
		CameraRay = CollectionCamera.ScreenPointToRay(pos);
		Debug.DrawLine(CameraRay.origin, CameraRay.origin + CameraRay.direction * 120);
		if (Physics.Raycast(CameraRay, out HitObj, 120)) {
			int modelIndex = 0;
			if (int.TryParse(HitObj.collider.gameObject.name, out modelIndex)) {
				CollectionScrollView.StopMovement();
				// Ratio of screen size to the canvas reference resolution. For example, a 1920 px
				// wide screen against a 1280 reference gives 1.5.
				float xProportion = (Screen.width * 1f) / CollectionCanvas.GetComponent<CanvasScaler>().referenceResolution.x;
				float yProportion = (Screen.height * 1f) / CollectionCanvas.GetComponent<CanvasScaler>().referenceResolution.y;

				// Projecting the ray origin back gives the tap's screen point. Subtracting the
				// screen center gives its offset from the middle.
				Vector3 oragin = CollectionCamera.WorldToScreenPoint(CameraRay.origin) - new Vector3(Screen.width / 2, Screen.height / 2, 0);
				//Screen.width这个范围更大，得出来的坐标扩大
				Debug.Log("orgin:" + oragin);
				// The scroll view's half size, scaled to screen pixels, bounds the tap. For
				// example, width 800 at ratio 1.5 allows up to 600 px either side, so a tap 700 px
				// right of center is rejected.
				if (oragin.x > CollectionScrollView.rectTransform().rect.width * xProportion / 2
					|| oragin.y > CollectionScrollView.rectTransform().rect.height * yProportion / 2)
					return;
				else if (oragin.x < -CollectionScrollView.rectTransform().rect.width * xProportion / 2
					|| oragin.y < -CollectionScrollView.rectTransform().rect.height * yProportion / 2)
					return;

				HeadTip.SetActive(false);
				HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_CLICK_MODEL);
				Debug.LogErrorFormat("Click{0}", HNGameManager.listItem[cbMapId].SchemeItem.ModelNameList[modelIndex].Name);
				HitObj.transform.Find("Card/Name").gameObject.SetActive(false);
				if (ChooseObj != null) {
					// Completes the previous card's tweens immediately, so it lands at its end
					// state before a new card is chosen.
					ShortcutExtensions.DOKill(ChooseObj, true);
				}
				ChooseObj = HitObj.transform.Find("Card");
				// The card moves to the camera position shifted 20 units along -z and triples in
				// scale over _animTime.
				ShortcutExtensions.DOMove(ChooseObj, CollectionCamera.transform.position + Vector3.back * 20, _animTime, false);
				ShortcutExtensions.DOScale(ChooseObj, Vector3.one * 3, _animTime);

				Transform fuseModelName = Fuse.transform.Find("ModelName");
				ShortcutExtensions.DOKill(fuseModelName, true);
				fuseModelName.transform.localScale = Vector3.zero;
				ShortcutExtensions.DOScale(fuseModelName, Vector3.one, _animTime);
				bool bIsContain = false;
				int rarity = 0;
				// Ownership and rarity come from the sorted list. An index not found there counts
				// as unowned with rarity 0.
				foreach (HideModel hideModel in _collectHideModelList) {
					if (hideModel.Index == modelIndex) {
						bIsContain = hideModel.IsContain;
						rarity = hideModel.Rarity;
						break;
					}
				}
				if (bIsContain) {
					fuseModelName.GetComponent<Text>().text = HNGameManager.listItem[cbMapId].SchemeItem.ModelNameList[modelIndex].Name;
				}
				else {
					fuseModelName.GetComponent<Text>().text = new string('?', HNGameManager.listItem[cbMapId].SchemeItem.ModelNameList[modelIndex].Name.Length);
				}

				fuseModelName.GetComponent<Text>().color = Rarities[HNGameManager.listItem[cbMapId].SchemeItem.ModelNameList[modelIndex].Rarity].color;

				GameObject fuseButton = Fuse.transform.Find("Fuse").gameObject;
				Button.ButtonClickedEvent buttonClick = fuseButton.GetComponent<Button>().onClick;
				Transform cost = Fuse.transform.Find("Cost");
				// Clearing the listeners first means only the currently picked model's fuse
				// handler is attached.
				buttonClick.RemoveAllListeners();
				if (bIsContain) {
					fuseButton.SetActive(false);
					cost.gameObject.SetActive(false);
				}
				else {
					// The cost is read from SystemParameterList at rarity + 5, so rarities 0 to 4
					// use entries 5 to 9. For example, rarity 3 reads entry 8.
					cost.Find("Num").GetComponent<Text>().text = string.Format("-{0}", HNGameManager.SystemParameterList[rarity + 5].Value);
					cost.gameObject.SetActive(true);
					fuseButton.SetActive(true);
					buttonClick.AddListener(delegate { FuseByCarbon(cbMapId, modelIndex); });
				}

				Transform fuse = Fuse.transform.Find("Fuse");
				ShortcutExtensions.DOKill(fuse, true);
				fuse.transform.localScale = Vector3.zero;
				fuse.transform.localEulerAngles = Vector3.zero;
				ShortcutExtensions.DOScale(fuse, Vector3.one, _animTime);
				// The fuse button pops in from scale 0 while turning to 90 degrees around z.
				ShortcutExtensions.DOLocalRotate(fuse, Vector3.forward * 90, _animTime, RotateMode.Fast);
				Fuse.SetActive(true);
			}
		}
		_pastTimeSinceChooseModel = 0;
	}

	/// <summary>
	/// Returns the chosen card to its slot at scale 1.2, shows its name again, closes the fuse
	/// panel a frame later and restarts the pick cooldown. ChooseObj must already be set.
	/// </summary>
	public void ResetModelPos() {
		StartCoroutine(ResetModelPosCoroutine());
	}

	private System.Collections.IEnumerator ResetModelPosCoroutine() {
		ShortcutExtensions.DOKill(ChooseObj, true);
		ShortcutExtensions.DOLocalMove(ChooseObj, Vector2.zero, 0.4f, false);
		ShortcutExtensions.DOScale(ChooseObj, Vector3.one * 1.2f, 0.4f);
		ChooseObj.transform.Find("Name").gameObject.SetActive(true);
		yield return new WaitForEndOfFrame();
		Fuse.SetActive(false);
		yield return new WaitForEndOfFrame();
		_pastTimeSinceChooseModel = 0;

	}

	/// <summary>
	/// Compares the user's carbon with the same cost entry used for the label. If there is enough,
	/// it sends Fuse, queues an analytics event mapping the map to the model file name, and locks
	/// the background button until OnComplete or the timeout. Otherwise it shows a 3-second
	/// message.
	/// </summary>
	private void FuseByCarbon(byte cbMapId, int index) {
		if (GameNet.GlobalUserInfo.getUserCarbon() >= HNGameManager.SystemParameterList[HNGameManager.listItem[cbMapId].SchemeItem.ModelNameList[index].Rarity + 5].Value) {
			GameNet.UserInfo.getInstance().Fuse(cbMapId, (byte)index);
			string strMapName = HNGameManager.listItem[cbMapId].Map;
			string strObjName = HNGameManager.listItem[cbMapId].SchemeItem.ModelNameList[index].FileName;
			Loom.QueueOnMainThread(() => {

				System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
				dict[strMapName] = strObjName;
				Umeng.Analytics.Event("Fuse", dict);
				Debug.LogError("Fuse:" + strMapName + ", " + strObjName);
			});
			Fuse.transform.Find("Background").GetComponent<Button>().interactable = false;
		}
		else
			GameSceneUIHandler.ShowLog("您的魔块不足", 3.0f);
	}

	/// <summary>
	/// Marks the model owned in the sorted list. Because HideModel is a struct, the changed copy is
	/// written back at the same position, keeping the order. The method then starts the fuse
	/// animation, rebuilds every map's owned list from the masks as ResetHideModelItemsOfOwned
	/// does, and hides the cost and fuse button.
	/// </summary>
	public void FuseModelResult(byte cbMapId, int index) {
		for (int i = 0; i < _collectHideModelList.Count; i++) {
			HideModel tmpHideModel = _collectHideModelList[i];
			if (tmpHideModel.Index == index) {
				tmpHideModel.IsContain = true;
				_collectHideModelList.RemoveAt(i);
				_collectHideModelList.Insert(i, tmpHideModel);
				break;
			}
		}
		Model model = HNGameManager.listItem[cbMapId].SchemeItem.ModelNameList[index];
		StartCoroutine(FuseAnim((byte)index, (byte)model.Rarity, cbMapId));
		GameNet.GlobalUserInfo pGlobalUserInfo = GameNet.GlobalUserInfo.GetInstance();
		GameNet.tagGlobalUserData pGlobalUserData = pGlobalUserInfo.GetGlobalUserData();

		m_HideModelItemOfOwned = new HideModelItem[HNGameManager.listItem.Count];

		for (int i = 0; i < HNGameManager.listItem.Count; i++) {
			m_HideModelItemOfOwned[i].MapID = i;
			m_HideModelItemOfOwned[i].HideModelItemList = new System.Collections.Generic.List<int>();
			if (pGlobalUserData.LHideModelIndexs[i] != 0) {
				for (int j = 0; j < 64; j++) {
					if ((((pGlobalUserData.LHideModelIndexs[i] >> j) & 1) != 0))
						m_HideModelItemOfOwned[i].HideModelItemList.Add(j);
				}
			}
		}

		Fuse.transform.Find("Cost").gameObject.SetActive(false);
		Fuse.transform.Find("Fuse").gameObject.SetActive(false);

	}
	/// <summary>
	/// Spawns 24 cubes around the camera at 30-degree steps, so cube i and cube i+12 share an
	/// angle, with a radius of 4.8 to 6 units. Each cube grows, shakes and flies to a point 1 unit
	/// around the model after a random 0.1 to 0.5 s delay. The first arrival runs OnComplete, and
	/// each arrival feeds _scale and destroys its cube.
	/// </summary>
	private System.Collections.IEnumerator FuseAnim(byte index, byte rarity, byte cbMapId) {
		_cubeList.Clear();
		_tweenList.Clear();
		_isTweenComplete = false;
		_isFristTweenComplete = false;
		GameObject carbonPrefab = Resources.Load("Collection/Carbon", typeof(GameObject)) as GameObject;
		int cubeCount = 24;
		for (int i = 0; i < cubeCount; i++) {
			GameObject cube = GameObject.Instantiate(carbonPrefab) as GameObject;
			cube.transform.position = CollectionCamera.transform.position + new Vector3(Mathf.Sin(i * 30 * Mathf.Deg2Rad) * UnityEngine.Random.Range(0.8f, 1.0f) * 6f, Mathf.Cos(i * 30 * Mathf.Deg2Rad) * UnityEngine.Random.Range(0.8f, 1.0f) * 6f, -10);
			_cubeList.Add(cube);
		}

		Transform hide = transform.Find(index + "/Card/Hide");
		for (int i = 0; i < _cubeList.Count; i++) {
			GameObject tmpCube = _cubeList[i];
			int cubeIndex = i;
			Tween tween = ShortcutExtensions.DOScale(tmpCube.transform, (Vector3.one * 2.5f), 0.4f).OnComplete(delegate {
				Tween shakeTween = ShortcutExtensions.DOShakeRotation(tmpCube.transform, 1.0f, 90, 10, 90);
				Tween moveTween = ShortcutExtensions.DOMove(tmpCube.transform, hide.transform.Find("Model").position + new Vector3(Mathf.Sin(cubeIndex * 30 * Mathf.Deg2Rad) * 1, Mathf.Cos(cubeIndex * 30 * Mathf.Deg2Rad) * 1, 0), 1f, false).SetEase(Ease.InBack).SetDelay(UnityEngine.Random.Range(0.1f, 0.5f)).OnComplete(delegate {
					if (_isFristTweenComplete == false) {
						OnComplete(index, rarity, cbMapId);
						_isFristTweenComplete = true;
					}

					GameObject.Destroy(tmpCube);
					_scale += 0.08f;
				});
				_tweenList.Add(shakeTween);
				_tweenList.Add(moveTween);
			});
			_tweenList.Add(tween);
		}

		StartCoroutine(ControlHideModelScale(index));
		// Count is re-read each pass, and each grow tween appends its shake and move tweens when
		// it finishes. By the time index 24 is reached all grow tweens are done, so the loop waits
		// on all 72 tweens.
		for (int i = 0; i < _tweenList.Count; i++) {
			Tween tween = _tweenList[i];
			yield return TweenExtensions.WaitForCompletion(tween);
		}

		_isTweenComplete = true;
	}

	/// <summary>
	/// Plays the rarity's sound (rarity 0 has none) and reveals the real name on the panel and the
	/// card. It dissolves each renderer with a rarity-tinted instance material, then restores the
	/// prefab's own materials. Rarity 3 or 4 also shows HeadTip. Finally it refreshes the labels
	/// for the active rarity filter and unlocks the background button.
	/// </summary>
	public void OnComplete(byte index, byte rarity, byte cbMapId) {
		Model m = HNGameManager.listItem[cbMapId].SchemeItem.ModelNameList[index];
		Transform model = AssetManager.Load<GameObject>(m.Path.Replace("SceneObjs", "MVPObjs"), HNGameManager.listItem[cbMapId].Map + "_mvpobj").transform.Find("Model");
		// The prefab's main texture is copied onto the dissolve material, so the model keeps its
		// look while fading in.
		Texture mainTexture = model.GetComponent<MeshRenderer>().sharedMaterial.GetTexture("_MainTex");
		if (HNGameManager.GetInstance != null) {
			switch (rarity) {
				case 1:
					HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_LOTTERY_NORMAL);
					break;

				case 2:
					HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_LOTTERY_UNUSUAL);
					break;

				case 3:
					HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_LOTTERY_EPIC);
					break;

				case 4:
					HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_LOTTERY_LEGEND);
					break;
			}
		}

		Transform fuseModelName = Fuse.transform.Find("ModelName");
		fuseModelName.GetComponent<Text>().text = m.Name;
		fuseModelName.GetComponent<Text>().color = Rarities[m.Rarity].color;

		MeshRenderer[] meshRenderers = transform.Find(index + "/Card/Hide/Model").GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < meshRenderers.Length; i++) {
			MeshRenderer mr = meshRenderers[i];
			mr.material = _dissolveSurfaceMaterial;
			mr.material.SetTexture("_MainTex", mainTexture);
			mr.material.SetColor("_Color", Rarities[m.Rarity].color);
			mr.material.SetColor("_EdgeColor", Rarities[m.Rarity].color);
			// _DissolvePercentage runs to 1 over 1 second, and then the renderer goes back to the
			// prefab's shared materials.
			ShortcutExtensions.DOFloat(mr.material, 1, "_DissolvePercentage", 1).OnComplete(delegate {
				mr.materials = model.GetComponent<MeshRenderer>().sharedMaterials;
			});
		}

		Transform card = transform.Find(index + "/Card");
		card.Find("Name").GetComponent<TextMesh>().text = m.Name;
		card.Find("Name/Shadow").GetComponent<TextMesh>().text = m.Name;
		card.transform.Find("Name").GetComponent<TextMesh>().color = Rarities[m.Rarity].color;
		if (m.Rarity == 3 || m.Rarity == 4) {
			HeadTip.gameObject.SetActive(true);
		}
		for (int i = 0; i < RarityToggles.Length; i++) {
			if (RarityToggles[i].isOn) {
				CalaCollectionCount(cbMapId, i);
				break;
			}
		}
		Fuse.transform.Find("Background").GetComponent<Button>().interactable = true;
	}

	/// <summary>
	/// Each frame the method adds the pending growth, subtracts 0.05 and keeps the scale at least
	/// 1. For example, three arrivals in one frame give 1 + 0.24 - 0.05 = 1.19, and the next empty
	/// frame gives 1.14. Once all tweens are done, the model eases back to scale 1 over 0.2 s.
	/// </summary>
	private System.Collections.IEnumerator ControlHideModelScale(byte index) {
		Transform model = transform.Find(index + "/Card/Hide");
		float scale = 1.0f;
		while (true) {
			scale += _scale;
			_scale = 0.0f;
			scale -= 0.05f;
			if (scale < 1)
				scale = 1;
			model.transform.localScale = Vector3.one * scale;
			yield return new WaitForEndOfFrame();
			if (_isTweenComplete) {
				ShortcutExtensions.DOKill(model, false);
				ShortcutExtensions.DOScale(model.transform, Vector3.one, 0.2f);
				break;
			}
		}
	}
	/// <summary>
	/// Unlocks the fuse background button. Update calls this after the 5-second timeout.
	/// </summary>
	public void FreeFuse() {
		Fuse.transform.Find("Background").GetComponent<Button>().interactable = true;
	}

	private static Collection _instance = null;

	/// <summary>
	/// A value type, so reading it from a list yields a copy. Changes must be written back, as
	/// FuseModelResult does.
	/// </summary>
	private struct HideModel
	{
		private byte _index;
		private GameObject _point;

		private byte _rarity;

		private bool _isContain;
		public HideModel(GameObject point, byte rarity, bool isContain, byte index) {
			_point = point;
			_rarity = rarity;
			_isContain = isContain;
			_index = index;
		}
		public GameObject Point {
			get {
				return _point;
			}
		}
		public byte Rarity {
			get {
				return _rarity;
			}
		}

		public bool IsContain {
			get {
				return _isContain;
			}
			set {
				_isContain = value;
			}
		}
		public byte Index {
			get {
				return _index;
			}
		}
	}

	/// <summary>
	/// Static, so it is shared across instances. It turns true only after StartEnumerator has
	/// created every slot, and CollectionInit waits on it.
	/// </summary>
	private static bool isCompleteLoad64 = false;

	/// <summary>
	/// Ids of models marked "new", each mapIndex * 64 + slot. Start loads them from the file, and
	/// CollectionInit and WriteNew save them back.
	/// </summary>
	public static System.Collections.Generic.List<int> NewHiderObjectList = new System.Collections.Generic.List<int>();
	/// <summary>
	/// Owned slot indices of one map, decoded from its bit mask.
	/// </summary>
	private struct HideModelItem
	{
		public System.Collections.Generic.List<int> HideModelItemList;
		public int MapID;
	}
	private struct Rarity
	{
		public Color color;
	}
}
