/*
 * Runs the room screen for a remote-controlled machine. It maps the five control buttons to Game,
 * plays one of two camera streams in a panel, sends chat over MQTT and scrolls incoming messages,
 * and keeps the gold display, pay button, player count, recent-player heads, same-kind machine
 * list, success list and result panel in step with the global user and table info. Start must run
 * before the other methods, since it caches m_pGame, videoCtrl and the gold Text they rely on, and
 * Update polls gold every frame. A second component fills a share panel with the local user's
 * head, nick and ID when it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pathfinding.Serialization.JsonFx;
using MQTTNS;
using DG.Tweening;

//定义类与大厅sever服务器交互
/// <summary>
/// 交互管理类的脚本
/// </summary>
public class WaWaCoinAndControl : MonoBehaviour
{
    /// <summary>
    /// Chat payload built by SendChat: id carries the current table's device id and chat the
    /// message text, and JsonWriter turns its public fields into the JSON body.
    /// </summary>
    [SerializeField]
    public class CSRoomChat
    {
        public string id;
        public string chat;
    }

    public GameObject PlayUser; //显示当前玩的人的头像、昵称、等级的容器

    public GameObject ControllerPanel; //显示遥控器
    public GameObject LastPlayers;      //显示最近三个玩家的容器
    public GameObject SameList;         //显示同类列表的容器
    public GameObject TipTextUI;        //提示文本UI
    public UnityEngine.UI.Text TalkLabel;           //发送聊天消息的Label
    /// <summary>
    /// Shown or hidden only through ShowHoldGetResult, and ShowGameResult always hides it first,
    /// whoever the result belongs to.
    /// </summary>
    public UnityEngine.GameObject HoldGetResult;    //HoldAndGet的抓取结果
    /// <summary>
    /// Cached in Start; if it stays null, Update never touches the gold display.
    /// </summary>
    private Text newWawabi;  //用来更新用户娃娃币的text 和用户中心的text 保持一致
    /// <summary>
    /// Last gold value written to newWawabi, kept so Update rewrites the text only when the global
    /// value actually changes.
    /// </summary>
    private long newWawabiUI;//新娃娃币显示数额

    /// <summary>
    /// 游戏场景管理类
    /// </summary>
    private Game m_pGame;

    /// <summary>
    /// 视频播放类
    /// </summary>
    private MediaPlayerCtrl videoCtrl;

    /// <summary>
    /// true:camera1,false:camera2
    /// </summary>
    private bool bCameraOne = false;

    /// <summary>
    /// 游戏结果界面
    /// </summary>
    public Transform ResultTransform;

    void Start()
    {
        //获取游戏场景管理类
        m_pGame = FindObjectOfType<Game>();

        //设置遥控器不可见
        ControllerPanel.SetActive(false);

        //获取方向UI控件并添加监控
        var btn = ControllerPanel.transform.Find("direction/Up").GetComponent<Button>();
        // Each of the five buttons gets the same press and release handlers; btnDown tells them
        // apart by GameObject name, so the hierarchy names must stay "Up", "Down", "Left", "Right"
        // and "Go".
        setBtnDownUpCallback(btn.gameObject);
        btn = ControllerPanel.transform.Find("direction/Down").GetComponent<Button>();
        setBtnDownUpCallback(btn.gameObject);
        btn = ControllerPanel.transform.Find("direction/Left").GetComponent<Button>();
        setBtnDownUpCallback(btn.gameObject);
        btn = ControllerPanel.transform.Find("direction/Right").GetComponent<Button>();
        setBtnDownUpCallback(btn.gameObject);
        btn = ControllerPanel.transform.Find("Go").GetComponent<Button>();
        setBtnDownUpCallback(btn.gameObject);

        //获取视频类
        videoCtrl = FindObjectOfType<MediaPlayerCtrl>();
        Debug.Log("MediaPlayerCtrl videoCtrl " + (videoCtrl == null ? " wei null " : "  you zhi"));
        if (videoCtrl != null)
        {
            videoCtrl.gameObject.SetActive(true);

            // Replaces the player's target list with one entry, the CameraPanel next to
            // ControllerPanel, so the stream renders there.
            videoCtrl.m_TargetMaterial = new GameObject[1];
            videoCtrl.m_TargetMaterial[0] = ControllerPanel.transform.parent.Find("CameraPanel").gameObject;
        }
        // Reset before toggling, so the first ToogleCamera call flips it to true and the first
        // stream loaded is rtmp1.
        bCameraOne = false;
        ToogleCamera();

        PlayUser.SetActive(false);

        // The path is relative to ControllerPanel's parent, the same root EnablePay uses for
        // "Star".
        newWawabi = ControllerPanel.transform.parent.Find("Star/Gold/Text").GetComponent<Text>();
        if (newWawabi != null)
        {
            newWawabiUI = BrileZo.GlobalUserInfo_wawaji.getUserGold();
            newWawabi.text = newWawabiUI.ToString();
        }
    }

    /// <summary>
    /// 发送聊天信息
    /// </summary>
    /// <param name="chatStr"></param>
    public void SendChat(string chatStr)
    {
        Debug.Log("发送聊天信息： " + chatStr );
        CSRoomChat chatMsg = new CSRoomChat();
        // The device id of the table currently entered, not the user's id, identifies the room for
        // the chat topic.
        chatMsg.id = BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.id;
        chatMsg.chat = chatStr;
        MqttSingleton.Instance().SendCommand("MatchRoom/HD_RoomChat", JsonWriter.Serialize(chatMsg));
    }

    /// <summary>
    /// Moves the label 2 units left per frame until its local x drops below -(targetX + 50), then
    /// destroys it; e.g. a label starting at x 300 travels until x is under -350, so it crosses as
    /// far left as it began right, plus 50. The null test ends the loop if the label disappears
    /// first.
    /// </summary>
    private IEnumerator showchatInfo(GameObject label,float targetX)
    {
        while (label != null&&label.transform.localPosition.x > (-targetX - 50))
        {
            label.transform.Translate(-2, 0, 0);
            yield return null;
        }
        Destroy(label);
    }
    /// <summary>
    /// 接收聊天消息
    /// </summary>
    /// <param name="roomChat"></param>
    public void RoomChat(Game.SCRoomChat roomChat)
    {
        // Clones the template label under the same parent, so the copy starts where the template
        // sits and the template itself is never moved or destroyed.
        Text labelNew = Instantiate(TalkLabel, TalkLabel.transform.parent);
        labelNew.transform.parent = TalkLabel.transform.parent;
        labelNew.text = string.Format("{0} : {1}", roomChat.user, roomChat.chat);
        Debug.Log( "dfgreg" + roomChat.user +"  "+ roomChat.chat);
        // The clone's own starting x becomes targetX, which sets how far left it scrolls before
        // removal.
        StartCoroutine(showchatInfo(labelNew.gameObject, labelNew.transform.localPosition.x));
    }

    /// <summary>
    /// 切换视频
    /// </summary>
    public void ToogleCamera()
    {
        // With no MediaPlayerCtrl in the scene, camera switching does nothing and bCameraOne is
        // left unchanged.
        if (videoCtrl == null)
        {
            return;
        }
        bCameraOne = !bCameraOne;
        // Flips the flag, stops the current stream, then loads the URL that matches the new flag:
        // true picks rtmp1, false picks rtmp2.
        videoCtrl.Stop();
        if (bCameraOne)
        {
            videoCtrl.Load(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.rtmp1);
        }
        else
        {
            videoCtrl.Load(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.rtmp2);
        }
        videoCtrl.Play();
    }
    /// <summary>
    /// 设置按钮点击回调
    /// </summary>
    /// <param name="go"></param>
    private void setBtnDownUpCallback(GameObject go)
    {
        // Press sends a direction code through btnDown and release sends ButtonUp through btnUp,
        // so Game sees a down/up pair for each touch.
        EventTriggerListener.Get(go).onDown = btnDown;
        EventTriggerListener.Get(go).onUp = btnUp;
    }

    /// <summary>
    /// 按钮弹起函数
    /// </summary>
    /// <param name="go"></param>
    private void btnUp(GameObject go)
    {
        Debug.Log("btn up:" + go.name);
        // Every release sends the same ButtonUp call, whichever button was let go.
        m_pGame.ButtonUp();
    }

    /// <summary>
    /// 按钮按下函数
    /// </summary>
    /// <param name="go"></param>
    private void btnDown(GameObject go)
    {
        // Name-to-code map: Right 1, Left 2, Up 3, Down 4, Go 5; any other name keeps 0 and is
        // still sent to Game.
        int iDirection = 0;
        switch (go.name)
        {
            case "Up": iDirection = 3; break;
            case "Down": iDirection = 4; break;
            case "Left": iDirection = 2; break;
            case "Right": iDirection = 1; break;
            case "Go": iDirection = 5; break;
        }
        Debug.Log("btn down:" + go.name);
        m_pGame.ButtonDown(iDirection);

        // Pressing Go (code 5) also hides the controller, which through ShowController brings back
        // the side list, the description and list scrolling.
        if (iDirection == 5)
        {
            ShowController(false); 
        }
    }

    //是否启用投币系统
    public void EnablePay(bool bEnable)
    {
        // Shows or hides the whole Star area; the Coin button is only restyled when enabling. When
        // gold is at least the table cost, parsed with long.Parse, it reads "开始游戏" and is
        // clickable; e.g. cost "10" with gold 9 turns it red, disabled and "娃娃币不足".
        ControllerPanel.transform.parent.Find("Star").gameObject.SetActive(bEnable);
        if (bEnable==true)
        {
            var btton = ControllerPanel.transform.parent.Find("Star/Coin").GetComponent<Button>();
            var text = ControllerPanel.transform.parent.Find("Star/Coin/Text").GetComponent<Text>();
            if (BrileZo.GlobalUserInfo_wawaji.getUserGold() >= long.Parse(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.cost))
            {
                text.text = "开始游戏";
                btton.image.color = Color.white;
                btton.interactable = true;
            }
            else
            {

                text.text = "娃娃币不足";
                btton.image.color = Color.red;
                btton.interactable = false;
            }
        }
    }
    /// <summary>
    /// 游戏update函数
    /// </summary>
    private void Update()
    {
        // Polls the global gold every frame and writes the text only on change, so gold updates
        // from any source show up without a callback.
        if(newWawabi!=null&&newWawabiUI!= BrileZo.GlobalUserInfo_wawaji.getUserGold())
        {
            newWawabiUI = BrileZo.GlobalUserInfo_wawaji.getUserGold();
            newWawabi.text = newWawabiUI.ToString();
        }
    }

    /// <summary>
    /// 如果是当前个人抓取扭蛋机，则显示当前玩家抓取扭蛋机的信息
    /// </summary>
    /// <param name="userInfo">该信息包括：头像信息、昵称信息、等级信息</param>
    public void ShowHidePlayingUser(Hall.SCUserInfoRet userInfo= null)
    {
        Debug.Log("ShowHidePlayingUser called");
        // Null, the default, hides the playing-user panel; otherwise the same parsed head index
        // chooses both the portrait sprite and, through ReturnFrameIndex, its frame.
        if (userInfo == null)
        {
            PlayUser.SetActive(false);
            return;
        }
        else
        {
            PlayUser.SetActive(true);
            Debug.Log("ShowHidePlayingUser called1");
            // head arrives as a numeric string; int.Parse throws if it is not one.
            var head = int.Parse(userInfo.head);
            this.PlayUser.transform.Find("PlayerUser").GetComponent<Image>().sprite = UserInfoWin.GetHeadPic(head);
            this.PlayUser.transform.Find("PlayerUser/Name").GetComponent<Text>().text = userInfo.nick;
            this.PlayUser.GetComponent<Image>().sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(head));
        }

    }

    /// <summary>
    /// 显示遥控器
    /// </summary>
    /// <param name="bShow">显示或者隐藏</param>
    public void ShowController(bool bShow = true)
    {
        // The controller and the side content are mutually exclusive: showing the controller hides
        // SameList and Jieshao and freezes vertical scrolling, and hiding it reverses all three.
        ControllerPanel.SetActive(bShow);
        //如果ControllerPanel 显示的话， 那么就隐藏右边栏
        SameList.SetActive(!bShow);

        //同时隐藏介绍
        SameList.transform.parent.Find("Jieshao").gameObject.SetActive(!bShow);
        //同时打开同类列表的滑动
        Debug.Log("设置scroll view 的滑动 " + !bShow);
        // Expects a ScrollRect three levels above SameList.
        SameList.transform.parent.parent.parent.GetComponent<ScrollRect>().vertical = !bShow;
    }

    /// <summary>
    /// 付款
    /// </summary>
    public void PayCoin()
    {
        // Hides the pay area and any old result before asking Game to pay; the pay area stays
        // hidden until EnablePay(true) is called again.
        EnablePay(false);

        ResultTransform.gameObject.SetActive(false);
        m_pGame.PayCoin();
    }
    
    //用户登录
    public void UserEnter(Hall.SCUserInfoRet userInfo)
    {

        // Only other users change the count and heads. The table's num is incremented in place and
        // shown plus 3; e.g. num 2 becomes 3 and the label reads "6 人".
        if (userInfo.id!= BrileZo.GlobalUserInfo_wawaji.getUserID())
        {
            LastPlayers.transform.Find("PlayerNum").GetComponent<Text>().text = string.Format("{0} 人", ++(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.num) + 3);

            Debug.Log(LastPlayers.transform.Find("PlayerNum").GetComponent<Text>().text+"       "+ BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.num);
            var head_1 = LastPlayers.transform.Find("Frame_1/Head_1").GetComponent<Image>();
            var head_2 = LastPlayers.transform.Find("Frame_2/Head_2").GetComponent<Image>();
            var head_3 = LastPlayers.transform.Find("Frame_3/Head_3").GetComponent<Image>();
            var Frame_1 = LastPlayers.transform.Find("Frame_1").GetComponent<Image>();
            var Frame_2 = LastPlayers.transform.Find("Frame_2").GetComponent<Image>();
            var Frame_3 = LastPlayers.transform.Find("Frame_3").GetComponent<Image>();

            //transform new head in
            head_3.sprite = head_2.sprite;
            head_2.sprite = head_1.sprite;
            Frame_3.sprite = Frame_2.sprite;
            Frame_2.sprite = Frame_1.sprite;
            var headIndex= int.Parse(userInfo.head);
            head_1.sprite = UserInfoWin.GetHeadPic(headIndex);
            Frame_1.sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(headIndex));

        }
    }
    //用户离开
    public void UserLeave(string userID)
    {
        Debug.Log("userleave");
        // Decrements num for any user id, unlike UserEnter, and shows it plus 3; e.g. num 3
        // becomes 2 and the label reads "5 人".
        LastPlayers.transform.Find("PlayerNum").GetComponent<Text>().text = string.Format("{0} 人", --(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.num) + 3);
        Debug.Log(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.num );
          Debug.Log("leaveok"+LastPlayers.transform.Find("PlayerNum").GetComponent<Text>().text);
    }
    /// <summary>
    /// 检测到用户扣费
    /// </summary>
    public void UserCoinSuccess(Hall.SCUserInfoRet userInfo)
    {
        // A user charged for a play becomes the one shown in the playing-user panel.
        ShowHidePlayingUser(userInfo);
    }
    /// <summary>
    /// 更新LastPlayers
    /// </summary>
    /// <param name="players"></param>
    public void UpdateLastPlayers(Hall.SCRoomLast2Players players)
    {
        //设置房间内用户
        int shownCountExtra = 3;
        // Uses the same plus 3 offset as UserEnter and UserLeave and also stores the displayed
        // number in Gloab.NumText.
        LastPlayers.transform.Find("PlayerNum").GetComponent<Text>().text= string.Format("{0} 人", BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.num + shownCountExtra);
        Debug.Log("Enterok"+ LastPlayers.transform.Find("PlayerNum").GetComponent<Text>().text);
        Gloab.NumText = BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.num + shownCountExtra;

        var head_1 = LastPlayers.transform.Find("Frame_1/Head_1").GetComponent<Image>();
        var Frame_1 = LastPlayers.transform.Find("Frame_1").GetComponent<Image>();
        //transform new head in
        var myHeadIndex = int.Parse(BrileZo.GlobalUserInfo_wawaji.getHeadHttp());
        head_1.sprite = UserInfoWin.GetHeadPic(myHeadIndex);
        Frame_1.sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(myHeadIndex));
        // An empty first id stops here and leaves slots 2 and 3 as they were; an empty second id
        // leaves slot 3 alone. ids and heads need at least two entries.
        if (string.IsNullOrEmpty(players.ids[0]))
        {
            return;
        }
        var head_2 = LastPlayers.transform.Find("Frame_2/Head_2").GetComponent<Image>();
        var Frame_2 = LastPlayers.transform.Find("Frame_2").GetComponent<Image>();
        var head_2n = int.Parse(players.heads[0]);
        head_2.sprite = UserInfoWin.GetHeadPic(head_2n);
        Frame_2.sprite= UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(head_2n));

        if (string.IsNullOrEmpty(players.ids[1]))
        {
            return;
        }
        var head_3 = LastPlayers.transform.Find("Frame_3/Head_3").GetComponent<Image>();
        var Frame_3 = LastPlayers.transform.Find("Frame_3").GetComponent<Image>();
        var head_3n = int.Parse(players.heads[1]);
        head_3.sprite = UserInfoWin.GetHeadPic(head_3n);
        Frame_3.sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(head_3n));
    }

    /// <summary>
    /// 更新同类游戏机列表
    /// </summary>
    public void updateSameList()
    {
        int tongkuan_num = 0;
        int kongxian_num = 0;


        Transform sameContent = SameList.transform.Find("Scroll View/Viewport/Content");
        // Removes every clone but keeps the hidden "Head" template. Destroy takes effect only at
        // the end of the frame, so childCount and the indexes stay stable during this loop.
        for (int i = 0; i < sameContent.childCount; i++)
        {
            GameObject obj = sameContent.GetChild(i).gameObject;
            if (obj.name != "Head")

                Destroy(obj);
        }

        Vector2 conSize = sameContent.GetComponent<RectTransform>().offsetMin;
        // Resets the content's offsetMin.x to 835; each listed machine then adds 165 to it below.
        conSize.x = 835;
        sameContent.GetComponent<RectTransform>().offsetMin = conSize;

        Transform headTSF = sameContent.Find("Head");
        if (headTSF != null)
        {
            // The template stays inactive; only the clones are switched on.
            headTSF.gameObject.SetActive(false);
        }

        float startX = headTSF.GetComponent<RectTransform>().anchoredPosition.x;

        for (int i = 0; i < Hall.CurRoomInfo.tables.Length; ++i)
        {
            Debug.Log("同类列表内还有设备: " + Hall.CurRoomInfo.tables[i].dev.id);
            //自己是自己的同类
            if (Hall.CurRoomInfo.tables[i].id != BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.id
                && Hall.CurRoomInfo.tables[i].dev.sub == BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.sub)
            {
                Debug.Log("同类列表内还有设备: " + Hall.CurRoomInfo.tables[i].dev.id);
                tongkuan_num++;
                var temp = Instantiate(headTSF.gameObject);

                temp.transform.SetParent(sameContent);

                temp.transform.localScale = headTSF.localScale;
                RectTransform tempRect = temp.GetComponent<RectTransform>();
                tempRect.anchoredPosition3D = new Vector3(tempRect.anchoredPosition3D.x, tempRect.anchoredPosition3D.y, 0);

                //按照一定的位置间距发送

                // 165像素 为item的间距
                int nitemOffsetX = 165;
                //activeItem
                temp.SetActive(true);
                //头像url
                Image image_Url = temp.transform.Find("Head").GetComponent<Image>();
                // Uses the sprite already in HeadSprites under the thumbnail URL, otherwise starts
                // an asynchronous load into this item's image.
                if (MqttSingleton.Instance().HeadSprites.ContainsKey(Hall.CurRoomInfo.tables[i].dev.thub))
                {
                    image_Url.sprite = MqttSingleton.Instance().HeadSprites[Hall.CurRoomInfo.tables[i].dev.thub];
                }
                else
                {
                    // 异步加载图片
                    StartCoroutine(UserInfo_wawaji.LoadHeadImg(Hall.CurRoomInfo.tables[i].dev.thub, image_Url));
                }
                //按钮回调函数
                Button btn_head = temp.GetComponent<Button>();
                // Copies the table into a local, so each click handler captures its own table
                // instead of the shared loop index i, which would be past the end by the time
                // anyone clicks.
                var newTable = Hall.CurRoomInfo.tables[i];
                btn_head.onClick.RemoveAllListeners();
                btn_head.onClick.AddListener
                    (delegate ()
                    {
                        // Clicking makes that table current and then enters it by table id.
                        BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo = newTable;
                        Hall.EnterRoomTable(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.id);  //deviced id
                    }
                    );
                //同类设备设置位置
                Vector3 pos = headTSF.GetComponent<RectTransform>().anchoredPosition;
                pos.x = startX;
                temp.GetComponent<RectTransform>().anchoredPosition = pos;
                startX += nitemOffsetX;
                //同类设备数量

                Vector2 conSize1 = sameContent.GetComponent<RectTransform>().offsetMin;
                conSize1.x += nitemOffsetX;
                sameContent.GetComponent<RectTransform>().offsetMin = conSize1;

            }
            // The idle count covers every table with num 0, including the current one and tables
            // of other kinds, unlike the same-kind count.
            if (Hall.CurRoomInfo.tables[i].num == 0)
            {
                kongxian_num++;
            }
        }
        var tongkuanText = SameList.transform.Find("TongkuanTS/Text");
        tongkuanText.GetComponent<Text>().text = tongkuan_num.ToString();
        var kongxianText = SameList.transform.Find("KongxianTS/Text");
        kongxianText.GetComponent<Text>().text = kongxian_num.ToString();

    }
    /// <summary>
    /// 更新成功列表
    /// </summary>
    /// <param name="list"></param>
    public void updateSuccessList(Game.SCSuccessList list)
    {
        Transform recordContent = SameList.transform.Find("Zuijin/Scroll View/Viewport/Content");
        // As in updateSameList, clones are destroyed and the template is kept; the deferred
        // Destroy keeps the loop indexes valid.
        for (int i = 0; i < recordContent.childCount; i++)
        {
            GameObject obj = recordContent.GetChild(i).gameObject;
            if (obj.name != "Head")

                Destroy(obj);
        }
        Vector2 conSize = recordContent.GetComponent<RectTransform>().offsetMin;
        // Resets the content's offsetMin.y to -400; each record then lowers it by 165 more.
        conSize.y = -400;
        recordContent.GetComponent<RectTransform>().offsetMin = conSize;

        Transform headTSF = recordContent.Find("Head");
        if (headTSF != null)
        {
            headTSF.gameObject.SetActive(false);
        }

        // A null list or records array leaves the list empty after the clearing above.
        if (list == null || list.records == null)
            return;

        float startY = headTSF.GetComponent<RectTransform>().anchoredPosition.y;
        //按照一定的位置间距发送
        int nitemOffsetY = 165;
        // Records stack downward from the template's y: the item at index i sits at startY - 165 *
        // i.
        for (int i = 0; i < list.records.Length; ++i)
        {

            var temp = Instantiate(headTSF.gameObject);
            //防止成功列表里面的克隆对象被销毁
            DontDestroyOnLoad(temp);

            temp.transform.SetParent(recordContent);

            temp.transform.localScale = headTSF.localScale;
            RectTransform tempRect = temp.GetComponent<RectTransform>();
            tempRect.anchoredPosition3D = new Vector3(tempRect.anchoredPosition3D.x, tempRect.anchoredPosition3D.y, 0);

          
             temp.SetActive(true);

            

            Image image_Ser_Head = temp.transform.Find("Head").GetComponent<Image>();
         
            // head must be a numeric string for int.Parse; user and date are shown as received.
            var head =int.Parse(list.records[i].head);
            image_Ser_Head.sprite = UserInfoWin.GetHeadPic(head);

           //昵称文本赋值
            Text name_text = temp.transform.Find("ID").GetComponent<Text>();
            name_text.text = list.records[i].user;
          //成功列表时间赋值
           Text timeText = temp.transform.Find("Time").GetComponent<Text>();
            timeText.text = list.records[i].date;

            Vector3 pos = headTSF.GetComponent<RectTransform>().anchoredPosition;
            pos.y = startY;
            temp.GetComponent<RectTransform>().anchoredPosition = pos;
            startY -= nitemOffsetY;
            Vector2 coSize = recordContent.GetComponent<RectTransform>().offsetMin;
            coSize.y -= nitemOffsetY;
            recordContent.GetComponent<RectTransform>().offsetMin = coSize;

        }

    }
    /// <summary>
    /// 更新游戏介绍
    /// </summary>
    public void updateDesUI()
    {
        Image image_Url = SameList.transform.parent.Find("Jieshao/Scroll View/Viewport/Content/JieshaoImage").GetComponent<Image>();
        // Same cache-or-load pattern as the same-kind list, keyed by the current device's
        // description image URL.
        if (MqttSingleton.Instance().HeadSprites.ContainsKey(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.desImgUrl))
        {
            image_Url.sprite = MqttSingleton.Instance().HeadSprites[BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.desImgUrl];
        }
        else
        {
            // 异步加载图片
            StartCoroutine(UserInfo_wawaji.LoadHeadImg(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.desImgUrl, image_Url));
        }


    }

    //回退出房间
    public void LeaveRoom()
    {
        // Sends the exit command first, then returns to the hall view if a Hall object exists;
        // Gloab.isTurnHall is set either way.
        MqttSingleton.Instance().SendCommand("MatchRoom/HD_Exit", "1");

        Hall cur = FindObjectOfType<Hall>();
        if (cur != null)
        {
            //回退出游戏大厅，加载显示货道页面
            cur.LoadHall();
        }
        

        Gloab.isTurnHall = true;
    }

    /// <summary>
    /// 游戏结果界面
    /// </summary>
    /// <param name="bWin"></param>
    public void ShowGameResult(bool bWin,long uId)
    {
        // The hold-and-get result is hidden for every call; the result panel opens only when uId
        // matches the local user.
        ShowHoldGetResult(false);
        
        if (uId!=BrileZo.GlobalUserInfo_wawaji.getUserID())
        {
            Debug.Log("6548ID不正确");
            return;
        }
        Debug.Log("ID正确");
        ResultTransform.gameObject.SetActive(true);

        bool bCoin = false;
        // bCoin uses the same gold-at-least-cost check as EnablePay and decides whether the
        // Continueto button on the win or lose panel can be clicked.
        if (BrileZo.GlobalUserInfo_wawaji.getUserGold() >= long.Parse(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.cost))
            bCoin = true;

        if (bWin==true)
        {
            ResultTransform.Find("Win").gameObject.SetActive(true);
            ResultTransform.Find("Lose").gameObject.SetActive(false);

            ResultTransform.Find("Win/Effect/back_box/Continueto").
                GetComponent<Button>().interactable = bCoin;

             ResultTransform.Find("Win/Effect/back_box/Prompt/Text").GetComponent<Text>().text =

                string.Format(  "恭喜你抓到{0}一个！" , BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.des);
            // The prize picture comes from HeadSprites under the device thumbnail URL, or from an
            // asynchronous load into the win image.
            if (MqttSingleton.Instance().HeadSprites.ContainsKey(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.thub))
            {
                ResultTransform.Find("Win/Effect/back_box/Wawa/Image").
                    GetComponent<Image>().sprite = MqttSingleton.Instance().HeadSprites
                    [BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.thub];
            }
            else
            {
                // 异步加载图片
                StartCoroutine(UserInfo_wawaji.LoadHeadImg(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.dev.thub,
                    ResultTransform.Find("Win/Effect/back_box/Wawa/Image").GetComponent<Image>()));
            }
        }

        else
        {
            ResultTransform.Find("Win").gameObject.SetActive(false);
            ResultTransform.Find("Lose").gameObject.SetActive(true);
            ResultTransform.Find("Lose/back_box/Continueto").
                GetComponent<Button>().interactable = bCoin;
        }
    }

    public void ShowHoldGetResult(bool bShow)
    {
        Debug.Log("ShowHoldGetResult : " + bShow);
        HoldGetResult.SetActive(bShow);
    }

    /// <summary>
    /// Stops the stream when this component is destroyed, if a player was found in Start.
    /// </summary>
    private void OnDestroy()
    {
        if (videoCtrl != null)
        {
            videoCtrl.Stop();
        }
    }
}

/// <summary>
/// Fills the share panel once at Start: the head sprite index comes from BrileZo's getHeadHttp,
/// while the nick, the ID and the head-frame index come from GameNet.GlobalUserInfo.
/// </summary>
public class WawajiShareInfo : MonoBehaviour
{
    public GameObject Head;
    public GameObject ID;
    public GameObject Nick;
    // Use this for initialization
    void Start()
    {
        var headIndex =int.Parse(BrileZo.GlobalUserInfo_wawaji.getHeadHttp());
        Head.GetComponent<Image>().sprite = UserInfoWin.GetHeadPic(headIndex);
        Nick.GetComponent<Text>().text = GameNet.GlobalUserInfo.getNickName();
        ID.GetComponent<Text>().text = GameNet.GlobalUserInfo.getUserID().ToString();
        transform.Find("backbox/Box/Head portrait").GetComponent<Image>().sprite= UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(GameNet.GlobalUserInfo.getHeadIndex()));//调用头像框的图片
    }

    // Update is called once per frame
    void Update()
    {

    }
}
