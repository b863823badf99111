using UnityEngine;

/// <summary>
/// Sits beside the video player: keeps the replay address (streamVideo) and the live address
/// (BaseGameGroupController.UrlYoutube) and hands the chosen one to the player.
/// </summary>
public class YoutubeEasyMovieTexture : MonoBehaviour {

    public string streamVideo;

    public void PlayStream() {
        Play(streamVideo);
    }

    public void PlayYoutube() {
        PopOpVideo popOp = MasterController.Init.baseController._popOpVideo;
        // Yes in the history dialog asks for that dialog's video once, instead of the live one.
        if (popOp.Activ) {
            popOp.Activ = false;
            Play(popOp.Url);
        } else {
            Play(MasterController.Init.baseController.UrlYoutube);
        }
    }

    public void LoadYoutube() {
        NetworkManager.Instance.PlayYoutube(FinishYoutube, Failed, Failed);
        NetworkManager.Instance.PlaybackVideo(FinishPlayback, Failed, Failed);
    }

    void Play(string url) {
        MediaPlayerCtrl player = GetComponent<MediaPlayerCtrl>();
        player.m_strFileName = url;
        player.Play();
    }

    void FinishYoutube(string msg) {
        MasterController.Init.baseController.UrlYoutube = msg;
    }

    void FinishPlayback(string msg) {
        streamVideo = msg;
    }

    void Failed(string msg) {
        print("Failed Video: " + msg);
    }
}
