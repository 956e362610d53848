/*
 * Keeps a client-side list of mails decoded from server query results and shows it as a scrolling
 * list of cloned items, with a detail panel that can claim attachments. SaveMailInfo fills and
 * sorts mailsList, then CalculateMailCount publishes the unread or unclaimed count and calls
 * RefreshMailboxInfo to rebuild the list items. Clicking an item runs ShowMailDetailWind, which
 * marks the mail read locally and sends a Read operation. The claim button sends a Receive
 * operation, throttled by a timer that Update advances. ReceiveMailAttachmentResult applies the
 * server's answer. mailsList, lastRecordID and the throttle timer are shared by these paths.
 */
using DG.Tweening;
using GameNet;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Mailbox : MonoBehaviour
{
    /// <summary>
    /// One mail in client form. The read and received flags are turned into bools from server
    /// values, where 1 means true. Mail is a value type, so any change made to a copy must be
    /// written back into mailsList.
    /// </summary>
    private struct Mail
    {
        public int kRecordID;
        public int kFromUserID;
        public string kFromUserName;
        public int kToUserID;
        public string kMailTitle;
        public string kMailContent;
        public systemtime kCollectDate;
        public bool kIsReaded;
        public int kGoldNum;
        public int kDiamondNum;
        public int kEggCoinNum;
        public bool kIsReceive;
    }
    /// <summary>
    /// Each value is cast to byte and sent as the operation code, so the member order fixes the
    /// numbers 0 to 3.
    /// </summary>
    enum operateType
    {
        Read = 0,    //标记为已读
        Delete,      //删除
        Receive,     //领取附件
        DeleteAll,   //删除全部已读已领取邮件
    };

    public GameObject MailContent;
    public GameObject MailboxContentWindow;

    private GameObject MailWindow;

    private static Mailbox _instance = null;
 
    /// <summary>
    /// Kept in Compare order. Click handlers capture positions in this list, so it must be rebuilt
    /// through RefreshMailboxInfo whenever entries are reordered or removed.
    /// </summary>
    List<Mail> mailsList = new List<Mail>();

    //邮件领取有1秒的延迟，避免恶意点击多次领取邮件
    private float sinceClickReceiveMailAttachmentTime = 0.0f;

    /// <summary>
    /// Searches the scene only while the cache is null, which includes a destroyed object under
    /// Unity's overloaded ==. Returns null if no Mailbox exists.
    /// </summary>
    public static Mailbox GetInstance()
    {
        if (_instance == null)
            _instance = FindObjectOfType<Mailbox>();
        return _instance;
    }

    void Start ()
    {
        
	}

    void OnEnable()
    {
        // Resets the list window to the origin, undoing the leftward slide that ShowMailDetailWind
        // starts.
        MailWindow = gameObject.transform.Find("Window").gameObject;
        MailWindow.transform.rectTransform().anchoredPosition = Vector2.zero;
    }

	/// <summary>
	/// Unscaled delta keeps the claim throttle counting even when Time.timeScale is 0.
	/// </summary>
	void Update ()
    {
        //统计领取邮件领取的时间间隔
        sinceClickReceiveMailAttachmentTime += Time.unscaledDeltaTime;
	}

    public void RequestMail()
    {
        UserInfo.getInstance().reqMail();
    }

    /// <summary>
    /// 游戏列表接收当前邮箱信息
    /// </summary>
    /// <param name="data"></param>
    /// <param name="size"></param>
    public void SaveMailInfo(byte[] data, int size)
    {
        // An empty payload returns early, so the previous list and UI stay as they were rather
        // than being cleared.
        if (size == 0)
        {
            return;
        }

        CMD_GP_QueryMailResult mailResult = new CMD_GP_QueryMailResult();
        mailResult.StreamValue(data, size);

        mailsList.Clear();
        // The loop count comes from kFromUserID, so every other list in mailResult must have at
        // least as many entries.
        for (int i = 0; i < mailResult.kFromUserID.Count; i++)
        {
            Mail mail;
            mail.kRecordID = mailResult.kRecordID[i];
            mail.kFromUserID = mailResult.kFromUserID[i];
            mail.kFromUserName = mailResult.kFromUserName[i];
            mail.kToUserID = mailResult.kToUserID[i];
            mail.kMailTitle = mailResult.kMailTitle[i];
            mail.kMailContent = mailResult.kMailContent[i];
            mail.kCollectDate = mailResult.kCollectDate[i];
            mail.kIsReaded = (mailResult.kIsReaded[i] == 1);
            mail.kGoldNum = mailResult.kGoldNum[i];
            mail.kDiamondNum = mailResult.kDiamondNum[i];
            mail.kEggCoinNum = mailResult.kEggCoinNum[i];
            mail.kIsReceive = (mailResult.kIsReceive[i] == 1);

            mailsList.Add(mail);
        }

        //排序
        mailsList.Sort(delegate (Mail m1,Mail m2)
        {
            // List.Sort is not stable, but Compare breaks ties by record ID, so the order is fixed
            // unless two mails share an ID.
            return Compare(m1, m2); 
        });

        // Besides updating the badge count, this also rebuilds the visible list.
        CalculateMailCount();
    }

    /// <summary>
    /// 刷新邮箱由服务返回的邮件信息
    /// </summary>
    void RefreshMailboxInfo()
    {
        if (MailContent == null)
        {
            Debug.LogError("RefreshMailInfo: return because RefreshMailInfo == null");
            return;
        }

        //清空除了MailItem 以外的子物体 
        //此循环用于做调式，实际上Content下除MailItem外不应该拥有其他物体
        List<Transform> trans = new List<Transform>();
        // Collects the children first and destroys them afterwards, so removal does not disturb
        // the indices being walked. Only the template named MailItem survives, and clones are
        // named by record ID, so every old clone is removed.
        for (int i = 0; i < MailContent.transform.childCount; i++)
        {
            if (MailContent.transform.GetChild(i).name != "MailItem")
            {
                trans.Add(MailContent.transform.GetChild(i));
            }
        }
        for (int j = 0; j < trans.Count; j++)
        {
            if (trans[j] != null)
            {
                Destroy(trans[j].gameObject);
            }
        }

        //刷新邮箱计数
        gameObject.transform.Find("Window/Num").GetComponent<Text>().text = "您共有" + mailsList.Count + "份邮件";

        // With no mails, the detail panel is hidden and no items are built. The container keeps
        // its previous height.
        if (mailsList.Count == 0)
        {
            MailboxContentWindow.transform.Find("Windows").gameObject.SetActive(false);
            Debug.LogError("RefreshMailInfo: return because m_mailResult.Count == 0");
            return;
        }

        GameObject mailItem = MailContent.transform.Find("MailItem").gameObject;
        if (mailItem == null)
        {
            Debug.LogError("RefreshMailInfo: return because mailItem == null");
            return;
        }

        //计算物体全体高度
        MailContent.transform.rectTransform().sizeDelta = new Vector2(0, mailItem.transform.rectTransform().rect.height * mailsList.Count);

        //从上往下放置MailItem
        float posY = mailItem.GetComponent<RectTransform>().anchoredPosition.y;
        // Items are stacked downward from the template's y. Example: with the template at y = -10
        // and a height of 100, three items land at -10, -110 and -210, and the container height is
        // set to 300.
        for (int i = 0; i < mailsList.Count; i++)
        {
            Mail mail = mailsList[i];

            GameObject newObj = Instantiate(mailItem);
            if (newObj == null)
            {
                Debug.LogError("RefreshMailInfo: return because newObj == null");
                return;
            }

            // Naming the clone by record ID lets click handlers find it again by ID to recolor it.
            newObj.name = $"{mail.kRecordID}";
            newObj.SetActive(true);
            newObj.transform.SetParent(MailContent.transform, false);

            RectTransform rt = newObj.GetComponent<RectTransform>();
            Vector3 newPos = rt.anchoredPosition;
            newPos.y = posY;
            rt.anchoredPosition = newPos;
            posY -= rt.rect.height;//下一个物体的起始高度

            //资源是否带附件
            if (mail.kDiamondNum > 0 || mail.kGoldNum > 0 || mail.kEggCoinNum > 0)
            {
                // Mails that carry gold, diamonds or egg coins get the attachment sprite. Received
                // mails of either kind fade to half alpha.
                newObj.transform.Find("MailImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Mail/Movable");
                if(mail.kIsReceive == true)
                {
                    newObj.transform.Find("MailImage").GetComponent<Image>().DOFade(0.5f, 0.1f);
                }
            }
            else
            {
                newObj.transform.Find("MailImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Mail/MessageImage"); ;
                if (mail.kIsReceive == true)
                {
                    newObj.transform.Find("MailImage").GetComponent<Image>().DOFade(0.5f, 0.1f);
                }
            }

            //邮件标题
            newObj.transform.Find("MailTitle").GetComponent<Text>().text = mail.kMailTitle;

            //设置邮件寄件时间
            systemtime sysTime = mail.kCollectDate;
            // Builds a zero-padded year/month/day, then two spaces, then hour:minute. The same
            // format is rebuilt in ReceiveMailAttachmentResult.
            string strDate = sysTime.wYear.ToString("0000") + "/" + sysTime.wMonth.ToString("00") + "/" + sysTime.wDay.ToString("00") + "  " + sysTime.wHour.ToString("00") + ":" + sysTime.wMinute.ToString("00");
            newObj.transform.Find("MailDate").GetComponent<Text>().text = strDate;
            
            //绑定点击事件
            int mailIndex = i;
            // mailIndex is a per-iteration copy, so each closure keeps its own index. The returned
            // Mail is stored back because ShowMailDetailWind changes only a copy.
            newObj.transform.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                mailsList[mailIndex] = ShowMailDetailWind(mailsList[mailIndex], strDate);

                //设置点击效果
                {
                    //让上一次点击的恢复为浅蓝色
                    if (lastRecordID != -1)
                    {
                        // lastRecordID of -1 means no item was highlighted yet. Otherwise the
                        // previously clicked item returns to the light color before the new one is
                        // darkened.
                        Transform lastItem = MailContent.transform.Find($"{lastRecordID}");
                        if (lastItem != null)
                        {
                            lastItem.GetComponent<Image>().color = new Color32(54, 73, 96, 80);
                        }
                    }

                    //让点击的变为深蓝色
                    lastRecordID = mailsList[mailIndex].kRecordID;
                    Transform clickedItem = MailContent.transform.Find($"{mailsList[mailIndex].kRecordID}");
                    if (clickedItem != null)
                    {
                        clickedItem.GetComponent<Image>().color = new Color32(44, 133, 240, 80);
                    }
                }
            });
        }

        MailboxContentWindow.SetActive(true);
    }

    //记录上一个点击的邮件ID，用来恢复其显示颜色
    int lastRecordID = -1;

    /// <summary>
    /// 显示邮件内容
    /// </summary>
    Mail ShowMailDetailWind(Mail mail,string strDate)
    {
        //Win
        MailWindow = gameObject.transform.Find("Window").gameObject;
        // Slides the list window to x = -360 over 0.7 seconds to make room for the detail panel.
        MailWindow.transform.rectTransform().DOAnchorPos(new Vector2(-360.0f, 0.0f), 0.70f);

        //Windows
        if (MailboxContentWindow != null)
        {
            // The detail panel slides to x = 290 at the same speed, then is activated.
            MailboxContentWindow.transform.Find("Windows").rectTransform().DOAnchorPos(new Vector2(290.0f, 0.0f), 0.70f);

            Transform trans = MailboxContentWindow.transform.Find("Windows/Scroll View/Viewport/Content");
            MailboxContentWindow.transform.Find("Windows").gameObject.SetActive(true);

            if (trans != null)
            {
                //标题
                trans.Find("Title").GetComponent<Text>().text = " " + mail.kMailTitle;

                //发件人
                trans.Find("From").GetComponent<Text>().text = "发件人:  " + mail.kFromUserName;

                //时间
                trans.Find("Time").GetComponent<Text>().text = "时间:  " + strDate;

                //寄信内容
                trans.Find("Content/Text").GetComponent<Text>().text = mail.kMailContent.Replace("\\n", "\n");

                //文本+背景自适应大小
                trans.Find("Content/Text").GetComponent<ContentSizeFitter>().SetLayoutVertical();

                //领取奖励
                Transform mailGoldObj = trans.Find("Content/Award/GoldObj");
                Transform mailDiamondObj = trans.Find("Content/Award/DiamondObj");
                Transform mailCardObj = trans.Find("Content/Award/CardObj");
                mailGoldObj.Find("ObjImage/Var").GetComponent<Text>().text = "x" + mail.kGoldNum;
                mailDiamondObj.Find("ObjImage/Var").GetComponent<Text>().text = "x" + mail.kDiamondNum;
                mailCardObj.Find("ObjImage/Var").GetComponent<Text>().text = "x" + mail.kEggCoinNum;
                // Each reward row shows only when its amount is above zero. Its FrontBox overlay
                // shows once the mail is received.
                mailGoldObj.gameObject.SetActive(mail.kGoldNum > 0);
                mailGoldObj.transform.Find("FrontBox").gameObject.SetActive(mail.kIsReceive);
                mailDiamondObj.gameObject.SetActive(mail.kDiamondNum > 0);
                mailDiamondObj.transform.Find("FrontBox").gameObject.SetActive(mail.kIsReceive);
                mailCardObj.gameObject.SetActive(mail.kEggCoinNum > 0);
                mailCardObj.transform.Find("FrontBox").gameObject.SetActive(mail.kIsReceive);
                //点击领取按钮
                uint RecordID = (uint)mail.kRecordID;
                // The claim button is visible only for an unclaimed mail that has at least one
                // reward.
                trans.Find("Content/Award/ButtonObj/ReceiveButton").gameObject.SetActive((!mail.kIsReceive && (mail.kGoldNum > 0 || mail.kDiamondNum > 0 || mail.kEggCoinNum > 0)));
                trans.Find("Content/Award/ButtonObj/ReceiveButton").GetComponent<Button>().interactable = !mail.kIsReceive;
                // Clearing listeners first keeps handlers from earlier mails from piling up.
                // Otherwise one click would claim every mail opened before.
                trans.Find("Content/Award/ButtonObj/ReceiveButton").GetComponent<Button>().onClick.RemoveAllListeners();
                trans.Find("Content/Award/ButtonObj/ReceiveButton").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ReceiveMailAttachment(RecordID);
                    // The timer is reset after the call, so a second click within one second is
                    // dropped by ReceiveMailAttachment.
                    sinceClickReceiveMailAttachmentTime = 0.0f;
                });

                //设置大小
                float contentHeight = trans.Find("Title").rectTransform().rect.height +
                    trans.Find("From").rectTransform().rect.height +
                    trans.Find("Content/Text").rectTransform().rect.height +
                    trans.Find("Content/Award").rectTransform().rect.height;

                // The content height is the sum of the title, sender, body text and award heights.
                trans.rectTransform().sizeDelta = new Vector2(0, contentHeight);
            }

            // A mail without rewards counts as received once it is opened, so it leaves the unread
            // count and becomes eligible for DeleteAllMail. The Read operation is sent whenever
            // either flag was still false, including for read mails with unclaimed rewards.
            if (mail.kIsReaded == false || mail.kIsReceive == false)
            {
                mail.kIsReaded = true;//已读
                if (mail.kGoldNum == 0 && mail.kDiamondNum == 0 && mail.kEggCoinNum == 0)
                {
                    mail.kIsReceive = true;//已领取
                }
                ReadMail((uint)mail.kRecordID);
            }
        }
        return mail;
    }

    //------------------------------- 邮箱操作  -----------------------------------//

    /// <summary>
    /// 已读
    /// </summary>
    void ReadMail(uint RecordID)
    {
        operateMail(RecordID, operateType.Read);
    }

    /// <summary>
    /// 删除
    /// </summary>
    public void DeleteMail(uint RecordID)
    {
        operateMail(RecordID, operateType.Delete);
    }

    /// <summary>
    /// 删除所有已读且已领取的邮件
    /// </summary>
    public void DeleteAllMail()
    {
        // The user ID is passed in the record ID slot for this operation. Local removal does not
        // wait for the server.
        operateMail(GlobalUserInfo.getUserID(), operateType.DeleteAll);

        //去除已读且已领取的邮件
        for (int i = mailsList.Count - 1; i >= 0; --i)
        {
            if (mailsList[i].kIsReaded == true) //已读
            {
                if (mailsList[i].kIsReceive == true) //已领取
                {
                    mailsList.RemoveAt(i);
                }
            }
        }

        // The badge count needs no recomputing here, because only read-and-received mails are
        // removed and CalculateMailCount never counts those.
        RefreshMailboxInfo();
    }

    /// <summary>
    /// 领取邮件附件
    /// </summary>
    private void ReceiveMailAttachment(uint RecordID)
    {
        // Clicks arriving less than one second after the last claim click, or after the component
        // began updating, are ignored.
        if (sinceClickReceiveMailAttachmentTime < 1.0f)
        {
            return;
        }
        
        operateMail(RecordID, operateType.Receive);
    }

    /// <summary>
    /// 邮箱操作
    /// </summary>
    private void operateMail(uint RecordID, operateType op)
    {
        UserInfo.getInstance().operateMail(RecordID, (byte)op);
    }

    /// <summary>
    /// 领取邮件附件的结果
    /// </summary>
    public void ReceiveMailAttachmentResult(byte[] data, int size)
    {
        if (size == 0)
        {
            return;
        }

        CMD_GP_ReceiveMailAttachmentResult attachmentResult = (CMD_GP_ReceiveMailAttachmentResult)StructConverterByteArray.BytesToStruct(data, typeof(CMD_GP_ReceiveMailAttachmentResult));
        // A result of 0 is handled as success. Any other value shows the mail-not-found message
        // for 3 seconds.
        if (attachmentResult.result == 0)
        {
            int foundIndex = -1;
            //更新邮件状态
            for(int i = 0; i < mailsList.Count; i++)
            {
                Mail mail = mailsList[i];

                // The matching entry is updated as a copy and written back, since Mail is a
                // struct.
                if (mail.kRecordID == attachmentResult.dwRecordID)
                {
                    foundIndex = i;

                    mail.kIsReaded = true;
                    mail.kIsReceive = true;
                    mailsList[i] = mail;
                    break;
                }
            }

            // If the record ID is not in the list, balances and UI are left untouched.
            if(foundIndex != -1)
            {
                //更新自己的钱
                GlobalUserInfo.setUserScore(attachmentResult.lScore);
                GlobalUserInfo.setUserInsure(attachmentResult.lInsureScore);
                GlobalUserInfo.setUserCardPack(attachmentResult.lEggCoin);

                CalculateMailCount();

                //刷新父Window的同时，也会刷新此界面
                if (CreateOrJoinRoom.GetInstance != null)
                    CreateOrJoinRoom.GetInstance.UpdateInfo();

                //显示礼物动画
                HNGameManager.GetInstance.ShowAward(0, 0, mailsList[foundIndex].kGoldNum, mailsList[foundIndex].kDiamondNum, mailsList[foundIndex].kEggCoinNum, -1, -1);

                //更新邮件详情窗口
                systemtime sysTime = mailsList[foundIndex].kCollectDate;
                string strDate = sysTime.wYear.ToString("0000") + "/" + sysTime.wMonth.ToString("00") + "/" + sysTime.wDay.ToString("00") + "  " + sysTime.wHour.ToString("00") + ":" + sysTime.wMinute.ToString("00");
                // Re-showing the detail panel reveals the FrontBox overlays and hides the claim
                // button. Both flags are already true, so no Read operation is sent.
                ShowMailDetailWind(mailsList[foundIndex], strDate);

                RefreshMailboxInfo();
            }
        }
        else
        {
            GameSceneUIHandler.ShowLog("邮件不存在", 3f);
        }
    }

    /// <summary>
    /// Counts mails that are unread or unclaimed and stores the count as a byte capped at 99. For
    /// example, 120 becomes 99.
    /// </summary>
    void CalculateMailCount()
    {
        int count = 0;
        foreach(Mail mail in mailsList)
        {
            if (mail.kIsReaded == false || mail.kIsReceive == false)
            {
                count += 1;
            }
        }

        GlobalUserInfo.GetInstance().GetGlobalUserData().cbMailCount = (byte)((count > 99) ? 99 : count);

        if (CreateOrJoinRoom.GetInstance != null)
            CreateOrJoinRoom.GetInstance.UpdateInfo();

        RefreshMailboxInfo();
    }

    /// <summary>
    /// Orders unclaimed before claimed, then unread before read, then higher record ID first.
    /// Example: an unread, unclaimed mail with ID 5 sorts before a read, claimed mail with ID 9,
    /// and among two unclaimed unread mails, ID 9 comes before ID 5.
    /// </summary>
    int Compare(Mail m1, Mail m2)
    {
        int m1IsReaded = (m1.kIsReaded) ? 1 : 0;
        int m2IsReaded = (m2.kIsReaded) ? 1 : 0;
        int m1IsReceive = (m1.kIsReceive) ? 1 : 0;
        int m2IsReceive = (m2.kIsReceive) ? 1 : 0;

        //优先Receive
        if (m1IsReceive > m2IsReceive)
            return 1;
        if (m1IsReceive < m2IsReceive)
            return -1;

        //然后IsReaded
        if (m1IsReaded > m2IsReaded)
            return 1;
        if (m1IsReaded < m2IsReaded)
            return -1;

        if (m1.kRecordID > m2.kRecordID)
            return -1;
        if (m1.kRecordID < m2.kRecordID)
            return 1;

        return 0;
    }
}
