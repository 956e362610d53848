/*
 * Fills the share panel with the player's head picture, frame, nickname and ID on start, and hides
 * the QR code for certain channel codes. Buttons call ShareGame or ShareImage with an index from 0
 * to 3, which picks the platform and starts a coroutine. Both coroutines wait for the end of the
 * frame. The image path then projects the panel to screen pixels and passes
 * HNGameManager.ShareImage a rectangle of the panel's scaled size.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class Share : MonoBehaviour
{
	GameObject HeadImage, HeadFrame, UserName, UserID, QR_Code; //用户信息 二维码
	GameObject WEIXIN, WEIXIN_CIRCLE, QQ, Sina;
	public GameObject Panel; //分享面板
	public Canvas HallCanvas; //游戏大厅的画布
	public Camera camera; //主世界UI摄像头

	void Start()
	{

		//获取用户信息，页面上显示的分享
		HeadImage = this.transform.Find("Panel/User/HeadImageMask/HeadImage").gameObject;
		HeadFrame = this.transform.Find("Panel/User/HeadFrame").gameObject;
		UserName = this.transform.Find("Panel/User/UserName").gameObject;
		UserID = this.transform.Find("Panel/User/ID").gameObject;
		// The frame sprite is also derived from the head index, via UserInfoWin.ReturnFrameIndex,
		// so head and frame follow the same value.
		HeadImage.GetComponent<Image>().sprite = UserInfoWin.GetHeadPic(GameNet.GlobalUserInfo.getHeadIndex());
		HeadFrame.GetComponent<Image>().sprite = UserInfoWin.GetHeadPicFrame(UserInfoWin.ReturnFrameIndex(GameNet.GlobalUserInfo.getHeadIndex()));
		UserName.GetComponent<Text>().text = GameNet.GlobalUserInfo.getNickName();
		UserID.GetComponent<Text>().text = GameNet.GlobalUserInfo.getUserID() + "";
		QR_Code = this.transform.Find("Panel/QR_CodeBg").gameObject;
        WEIXIN = this.transform.Find("Buttons/WXBtnBackGround").gameObject;
        WEIXIN_CIRCLE = this.transform.Find("Buttons/PYQBtnBackGround").gameObject;
        QQ = this.transform.Find("Buttons/QQBtnBackGround").gameObject;
        Sina = this.transform.Find("Buttons/SinaBtnBackGround").gameObject;
        // Only these four channel codes hide the QR code; every other channel keeps it visible.
        if (VersionCheck.ThisChannel.Code == 23 || VersionCheck.ThisChannel.Code == 17 || VersionCheck.ThisChannel.Code == 9 || VersionCheck.ThisChannel.Code == 24)
        {
			QR_Code.SetActive(false);
		}
	}
	void Update()
	{

	}
	/// <summary>
	/// 分享图标
	/// </summary>
	/// <param name="platform"></param>
	public void ShareGame(int platform)
	{
		// Indexes 0 to 3 select a platform; any other value starts no coroutine and does nothing.
		if (platform == 0)
		{
			Debug.Log("StartCoroutine ");
			StartCoroutine(DirectShareIcon(Platform.WEIXIN));
		}
		else if (platform == 1)
		{
			Debug.Log("StartCoroutine WEIXIN_CIRCLE");
			StartCoroutine(DirectShareIcon(Platform.WEIXIN_CIRCLE));
		}
		else if (platform == 2)
		{
			Debug.Log("StartCoroutine QQ");
			StartCoroutine(DirectShareIcon(Platform.QQ));
		}
		else if (platform == 3)
		{
			Debug.Log("StartCoroutine SINA");
			StartCoroutine(DirectShareIcon(Platform.SINA));
		}
	}
	/// <summary>
	/// 分享图片
	/// </summary>
	/// <param name="platform"></param>
	public void ShareImage(int platform)
	{
		//截屏分享图片
		if (platform == 0)
		{
			Debug.Log("StartCoroutine WEIXIN");
			StartCoroutine(DirectShareImage(Platform.WEIXIN));
		}
		else if (platform == 1)
		{
			Debug.Log("StartCoroutine WEIXIN_CIRCLE");
			StartCoroutine(DirectShareImage(Platform.WEIXIN_CIRCLE));
		}
		else if (platform == 2)
		{
			Debug.Log("StartCoroutine QQ");
			StartCoroutine(DirectShareImage(Platform.QQ));
		}
		else if (platform == 3)
		{
			Debug.Log("StartCoroutine SINA");
			StartCoroutine(DirectShareImage(Platform.SINA));
		}
	}
	/// <summary>
	/// 分享图标的协程
	/// </summary>
	/// <param name="p"></param>
	/// <returns></returns>
	IEnumerator DirectShareIcon(Platform p) //分享平台
	{
		yield return new WaitForEndOfFrame();
		HNGameManager.Share(p);
	}

	IEnumerator DirectShareImage(Platform p)
	{
		// Waiting for the end of the frame lets the current frame finish rendering before the
		// screen is shared.
		yield return new WaitForEndOfFrame();
		Vector2 AnchorsPos = Camera.main.WorldToScreenPoint(Panel.transform.position);
		// Outside the scene named Hall the main camera's projection is kept; in Hall it is
		// recomputed with the assigned camera field.
		if (SceneManager.GetActiveScene().name != "Hall")
		{
			AnchorsPos = new Vector2(AnchorsPos.x, AnchorsPos.y);
			Debug.Log(AnchorsPos);
		}
		else
		{
			AnchorsPos = camera.WorldToScreenPoint(Panel.transform.position);
			AnchorsPos = new Vector2(AnchorsPos.x, AnchorsPos.y);
			Debug.Log(AnchorsPos);
		}

		//屏幕分辨率与画布参考分辨率之比
		float widthRatio = Screen.width * 1f / HallCanvas.GetComponent<CanvasScaler>().referenceResolution.x;
		float heightRatio = Screen.height * 1f / HallCanvas.GetComponent<CanvasScaler>().referenceResolution.y;
		// Only the width ratio scales the panel; height follows the panel's aspect, so 600x400 at
		// ratio 1.5 becomes 900x600 even when heightRatio differs.
		Vector2 size = new Vector2(Panel.GetComponent<RectTransform>().sizeDelta.x * widthRatio, Panel.GetComponent<RectTransform>().sizeDelta.x * widthRatio * Panel.GetComponent<RectTransform>().sizeDelta.y / Panel.GetComponent<RectTransform>().sizeDelta.x);
		// Subtracting half the width and the full height treats the projected point as the panel's
		// top-center, so (960,800) with size 900x600 gives (510,200).
		Vector2 orignalPos = AnchorsPos - new Vector2(size.x / 2, size.y);
		Debug.Log(orignalPos);
		HNGameManager.ShareImage(p, orignalPos, size);
	}
}
