/*
 * Shows the current user's name, gender and head icon. It also provides coroutines that download
 * images into a sprite cache kept in MqttSingleton.HeadSprites, keyed by URL. LoadHeadImg fetches
 * one image for an Image, LoadImg preloads a list and then runs a callback, and EnterRoom enters a
 * table of the current room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UserInfo_wawaji : MonoBehaviour
{
    public Image HeadImg;
    public Text UserName;
    public Text UserGender;
    public Dropdown RoomType;
   

    // Start is called before the first frame update
    void Start()
    {
        UserName.text = BrileZo.GlobalUserInfo_wawaji.getNickName();
        // A true result from getGender shows 男 and false shows 女.
        UserGender.text =  BrileZo.GlobalUserInfo_wawaji.getGender()?"男":"女";
        // The head value is parsed as an integer icon index; int.Parse throws if it is not
        // numeric.
        int iconidx = int.Parse(BrileZo.GlobalUserInfo_wawaji.getHeadHttp());
        HeadImg.sprite = UserInfoWin.GetHeadPic(iconidx);
       
    }

    /// <summary>
	/// 加载头像图片
	/// </summary>
	public static IEnumerator LoadHeadImg(string url, Image img2Render)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.texture != null)
        {
            // The download happens even when the URL is cached. In that case the cached sprite is
            // used and the new texture is not, so each URL keeps a single sprite.
            if (MQTTNS.MqttSingleton.Instance().HeadSprites.ContainsKey(url))
            {
                img2Render.sprite = MQTTNS.MqttSingleton.Instance().HeadSprites[url];
            }
            else
            {
                Sprite sp = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
                MQTTNS.MqttSingleton.Instance().HeadSprites.Add(url, sp);
                img2Render.sprite = sp;
            }
        }
        www.Dispose();
    }

    /// <summary>
	/// 加载图片
	/// </summary>
    public static IEnumerator LoadImg(List<string> url, Action doneAction)
    {
        for (int i = 0; i < url.Count; i++)
        {
            // Cached URLs are skipped without a request, and a URL repeated in the list is skipped
            // after its first download. Failed downloads are not cached. doneAction runs once,
            // after the whole list.
            if (MQTTNS.MqttSingleton.Instance().HeadSprites.ContainsKey(url[i]))
            {
                continue;
            }
            WWW www = new WWW(url[i]);
            yield return www;
            if (www.texture != null)
            {
                Sprite sp = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
                MQTTNS.MqttSingleton.Instance().HeadSprites.Add(url[i], sp);
            }
            www.Dispose();
        }

        doneAction.Invoke();
    }

	/// <summary>
	/// 进入房间
	/// </summary>
	public void EnterRoom()
    {
        //房间信息进入
        BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo = Hall.CurRoomInfo.tables[0];
        // The room's first table is always the one chosen, so Hall.CurRoomInfo.tables must not be
        // empty.
        Hall.EnterRoomTable(BrileZo.GlobalUserInfo_wawaji.GetInstance().CurTableInfo.id);
    }
}
