/*
 * Plays a looping 3D step sound on a character while its animator reports movement. Start adds an
 * AudioSource, configures it with the seek step clip and finds the PlayerBase on the parent,
 * either a Human or an AI. Update then starts or pauses that source each frame from the animator's
 * "Speed_f" value and the player's jumping flag. The playback position is kept across pauses, so
 * walking resumes mid-loop.
 */
using UnityEngine;
using UnityEngine.Audio;

public class PlayWalkAudio : MonoBehaviour
{
    private AudioSource _audioSources;
    public AudioMixerGroup _audioMixerGroup;
    public Animator _avatarAnimator;
    public PlayerBase LocalHuman;
    public float curSpeed;
    float currentSecond;

    // Use this for initialization
    void Start()
    {
        //创建audiosource
        _audioSources = gameObject.AddComponent <AudioSource>();

        if (_audioSources == null)
        {
            Debug.LogWarning("audioSources is null");
            return;
        }

        gameObject.AddComponent <AudioSourceTag>();
        if (_audioMixerGroup != null)
        {
            _audioSources.outputAudioMixerGroup = _audioMixerGroup;
        }

        AudioClip audioClip = AudioManager.GetInstance.getEffectClip(AudioManager.Sound_Effect_Defines.SOUND_SEEK_STEP);
        if (audioClip == null)
        {
            Debug.LogWarning("audioClip is null");
            return;
        }

        _audioSources.clip          = audioClip;
        _audioSources.playOnAwake   = false;
        _audioSources.loop          = true;
        _audioSources.priority      = 128;
        _audioSources.pitch         = 1f;
        // Fully 3D, with linear rolloff from full volume near the character to silence at 10
        // units.
        _audioSources.spatialBlend  = 1f;
        _audioSources.minDistance   = 0f;
        _audioSources.maxDistance   = 10f;
        _audioSources.rolloffMode   = AudioRolloffMode.Linear;
        _avatarAnimator             = transform.GetComponent <Animator>();

        if ((transform.parent.GetComponent <Human>() != null))
        {
            LocalHuman = transform.parent.GetComponent <Human>();
        }
        else if ((transform.parent.GetComponent <AI>() != null))
        {
            LocalHuman = transform.parent.GetComponent <AI>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_avatarAnimator)
        {
            curSpeed = _avatarAnimator.GetFloat("Speed_f");
            // Speed above 0.001 counts as walking, but jumping pauses the steps even while speed
            // is non-zero.
            if ((curSpeed > 0.001f) && (LocalHuman.m_Jumping == false))
            {
                if ((_audioSources != null) && (_audioSources.isPlaying == false))
                {
                    _audioSources.time = currentSecond;
                    _audioSources.Play();
                }
            }
            else
            {
                if ((_audioSources != null) && (_audioSources.isPlaying == true))
                {
                    // Saved here and restored before Play, so the loop continues where it stopped.
                    currentSecond = _audioSources.time;
                    _audioSources.Pause();
                }
            }
        }
    }

    public void UnloadClip()
    {
        // Acts only while the sound is playing: it pauses, detaches the clip from the source, then
        // unloads it.
        if (_audioSources != null && _audioSources.isPlaying == true)
        {
            _audioSources.Pause();

            AudioClip clip = _audioSources.clip;
            _audioSources.clip = null;
            Resources.UnloadAsset(clip);
        }
    }
}
