/*
 * Plays lobby and match music and sound effects from clips under Resources, and keeps this one
 * object alive across scenes. Start reads the saved volumes, adds the music AudioSource and builds
 * each clip path from the name tables, so clips requested before Start have no path to load from.
 * Clips load on first request and stay cached in the info arrays. Effects play on a pool of
 * AudioSources on this object. A source counts as free once a coroutine clears its clip after the
 * clip's length, and volume changes are applied to every pooled source and saved to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameNet;
using UnityEngine.UI;
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// 音频管理(用于大厅和游戏房间内的背景音乐系统播放)
    /// </summary>
    //保存全局唯一实列
    static AudioManager _instance = null;
    /// <summary>
    /// Looks up the scene's AudioManager on first access and caches it; it stays null while none
    /// exists, so callers must allow for that.
    /// </summary>
    public static AudioManager GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioManager>();
            }
            return _instance;            
        }            
    }
    /// <summary>
    /// 音频信息结构体
    /// </summary>
    private struct AudioClipInfo
    {
        /// <summary>
        /// Filled in Start as a Resources path, e.g. Sounds/BGM/InPlay4 for BGM4.
        /// </summary>
        public string clipFilePlath;                    //音频在Resources下的路径
        /// <summary>
        /// Null until first loaded; if the load fails it stays null and the load is retried on the
        /// next request.
        /// </summary>
        public AudioClip clip;                          //音频对象
    }
    /// <summary>
    /// Each value indexes both m_BGM and m_soundBGMClipName, so the two must keep the same order.
    /// BGM_Num (17) is the count, 0 and 1 are the login and hall tracks, and 2 to 16 are the match
    /// tracks that PlayBGM() picks from.
    /// </summary>
    public enum Sound_BGM_Difines  //背景音乐音源ID
    {   
        LandBGM = 0 ,
        HallBGM,
        BGM1,
        BGM2 ,
        BGM3 ,
        BGM4 ,
        BGM5 ,
        BGM6 ,
        BGM7 ,
        BGM8 ,
        BGM9 ,
        BGM10,
        BGM11,
        BGM12,
        BGM13,
        BGM14,
        BGM15,
        BGM_Num ,
    }
    /// <summary>
    /// 声音索引 
    /// </summary>
    public enum Sound_Effect_Defines// 音效源ID
    {
       /// <summary>
       /// Values index m_soundEffect and m_soundEffectClipName by position, so a new effect needs a
       /// name at the same position in that array.
       /// </summary>
       SOUND_BUTTON_CLICK = 0,//按钮点击
       SOUND_BUTTON_CANCEL,//取消
       SOUND_SIGNGIN_AWARED,//签到木牌声音
       SOUND_LOGO,//logo声音
       SOUND_MESSAGE_EMAIL,//消息提示音
       SOUND_DU,//匹配中“撕的一下"音效
       SOUND_CHANGE_JOYSTICK, //切换摇杆
       SOUND_MONEY_INSUFFICIENT,//通用弹框提示
       SOUND_LEVEL_UP,//等级提升音效
       SOUND_CLICK_MODEL,//点击模型
       SOUND_CLICK_HEAD,//点击头像
       SOUND_CLICK_CLASSIC,//点击个人模式
       SOUND_SEND_MESSAGE,//发送消息
       SOUND_SEND_ADD_FRIEND,//发送添加好友
       SOUND_MODIFY_NAME,//更名成功
       SOUND_RECEIVE_ADD_FRIEND,//被邀请添加好友
       SOUND_TEAM_COMPLETE,//匹配成功组队
       SOUND_JOIN_ROOM_NUMBUTTON_CLICK,//加入房间声音
       SOUND_FIRST_LEVEL_MENU_BUTTON,//载入一级菜单声音
       SOUND_SECOND_LEVEL_MENU_BUTTON,//载入二级菜单声音
       SOUND_APPLY_ADD_FRIEND,//申请添加好友成功
       SOUND_CLICK_LOTTERY_BUTTON,//点击抽奖转盘声音
       SOUND_OPEN_EGG,//打开扭蛋
       SOUND_LOTTERY_NORMAL,//奖励普通
       SOUND_LOTTERY_UNUSUAL,//奖励罕见
       SOUND_LOTTERY_EPIC,//奖励史诗
       SOUND_LOTTERY_LEGEND,//奖励传说
       SOUND_BUY_MODEL_SUCCESS,//模型购买成功
       SOUND_INPUT_ROOM_ID,//输入房间id声音
       SOUND_BUY_GOLD_SUCCESS,//金币充值成功
       SOUND_CHOOSE_TIP,//选择提示音效
       SOUND_RECHARGE_SUCCESS,//充值成功
       SOUND_RECHARGE_FAILURE,//充值失败
       SOUND_CLICK_ROOM_PLAYER_LIST,//点击房间玩家列表
       SOUND_LAST_10_SECONDS,//最后10秒倒计时
       //游戏内的音效
       SOUND_EFFECT_Jump,//交互跳——跳的音效
       SOUND_EFFECT_Crouch,//交互跳——蹲的音效
       SOUND_EFFECT_PickObj,//交互跳——击到物体的音效
       SOUND_EFFECT_PickObjOutRange,//交互跳——击到超出范围物体的音效
       SOUND_EFFECT_Boom,//模拟手雷音效
       SOUND_HIDE_BEFOUNDED,//玩家变形抓到
       SOUND_HIDE_LOCK,//玩家派生物体锁定
       SOUND_HIDE_UNLOCK,//玩家派生物体解锁
       SOUND_SEEK_DEAD,//警察结算死亡
       SOUND_SEEK_STEP,//警察的脚步声
       SOUND_TIPS_STARTOREND,//开始和结束时候的提示音
       SOUND_TIPS_START_SEEK,//开始或者结束的方向提示音
       SOUND_TIME_SEC,//游戏过程中倒计时带入到最后10秒的倒计时
       SOUND_VICTORY,//胜利音效
       SOUND_DEFEATED,//失败音效
       SOUND_FINAL_CLEARING,//最后结算动画金币结算的跳动音效
       SOUND_INVINCIBLE,//道具无敌音效
       SOUND_CHANGE_PERSON_VIEW_LANGUAGE,//切换摄像机视角和语言
       SOUND_FACTION_FIRST_POLICE,//拿到第一击杀警察的音效
       SOUND_DIRECTION,//方向箭头切换提示音
       SOUND_SPRINT,//道具加速音效
       //道具部分
       SOUND_ADD_HP,//道具加体力
       SOUND_POINT_NAME,//道具指定物体
       SOUND_RESURRECTION,//道具复活
       SOUND_STEALH,//道具隐身
       SOUND_USE_PROPS,//使用道具金币不足
       SOUND_MVP,
       SOUND_CHEER,//欢呼声
       SOUND_MAGIC,//魔法
       SOUND_REPEAT_MODEL,//重复模型
       /// <summary>
       /// Count of effects (65), used to size m_soundEffect and to bound Start's loop; a name array
       /// shorter than this makes that loop throw.
       /// </summary>
       SOUND_EFFECT_Num,
    }
    //背景音乐音频
    string[] m_soundBGMClipName = new string[]
    {
        "LogonBackGround",//登录背景音乐
        "HallBackGround",  //大厅背景音乐 
        "InPlay1" ,
        "InPlay2" ,
        "InPlay3" ,
        "InPlay4" , 
        "InPlay5" ,
        "InPlay6" ,
        "InPlay7" , 
        "InPlay8" ,
        "InPlay9" ,
        "InPlay10",
        "InPlay11",
        "InPlay12",
        "InPlay13",
        "InPlay14",
        "InPlay15"
     
    };
      //游戏内音效路径
    string[] m_soundEffectClipName = new string[]
    {
        "按钮按下",
        "按钮取消_后退_关闭",
        "活动签到获得奖励",
        "闪屏Logo",
        "收到好友消息或邮件",
        "嘟",
        "切换摇杆",
        "提示金币或者钻石不足",
        "等级提升",
        "点击角色弹出商店窗口",
        "点击头像",
        "点击经典克隆个人模式",
        "发送聊天消息",
        "发送申请好友",
        "更名成功",
        "接受到别人申请好友的提示",
        "匹配集合",
        "加入房间按钮声",
        "一级菜单按钮",
        "二级菜单按钮",
        "通过好友申请",
        "抽奖旋钮",
        "打开扭蛋",
        "Normal",
        "Unusual",
        "Epic",
        "Legend",
        "物品购买成功",
        "角色界面点击角色",
        "钻石购买金币成功",
        "选择栏目标签", 
        "充值成功",
        "充值失败",
        "点击玩家列表",
        "10秒倒计时", 
        "跳",
        "蹲",
        "击打错误物品",
        "击打物品超出范围",
        "手雷",
        "成功抓住",
        "物品锁定",
        "物品锁解",
        "警察死亡",
        "警察脚步",
        "提示音-开头(8-45-100)",
       "警察被放出来",
       "倒计时",
       "胜利",
       "失败",
       "结算界面_金币跳动",
       "无敌提示音",
       "切换摄像机视角和切换语言",
       "获得第一击杀的提示音_警察",
       "方向提示",
       "疾跑",
       "加血",
       "物品名提示",
       "复活",
       "隐身",
       "使用道具扣金币",
       "Mvp",
       "欢呼声",
       "Magic",
       "重复模型"
    };

    /// <summary>
    /// Sized by the count members; every entry has a null path and clip until Start fills in the
    /// paths.
    /// </summary>
    AudioClipInfo[] m_soundEffect = new AudioClipInfo[(int)Sound_Effect_Defines.SOUND_EFFECT_Num];
    AudioClipInfo[] m_BGM = new AudioClipInfo[(int)Sound_BGM_Difines.BGM_Num];
   
    //获得音效Clip
    public AudioClip getEffectClip(Sound_Effect_Defines soundEffect )
    {  
        // Loads the clip from its Resources path on first request and caches it; a missing file is
        // logged, null is returned and the load is retried next time.
        int effectId = (int)soundEffect;
        if (m_soundEffect[effectId].clip == null)
        {
            string soundFilPath = m_soundEffect[effectId].clipFilePlath;
            m_soundEffect[effectId].clip = Resources.Load(soundFilPath) as AudioClip;
            if( m_soundEffect[effectId].clip == null )
            {
                Debug.LogError("缺少音效文件" + m_soundEffect[effectId].clipFilePlath);
            }
        }

        // SOUND_LOGO returns a separate load of the same path instead of the cached clip.
        if (soundEffect == Sound_Effect_Defines.SOUND_LOGO)
        {
            return Resources.Load("Sounds/Effects/" + m_soundEffectClipName[effectId])as AudioClip;
        }     
      
        return m_soundEffect[effectId].clip;
    }
    //获得指定音乐Clip
    public AudioClip getBGMClip( Sound_BGM_Difines Bgm)
    {
        // Same load-once caching as getEffectClip, for a track chosen by enum.
        int bgmIndex = (int)Bgm;
        if (m_BGM[bgmIndex].clip == null)
        {
            string soundFilPath = m_BGM[bgmIndex].clipFilePlath;
            m_BGM[bgmIndex].clip =Resources.Load(soundFilPath) as AudioClip;
            if (m_BGM[bgmIndex].clip == null)
            {
                Debug.LogError("缺少音乐文件" + m_BGM[bgmIndex].clipFilePlath);
            }
        }         
        return m_BGM[bgmIndex].clip;
    }
    //获得随机音乐Clip
    public AudioClip getBGMClip(int iBgmId)
    {
        // No range check: iBgmId must lie in 0 to 16, or the array access throws.
        if (m_BGM[iBgmId].clip == null)
        {
            string soundFilPath = m_BGM[iBgmId].clipFilePlath;
            m_BGM[iBgmId].clip = Resources.Load(soundFilPath) as AudioClip;
            if (m_BGM[iBgmId].clip == null)
            {
                Debug.LogError("缺少音乐文件" + m_BGM[iBgmId].clipFilePlath);
            }
        }
        
    return m_BGM[iBgmId].clip;
    }
    public AudioSource backGroundAudioSource;

    void Start()
    {
        // Keeps this object, its AudioSources and the cached clips alive across scene loads.
        DontDestroyOnLoad (this);
        // Volumes are read before any source exists, so every later Play uses the saved values.
        GetVolume ();
        hnGameManager = FindObjectOfType<HNGameManager>();
        // The one music source; effect sources are added separately by PlaySound.
        backGroundAudioSource = gameObject.AddComponent<AudioSource>();
        for (int i = 0; i < (int)Sound_Effect_Defines.SOUND_EFFECT_Num; ++i )
        {
            m_soundEffect[i].clipFilePlath = "Sounds/Effects/" + m_soundEffectClipName[i];
        }

        for (int i = 0; i < (int)Sound_BGM_Difines.BGM_Num; ++i)
        {
            m_BGM[i].clipFilePlath = "Sounds/BGM/" + m_soundBGMClipName[i];
        }

    }

    void Update()
    {
        // Unscaled time keeps the preview throttle in ChangeSoundEffectVolume counting while
        // Time.timeScale is 0.
        _timeSinceLastPlayChangeVolumeSound += Time.unscaledDeltaTime;
    }

    public void UnloadAllBGMClips()
    {
        // This also stops pending RemoveAudioSource waits; the pooled sources still holding a clip
        // get theirs again, so they become free for PlaySound.
        StopAllCoroutines();
        foreach (AudioSource src in soundEffectList)
        {
            if (src.clip != null && src.gameObject == gameObject)
            {
                StartCoroutine(RemoveAudioSource(src));
            }
        }

        // 0 is for logon background music and 1 is for hall background music
        for (int i = (int)Sound_BGM_Difines.HallBGM; i < (int)Sound_BGM_Difines.BGM_Num; ++i)
        {
            // The loop starts at 1, so only the login track keeps its audio data and the hall
            // track is unloaded too; cached clip references are kept, so later requests return the
            // same objects.
            if (m_BGM[i].clip != null)
            {
                m_BGM[i].clip.UnloadAudioData();
            }
        }

        if (backGroundAudioSource != null)
        {
            if (backGroundAudioSource.clip != null)
            {
                backGroundAudioSource.clip.UnloadAudioData();
            }
        }
        else
        {
            // Recreates the music source if it was destroyed, so PlayBGM still has one to use.
            backGroundAudioSource = gameObject.AddComponent<AudioSource>();
        }
    }
    public void UnloadAllEffectClips()
    {
        StopAllCoroutines();

        // Destroys every pooled source, including ones registered by AudioSourceTag, so later
        // PlaySound calls start a new pool.
        foreach (AudioSource source in soundEffectList)
        {
            Destroy(source);
        }

        soundEffectList.Clear();

        // Starts at SOUND_EFFECT_Jump, so only in-match effects lose their audio data and lobby
        // effects stay loaded.
        for (int i = (int)Sound_Effect_Defines.SOUND_EFFECT_Jump; i < (int)Sound_Effect_Defines.SOUND_EFFECT_Num; ++i)
        {
            if (m_soundEffect[i].clip != null)
            {
                m_soundEffect[i].clip.UnloadAudioData();
            }
        }
    }
    /// <summary>
    /// 播放音效
    /// </summary>
    public List<AudioSource> soundEffectList = new List<AudioSource>();
    /// <summary>
    /// Reset on each call; it stays true when no pooled source is free.
    /// </summary>
    bool needAddNewComponent = true;
    /// <summary>
    /// Reuses the first pooled source whose clip is null, else adds a new one, and either way a
    /// coroutine frees the source after the clip's length. Example: with two effects playing, a
    /// third call adds a third source; once the first ends, the next call reuses it. soundIndex
    /// must be 0 to 64. If the clip fails to load, the source is free again at once.
    /// </summary>
    public void PlaySound( int soundIndex )
    {
        needAddNewComponent = true;
        foreach (AudioSource src in soundEffectList)
        {
            if (src.clip == null)
            {
                src.clip = getEffectClip((Sound_Effect_Defines)soundIndex);
                src.volume = m_soundEffectVolume;
                src.Play();
                needAddNewComponent = false;
                StartCoroutine(RemoveAudioSource(src));
                break;
            }
        }

        if (needAddNewComponent)
        {
            AudioSource src = gameObject.AddComponent<AudioSource>();
            src.clip = getEffectClip((Sound_Effect_Defines)soundIndex);
            src.volume = m_soundEffectVolume;                    
            src.Play();
            soundEffectList.Add(src);
            StartCoroutine(RemoveAudioSource(src));
        }          
    }

    /// <summary>
    /// Last randomly chosen match track, starting at 0, so PlayBGM() never plays the same one twice
    /// in a row.
    /// </summary>
    int lastBGMId;

    public void PlayBGM()
    {
        int index;
        do
        {
            // Redraws until the index is a match track (2 to 16) other than the last one; e.g.
            // after track 5, any of 2 to 16 except 5 can come.
            index = (int) (MersenneTwister.MT19937.Int63() % (int) Sound_BGM_Difines.BGM_Num);
        } while ( (index == lastBGMId) || (index == (int)Sound_BGM_Difines.LandBGM) || (index == (int)Sound_BGM_Difines.HallBGM) ) ;

        backGroundAudioSource.Stop();
        backGroundAudioSource.volume = m_backGroundVolume;
        backGroundAudioSource.clip = getBGMClip(index);
        lastBGMId = index;
        backGroundAudioSource.loop = true;
        backGroundAudioSource.Play();
    }
    /// <summary>
    /// Plays the given track without updating lastBGMId.
    /// </summary>
    public void PlayBGM( Sound_BGM_Difines index)
    {
        backGroundAudioSource.Stop();
        backGroundAudioSource.clip = getBGMClip(index);
        backGroundAudioSource.volume = m_backGroundVolume;
        backGroundAudioSource.loop = true;
        backGroundAudioSource.Play();
    }
    public void PlayHallBGM()
    {
        int index = (int)Sound_BGM_Difines.HallBGM;
        backGroundAudioSource.Stop();
        backGroundAudioSource.volume = m_backGroundVolume;
        backGroundAudioSource.clip = getBGMClip(index);
        backGroundAudioSource.loop = true;
        backGroundAudioSource.Play();
    }
    public void StopBGM()
    {
        backGroundAudioSource.Stop();
    }
    /// <summary>
    /// Waits the clip's length in scaled time, then clears the clip, which marks the source free
    /// for PlaySound; a source with no clip ends at once.
    /// </summary>
    private IEnumerator RemoveAudioSource (AudioSource audioSource) {
        if (audioSource != null && audioSource.clip != null) {
            yield return new WaitForSeconds (audioSource.clip.length);
            audioSource.clip = null;
        }
    }
    public float m_soundEffectVolume;
    public float m_backGroundVolume;
    float _timeSinceLastPlayChangeVolumeSound = 0;
    /// <summary>
    /// Applies the new volume to every pooled source and saves it. It plays effect 5 (SOUND_DU) as
    /// a preview when more than 0.5 s have passed since the last preview or the value jumped by
    /// more than 0.2. Example: dragging from 0.50 to 0.55 within 0.3 s stays silent, while a jump
    /// from 0.50 to 0.80 plays it.
    /// </summary>
    public void ChangeSoundEffectVolume(float volume)
    {
        float offset = m_soundEffectVolume - volume;
        m_soundEffectVolume = volume;

        foreach (AudioSource src in soundEffectList)
        {
            src.volume = m_soundEffectVolume;
        }

        if (_timeSinceLastPlayChangeVolumeSound > 0.5f || Mathf.Abs(offset) > 0.2f)
        {
            _timeSinceLastPlayChangeVolumeSound = 0f;

            PlaySound((int)Sound_Effect_Defines.SOUND_DU);
        }

        PlayerPrefs.SetFloat("SoundEffectVolume", m_soundEffectVolume);
    }

    public void ChangeBackGroundVolume(float volume)
    {
        m_backGroundVolume = volume;
        backGroundAudioSource.volume = m_backGroundVolume;
        // Saved on every call; the new volume reaches the music source at once.
        PlayerPrefs.SetFloat("BackgroundMusicVolume", m_backGroundVolume);
    }

    /// <summary>
    /// Loads the saved volumes, writing defaults of 0.5 for music and 1 for effects the first time.
    /// </summary>
    public void GetVolume()
    {
        if (PlayerPrefs.HasKey("BackgroundMusicVolume"))
        {
            m_backGroundVolume = PlayerPrefs.GetFloat("BackgroundMusicVolume");
        }
        else
        {
            PlayerPrefs.SetFloat("BackgroundMusicVolume", 0.5f);
            m_backGroundVolume = 0.5f;
        }

        if (PlayerPrefs.HasKey("SoundEffectVolume"))
        {
            m_soundEffectVolume = PlayerPrefs.GetFloat("SoundEffectVolume");
        }
        else
        {
            PlayerPrefs.SetFloat("SoundEffectVolume", 1f);
            m_soundEffectVolume = 1f;
        }
    }
    private HNGameManager hnGameManager;
}
