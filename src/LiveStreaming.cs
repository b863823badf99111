/*
 * Drives the video panel's play and zoom buttons, using each button image's colour as its on/off
 * state: white means off, red means playing. Starting either source greys out and disables the
 * other button, shows the shared loading indicator and reveals the live overlay, and stopping
 * reverses this. Update polls a flag on MasterController and loads the YouTube video once each
 * time that flag is raised. Everything depends on MasterController.Init.baseController having been
 * set by BaseGameGroupController.Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveStreaming : MonoBehaviour
{   
    public Image _parent;
    public Canvas master;
    public MediaPlayerCtrl _ctrlLive;
    public MediaPlayerCtrl _ctrlRecord;
    public CanvasGroup imglive;
    public CanvasGroup imgZoom;
    public RawImage _rawImage;
    public Image[] play;
    public string UrlStreaming = string.Empty;
    // Use this for initialization
    void Start ()
    {
         // Stops the live player, hides both overlays and clears the URL on the player and its
         // YouTube component.
         _ctrlLive.Stop();
         UIModule.GroupSetter(imglive,false);
         UIModule.GroupSetter(imgZoom,false);
         UrlStreaming = string.Empty;
         _ctrlLive.m_strFileName = UrlStreaming;
         _ctrlLive.GetComponent<YoutubeEasyMovieTexture>().streamVideo = UrlStreaming;
    }
	
    void Update(){
        if(MasterController.Init.loadVideo){
            // Clearing loadVideo after the call means one LoadYoutube per time the flag is set.
            MasterController.Init.baseController.live.LoadYoutube();
            MasterController.Init.loadVideo = false;
        }
    }

    /// <summary>
    /// Toggle: a white image starts the stream, greying play[1] to (45,35,35) and disabling it. Any
    /// other colour stops playback, and play[1] is re-enabled only if it was disabled.
    /// </summary>
    public void Play(Image temImage){
        if(temImage.color == Color.white){
            play[1].color = new Color32(45,35,35,255);
            play[1].GetComponent<Button>().interactable = false;
            MasterController.Init.baseController._LoadingStream.gameObject.SetActive(true);
            _ctrlLive.GetComponent<YoutubeEasyMovieTexture>().PlayStream();
            temImage.color = Color.red;
            imglive.alpha = 1;
        }else{
            MasterController.Init.baseController._LoadingStream.gameObject.SetActive(false);
            if(play[1].GetComponent<Button>().interactable == false){
                play[1].color = Color.white;
                play[1].GetComponent<Button>().interactable = true;
            }
            _ctrlLive.Stop(); 
            temImage.color = Color.white;
            imglive.alpha = 0;
        }
    }

    public void PlayYoutube(Image temImage)
    {   
        // INI FLAG DARI POPOP KALO GE MAU BACA LAGI
        if(MasterController.Init.baseController._popOpVideo.Activ == true){
            MasterController.Init.baseController._LoadingStream.gameObject.SetActive(true);
            temImage.color = Color.red;
            imglive.alpha = 1;
            play[0].color = new Color32(45,35,35,255);
            play[0].GetComponent<Button>().interactable = false;
            play[1].GetComponent<Button>().interactable = true;
             _ctrlLive.GetComponent<YoutubeEasyMovieTexture>().PlayYoutube();
        }else{
            // Otherwise this is the same toggle as Play, mirrored onto play[0].
            if(temImage.color == Color.white){
                play[0].color = new Color32(45,35,35,255);
                play[0].GetComponent<Button>().interactable = false;
                MasterController.Init.baseController._LoadingStream.gameObject.SetActive(true);
                temImage.color = Color.red;
                imglive.alpha = 1;
                _ctrlLive.GetComponent<YoutubeEasyMovieTexture>().PlayYoutube();
            }else{
                MasterController.Init.baseController._LoadingStream.gameObject.SetActive(false);
                if(play[0].GetComponent<Button>().interactable == false){
                    play[0].color = Color.white;
                    play[0].GetComponent<Button>().interactable = true;
                }
                _ctrlLive.Stop();
                temImage.color = Color.white;
                imglive.alpha = 0;
            }
        }
    }

    public void Zoom(Image temImage){
        print("masuk="+temImage.color);
        // When both play buttons are white, nothing is playing and the click does nothing.
        // Otherwise a white image shows the zoom overlay and any other colour hides it. The
        // image's colour is not changed here.
        if(play[0].color == Color.white && play[1].color == Color.white){
        }else{
            if(temImage.color == Color.white){
                UIModule.GroupSetter(imgZoom,true);
            }else{
                UIModule.GroupSetter(imgZoom,false);
            }
        }
        
    }
}
