// Stand-in for the video player plug-in (a renderer): it decodes nothing and keeps what it was told
// to play.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public string m_strFileName;
    public string loadedFile;
    public bool isPlaying;

    public void Play()
    {
        loadedFile = m_strFileName;
        isPlaying = true;
        print("MediaPlayerCtrl: play " + m_strFileName);
    }

    public void Stop() { isPlaying = false; }
}
