// Stand-in for the EasyMovieTexture plug-in's MediaPlayerCtrl (written from its callers in src): shows
// no video; keeps the stream it was asked to load and whether it plays.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    // Objects whose material would show the video.
    public GameObject[] m_TargetMaterial;

    // The stream last loaded.
    public string m_strFileName;

    private bool playing;

    public bool IsPlaying
    {
        get { return playing; }
    }

    public void Load(string strFileName)
    {
        m_strFileName = strFileName;
        playing = false;
        Debug.Log("MediaPlayerCtrl load " + strFileName);
    }

    public void Play()
    {
        playing = true;
        Debug.Log("MediaPlayerCtrl play " + m_strFileName);
    }

    public void Stop()
    {
        playing = false;
    }
}
