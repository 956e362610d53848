/*
 * Drives an in-game store window whose top-level tabs cover models, gold, diamonds, a group of
 * personal items (name colours, ghosts, throwables) and effects. Ownership arrives as packed
 * 32-bit masks in the shared user data; the static OnExchangeFromBinaryToList unpacks each mask
 * into a static list of owned indices and sets a per-category "already fetched" flag.
 * ToggleValueChange reads that flag to choose between two paths. If the category has not been
 * fetched, it disables the tabs, shows the loader and sends a server query. Otherwise it restarts
 * the matching refresh coroutine, which builds the grid the first time, sorts and lays it out on
 * every run, and ends with OnRefreshComplete to hide the loader and re-enable the tabs. Purchases
 * go through the static ShowBuyWindows confirmation, and OnBought updates the bought item's tile
 * by finding it under its index name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Hashtable = System.Collections.Hashtable;
using DG.Tweening.Plugins;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Expects StoreToggles[i] to drive StoreViews[i] and SelfdomsToggles[j] to drive SelfdomsViews[j].
/// ToggleValueChange indexes both arrays with the same counter, so each pair must be the same
/// length and in the same order in the inspector.
/// </summary>
public class Store : MonoBehaviour {
	/// <summary>
	/// These numbers are sent to the server as bytes (QueryUserStoreItem casts to byte) and read
	/// back from bytes (OnExchangeFromBinaryToList casts the byte to this enum), so renumbering an
	/// entry changes what the server and client think is being asked for.
	/// </summary>
	public enum StoreGoodsType {      //消息类型 请勿修改或者随意增删！
		Gold = 0,
		Diamond = 1,
		NameColor = 2,
		TaggerModel = 3,
		Effect = 4,
		SpecialFavorable = 5, //折扣店
		DiamondCard = 6,//钻石卡
		HiderThrowObject = 7, //投出物
		Ghost = 8, //幽灵
		EggCoin = 9, //扭蛋币
		Puzzle = 10,  //拼图
		Exp = 11,	//点赞兑换经验
	}

	/// <summary>
	/// Matched against the byte PriceType of each catalogue entry in the refresh coroutines; an
	/// entry whose PriceType is neither Gold nor Diamond shows no price button.
	/// </summary>
	public enum PayType {      //支付类型 请勿修改或者随意增删！
		Gold = 0,
		Diamond = 1,
		Yuan = 2,
	}
	/// <summary>
	/// Every grid uses this as its column count. Prefabs are loaded by column number (for example
	/// Purchase0..Purchase2), so raising it needs a matching prefab for each new column.
	/// </summary>
	public const int MaxColumnNum = 3;  //每行最大数量

	public GameObject m_Canvas;   

	public Toggle[] StoreToggles;   //顶级页签
	public GameObject[] StoreViews;   //顶级界面
	public Toggle[] SelfdomsToggles;   //个性装扮页签
	public GameObject[] SelfdomsViews;  //个性装扮界面
	public bool[] isInit;

	private bool isStart;
	
	/// <summary>
	/// Static, so the owned-index lists survive the Store object being destroyed and are shared by
	/// every Store instance. Each list starts with index 0 before the mask bits are added, and
	/// stays null until its category has been unpacked once.
	/// </summary>
	private static List<int> m_TaggerModelItem;
	private static List<int> m_ColorItem;
	private static List<int> m_EffectItem;
	private static List<int> m_HiderThrowItem;
	private static List<int> m_GhostItem;

	private Text DiamondNum; //玩家的钻石数量
	private Text GlodNum;    //玩家的金币数量
	private GameObject advertisementBtn;

	/// <summary>
	/// Static and starts true; Start clears it and pushes the hidden state to whichever hall UI is
	/// present.
	/// </summary>
	public static bool isRedPointNeedShow = true;
	/// <summary>
	/// Static so the static ShowBuyWindows can reach it; it is only assigned in OnEnable, so a
	/// Store must have been enabled before a buy window can be shown.
	/// </summary>
	private static GameObject StoreCheckWindow;
	private EventHandle m_eventHandle;
	private Sprite GoldBack;
	private Sprite DiamondBack;
	private Color32 GoldColor;
	private Color32 DiamondColor;


	/// <summary>
	/// Each category keeps its built tiles in a list paired with an init flag. Once the flag is
	/// true, later refreshes only re-sort and re-position the existing tiles instead of rebuilding
	/// them.
	/// </summary>
	private List<GameObject> TaggerModelStoreGameObjects = new List<GameObject>(); 
	private bool isTaggerModelInit = false;
	private List<GameObject> PersonalityStoreGameObjects = new List<GameObject>();
	private bool isPersonalityInit = false;
	private List<GameObject> HiderThrowObjectStoreGameObjects = new List<GameObject>();
	private bool isHiderThrowObjectInit = false;
	private List<GameObject> GhostStoreGameObjects = new List<GameObject>();
	private bool isGhostInit = false;
	private bool isGoldlInit;
	private List<GameObject> EffectStoreGameObjects = new List<GameObject>();
	private bool isEffectInit;

	private static Action rp;

	/// <summary>
	/// Runs once per Store instance. It unpacks every category already marked as fetched, then
	/// raises isStart, which WaitForStoreStartEnd waits on before it selects the first tab.
	/// </summary>
	void Start(){
		// Opening the store clears the red-point badge. The GameHall scene shows it through
		// CreateOrJoinRoom; any other scene uses UIManager.
		isRedPointNeedShow = false;
		if(SceneManager.GetActiveScene().name == "GameHall"){
			CreateOrJoinRoom.GetInstance.SetRedPointVisible(isRedPointNeedShow);
		}else{
			UIManager.GetInstance().SetRedPointVisible(isRedPointNeedShow);
		}
		Debug.Log("Stroe Start()!!!");
		isStart = false;
		// DiamondNum and GlodNum are never assigned in this class, so these null checks skip the
		// update unless something else sets the fields.
		if(DiamondNum != null) DiamondNum.text = GameNet.GlobalUserInfo.getUserInsure().ToString();
		if(GlodNum != null) GlodNum.text = GameNet.GlobalUserInfo.getUserScore().ToString();
		m_eventHandle = FindObjectOfType<EventHandle>();
		GoldBack = Resources.Load<Sprite>("UI/Store/Sprite/YellowBack");
		DiamondBack = Resources.Load<Sprite>("UI/Store/Sprite/BlueBack");
		// Text tints paired with the GoldBack and DiamondBack name plates; the refresh coroutines
		// apply a pair according to each item's PayType.
		GoldColor = new Color32(66, 45, 5, 255);
		DiamondColor = new Color32(7, 31, 84, 255);
		GameNet.GlobalUserInfo tagGlobalUserInfoPointer = GameNet.GlobalUserInfo.GetInstance();
		GameNet.tagGlobalUserData pGlobalUserData = tagGlobalUserInfoPointer.GetGlobalUserData();//玩家存储信息

		// Each IsGetUserServerStoreItem slot maps to a goods type code: slot 0 to TaggerModel (3),
		// 1 to NameColor (2), 2 to Effect (4), 3 to HiderThrowObject (7) and 4 to Ghost (8). The
		// same slot numbers are checked in ToggleValueChange.
		for (byte i = 0; i < pGlobalUserData.IsGetUserServerStoreItem.Length; i++)
		{
			if (pGlobalUserData.IsGetUserServerStoreItem[i])
			{
				switch (i)
				{
					case 0:
						// Passing false rebuilds the owned list without queueing a
						// ToggleValueChange, since Start is only preparing data here.
						OnExchangeFromBinaryToList(3, false);
						break;
					case 1:
						OnExchangeFromBinaryToList(2, false);
						break;
					case 2:
						OnExchangeFromBinaryToList(4, false);
						break;
					case 3:
						OnExchangeFromBinaryToList(7, false);
						break;
					case 4:
						// The Ghost slot uses the default isToggleChange of true, so unpacking
						// ghosts here also queues a ToggleValueChange on the main thread.
						OnExchangeFromBinaryToList(8);
						break;
				}
			}
		}
		// Set last, so anything waiting on isStart sees the owned lists already rebuilt.
		isStart = true;
	}

	/// <summary>
	/// Unpacks one category's ownership bitmask into its static list, marks the category as
	/// fetched, and can optionally queue a UI refresh. Goods types without a mask (gold, diamonds
	/// and the rest) fall to default, change nothing and queue nothing.
	/// </summary>
	public static void OnExchangeFromBinaryToList(byte StoreItemType, bool isToggleChange = true){
		GameNet.GlobalUserInfo tagGlobalUserInfoPointer = GameNet.GlobalUserInfo.GetInstance();
		GameNet.tagGlobalUserData pGlobalUserData = tagGlobalUserInfoPointer.GetGlobalUserData();
		bool isNeedRefesh = false;
		switch ((StoreGoodsType)StoreItemType)
		{
			case StoreGoodsType.TaggerModel:
					{
						// Each uint word i holds 32 ownership bits, and bit j stands for item
						// index j + 32 * i. For example, words {0x6, 0x1} give bits 1 and 2 of
						// word 0 and bit 0 of word 1, so the list becomes {0, 1, 2, 32}.
						m_TaggerModelItem = new List<int>();
						m_TaggerModelItem.Add(0);     //这个是基础形象
						for (int i = 0; i < pGlobalUserData.dwTaggerModelIndexs.Length; i++)
						{
							uint num = pGlobalUserData.dwTaggerModelIndexs[i];
							// Zero words are skipped. For a non-zero word the inner loop tests the
							// low bit and shifts right 32 times, walking from bit 0 up to bit 31.
							if (num != 0)
							{
								for (int j = 0; j < 32; j++)
								{
									if ((num & 0x00000001) != 0)
									{
										m_TaggerModelItem.Add(j + 32 * i);
									}
									num >>= 1;
								}
							}
						}
						// Marks this category as fetched, so ToggleValueChange rebuilds from the
						// cached list instead of sending another query.
						pGlobalUserData.IsGetUserServerStoreItem[0] = true;
						isNeedRefesh = true;
						break;
					}
			case StoreGoodsType.NameColor:
					{
						m_ColorItem = new List<int>();
						m_ColorItem.Add(0);     //这个是基础形象
						for (int i = 0; i < pGlobalUserData.dwColorIndexs.Length; i++)
						{
							uint num = pGlobalUserData.dwColorIndexs[i];
							if (num != 0)
							{
								for (int j = 0; j < 32; j++)
								{
									if ((num & 0x00000001) != 0)
									{
										m_ColorItem.Add(j + 32 * i);
									}
									num >>= 1;
								}
							}
						}
						pGlobalUserData.IsGetUserServerStoreItem[1] = true;
						isNeedRefesh = true;
						break;
					}
			case StoreGoodsType.Effect:
					{
						m_EffectItem = new List<int>();
						m_EffectItem.Add(0);     //这个是基础形象
						for (int i = 0; i < pGlobalUserData.dwEffectIndexs.Length; i++)
						{
							uint num = pGlobalUserData.dwEffectIndexs[i];
							if (num != 0)
							{
								for (int j = 0; j < 32; j++)
								{
									if ((num & 0x00000001) != 0)
									{
										m_EffectItem.Add(j + 32 * i);
									}
									num >>= 1;
								}
							}
						}
						pGlobalUserData.IsGetUserServerStoreItem[2] = true;
						isNeedRefesh = true;
						break;
					}
			case StoreGoodsType.HiderThrowObject:
				{
					m_HiderThrowItem = new List<int>();
					m_HiderThrowItem.Add(0);     //这个是基础形象
					for(int i = 0; i < pGlobalUserData.dwHiderThrowIndexs.Length; i++){
						uint num = pGlobalUserData.dwHiderThrowIndexs[i];
						if(num != 0){
							for(int j = 0; j < 32; j++){
								if((num & 0x00000001) != 0){
									m_HiderThrowItem.Add(j + 32 * i);
								}
								num >>= 1;
							}
						}
					}
					pGlobalUserData.IsGetUserServerStoreItem[3] = true;
					isNeedRefesh = true;
					break;
				}
			case StoreGoodsType.Ghost:
				{
					m_GhostItem = new List<int>();
					m_GhostItem.Add(0);     //这个是基础形象
					for (int i = 0; i < pGlobalUserData.dwGhostIndexs.Length; i++)
					{
						uint num = pGlobalUserData.dwGhostIndexs[i];
						if (num != 0)
						{
							for (int j = 0; j < 32; j++)
							{
								if ((num & 0x00000001) != 0)
								{
									m_GhostItem.Add(j + 32 * i);
								}
								num >>= 1;
							}
						}
					}
					pGlobalUserData.IsGetUserServerStoreItem[4] = true;
					isNeedRefesh = true;
					break;
				}
			default:
			break;

		}
		// The refresh is queued through Loom.QueueOnMainThread. FindObjectOfType and the UI work
		// it triggers are Unity API calls, and Unity requires those on the main thread.
		if (isNeedRefesh)
		{
			if(isToggleChange){
				Loom.QueueOnMainThread(()=>{
					// If no Store is present when the queued action runs, nothing is refreshed.
					// The owned list is still updated, so the next tab change uses it.
					Store store = FindObjectOfType<Store>();
					if(store != null){
						store.ToggleValueChange(true);
					}
				});
			}
		}
	}

	/// <summary>
	/// Always queues a toggle refresh, because it relies on the default isToggleChange of true.
	/// </summary>
	public static void OnQueryServerUserStoreItem (byte StoreItemType){
		OnExchangeFromBinaryToList(StoreItemType);
	}

	/// <summary>
	/// Reapplies the currency texts every frame through UpdateInfo.
	/// </summary>
	void Update () {
		UpdateInfo ();
	}

	/// <summary>
	/// Re-finds the child StoreCheckWindow each time the store is enabled, so ShowBuyWindows
	/// targets the current Store's window.
	/// </summary>
	void OnEnable(){
		StoreCheckWindow = null;
		StoreCheckWindow = transform.Find("StoreCheckWindow").gameObject;
		if(SceneManager.GetActiveScene().name == "GameHall"){
			advertisementBtn = GameObject.Find("Canvas/Window/Advertisement");
			if(advertisementBtn != null && advertisementBtn.transform != null){
				// DOKill stops any tween still running on the advertisement button. Without it, an
				// earlier scale tween could keep fighting this new scale-from-zero.
				advertisementBtn.transform.DOKill();
				advertisementBtn.transform.localScale = Vector3.zero;
				advertisementBtn.transform.DOScale(Vector3.one, 0.5f);
				
				// Moves the button's anchored x to -980 while the store is open; ClickCloseStore
				// puts it back at (-60, -50).
				advertisementBtn.transform.rectTransform().anchoredPosition = new Vector2(-980, advertisementBtn.transform.rectTransform().anchoredPosition.y);
			}
		}
	}

	//按道具类型查询商店
	public void QueryUserStoreItem (StoreGoodsType StoreItemType){

		// Shows the loader and locks every top-level tab until OnRefreshComplete unlocks them, so
		// the player cannot switch tabs while this query is outstanding.
		SetLoadingVisible(true);
		for (int i = 0; i < StoreToggles.Length; i++){
			if(StoreToggles[i] != null){
				StoreToggles[i].interactable = false;
			}
		}
		GameNet.UserInfo.getInstance().QueryUserStoreItem ((byte)StoreItemType);
	}

	/// <summary>
	/// Undoes QueryUserStoreItem: it unlocks the tabs and hides the loader. Every refresh path
	/// calls it at the end, including the gold and diamond ones that never query.
	/// </summary>
	public void OnRefreshComplete(){
		for (int i = 0; i < StoreToggles.Length; i++){
			if(StoreToggles[i] != null){
				StoreToggles[i].interactable = true;
			}
		}
		SetLoadingVisible(false);
	}

	public void SetLoadingVisible(bool isVisible){
		// Looks up Window/Loading under this object on each call; if that child is missing, Find
		// returns null and the call throws.
		gameObject.transform.Find("Window/Loading").gameObject.SetActive(isVisible);
	}

	/// <summary>
	/// Only acts when a toggle turns on. A tab switch fires one toggle off and another on, and the
	/// on event alone resyncs every view, so the off event needs no work.
	/// </summary>
	public void ToggleValueChange(bool isOn){
		if (isOn){
			Debug.Log("ToggleValueChange");//服务端查询出所有该种类型的商品并显示
			HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_CHOOSE_TIP);
			GameNet.GlobalUserInfo tagGlobalUserInfoPointer = GameNet.GlobalUserInfo.GetInstance();
			GameNet.tagGlobalUserData pGlobalUserData = tagGlobalUserInfoPointer.GetGlobalUserData();//玩家存储信息
			// Shows the view of the tab whose toggle is on and hides all the others, so exactly
			// one view stays active as long as exactly one toggle is on.
			for(int i = 0; i < StoreToggles.Length; i++){
				if(StoreToggles[i].isOn){
					StoreViews[i].SetActive(true);
					switch (i)
					{
						case 0:{
							// Slot 0 is the model flag. Before the first fetch this sends a query;
							// otherwise it rebuilds from m_TaggerModelItem.
							if(!pGlobalUserData.IsGetUserServerStoreItem[0]){//没有查询过,发送查询消息
								QueryUserStoreItem(StoreGoodsType.TaggerModel);
							}else{
								// The string overloads let a refresh that is still running be
								// stopped before it is restarted, so two runs never interleave
								// their building and sorting on the same Content.
								StopCoroutine("RefreshTaggerModelWind");
								StartCoroutine("RefreshTaggerModelWind");
							}
							break;
						}
						case 1:{
							// Gold and diamond tabs draw from catalogue lists held by
							// GlobalUserInfo and need no ownership query.
							RefreshGoldWind();
							break;
						}
						case 2:{
							RefreshDiamonWind();
							break;
						}
						case 3:{
							// The personal-items tab has its own sub-tabs: sub-tab 0 uses flag
							// slot 1 (name colours), 1 uses slot 4 (ghosts) and 2 uses slot 3
							// (throwables).
							for(int j = 0; j < SelfdomsToggles.Length; j++){
								if(SelfdomsToggles[j].isOn){
									SelfdomsViews[j].SetActive(true);
									switch (j)
									{
										case 0:
											{
												if(!pGlobalUserData.IsGetUserServerStoreItem[1]){//没有查询过,发送查询消息
													QueryUserStoreItem(StoreGoodsType.NameColor);
												}else{
													StopCoroutine("RefreshPersonalityWind");
													StartCoroutine("RefreshPersonalityWind");
												}
												break;
											}
										case 1:
											{
												if (!pGlobalUserData.IsGetUserServerStoreItem[4])
												{//没有查询过,发送查询消息
													QueryUserStoreItem(StoreGoodsType.Ghost);
												}
												else
												{
													StopCoroutine("RefreshGhostWind");
													StartCoroutine("RefreshGhostWind");
												}
												break;
											}
										case 2:
											{
												if (!pGlobalUserData.IsGetUserServerStoreItem[3])
												{//没有查询过,发送查询消息
													QueryUserStoreItem(StoreGoodsType.HiderThrowObject);
												}
												else
												{
													StopCoroutine("RefreshHiderThrowObjectWind");
													StartCoroutine("RefreshHiderThrowObjectWind");
												}
												break;
											}
									}
								}else{
									SelfdomsViews[j].SetActive(false);
								}
							}
							break;
						}
						case 4:{
							// Slot 2 is the effect flag, matching the mapping used in Start.
							if(!pGlobalUserData.IsGetUserServerStoreItem[2]){//没有查询过,发送查询消息
								QueryUserStoreItem(StoreGoodsType.Effect);
							}else{
								StopCoroutine("RefreshEffectWind");
								StartCoroutine("RefreshEffectWind");
							}
							break;
						}
					}
				}else{
					StoreViews[i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Builds and lays out the model grid from HNGameManager.listTagger, marking each tile as
	/// equipped, owned or for sale against m_TaggerModelItem, so that list must already be filled.
	/// The first run builds all tiles across frames; later runs only re-sort and re-position them.
	/// </summary>
	IEnumerator RefreshTaggerModelWind(){
		GameNet.GlobalUserInfo tagGlobalUserInfoPointer = GameNet.GlobalUserInfo.GetInstance ();
		GameNet.tagGlobalUserData pGlobalUserData = tagGlobalUserInfoPointer.GetGlobalUserData ();//玩家存储信息
		GameObject StoreObj = m_Canvas.transform.Find ("Window/StoreWindow").gameObject;
		GameObject Content = StoreObj.transform.Find ("RechargeView/Viewport/Content").gameObject;
		GameObject BarPrefabs = Resources.Load("UI/Store/Prefabs/Bar_Recharge") as GameObject ;
		// Loads one tile prefab per column. Tile i uses Purchase(i % 3), and the prefab's own
		// local position is used as that column's x and row-0 y.
		GameObject[] PurchasePrefabs = new GameObject[MaxColumnNum];
		for (int i = 0; i < PurchasePrefabs.Length; i++) {
			PurchasePrefabs [i] = Resources.Load ("UI/Store/Prefabs/Purchase" + i) as GameObject;
		}

		// The first build clears whatever Content holds. The children are collected into a list
		// first, because destroying them while walking Content's child list would shift the
		// indices.
		if(!isTaggerModelInit){
			TaggerModelStoreGameObjects.Clear();
			List<Transform> tempTransforms= new List<Transform>();
			for (int i = 0; i < Content.transform.childCount; i++){
				tempTransforms.Add (Content.transform.GetChild (i));
			}
			for (int i = 0; i < tempTransforms.Count; i++){
				// Destroy removes these objects at the end of the frame, not at once.
				Destroy (tempTransforms [i].gameObject);
			}
			// Content height is a 100 padding plus one bar height and one tile height per row. For
			// example, 7 models with a 40-high bar and a 200-high tile give ceil(7/3) = 3 rows, so
			// 100 + 240 * 3 = 820.
			Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 100 + (BarPrefabs.transform.rectTransform().rect.height + PurchasePrefabs[0].transform.rectTransform().rect.height) * (float)System.Math.Ceiling(HNGameManager.listTagger.Count / (double)MaxColumnNum));
			Content.transform.localPosition = new Vector3(0,0,0);
			for(int i = 0; i < HNGameManager.listTagger.Count; i++){
				GameObject shopObj = (GameObject)Instantiate(PurchasePrefabs[i % MaxColumnNum]);
				// A header bar is created at the start of each row and named "Bar" + row. The
				// later layout pass finds bars by that name, and they stay hidden until then.
				if(i % MaxColumnNum == 0){
					GameObject bar = (GameObject)Instantiate(BarPrefabs);
					bar.transform.SetParent (Content.transform, false);
					bar.name = "Bar" + (i / MaxColumnNum);
					bar.transform.localPosition = new Vector3(bar.transform.localPosition.x,  bar.transform.localPosition.y - (i / MaxColumnNum) * (bar.transform.rectTransform().rect.height + shopObj.transform.rectTransform().rect.height), 0);
					bar.SetActive(false);
				}
				shopObj.transform.SetParent (Content.transform, false);
				// The tile is named after the catalogue Index. Compare parses that name to break
				// ties, and OnBought finds the tile with a path ending in this index, so the name
				// has to stay numeric.
				shopObj.name = HNGameManager.listTagger[i].Index + "";
				shopObj.SetActive(false);
				// ShopItemStatus carries the type, price, pay type, display name and state (0 for
				// sale, 1 owned, 2 equipped) that Compare and ShowBuyWindows read.
				ShopItemStatus itemStatus = shopObj.AddComponent<ShopItemStatus>();
				itemStatus.Type = StoreGoodsType.TaggerModel;
				// A per-iteration copy, because the click delegate would otherwise capture the
				// loop variable itself. The value passed to ChooseModel is the list position, not
				// the catalogue Index.
				int currentIndex = i;
				shopObj.GetComponent<Button>().onClick.AddListener(delegate {
					if(CreateOrJoinRoom.GetInstance != null){
						CreateOrJoinRoom.GetInstance.ChooseModel(currentIndex);
					}
					HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_BUTTON_CLICK);
				});
				TaggerModelStoreGameObjects.Add(shopObj);
				
				Transform MakeSure = shopObj.transform.Find("MakeSure");
				Transform Select = MakeSure.Find("Select");
				Transform True = MakeSure.Find("True");
				Transform Diamond = MakeSure.Find("Diamond");
				Transform Gold = MakeSure.Find("Gold");
				Transform Note = shopObj.transform.Find("PurchaseInfo/Note");
				Transform Discount = shopObj.transform.Find("Discount");
				Transform LimitBuy = shopObj.transform.Find("PurchaseInfo/LimitBuy");
				GameObject LimitText = shopObj.transform.Find("PurchaseInfo/LimitText").gameObject;
				LimitText.GetComponent<Text>().text = HNGameManager.listTagger[i].Name;
				LimitText.transform.Find("Name").GetComponent<Text>().text = HNGameManager.listTagger[i].Name;
				itemStatus.GoodsName = HNGameManager.listTagger[i].Name;
				// The first two list entries have gender-specific names. When getGender() returns
				// 0, entry 0 shows its name with 男 replaced by 女, and entry 1 with 女 replaced by
				// 男.
				if(i == 0){
					if(GameNet.GlobalUserInfo.getGender() == 0){
						LimitText.GetComponent<Text>().text = HNGameManager.listTagger[i].Name.Replace("男", "女");
						LimitText.transform.Find("Name").GetComponent<Text>().text = HNGameManager.listTagger[i].Name.Replace("男", "女");
					}
				}else if(i == 1){
					if(GameNet.GlobalUserInfo.getGender() == 0){
						LimitText.GetComponent<Text>().text = HNGameManager.listTagger[i].Name.Replace("女", "男");
						LimitText.transform.Find("Name").GetComponent<Text>().text = HNGameManager.listTagger[i].Name.Replace("女", "男");
					}
				}
				// An owned model shows only the Select mark and state 1, with no price button.
				if(m_TaggerModelItem.Contains(HNGameManager.listTagger[i].Index)){//我买了的商品
					Select.gameObject.SetActive(true);
					True.gameObject.SetActive(false);
					Diamond.gameObject.SetActive(false);
					Gold.gameObject.SetActive(false);
					shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 1;
				}else{
					Select.gameObject.SetActive(false);
					True.gameObject.SetActive(false);
					// The i < Count test always holds inside this loop. CanBuy decides between
					// showing a price and removing the buy button.
					if(i < HNGameManager.listTagger.Count && HNGameManager.listTagger[i].CanBuy){
						Transform PriceTypeObj = null;
						if(HNGameManager.listTagger[i].PriceType == (byte)PayType.Gold){
							Gold.gameObject.SetActive(true);
							Diamond.gameObject.SetActive(false);
							PriceTypeObj = Gold;
							itemStatus.PayType = Store.PayType.Gold;
							LimitText.transform.Find("NameBack").GetComponent<Image>().sprite = GoldBack;
							LimitText.transform.Find("Name").GetComponent<Text>().color = GoldColor;
						}else if(HNGameManager.listTagger[i].PriceType == (byte)PayType.Diamond){
							Gold.gameObject.SetActive(false);
							Diamond.gameObject.SetActive(true);
							PriceTypeObj = Diamond;
							itemStatus.PayType = Store.PayType.Diamond;
							LimitText.transform.Find("NameBack").GetComponent<Image>().sprite = DiamondBack;
							LimitText.transform.Find("Name").GetComponent<Text>().color = DiamondColor;
						}else{
							Gold.gameObject.SetActive(false);
							Diamond.gameObject.SetActive(false);
							LimitText.transform.Find("NameBack").GetComponent<Image>().sprite = GoldBack;
							LimitText.transform.Find("Name").GetComponent<Text>().color = GoldColor;
							Button b = MakeSure.GetComponent<Button>();
							b.onClick.RemoveAllListeners();
							MakeSure.gameObject.SetActive(false);
						}
						if (PriceTypeObj != null)
						{
							Transform count = PriceTypeObj.Find("Count");
							if (count != null)
							{
								// Discount is a percentage and the shown price is truncated to
								// int. For example, Price 300 with Discount 85 gives 300 * 0.85 =
								// 255.
								count.GetComponent<Text>().text = ((int)(HNGameManager.listTagger[i].Price * (HNGameManager.listTagger[i].Discount / 100.0f))) + "";
							}
							if (HNGameManager.listTagger[i].Discount != 100)
							{
								// The badge shows Discount / 10 with one decimal, so 85 appears as
								// "8.5". A Discount of exactly 100 hides the badge.
								Discount.Find("Num").GetComponent<Text>().text = ((float)HNGameManager.listTagger[i].Discount / 10.0f).ToString("F1");
								Discount.gameObject.SetActive(true);
							}
							else
							{
								Discount.gameObject.SetActive(false);
							}
						}
						shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 0;
						// Stores the same truncated price for the confirmation window, so the
						// dialog and the tile agree.
						itemStatus.Number = (int)(HNGameManager.listTagger[i].Price * (HNGameManager.listTagger[i].Discount / 100.0f));
					}else{
						Button b = MakeSure.GetComponent<Button> ();
						b.onClick.RemoveAllListeners ();
						MakeSure.gameObject.SetActive (false);
					}
				}
				// LimitBuy is shown for any CanBuy-false entry, whether or not the player owns it.
				if(!HNGameManager.listTagger[i].CanBuy){//存在不能购买的道具
					LimitBuy.gameObject.SetActive(true);
				}
				// The equipped check compares the list position i with wSelectModelIndex, and only
				// marks the tile if that index is also owned. The tile gets state 2, the True mark
				// and the HighLight, which puts it first after sorting.
				if(i == pGlobalUserData.wSelectModelIndex && m_TaggerModelItem.Contains(pGlobalUserData.wSelectModelIndex)){//选中的皮肤判断
					Select.gameObject.SetActive(false);
					True.gameObject.SetActive(true);
					Diamond.gameObject.SetActive(false);
					Gold.gameObject.SetActive(false);
					shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 2;
					shopObj.transform.Find("HighLight").gameObject.SetActive(true);
					if(CreateOrJoinRoom.GetInstance != null){
						// Records the equipped model in CreateOrJoinRoom only when that component
						// exists in the scene.
						CreateOrJoinRoom.lastChooseModelIndex = pGlobalUserData.wSelectModelIndex;
					}
				}
				shopObj.transform.Find("PurchaseInfo").GetComponent<Image>().sprite = AssetManager.Load<Sprite>("UI/Store/Sprite/" + HNGameManager.listTagger[i].FileName);
				shopObj.transform.Find("PurchaseInfo").GetComponent<Image>().SetNativeSize();
				// Uses the same gender rule as the names: for entries 0 and 1, an overrideSprite
				// loaded from the file name with Male and Female swapped covers the base sprite.
				if(i == 0){
					if(GameNet.GlobalUserInfo.getGender() == 0){
						shopObj.transform.Find("PurchaseInfo").GetComponent<Image>().overrideSprite = AssetManager.Load<Sprite>("UI/Store/Sprite/" + HNGameManager.listTagger[i].FileName.Replace("Male", "Female"));
					}
				}else if(i == 1){
					if(GameNet.GlobalUserInfo.getGender() == 0){
						shopObj.transform.Find("PurchaseInfo").GetComponent<Image>().overrideSprite = AssetManager.Load<Sprite>("UI/Store/Sprite/" + HNGameManager.listTagger[i].FileName.Replace("Female", "Male"));
					}
				}
				// Yields once per tile to spread instantiation over frames. This is also why a
				// second StartCoroutine has to stop the first run.
				yield return new WaitForEndOfFrame();
			}
			// Set only after every tile exists. A run stopped mid-build leaves the flag false, so
			// the next run clears Content and starts over.
			isTaggerModelInit = true;
		}

		// Sorts the tiles by Compare: equipped first, then owned, then for-sale items from lowest
		// to highest badge value, with catalogue index breaking ties.
		TaggerModelStoreGameObjects.Sort((GameObject e1, GameObject e2) => {
			return Compare(e1.gameObject.GetComponent<ShopItemStatus>(), e2.GetComponent<ShopItemStatus>());
		});
		for (int i = 0; i < TaggerModelStoreGameObjects.Count; i++){
			GameObject o = TaggerModelStoreGameObjects[i];
			// Sibling order follows the sorted list. The bars get their sibling slots afterwards.
			o.transform.SetSiblingIndex(i);

			GameObject PurchasePrefab = PurchasePrefabs[i % MaxColumnNum];
			o.SetActive(true);
			// Each tile is repositioned from its new sorted slot: x comes from column prefab i %
			// 3, and y drops one bar height plus one tile height per row. With a 40-high bar and a
			// 200-high tile, sorted slot 4 goes to row 1, 240 below row 0.
			o.transform.rectTransform().anchoredPosition = new Vector2(PurchasePrefab.transform.localPosition.x, 
			                                                           PurchasePrefab.transform.localPosition.y - (i / MaxColumnNum) * (BarPrefabs.transform.rectTransform().rect.height + PurchasePrefab.transform.rectTransform().rect.height));
		}
		// Row count is ceil(count / 3), so a partly filled last row still gets its bar.
		int row = (int)Math.Ceiling(TaggerModelStoreGameObjects.Count * 1.0f / MaxColumnNum);
		for (int i = 0; i < row; i++){
			Transform Bar = Content.transform.Find("Bar" + i);
			// Placing bar i at sibling i * 4 puts it ahead of its row's three tiles. For example,
			// bar 1 lands at index 4, right after bar 0 and tiles 1..3.
			Bar.SetSiblingIndex(i * (MaxColumnNum + 1));
			Bar.gameObject.SetActive(true);
		}
		OnRefreshComplete();
	}

	/// <summary>
	/// Sort order for store tiles: a higher m_ItemStatus comes first (2 equipped, 1 owned, 0 for
	/// sale). Among for-sale tiles, the smaller number in the Discount/Num text comes first;
	/// everything else is ordered by the numeric GameObject name.
	/// </summary>
	private int Compare(ShopItemStatus s1, ShopItemStatus s2){
		int status1 = s1.m_ItemStatus;
		int status2 = s2.m_ItemStatus;
		if(status1 > status2) return -1;
		if(status1 < status2) return 1;
		if(status1 == 0){
			// Reads the discount back from the badge text, so the sort depends on that text
			// holding a number that double.Parse accepts.
			double discount1 = double.Parse(s1.gameObject.transform.Find("Discount/Num").GetComponent<Text>().text);
			double discount2 = double.Parse(s2.gameObject.transform.Find("Discount/Num").GetComponent<Text>().text);
			if(discount1 > discount2) return 1;
			if(discount1 < discount2) return -1;
		}
		// The numeric names make the order total when indices are unique, so the unstable
		// List.Sort still gives the same order on every run.
		int index1 = int.Parse(s1.gameObject.name);
		int index2 = int.Parse(s2.gameObject.name);
		if(index1 < index2) return -1;
		if(index1 > index2) return 1;
		return 0;
	}
	
	/// <summary>
	/// Builds the name-colour grid the same way as the model grid. It differs in a few places:
	/// tiles have no select click listener, name plates use overrideSprite, an unknown PriceType
	/// keeps the MakeSure button, and each tile is tinted with the catalogue colour.
	/// </summary>
	IEnumerator RefreshPersonalityWind(){
		GameNet.GlobalUserInfo tagGlobalUserInfoPointer = GameNet.GlobalUserInfo.GetInstance ();
		GameNet.tagGlobalUserData pGlobalUserData = tagGlobalUserInfoPointer.GetGlobalUserData ();//玩家存储信息
		GameObject StoreObj = m_Canvas.transform.Find ("Window/StoreWindow").gameObject;
		GameObject Content = StoreObj.transform.Find ("SelfdomView/NameView/Viewport/Content").gameObject;
		GameObject BarPrefabs = Resources.Load("UI/Store/Prefabs/Bar_NameColor") as GameObject ;
		GameObject[] PersonalityPrefabs = new GameObject[MaxColumnNum];
		for (int i = 0; i < PersonalityPrefabs.Length; i++) {
			PersonalityPrefabs [i] = Resources.Load ("UI/Store/Prefabs/NameColorItem" + i) as GameObject;
		}
		if(!isPersonalityInit){
			PersonalityStoreGameObjects.Clear();
			List<Transform> tempTransforms= new List<Transform>();
			for (int i = 0; i < Content.transform.childCount; i++) {  
				tempTransforms.Add (Content.transform.GetChild (i));  
			}
			for (int i = 0; i < tempTransforms.Count; i++) {  
				Destroy (tempTransforms [i].gameObject);  
			} 

			// Same height formula as the model grid: 100 + (bar + tile) * ceil(colour count / 3).
			Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 100 + (BarPrefabs.transform.rectTransform().rect.height + PersonalityPrefabs[0].transform.rectTransform().rect.height) * (float)System.Math.Ceiling(HNGameManager.listPersonalityColors.Count / (double)MaxColumnNum));
			Content.transform.localPosition = new Vector3(0,0,0);
			for (int i = 0; i < HNGameManager.listPersonalityColors.Count; i++) {
				int nRowIdx = i / MaxColumnNum;
				int nColumnIdx = i % MaxColumnNum;
				GameObject shopObj = (GameObject)Instantiate (PersonalityPrefabs[nColumnIdx]);
				if (nColumnIdx == 0) {
					GameObject Bar = (GameObject)Instantiate(BarPrefabs);
					Bar.transform.SetParent (Content.transform, false);
					Bar.name = "Bar" + nRowIdx;
					Bar.transform.localPosition = new Vector3(Bar.transform.localPosition.x,  Bar.transform.localPosition.y - nRowIdx * (Bar.transform.rectTransform().rect.height + shopObj.transform.rectTransform().rect.height), 0);
					Bar.SetActive(false);
				}
				shopObj.transform.SetParent (Content.transform, false);
				shopObj.name = HNGameManager.listPersonalityColors[i].Index + "";
				shopObj.SetActive(false);
				ShopItemStatus itemStatus = shopObj.AddComponent<ShopItemStatus>();
				itemStatus.Type = StoreGoodsType.NameColor;
				PersonalityStoreGameObjects.Add(shopObj);
				Transform MakeSure = shopObj.transform.Find ("MakeSure");
				Transform Select = MakeSure.Find ("Select");
				Transform True = MakeSure.Find ("True");
				Transform Diamond = MakeSure.Find ("Diamond");
				Transform Gold = MakeSure.Find ("Gold");
				Transform Discount = shopObj.transform.Find ("Discount");
				Transform LimitBuy = shopObj.transform.Find("Info/LimitBuy");
				GameObject LimitText = shopObj.transform.Find("Info/LimitText").gameObject;
				LimitText.GetComponent<Text>().text = HNGameManager.listPersonalityColors [i].ColorName;
				LimitText.transform.Find("Name").GetComponent<Text>().text = HNGameManager.listPersonalityColors [i].ColorName;
				// Ownership is checked by catalogue Index, while the equipped check further down
				// compares the list position with wSelectColorIndex.
				if(m_ColorItem.Contains(HNGameManager.listPersonalityColors[i].Index)){//我买了的商品
					Select.gameObject.SetActive(true);
					True.gameObject.SetActive(false);
					Diamond.gameObject.SetActive(false);
					Gold.gameObject.SetActive(false);
					shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 1;
				}else{
					Select.gameObject.SetActive(false);
					True.gameObject.SetActive(false);
					if(i < HNGameManager.listPersonalityColors.Count && HNGameManager.listPersonalityColors[i].CanBuy){
						Transform PriceTypeObj = null;
						if (HNGameManager.listPersonalityColors[i].PriceType == (byte)PayType.Gold){
							Gold.gameObject.SetActive (true);
							Diamond.gameObject.SetActive (false);
							PriceTypeObj = Gold;
							itemStatus.PayType = Store.PayType.Gold;
							LimitText.transform.Find("NameBack").GetComponent<Image>().overrideSprite = GoldBack;
							LimitText.transform.Find("Name").GetComponent<Text>().color = GoldColor;
						}else if(HNGameManager.listPersonalityColors[i].PriceType == (byte)PayType.Diamond){
							Gold.gameObject.SetActive (false);
							Diamond.gameObject.SetActive (true);
							PriceTypeObj = Diamond;
							itemStatus.PayType = Store.PayType.Diamond;
							LimitText.transform.Find("NameBack").GetComponent<Image>().overrideSprite = DiamondBack;
							LimitText.transform.Find("Name").GetComponent<Text>().color = DiamondColor;
						}else{
							Gold.gameObject.SetActive (false);
							Diamond.gameObject.SetActive (false);
						}
						if (PriceTypeObj != null){
							Transform count = PriceTypeObj.Find("Count");
							if (count != null){
								count.GetComponent<Text>().text = ((int)(HNGameManager.listPersonalityColors[i].Price * (HNGameManager.listPersonalityColors[i].Discount / 100.0f))) + "";
							}
							if (HNGameManager.listPersonalityColors[i].Discount != 100){
								Discount.Find ("Num").GetComponent<Text> ().text =((float)HNGameManager.listPersonalityColors[i].Discount / 10.0f).ToString("F1");
								Discount.gameObject.SetActive (true);
							}else{
								Discount.gameObject.SetActive (false);
							}
						}
						shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 0;
						itemStatus.Number = (int)(HNGameManager.listPersonalityColors[i].Price * (HNGameManager.listPersonalityColors[i].Discount / 100.0f));
					}else{
						MakeSure.GetComponent<Button>().onClick.RemoveAllListeners();
						MakeSure.gameObject.SetActive(false);
					}
				}
				if(!HNGameManager.listPersonalityColors[i].CanBuy){
					LimitBuy.gameObject.SetActive(true);
				}
				// Equipped needs position i to equal wSelectColorIndex and that index to be owned.
				// No HighLight is turned on here, unlike the model grid.
				if(i == pGlobalUserData.wSelectColorIndex && m_ColorItem.Contains(pGlobalUserData.wSelectColorIndex)){//选中的皮肤判断
					Select.gameObject.SetActive(false);
					True.gameObject.SetActive(true);
					Diamond.gameObject.SetActive(false);
					Gold.gameObject.SetActive(false);
					shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 2;
				}
				
				// Both the Cans and Paint images take the colour's NickNameColor, so the tile
				// previews the name colour itself.
				shopObj.transform.Find ("Info/NameColor/Cans").GetComponent<Image> ().color = HNGameManager.listPersonalityColors [i].NickNameColor;
				shopObj.transform.Find ("Info/NameColor/Paint").GetComponent<Image> ().color = HNGameManager.listPersonalityColors [i].NickNameColor;
				itemStatus.GoodsName = HNGameManager.listPersonalityColors[i].ColorName;

				yield return new WaitForEndOfFrame ();
			}
			isPersonalityInit = true;
		}

		PersonalityStoreGameObjects.Sort((GameObject e1, GameObject e2) => {
			return Compare(e1.GetComponent<ShopItemStatus>(), e2.GetComponent<ShopItemStatus>());
		});
		for(int i = 0; i < PersonalityStoreGameObjects.Count; i++){
			GameObject o = PersonalityStoreGameObjects[i];
			o.transform.SetSiblingIndex(i);
			GameObject PurchasePrefab = PersonalityPrefabs[i % MaxColumnNum];
			o.SetActive(true);
			o.transform.rectTransform().anchoredPosition = new Vector2(PurchasePrefab.transform.localPosition.x, 
			                                                           PurchasePrefab.transform.localPosition.y - (i / MaxColumnNum) * (BarPrefabs.transform.rectTransform().rect.height + PurchasePrefab.transform.rectTransform().rect.height));
		}
		int row = (int)Math.Ceiling(PersonalityStoreGameObjects.Count * 1.0f / MaxColumnNum);
		for (int i = 0; i < row; i++){
			Transform Bar = Content.transform.Find("Bar" + i);
			Bar.SetSiblingIndex(i * (MaxColumnNum + 1));
			Bar.gameObject.SetActive(true);
		}
		OnRefreshComplete();
	}

	/// <summary>
	/// Builds the throwable-object grid in the same build, sort and lay-out pattern, adding feature
	/// tags and a preview image for each entry.
	/// </summary>
	IEnumerator RefreshHiderThrowObjectWind(){
		GameNet.GlobalUserInfo tagGlobalUserInfoPointer = GameNet.GlobalUserInfo.GetInstance ();
		GameNet.tagGlobalUserData pGlobalUserData = tagGlobalUserInfoPointer.GetGlobalUserData ();//玩家存储信息
		GameObject StoreObj = m_Canvas.transform.Find("Window/StoreWindow").gameObject;
		GameObject Content = StoreObj.transform.Find ("SelfdomView/HiderThrowObjectView/Viewport/Content").gameObject;
		GameObject BarPrefabs = Resources.Load("UI/Store/Prefabs/Bar_HiderThrowObject") as GameObject ;
		GameObject[] HiderThrowObjectPrefabs = new GameObject[MaxColumnNum];
		for (int i = 0; i < HiderThrowObjectPrefabs.Length; i++){
			HiderThrowObjectPrefabs[i] = Resources.Load ("UI/Store/Prefabs/HiderThrowObjectItem" + i) as GameObject;
		}
		if(!isHiderThrowObjectInit){
			HiderThrowObjectStoreGameObjects.Clear();
			List<Transform> tempTransforms= new List<Transform>();
			for (int i = 0; i < Content.transform.childCount; i++) {  
				tempTransforms.Add (Content.transform.GetChild (i));  
			}
			for (int i = 0; i < tempTransforms.Count; i++) {  
				Destroy (tempTransforms [i].gameObject);  
			} 
			Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 100 + (BarPrefabs.transform.rectTransform().rect.height + HiderThrowObjectPrefabs[0].transform.rectTransform().rect.height) * (float)System.Math.Ceiling(HNGameManager.listHiderThrow.Count / (double)MaxColumnNum));
			Content.transform.localPosition = new Vector3(0,0,0);
			for(int i = 0; i < HNGameManager.listHiderThrow.Count; i++){
				int nRowIdx = i / MaxColumnNum;
				int nColumnIdx = i % MaxColumnNum;
				GameObject shopObj = (GameObject)Instantiate(HiderThrowObjectPrefabs[nColumnIdx]);
				if(nColumnIdx == 0){
					GameObject Bar = (GameObject)Instantiate(BarPrefabs);
					Bar.transform.SetParent (Content.transform, false);
					Bar.name = "Bar" + nRowIdx;
					Bar.transform.localPosition = new Vector3(Bar.transform.localPosition.x,  Bar.transform.localPosition.y - nRowIdx * (Bar.transform.rectTransform().rect.height + shopObj.transform.rectTransform().rect.height), 0);
					Bar.SetActive(false);
				}
				shopObj.transform.SetParent (Content.transform, false);
				shopObj.name = HNGameManager.listHiderThrow[i].Index + "";
				shopObj.SetActive(false);
				ShopItemStatus itemStatus = shopObj.AddComponent<ShopItemStatus>();
				itemStatus.Type = StoreGoodsType.HiderThrowObject;
				HiderThrowObjectStoreGameObjects.Add(shopObj);
				
				Transform MakeSure = shopObj.transform.Find("MakeSure");
				Transform Select = MakeSure.Find("Select");
				Transform True = MakeSure.Find("True");
				Transform Diamond = MakeSure.Find("Diamond");
				Transform Gold = MakeSure.Find("Gold");
				Transform Discount = shopObj.transform.Find("Discount");
				Transform LimitBuy = shopObj.transform.Find("Info/LimitBuy");
				GameObject LimitText = shopObj.transform.Find("Info/LimitText").gameObject;
				LimitText.GetComponent<Text>().text = HNGameManager.listHiderThrow[i].Name;
				LimitText.transform.Find("Name").GetComponent<Text>().text = HNGameManager.listHiderThrow[i].Name;
				itemStatus.GoodsName = HNGameManager.listHiderThrow[i].Name;
				if(m_HiderThrowItem.Contains(HNGameManager.listHiderThrow[i].Index)){//我买了的商品
					Select.gameObject.SetActive(true);
					True.gameObject.SetActive(false);
					Diamond.gameObject.SetActive(false);
					Gold.gameObject.SetActive(false);
					shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 1;
				}else{
					Select.gameObject.SetActive(false);
					True.gameObject.SetActive(false);
					if(i < HNGameManager.listHiderThrow.Count && HNGameManager.listHiderThrow[i].CanBuy){
						Transform PriceTypeObj = null;
						if(HNGameManager.listHiderThrow[i].PriceType == (byte)PayType.Gold){
							Gold.gameObject.SetActive(true);
							Diamond.gameObject.SetActive(false);
							PriceTypeObj = Gold;
							itemStatus.PayType = Store.PayType.Gold;
							LimitText.transform.Find("NameBack").GetComponent<Image>().overrideSprite = GoldBack;
							LimitText.transform.Find("Name").GetComponent<Text>().color = GoldColor;
						}else if(HNGameManager.listHiderThrow[i].PriceType == (byte)PayType.Diamond){
							Gold.gameObject.SetActive(false);
							Diamond.gameObject.SetActive(true);
							PriceTypeObj = Diamond;
							itemStatus.PayType = Store.PayType.Diamond;
							LimitText.transform.Find("NameBack").GetComponent<Image>().overrideSprite = DiamondBack;
							LimitText.transform.Find("Name").GetComponent<Text>().color = DiamondColor;
						}else{
							Gold.gameObject.SetActive(false);
							Diamond.gameObject.SetActive(false);
						}
						if (PriceTypeObj != null){
							Transform count = PriceTypeObj.Find("Count");
							if (count != null){
								count.GetComponent<Text>().text = ((int)(HNGameManager.listHiderThrow[i].Price * (HNGameManager.listHiderThrow[i].Discount / 100.0f))) + "";
							}
							if (HNGameManager.listHiderThrow[i].Discount != 100){
								Discount.Find ("Num").GetComponent<Text> ().text =((float)HNGameManager.listHiderThrow[i].Discount / 10.0f).ToString("F1");
								Discount.gameObject.SetActive (true);
							}else{
								Discount.gameObject.SetActive (false);
							}
						}
						shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 0;
						itemStatus.Number = (int)(HNGameManager.listHiderThrow[i].Price * (HNGameManager.listHiderThrow[i].Discount / 100.0f));
					}else{
						MakeSure.GetComponent<Button>().onClick.RemoveAllListeners();
						MakeSure.gameObject.SetActive(false);
					}
				}
				if(!HNGameManager.listHiderThrow[i].CanBuy){
					LimitBuy.gameObject.SetActive(true);
				}
				if(i == pGlobalUserData.wSelectHiderThrowIndex && m_HiderThrowItem.Contains(pGlobalUserData.wSelectHiderThrowIndex)){//选中的皮肤判断
					Select.gameObject.SetActive(false);
					True.gameObject.SetActive(true);
					Diamond.gameObject.SetActive(false);
					Gold.gameObject.SetActive(false);
					shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 2;
				}

				// Tag is a bit set: bit 0 shows the Anim badge, bit 1 Fx and bit 2 SoundEffect.
				// For example, Tag 5 (binary 101) shows Anim and SoundEffect but not Fx.
				bool hasAnim = (HNGameManager.listHiderThrow[i].Tag & 1) == 1;
				bool hasFx = ((HNGameManager.listHiderThrow[i].Tag >> 1) & 1) == 1;
				bool hasSoundEffect = ((HNGameManager.listHiderThrow[i].Tag >> 2) & 1) == 1;
				shopObj.transform.Find("Info/Tag/Anim").gameObject.SetActive(hasAnim);
				shopObj.transform.Find("Info/Tag/Fx").gameObject.SetActive(hasFx);
				shopObj.transform.Find("Info/Tag/SoundEffect").gameObject.SetActive(hasSoundEffect);
				// The preview sprite path comes from the catalogue Path with its
				// "HiderThrowObject/" prefix removed and put under UI/Store/HiderThrowSprite/.
				shopObj.transform.Find("Info/ThrowObjectImg").GetComponent<Image>().overrideSprite = AssetManager.Load<Sprite>("UI/Store/HiderThrowSprite/" + HNGameManager.listHiderThrow[i].Path.Replace("HiderThrowObject/", ""));
	
				yield return new WaitForEndOfFrame();
			}
			isHiderThrowObjectInit = true;
		}

		HiderThrowObjectStoreGameObjects.Sort((GameObject e1, GameObject e2) => {
			return Compare(e1.GetComponent<ShopItemStatus>(), e2.GetComponent<ShopItemStatus>());
		});
		for(int i = 0; i < HiderThrowObjectStoreGameObjects.Count; i++){
			GameObject o = HiderThrowObjectStoreGameObjects[i];
			o.transform.SetSiblingIndex(i);
			GameObject HiderThrowObjectPrefab = HiderThrowObjectPrefabs[i % MaxColumnNum];
			o.SetActive(true);
			o.transform.rectTransform().anchoredPosition = new Vector2(HiderThrowObjectPrefab.transform.localPosition.x, 
			                                                           HiderThrowObjectPrefab.transform.localPosition.y - (i / MaxColumnNum) * (BarPrefabs.transform.rectTransform().rect.height + HiderThrowObjectPrefab.transform.rectTransform().rect.height));
		}
		int row = (int)Math.Ceiling(HiderThrowObjectStoreGameObjects.Count * 1.0f / MaxColumnNum);
		for (int i = 0; i < row; i++){
			Transform Bar = Content.transform.Find("Bar" + i);
			Bar.SetSiblingIndex(i * (MaxColumnNum + 1));
			Bar.gameObject.SetActive(true);
		}
		OnRefreshComplete();
	}

	/// <summary>
	/// Builds the ghost grid with the same steps as the throwable grid, reading
	/// HNGameManager.listGhost, the m_GhostItem ownership list and wSelectGhostIndex.
	/// </summary>
	IEnumerator RefreshGhostWind()
	{
		GameNet.GlobalUserInfo tagGlobalUserInfoPointer = GameNet.GlobalUserInfo.GetInstance();
		GameNet.tagGlobalUserData pGlobalUserData = tagGlobalUserInfoPointer.GetGlobalUserData();//玩家存储信息
		GameObject StoreObj = m_Canvas.transform.Find("Window/StoreWindow").gameObject;
		GameObject Content = StoreObj.transform.Find("SelfdomView/GhostView/Viewport/Content").gameObject;
		GameObject BarPrefabs = Resources.Load("UI/Store/Prefabs/Bar_Ghost") as GameObject;
		GameObject[] GhostPrefabs = new GameObject[MaxColumnNum];
		for (int i = 0; i < GhostPrefabs.Length; i++)
		{
			GhostPrefabs[i] = Resources.Load("UI/Store/Prefabs/GhostItem" + i) as GameObject;
		}
		if (!isGhostInit)
		{
			GhostStoreGameObjects.Clear();
			List<Transform> tempTransforms = new List<Transform>();
			for (int i = 0; i < Content.transform.childCount; i++)
			{
				tempTransforms.Add(Content.transform.GetChild(i));
			}
			for (int i = 0; i < tempTransforms.Count; i++)
			{
				Destroy(tempTransforms[i].gameObject);
			}
			Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 100 + (BarPrefabs.transform.rectTransform().rect.height + GhostPrefabs[0].transform.rectTransform().rect.height) * (float)System.Math.Ceiling(HNGameManager.listGhost.Count / (double)MaxColumnNum));
			Content.transform.localPosition = new Vector3(0, 0, 0);
			for (int i = 0; i < HNGameManager.listGhost.Count; i++)
			{
				int nRowIdx = i / MaxColumnNum;
				int nColumnIdx = i % MaxColumnNum;
				GameObject shopObj = (GameObject)Instantiate(GhostPrefabs[nColumnIdx]);
				if (nColumnIdx == 0)
				{
					GameObject Bar = (GameObject)Instantiate(BarPrefabs);
					Bar.transform.SetParent(Content.transform, false);
					Bar.name = "Bar" + nRowIdx;
					Bar.transform.localPosition = new Vector3(Bar.transform.localPosition.x, Bar.transform.localPosition.y - nRowIdx * (Bar.transform.rectTransform().rect.height + shopObj.transform.rectTransform().rect.height), 0);
					Bar.SetActive(false);
				}
				shopObj.transform.SetParent(Content.transform, false);
				shopObj.name = HNGameManager.listGhost[i].Index + "";
				shopObj.SetActive(false);
				ShopItemStatus itemStatus = shopObj.AddComponent<ShopItemStatus>();
				itemStatus.Type = StoreGoodsType.Ghost;
				GhostStoreGameObjects.Add(shopObj);

				Transform MakeSure = shopObj.transform.Find("MakeSure");
				Transform Select = MakeSure.Find("Select");
				Transform True = MakeSure.Find("True");
				Transform Diamond = MakeSure.Find("Diamond");
				Transform Gold = MakeSure.Find("Gold");
				Transform Discount = shopObj.transform.Find("Discount");
				Transform LimitBuy = shopObj.transform.Find("Info/LimitBuy");
				GameObject LimitText = shopObj.transform.Find("Info/LimitText").gameObject;
				LimitText.GetComponent<Text>().text = HNGameManager.listGhost[i].Name;
				LimitText.transform.Find("Name").GetComponent<Text>().text = HNGameManager.listGhost[i].Name;
				itemStatus.GoodsName = HNGameManager.listGhost[i].Name;
				if (m_GhostItem.Contains(HNGameManager.listGhost[i].Index))
				{//我买了的商品
					Select.gameObject.SetActive(true);
					True.gameObject.SetActive(false);
					Diamond.gameObject.SetActive(false);
					Gold.gameObject.SetActive(false);
					shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 1;
				}
				else
				{
					Select.gameObject.SetActive(false);
					True.gameObject.SetActive(false);
					if (i < HNGameManager.listGhost.Count && HNGameManager.listGhost[i].CanBuy)
					{
						Transform PriceTypeObj = null;
						if (HNGameManager.listGhost[i].PriceType == (byte)PayType.Gold)
						{
							Gold.gameObject.SetActive(true);
							Diamond.gameObject.SetActive(false);
							PriceTypeObj = Gold;
							itemStatus.PayType = Store.PayType.Gold;
							LimitText.transform.Find("NameBack").GetComponent<Image>().overrideSprite = GoldBack;
							LimitText.transform.Find("Name").GetComponent<Text>().color = GoldColor;
						}
						else if (HNGameManager.listGhost[i].PriceType == (byte)PayType.Diamond)
						{
							Gold.gameObject.SetActive(false);
							Diamond.gameObject.SetActive(true);
							PriceTypeObj = Diamond;
							itemStatus.PayType = Store.PayType.Diamond;
							LimitText.transform.Find("NameBack").GetComponent<Image>().overrideSprite = DiamondBack;
							LimitText.transform.Find("Name").GetComponent<Text>().color = DiamondColor;
						}
						else
						{
							Gold.gameObject.SetActive(false);
							Diamond.gameObject.SetActive(false);
						}
						if (PriceTypeObj != null)
						{
							Transform count = PriceTypeObj.Find("Count");
							if (count != null)
							{
								count.GetComponent<Text>().text = ((int)(HNGameManager.listGhost[i].Price * (HNGameManager.listGhost[i].Discount / 100.0f))) + "";
							}
							if (HNGameManager.listGhost[i].Discount != 100)
							{
								Discount.Find("Num").GetComponent<Text>().text = ((float)HNGameManager.listGhost[i].Discount / 10.0f).ToString("F1");
								Discount.gameObject.SetActive(true);
							}
							else
							{
								Discount.gameObject.SetActive(false);
							}
						}
						shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 0;
						itemStatus.Number = (int)(HNGameManager.listGhost[i].Price * (HNGameManager.listGhost[i].Discount / 100.0f));
					}
					else
					{
						MakeSure.GetComponent<Button>().onClick.RemoveAllListeners();
						MakeSure.gameObject.SetActive(false);
					}
				}
				if (!HNGameManager.listGhost[i].CanBuy)
				{
					LimitBuy.gameObject.SetActive(true);
				}
				// As in the other grids, the list position i is compared with the selected ghost
				// index, and the tile is marked equipped only if that index is owned.
				if (i == pGlobalUserData.wSelectGhostIndex && m_GhostItem.Contains(pGlobalUserData.wSelectGhostIndex))
				{//选中的皮肤判断
					Select.gameObject.SetActive(false);
					True.gameObject.SetActive(true);
					Diamond.gameObject.SetActive(false);
					Gold.gameObject.SetActive(false);
					shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 2;
				}

				bool hasAnim = (HNGameManager.listGhost[i].Tag & 1) == 1;
				bool hasFx = ((HNGameManager.listGhost[i].Tag >> 1) & 1) == 1;
				bool hasSoundEffect = ((HNGameManager.listGhost[i].Tag >> 2) & 1) == 1;
				shopObj.transform.Find("Info/Tag/Anim").gameObject.SetActive(hasAnim);
				shopObj.transform.Find("Info/Tag/Fx").gameObject.SetActive(hasFx);
				shopObj.transform.Find("Info/Tag/SoundEffect").gameObject.SetActive(hasSoundEffect);
				// The preview path drops the "GhostPrefabs/" prefix from the catalogue Path and
				// looks under UI/Store/GhostSprite/.
				shopObj.transform.Find("Info/GhostImg").GetComponent<Image>().overrideSprite = AssetManager.Load<Sprite>("UI/Store/GhostSprite/" + HNGameManager.listGhost[i].Path.Replace("GhostPrefabs/", ""));

				yield return new WaitForEndOfFrame();
			}
			isGhostInit = true;
		}

		GhostStoreGameObjects.Sort((GameObject e1, GameObject e2) => {
			return Compare(e1.GetComponent<ShopItemStatus>(), e2.GetComponent<ShopItemStatus>());
		});
		for (int i = 0; i < GhostStoreGameObjects.Count; i++)
		{
			GameObject o = GhostStoreGameObjects[i];
			o.transform.SetSiblingIndex(i);
			GameObject GhostPrefab = GhostPrefabs[i % MaxColumnNum];
			o.SetActive(true);
			o.transform.rectTransform().anchoredPosition = new Vector2(GhostPrefab.transform.localPosition.x,
																	   GhostPrefab.transform.localPosition.y - (i / MaxColumnNum) * (BarPrefabs.transform.rectTransform().rect.height + GhostPrefab.transform.rectTransform().rect.height));
		}
		int row = (int)Math.Ceiling(GhostStoreGameObjects.Count * 1.0f / MaxColumnNum);
		for (int i = 0; i < row; i++)
		{
			Transform Bar = Content.transform.Find("Bar" + i);
			Bar.SetSiblingIndex(i * (MaxColumnNum + 1));
			Bar.gameObject.SetActive(true);
		}
		OnRefreshComplete();
	}

	/// <summary>
	/// Builds the gold packs once from GlobalUserInfo.m_GoldItemInfoList, with no ownership or
	/// sorting. After the first build, later calls only unlock the UI through OnRefreshComplete.
	/// </summary>
	void RefreshGoldWind(){
		if(!isGoldlInit){
			GameNet.GlobalUserInfo tagGlobalUserInfoPointer = GameNet.GlobalUserInfo.GetInstance ();
			GameObject StoreObj = m_Canvas.transform.Find ("Window/StoreWindow").gameObject;
			GameObject Content = StoreObj.transform.Find ("GlodView/Viewport/Content").gameObject;
			GameObject BarPrefabs = Resources.Load("UI/Store/Prefabs/Bar_Glod") as GameObject ;
			GameObject[] GoldPrefabs = new GameObject[MaxColumnNum];
			for (int i = 0; i < GoldPrefabs.Length; i++){
				GoldPrefabs [i] = Resources.Load ("UI/Store/Prefabs/Glod" + i) as GameObject;
			}
			// Content height uses the same 100 + (bar + tile) * rows formula as the other grids.
			Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 100 + (BarPrefabs.transform.rectTransform().rect.height + GoldPrefabs[0].transform.rectTransform().rect.height) * (float)System.Math.Ceiling(tagGlobalUserInfoPointer.m_GoldItemInfoList.Count / (double)MaxColumnNum));
			Content.transform.localPosition = new Vector3(0,0,0);
			for(int i = 0; i < tagGlobalUserInfoPointer.m_GoldItemInfoList.Count; i++){
				int nRowIdx = i / MaxColumnNum;
				int nColumnIdx = i % MaxColumnNum;
				GameObject obj = (GameObject)Instantiate(GoldPrefabs[nColumnIdx]);
				if(nColumnIdx == 0){
					GameObject bar = (GameObject)Instantiate(BarPrefabs);
					bar.transform.SetParent (Content.transform, false);
					bar.name = "Bar" + nRowIdx;
					bar.transform.localPosition = new Vector3(bar.transform.localPosition.x,  bar.transform.localPosition.y - nRowIdx * (bar.transform.rectTransform().rect.height + obj.transform.rectTransform().rect.height), 0);
					// Bars are active from the start and tiles are positioned directly, because
					// this grid never re-sorts.
					bar.SetActive(true);
				}
				obj.transform.SetParent (Content.transform, false);
				obj.name = "Gold" + i;
				// Tiles keep their list order. Each one moves down one bar height plus one tile
				// height per row from its column prefab's position.
				obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - nRowIdx * (BarPrefabs.transform.rectTransform().rect.height + obj.transform.rectTransform().rect.height), 0);
				ShopItemStatus itemStatus = obj.AddComponent<ShopItemStatus>();
				itemStatus.Type = StoreGoodsType.Gold;
				// Every gold pack is paid in diamonds, so the confirmation window shows the
				// diamond icon.
				itemStatus.PayType = Store.PayType.Diamond;
				itemStatus.GoodsName = tagGlobalUserInfoPointer.m_GoldItemInfoList[i].Num + "金币";
				Transform GlodPrice = obj.transform.Find("Glods/GlodCount");
				if(GlodPrice != null){
					// The pack's base amount is shown as Price * 100; the "再送" line shows Num
					// minus that base. For example, Price 6 with Num 700 gives "X600" and
					// "再送100金币".
					GlodPrice.GetComponent<Text>().text = "X" + (tagGlobalUserInfoPointer.m_GoldItemInfoList[i].Price * 100);
				}
				Transform SendGlod = obj.transform.Find("Glods/Add");
				if(SendGlod != null){
					SendGlod.GetComponent<Text>().text = "再送" + (tagGlobalUserInfoPointer.m_GoldItemInfoList[i].Num - tagGlobalUserInfoPointer.m_GoldItemInfoList[i].Price * 100) + "金币";
					// When Num equals Price * 100 there is nothing extra, so the bonus line is
					// hidden.
					if(tagGlobalUserInfoPointer.m_GoldItemInfoList[i].Num == tagGlobalUserInfoPointer.m_GoldItemInfoList[i].Price * 100){
						SendGlod.gameObject.SetActive(false);
					}else{
						SendGlod.gameObject.SetActive(true);
					}
				}
				Transform GlodImg = obj.transform.Find("Glods/GlodImage1");
				if(GlodImg != null){
					// Icons cycle through UI/SignIn/1_1 to 1_8 by list position, so pack 8 reuses
					// the first icon.
					string sPath = string.Format("UI/SignIn/1_{0}", (i % 8 + 1));

					GlodImg.GetComponent<Image>().overrideSprite = Resources.Load(sPath, typeof(Sprite)) as Sprite;
				}
				Transform Price = obj.transform.Find("MakeSure/Diamond/Count");
				if(Price != null){
					// The cost is Price scaled by Discount percent and truncated, the same rule
					// the item grids use; the Number stored for the confirmation window matches
					// it.
					Price.GetComponent<Text>().text = ((int)(tagGlobalUserInfoPointer.m_GoldItemInfoList[i].Price * (tagGlobalUserInfoPointer.m_GoldItemInfoList[i].Discount / 100.0f))).ToString();
					itemStatus.Number = (int)(tagGlobalUserInfoPointer.m_GoldItemInfoList[i].Price * (tagGlobalUserInfoPointer.m_GoldItemInfoList[i].Discount / 100.0f));
				}
				Transform Discount = obj.transform.Find("Discount");
				// Unlike the item grids, this badge check does not depend on a price object being
				// found; Discount 100 hides it.
				if(tagGlobalUserInfoPointer.m_GoldItemInfoList[i].Discount != 100){
					Discount.Find ("Num").GetComponent<Text> ().text = ((float)tagGlobalUserInfoPointer.m_GoldItemInfoList[i].Discount / 10.0f).ToString("F1");
					Discount.gameObject.SetActive(true);
				}else{
					Discount.gameObject.SetActive(false);
				}
			}
			isGoldlInit = true;
		}
		
		OnRefreshComplete();
	}

	/// <summary>
	/// Rebuilds the diamond tab on every call. It reuses tiles it finds by name, fills in the week
	/// and month card panels, and wires real-money purchase buttons. It always ends by unlocking
	/// the tabs.
	/// </summary>
	void RefreshDiamonWind(){
		GameNet.GlobalUserInfo tagGlobalUserInfoPointer = GameNet.GlobalUserInfo.GetInstance ();
		GameObject StoreObj = m_Canvas.transform.Find ("Window/StoreWindow").gameObject;
		GameObject Content = StoreObj.transform.Find ("DiamondView/Viewport/Content").gameObject;
		GameObject BarPrefabs = Resources.Load("UI/Store/Prefabs/Bar_Diamond") as GameObject ;
		GameObject[] DiamondPrefabs = new GameObject[3];
		GameObject[] WeekCardsPrefabs = new GameObject[2];
		for (int i = 0; i < 3; i++){
			DiamondPrefabs[i] = Resources.Load ("UI/Store/Prefabs/Diamond" + i) as GameObject;
		}
		// Unlike the other grids, the 200 padding here is added once per row, not once for the
		// whole grid: rows * (200 + bar + tile).
		Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, (200 + BarPrefabs.transform.rectTransform().rect.height + DiamondPrefabs[0].transform.rectTransform().rect.height) * (float)System.Math.Ceiling(tagGlobalUserInfoPointer.m_DiamondItemInfoList.Count / (double)MaxColumnNum));
		Content.transform.localPosition = new Vector3(0,0,0);

		// The two card panels are fixed children of Content, not instantiated. Card list entry 0
		// fills WeekCard and entry 1 fills MonthCard.
		WeekCardsPrefabs[0] = Content.transform.Find("WeekCard").gameObject;
		WeekCardsPrefabs[1] = Content.transform.Find("MonthCard").gameObject;

		// Card entries past the second are skipped because there are only two panels.
		for(int i = 0; i < tagGlobalUserInfoPointer.m_DiamondCardInfoDetailList.Count; i++){
			if(i >= WeekCardsPrefabs.Length){
				break;
			}
			int ImmediatelyNum = tagGlobalUserInfoPointer.m_DiamondCardInfoDetailList[i].DiamondImmediatelyNum;
			int DailyNum = tagGlobalUserInfoPointer.m_DiamondCardInfoDetailList[i].DailyDiamondNum;
			int TotalNum = tagGlobalUserInfoPointer.m_DiamondCardInfoDetailList[i].TotalDiamondNum;

			Vector2 vector2 = WeekCardsPrefabs[i].transform.rectTransform().anchoredPosition;
			// The tip window shows 7 days for the first card and 30 for the second.
			int day = i == 0 ? 7 : (i == 1 ? 30 : 0);
			// Old listeners are removed first, because this method runs on every tab visit and
			// would otherwise stack a new handler each time.
			WeekCardsPrefabs[i].transform.Find("Back/Image").GetComponent<Button>().onClick.RemoveAllListeners();
			// The tip window opens just below the card: 50 below the card's anchored position,
			// which is captured before the listener is created.
			WeekCardsPrefabs[i].transform.Find("Back/Image").GetComponent<Button>().onClick.AddListener(()=>{
				GameObject bgcan = StoreObj.transform.Find("DiamondView/DiamondCardTip/CardWindow").gameObject;
				bgcan.transform.parent.gameObject.SetActive(true);
				bgcan.transform.rectTransform().anchoredPosition = vector2 + new Vector2(0,  -50);
				bgcan.transform.Find("Function").GetComponent<Text>().text = string.Format("<color=#87C855FF>功能：</color><color=#FFFFFFFF>立即获得{0}钻，每天再获得{1}钻，总共{2}钻</color>", ImmediatelyNum, DailyNum, TotalNum);
				bgcan.transform.Find("Date").GetComponent<Text>().text = string.Format("<color=#87C855FF>时效：</color><color=#FFFFFFFF>{0}天</color>", day);
				bgcan.transform.Find("Notice").GetComponent<Text>().text = string.Format("<color=#87C855FF>备注：</color><color=red>在拥有期间不可重复购买</color>");
			});
			WeekCardsPrefabs[i].transform.Find("Back/Button/DiamondCount").GetComponent<Text>().text = "￥" + tagGlobalUserInfoPointer.m_DiamondCardInfoDetailList[i].Price;
			// A copy of the loop counter, so each button's closure buys its own card and not the
			// value the counter ends with.
			int index = i;
			WeekCardsPrefabs[i].transform.Find("Back/Button").GetComponent<Button>().onClick.RemoveAllListeners();
			WeekCardsPrefabs[i].transform.Find("Back/Button").GetComponent<Button>().onClick.AddListener(()=>{
				buyDiamondCard(index);
			});
		}
		
		// An owned card has its button relabelled as already bought, its listener removed and the
		// button made non-interactable. This runs after the loop, so it overrides the price and
		// the handler set above.
		if(tagGlobalUserInfoPointer.GetGlobalUserData().isBuyWeekCard){
			WeekCardsPrefabs[0].transform.Find("Back/Button/DiamondCount").GetComponent<Text>().text =  "已购买";
			WeekCardsPrefabs[0].transform.Find("Back/Button").GetComponent<Button>().onClick.RemoveAllListeners();
			WeekCardsPrefabs[0].transform.Find("Back/Button").GetComponent<Button>().interactable = false;
		}
		if(tagGlobalUserInfoPointer.GetGlobalUserData().isBuyMonthCard){
			WeekCardsPrefabs[1].transform.Find("Back/Button/DiamondCount").GetComponent<Text>().text =  "已购买";
			WeekCardsPrefabs[1].transform.Find("Back/Button").GetComponent<Button>().onClick.RemoveAllListeners();
			WeekCardsPrefabs[1].transform.Find("Back/Button").GetComponent<Button>().interactable = false;
		}

		for(int i = 0; i < tagGlobalUserInfoPointer.m_DiamondItemInfoList.Count; i++){
			int nItemIdx = i;
			int nRowIdx = (int)(i / MaxColumnNum);
			int nColumnIdx = i % MaxColumnNum;
			// Bars and tiles are created only when no child with that name exists, so repeat
			// visits reuse the same objects instead of stacking duplicates.
			if(nColumnIdx == 0 && Content.transform.Find("Bar" + nRowIdx) == null){
				GameObject bar = (GameObject)Instantiate(BarPrefabs);
				bar.transform.SetParent (Content.transform, false);
				bar.name = "Bar" + nRowIdx;
				bar.transform.localPosition = new Vector3(bar.transform.localPosition.x,  bar.transform.localPosition.y - nRowIdx * (bar.transform.rectTransform().rect.height + DiamondPrefabs[nColumnIdx].transform.rectTransform().rect.height), 0);
				bar.SetActive(true);
			}
			GameObject obj = null;
			if(Content.transform.Find("Diamond" + i) == null){
				obj = (GameObject)Instantiate(DiamondPrefabs[nColumnIdx]);
				obj.transform.SetParent (Content.transform, false);
				obj.name = "Diamond" + i;
				obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - nRowIdx * (BarPrefabs.transform.rectTransform().rect.height + DiamondPrefabs[nColumnIdx].transform.rectTransform().rect.height), 0);
			}else{
				obj = Content.transform.Find("Diamond" + i).gameObject;
			}
			Transform DiamondCount = obj.transform.Find("Back/Title");
			if(DiamondCount != null){
				// The title shows Price * 10 diamonds, and the bonus line shows Num minus that.
				// For example, Price 6 with Num 66 gives "60钻" and "再送6钻"; the bonus line is
				// hidden when the two are equal.
				DiamondCount.GetComponent<Text>().text = tagGlobalUserInfoPointer.m_DiamondItemInfoList[i].Price * 10 + "钻";
			}
			Transform SendDiamond = obj.transform.Find("Back/Add");
			if(SendDiamond != null){
				SendDiamond.GetComponent<Text>().text = "再送" + (tagGlobalUserInfoPointer.m_DiamondItemInfoList[i].Num - tagGlobalUserInfoPointer.m_DiamondItemInfoList[i].Price * 10) + "钻";
				if(tagGlobalUserInfoPointer.m_DiamondItemInfoList[i].Num == tagGlobalUserInfoPointer.m_DiamondItemInfoList[i].Price * 10){
					SendDiamond.gameObject.SetActive(false);
				}else{
					SendDiamond.gameObject.SetActive(true);
				}
			}
			Transform DiamondPrice = obj.transform.Find("Back/Button/DiamondCount");
			if(DiamondPrice != null){
				DiamondPrice.GetComponent<Text>().text = "￥" + tagGlobalUserInfoPointer.m_DiamondItemInfoList[i].Price;
			}
			Transform DiamondImage = obj.transform.Find("Back/Image");
			if(DiamondImage != null){
				// The artwork is picked by list position from UI/Store/Money/Diamond0, Diamond1
				// and so on.
				DiamondImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Store/Money/Diamond" + i);
			}
			Transform buyObj = obj.transform.Find("Back/Button");
			if(buyObj != null){
				buyObj.GetComponent<Button>().onClick.RemoveAllListeners();
				// The handler gets the list position nItemIdx, which buyProduct passes on as the
				// product id.
				buyObj.GetComponent<Button>().onClick.AddListener(()=>{
						Debug.LogError("RefreshDiamonWind MakeSure onClick: nItemIdx=" + nItemIdx);
						buyProduct(nItemIdx);
				});
			}
		}
		OnRefreshComplete();
	}

	/// <summary>
	/// Builds the effect grid in the same build, sort and lay-out pattern. Tapping a tile's Info
	/// area selects the effect through CreateOrJoinRoom, and a status sprite is shown for each
	/// entry.
	/// </summary>
	IEnumerator RefreshEffectWind(){
		GameNet.GlobalUserInfo tagGlobalUserInfoPointer = GameNet.GlobalUserInfo.GetInstance ();
		GameNet.tagGlobalUserData pGlobalUserData = tagGlobalUserInfoPointer.GetGlobalUserData ();//玩家存储信息
		GameObject StoreObj = m_Canvas.transform.Find ("Window/StoreWindow").gameObject;
		GameObject Content = StoreObj.transform.Find("EffectView/Viewport/Content").gameObject;
		GameObject BarPrefabs = Resources.Load("UI/Store/Prefabs/Bar_Effect") as GameObject ;
		GameObject[] EffectPrefabs = new GameObject[MaxColumnNum];
		for (int i = 0; i < EffectPrefabs.Length; i++) {
			EffectPrefabs [i] = Resources.Load ("UI/Store/Prefabs/Effect" + i) as GameObject;
		}
		if(!isEffectInit){
			EffectStoreGameObjects.Clear();
			List<Transform> tempTransforms= new List<Transform>();
			for (int i = 0; i < Content.transform.childCount; i++) {  
				tempTransforms.Add (Content.transform.GetChild (i));  
			}
			for (int i = 0; i < tempTransforms.Count; i++) {  
				// DestroyImmediate removes the old children at once, so the
				// Content.transform.Find("Bar" + i) lookups later in this coroutine only see bars
				// created by this build.
				DestroyImmediate (tempTransforms [i].gameObject);  
			} 
			// Status badges index into all sprites found under UI/Store/EffectSprite/Status as
			// entries 0, 1 and 2, so that folder must hold at least three.
			Sprite[] StatusSprite = Resources.LoadAll<Sprite>("UI/Store/EffectSprite/Status");
			Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 100 + (BarPrefabs.transform.rectTransform().rect.height + EffectPrefabs[0].transform.rectTransform().rect.height) * (float)System.Math.Ceiling(HNGameManager.listEffect.Count / (double)MaxColumnNum));
			Content.transform.localPosition = new Vector3(0,0,0);
			for(int i = 0; i < HNGameManager.listEffect.Count; i++){
				int nRowIdx = i / MaxColumnNum;
				int nColumnIdx = i % MaxColumnNum;
				GameObject shopObj = (GameObject)Instantiate(EffectPrefabs[nColumnIdx]);
				if(nColumnIdx == 0){
					GameObject bar = (GameObject)Instantiate(BarPrefabs);
					bar.transform.SetParent (Content.transform, false);
					bar.name = "Bar" + nRowIdx;
					bar.transform.localPosition = new Vector3(bar.transform.localPosition.x,  bar.transform.localPosition.y - nRowIdx * (bar.transform.rectTransform().rect.height + shopObj.transform.rectTransform().rect.height), 0);
					bar.SetActive(false);
				}
				shopObj.transform.SetParent (Content.transform, false);
				shopObj.name = HNGameManager.listEffect[i].Index + "";
				shopObj.SetActive(false);
				ShopItemStatus itemStatus = shopObj.AddComponent<ShopItemStatus>();
				itemStatus.Type = StoreGoodsType.Effect;
				// A copy of the loop counter for the click delegate; ChooseEffect receives the
				// list position.
				int currentIndex = i;
				shopObj.transform.Find("Info").GetComponent<Button>().onClick.AddListener(delegate {
					if(CreateOrJoinRoom.GetInstance != null){
						CreateOrJoinRoom.GetInstance.ChooseEffect(currentIndex);
					}
					HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_BUTTON_CLICK);
				});
				EffectStoreGameObjects.Add(shopObj);
				GameObject LimitText = shopObj.transform.Find("Info/LimitText").gameObject;
				LimitText.GetComponent<Text>().text = HNGameManager.listEffect[i].Name;
				LimitText.transform.Find("Name").GetComponent<Text>().text = HNGameManager.listEffect[i].Name;

				Transform LimitBuy = shopObj.transform.Find("Info/LimitBuy");
				Transform MakeSure = shopObj.transform.Find ("MakeSure");
				Transform Select = MakeSure.Find ("Select");
				Transform True = MakeSure.Find ("True");
				Transform Diamond = MakeSure.Find ("Diamond");
				Transform Gold = MakeSure.Find ("Gold");
				Transform Discount = shopObj.transform.Find ("Discount");

				if(m_EffectItem.Contains(HNGameManager.listEffect[i].Index)){//我买了的商品
					Select.gameObject.SetActive(true);
					True.gameObject.SetActive(false);
					Diamond.gameObject.SetActive(false);
					Gold.gameObject.SetActive(false);
					shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 1;
				}else{
					Select.gameObject.SetActive(false);
					True.gameObject.SetActive(false);
					if(i < HNGameManager.listEffect.Count && HNGameManager.listEffect[i].CanBuy){
						Transform PriceTypeObj = null;
						if (HNGameManager.listEffect[i].PriceType == (byte)PayType.Gold){
							Gold.gameObject.SetActive (true);
							Diamond.gameObject.SetActive (false);
							PriceTypeObj = Gold;
							itemStatus.PayType = Store.PayType.Gold;
							LimitText.transform.Find("NameBack").GetComponent<Image>().overrideSprite = GoldBack;
							LimitText.transform.Find("Name").GetComponent<Text>().color = GoldColor;
						}else if(HNGameManager.listEffect[i].PriceType == (byte)PayType.Diamond){
							Gold.gameObject.SetActive (false);
							Diamond.gameObject.SetActive (true);
							PriceTypeObj = Diamond;
							itemStatus.PayType = Store.PayType.Diamond;
							LimitText.transform.Find("NameBack").GetComponent<Image>().overrideSprite = DiamondBack;
							LimitText.transform.Find("Name").GetComponent<Text>().color = DiamondColor;
						}else{
							Gold.gameObject.SetActive (false);
							Diamond.gameObject.SetActive (false);
							MakeSure.GetComponent<Button>().onClick.RemoveAllListeners();
							MakeSure.gameObject.SetActive(false);
						}
						if (PriceTypeObj != null){
							Transform count = PriceTypeObj.Find("Count");
							if (count != null){
								count.GetComponent<Text>().text = ((int)(HNGameManager.listEffect[i].Price * (HNGameManager.listEffect[i].Discount / 100.0f))) + "";
							}
							// Only a Discount other than 100 changes the badge; with 100 the badge
							// keeps whatever state the prefab gave it.
							if (HNGameManager.listEffect[i].Discount != 100){
								Discount.Find ("Num").GetComponent<Text> ().text =((float)HNGameManager.listEffect[i].Discount / 10.0f).ToString("F1");
								Discount.gameObject.SetActive (true);
							}
						}
						shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 0;
						itemStatus.Number = (int)(HNGameManager.listEffect[i].Price * (HNGameManager.listEffect[i].Discount / 100.0f));
					}else{
						MakeSure.GetComponent<Button>().onClick.RemoveAllListeners();
						MakeSure.gameObject.SetActive(false);
					}
				}
				if(!HNGameManager.listEffect[i].CanBuy){
					LimitBuy.gameObject.SetActive(true);
				}
				// Marks the tile equipped when position i equals wSelectEffectIndex and that index
				// is owned, and records the choice in CreateOrJoinRoom when that component is
				// present.
				if(i == pGlobalUserData.wSelectEffectIndex && m_EffectItem.Contains(pGlobalUserData.wSelectEffectIndex)){//选中的皮肤判断
					Select.gameObject.SetActive(false);
					True.gameObject.SetActive(true);
					Diamond.gameObject.SetActive(false);
					Gold.gameObject.SetActive(false);
					shopObj.GetComponent<ShopItemStatus>().m_ItemStatus = 2;
					if(CreateOrJoinRoom.GetInstance != null){
						CreateOrJoinRoom.lastChooseEffectIndex = pGlobalUserData.wSelectEffectIndex;
					}
				}
				// Status "All", "Move" and "Stop" choose sprites 0, 1 and 2; any other value
				// leaves the prefab's Tag image unchanged.
				if(HNGameManager.listEffect[i].Status == "All") {
					shopObj.transform.Find("Info/Tag").GetComponent<Image>().sprite = StatusSprite[0];
				}else if(HNGameManager.listEffect[i].Status == "Move") {
					shopObj.transform.Find("Info/Tag").GetComponent<Image>().sprite = StatusSprite[1];
				}
				else if(HNGameManager.listEffect[i].Status == "Stop") {
					shopObj.transform.Find("Info/Tag").GetComponent<Image>().sprite = StatusSprite[2];
				}
				
				// The tile art replaces the Info image, loaded from the catalogue Path with its
				// "Effect_Prefabs/" prefix removed.
				shopObj.transform.Find ("Info").GetComponent<Image> ().overrideSprite = AssetManager.Load<Sprite>("UI/Store/EffectSprite/" + HNGameManager.listEffect[i].Path.Replace("Effect_Prefabs/",""));
				itemStatus.GoodsName = HNGameManager.listEffect[i].Name;

				yield return new WaitForEndOfFrame ();
			}
			isEffectInit = true;
		}

		EffectStoreGameObjects.Sort((GameObject e1, GameObject e2) => {
			return Compare(e1.GetComponent<ShopItemStatus>(), e2.GetComponent<ShopItemStatus>());
		});
		for(int i = 0; i < EffectStoreGameObjects.Count; i++){
			GameObject o = EffectStoreGameObjects[i];
			o.transform.SetSiblingIndex(i);

			GameObject PurchasePrefab = EffectPrefabs[i % MaxColumnNum];
			o.SetActive(true);
			o.transform.rectTransform().anchoredPosition = new Vector2(PurchasePrefab.transform.localPosition.x, 
																	   PurchasePrefab.transform.localPosition.y - (i / MaxColumnNum) * (BarPrefabs.transform.rectTransform().rect.height + PurchasePrefab.transform.rectTransform().rect.height));
		}
		int row = (int)Math.Ceiling(EffectStoreGameObjects.Count * 1.0f / MaxColumnNum);
		for (int i = 0; i < row; i++){
			Transform Bar = Content.transform.Find("Bar" + i);
			// Unlike the other grids, a missing bar is skipped here instead of being dereferenced.
			if(Bar != null){
				Bar.SetSiblingIndex(i * (MaxColumnNum + 1));
				Bar.gameObject.SetActive(true);
			}
		}
		OnRefreshComplete();
	}

	/// <summary>
	/// Finds an EventHandle the first time it is needed, in case Start found none, and then starts
	/// a diamond payment for product id iapID.
	/// </summary>
	private void buyProduct(int iapID) {
		if(m_eventHandle == null){
			m_eventHandle = FindObjectOfType<EventHandle>();
		}
		m_eventHandle.onPay(iapID, EventHandle.ProductType.Diamond);
	}
	
	/// <summary>
	/// Same lookup as buyProduct, but the payment is started as a DiamondCard product.
	/// </summary>
	private void buyDiamondCard(int iapID) {
		if(m_eventHandle == null){
			m_eventHandle = FindObjectOfType<EventHandle>();
		}
		m_eventHandle.onPay(iapID, EventHandle.ProductType.DiamondCard);
	}

	public void UpdateInfo(){
		if(DiamondNum != null) DiamondNum.text = GameNet.GlobalUserInfo.getUserInsure().ToString();
		if(GlodNum != null) GlodNum.text = GameNet.GlobalUserInfo.getUserScore().ToString();
	}

	/// <summary>
	/// Waits until Start has finished unpacking the owned lists. It then switches every tab off and
	/// turns on tab 0; turning a Toggle on raises its onValueChanged, which reaches any handler
	/// bound to it.
	/// </summary>
	IEnumerator WaitForStoreStartEnd(){
		yield return new WaitUntil(() => isStart);
		for (int i = 0; i < StoreToggles.Length; i++){
			StoreToggles[i].isOn = false;
		}
		StoreToggles[0].isOn = true;
	}

	/// <summary>
	/// Runs through WaitForStoreStartEnd, so this works even when called before this Store's Start
	/// has run.
	/// </summary>
	public void ShowWinForModel(){
		StartCoroutine(WaitForStoreStartEnd());
	}

	/// <summary>
	/// Does not wait for isStart, unlike ShowWinForModel. The gold tab needs no ownership lists.
	/// </summary>
	public void ShowWinForGold(){
		for (int i = 0; i < StoreToggles.Length; i++){
			StoreToggles[i].isOn = false;
		}
		StoreToggles[1].isOn = true;
	}

	public void ShowWinForDiamond(){
		for (int i = 0; i < StoreToggles.Length; i++){
			StoreToggles[i].isOn = false;
		}
		StoreToggles[2].isOn = true;
	}

	/// <summary>
	/// Puts the advertisement button back at (-60, -50) with the same scale-in used in OnEnable,
	/// then applies and saves the current selections.
	/// </summary>
	public void ClickCloseStore(){
		if(SceneManager.GetActiveScene().name == "GameHall"){
			if(advertisementBtn != null && advertisementBtn.transform != null){
				advertisementBtn.transform.DOKill();
				advertisementBtn.transform.localScale = Vector3.zero;
				advertisementBtn.transform.DOScale(Vector3.one, 0.5f);

				advertisementBtn.transform.rectTransform().anchoredPosition = new Vector2(-60, -50);
			}
		}
		ShowChoosedMode();
	}

	/// <summary>
	/// Applies the static ShopItemStatus.wSelectModelIndex to the hall model when CreateOrJoinRoom
	/// exists, then asks UserInfo to save the selections.
	/// </summary>
	public void ShowChoosedMode(){
		GameNet.GlobalUserInfo tagGlobalUserInfoPointer = GameNet.GlobalUserInfo.GetInstance();
		GameNet.tagGlobalUserData pGlobalUserData = tagGlobalUserInfoPointer.GetGlobalUserData();
		if(CreateOrJoinRoom.GetInstance != null){
			CreateOrJoinRoom.GetInstance.ChooseModel(ShopItemStatus.wSelectModelIndex);
		}
		GameNet.UserInfo.getInstance().SaveStoreSelectItems();
	}

	public void PlaySoundEffect(){
		HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_BUTTON_CLICK);
	}

	public void UmengEvent_EnterScene(string strSceneName){
		Debug.Log("UmengEvent_EnterScene: " + strSceneName);
		// Sends an "EnterScene" analytics event with the given scene name as its value.
		Umeng.Analytics.Event("EnterScene", strSceneName);
	}

	/// <summary>
	/// Fills the confirmation window from the tile's ShopItemStatus with its name, price number and
	/// currency icon. If PayType is neither Gold nor Diamond, the icons keep their previous state.
	/// </summary>
	public static void ShowBuyWindows(ShopItemStatus item){
		StoreCheckWindow.SetActive(true);
		Text name = StoreCheckWindow.transform.Find("Goods/Text").GetComponent<Text>();
		name.text = item.GoodsName;
		Text number = StoreCheckWindow.transform.Find("ConsumptionText/Number").GetComponent<Text>();
		number.text = item.Number + "";
		GameObject goldIcon = StoreCheckWindow.transform.Find("ConsumptionText/Gold").gameObject;
		GameObject diamondIcon = StoreCheckWindow.transform.Find("ConsumptionText/Diamond").gameObject;
		if(item.PayType == Store.PayType.Gold){
			goldIcon.SetActive(true);
			diamondIcon.SetActive(false);
		}else if(item.PayType == Store.PayType.Diamond){
			goldIcon.SetActive(false);
			diamondIcon.SetActive(true);
		}
		// Existing listeners are removed first, so confirming only buys the item from the latest
		// call and not every item opened before it.
		StoreCheckWindow.transform.Find("MakeSure").GetComponent<Button>().onClick.RemoveAllListeners();
		StoreCheckWindow.transform.Find("MakeSure").GetComponent<Button>().onClick.AddListener(()=>{
				item.buyGoodsHandler();
				HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_BUTTON_CLICK);
				StoreCheckWindow.SetActive(false);
		});
	}

	//购买道具成功后的回包，除钻石和金币
	public static void OnBought(Store.StoreGoodsType type, int index){
		// Looks for the tile under two possible canvases, Canvas/Window and
		// Canvas_StoreAndEgg/Window, and updates each copy it finds.
		GameObject UIWindow = GameObject.Find("Canvas/Window");
		GameObject UIWindow_StoreAndEgg = GameObject.Find("Canvas_StoreAndEgg/Window");
		Transform itemTran = null;
		Transform itemTran_StoreAndEgg = null;
		// Types without a case, such as gold and diamonds, keep the empty path.
		string path = "";
		switch (type)
		{
			case Store.StoreGoodsType.TaggerModel:
					// The path ends in the catalogue index because every item tile is named after
					// its Index when it is built.
					path = "StoreWindow/RechargeView/Viewport/Content/" + index;
					break;
			case Store.StoreGoodsType.Effect:
					path = "StoreWindow/EffectView/Viewport/Content/" + index;
					break;
			case Store.StoreGoodsType.NameColor:
					path = "StoreWindow/SelfdomView/NameView/Viewport/Content/" + index;
					break;
			case Store.StoreGoodsType.HiderThrowObject:
					path = "StoreWindow/SelfdomView/HiderThrowObjectView/Viewport/Content/" + index;
					break;
			case Store.StoreGoodsType.Ghost:
					path = "StoreWindow/SelfdomView/GhostView/Viewport/Content/" + index;
					break;
			default:
			break;
		}
		if(UIWindow != null){
			itemTran = UIWindow.transform.Find(path);
		}
		if(UIWindow_StoreAndEgg != null){
			itemTran_StoreAndEgg = UIWindow_StoreAndEgg.transform.Find(path);
		}
		// Re-enables the tile's MakeSure button and lets its ShopItemStatus apply the bought
		// state. A tile that is missing or has no ShopItemStatus is skipped.
		if(itemTran != null){
			ShopItemStatus itemStatus = itemTran.GetComponent<ShopItemStatus>();
			if(itemStatus != null){
				itemStatus.transform.Find("MakeSure").GetComponent<Button>().interactable = true;
				itemStatus.OnBought();
			}
		}
		if(itemTran_StoreAndEgg != null){
			ShopItemStatus itemStatus = itemTran_StoreAndEgg.GetComponent<ShopItemStatus>();
			if(itemStatus != null){
				itemStatus.transform.Find("MakeSure").GetComponent<Button>().interactable = true;
				itemStatus.OnBought();
			}
		}
	}
}
