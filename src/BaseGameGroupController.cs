/*
 * Manages the visibility of the main game's UI canvas groups, fades out the welcome screen on a
 * timer, keeps the loading overlay in step with a loading flag, and runs the logout and
 * VIP-register requests through NetworkManager callbacks. Start looks up the sibling controllers
 * and registers this instance as MasterController.Init.baseController, which is how other scripts
 * such as LiveStreaming reach its loading indicator, popup video and YouTube texture. The close
 * methods call into those controllers, so they need Start to have run first. LOADING only sets a
 * flag; Update turns that flag into showing or hiding Canvasloading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BaseGameGroupController : MonoBehaviour {
    public CanvasGroup groupMainGame;
    public CanvasGroup groupStartAwal;
    public CanvasGroup groupWelcome;
    public CanvasGroup groupNumberShow;
    public CanvasGroup groupTotalPrize;

    public TicketViewController ticketViewCtrl;
    public WinResult ticketWinResult;
    public TicketBetController ticketBetCtrl;
    public TicketHistoryController ticketHistoryCtrl;
    public ProfileController profileCtrl;
    public MessageListController messageCtrl;

    public Animator animLight;
    public Animator animLoading;
    public PopUpController popUp;

    protected bool isloading;
    public CanvasGroup imgloading;
    public CanvasGroup Canvasloading;
    LoginRegisterController loginCtrl;

    protected int idNotification;
    public PopOpVideo _popOpVideo;
    public string UrlYoutube;
    static Dictionary<string, int> so;
    public GameObject _LoadingStream;
    string namaGame = "DENMARK LIVELOTTERY";

    /// <summary>
    /// These scene lookups replace any inspector values for these five fields, and they have to
    /// come before CloseAllGroup because the close methods call into these controllers.
    /// </summary>
    void Start() {
        ticketBetCtrl = FindObjectOfType<TicketBetController>();
        ticketViewCtrl = FindObjectOfType<TicketViewController>();
        ticketHistoryCtrl = FindObjectOfType<TicketHistoryController>();
        profileCtrl = FindObjectOfType<ProfileController>();
        messageCtrl = FindObjectOfType<MessageListController>();
        loginCtrl = GetComponent<LoginRegisterController>();
        CloseAllGroup();
        MasterController.Init.baseController = this;
    }
    public YoutubeEasyMovieTexture live;
    bool isZoom;

    /// <summary>
    /// CloseBottomGroup turns groupMainGame on, and the last line turns it off again, so the main
    /// group ends up hidden with every child group closed.
    /// </summary>
    public void CloseAllGroup() {
        CloseBottomGroup();
        CloseTopGroup();
        UIModule.GroupSetter(groupMainGame, false);
    }

    public void CloseBottomGroup() {
        UIModule.GroupSetter(groupMainGame, true);
        UIModule.GroupSetter(groupWelcome, false);
        UIModule.GroupSetter(groupNumberShow, false);
        ticketBetCtrl.CloseAllGroup();
        profileCtrl.CloseProfile();
        messageCtrl.CloseAllGroup();
    }

    /// <summary>
    /// Only "Tiket" and "History" are handled, and any other value of aktif leaves everything
    /// unchanged. Setting aktif to "None" makes a repeated call do nothing.
    /// </summary>
    public void CekUiAktif() {
        switch(MasterController.Init.aktif) {
            case "Tiket":
                ticketViewCtrl.GetComponent<Animator>().SetBool("balik",true);
                MasterController.Init.aktif = "None";
                ticketViewCtrl.GetComponent<CanvasGroup>().interactable = false;
                ticketViewCtrl.GetComponent<CanvasGroup>().blocksRaycasts = false;
            break;
            case "History":
                ticketHistoryCtrl.GetComponent<Animator>().SetBool("balik",true);
                MasterController.Init.aktif = "None";
                ticketHistoryCtrl.GetComponent<CanvasGroup>().interactable = false;
                ticketHistoryCtrl.GetComponent<CanvasGroup>().blocksRaycasts = false;
            break;
        }       
    }

    public void CloseTopGroup() {
        UIModule.GroupSetter(groupTotalPrize, false);
        ticketViewCtrl.CloseAllGroup();
        ticketHistoryCtrl.CloseAllGroup();
        ticketWinResult.CloseAllGroup();
    }
    /// <summary>
    /// Escape opens a confirmation popup, with Application.Quit as the confirm action.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            popUp.Show("Are you sure, you want to quit?", "Info", true, null, Application.Quit);
        }

        if (LOADING) {
            // GroupSetter is called only when the overlay's alpha disagrees with LOADING, so a
            // change is applied once rather than every frame.
            if (Canvasloading.alpha <= 0) {
                UIModule.GroupSetter(Canvasloading, true);
            }
        } else {
            if (Canvasloading.alpha > 0) {
                UIModule.GroupSetter(Canvasloading, false);
            }
        }
    }

    public void ClickBack() {
        CloseBottomGroup();
        UIModule.GroupSetter(groupStartAwal, true);
    }

    /// <summary>
    /// The same FailedLogout handler is passed for both failure callbacks, and every handler clears
    /// LOADING again.
    /// </summary>
    public void ClickLogout() {
        NetworkManager.Instance.LogoutPlayer(MasterController.Init.user.uplay, MasterController.Init.user.pword, FinishLogout, FailedLogout, FailedLogout);
        LOADING = true;
    }

    public void OpenWelcomeScreen() {
        UIModule.GroupSetter(groupMainGame, true);
        UIModule.GroupSetter(groupStartAwal, true);
        UIModule.GroupSetter(groupWelcome, true);

        // The coroutine is started by name, so renaming HideWelcome without changing this string
        // would stop the welcome fade.
        StartCoroutine("HideWelcome");

        MasterController.Init.checkMSG = true;

        WebsocketManager.Init.GameConnect();
    }

    public void OpenTotalPrize() {
        CloseTopGroup();
        UIModule.GroupSetter(groupTotalPrize, true);
    }

    public void OpenShowNumber() {
        CloseBottomGroup();
        UIModule.GroupSetter(groupNumberShow, true);
    }

    public void ClickVIPRegister() {
        LOADING = true;
        NetworkManager.Instance.VIPRegister(FinishVIPRegister, FailedVIPRegister, FailedVIPRegister);
    }

    /// <summary>
    /// Waits 3 seconds, then lowers alpha by the frame time each frame, so a fade from alpha 1
    /// takes about one second, roughly 60 frames at 60 fps, before the group is fully hidden.
    /// </summary>
    IEnumerator HideWelcome() {
        yield return new WaitForSeconds(3);
        while (groupWelcome.alpha > 0) {
            groupWelcome.alpha -= Time.deltaTime;
            yield return null;
        }
        UIModule.GroupSetter(groupWelcome, false);
    }

    /// <summary>
    /// Setting this changes no UI directly; Update shows or hides Canvasloading on the next frame.
    /// </summary>
    public bool LOADING {
        get {
            return isloading;
        }
        set {
            isloading = value;
        }
    }

    /// <summary>
    /// The id is incremented before posting, so starting from the default 0 the first notification
    /// uses id 1 and each later one gets a new id.
    /// </summary>
    public void SetAndroidNotification(string msg) {
        idNotification++;
        NotificationService.Post(idNotification, namaGame, msg);
    }

    /// <summary>
    /// Hides the given group.
    /// </summary>
    public void Visible(CanvasGroup _Canvas) {
        UIModule.GroupSetter(_Canvas, false);
    }

    /// <summary>
    /// The success message is used as a URL and opened outside the app.
    /// </summary>
    public void FinishVIPRegister(string msg) {
        print("Finish VIP: " + msg);
        LOADING = false;
        Application.OpenURL(msg);
    }

    public void FailedVIPRegister(string msg) {
        print("Failed VIP: " + msg);
        LOADING = false;
        popUp.Show(msg, "Failed");
    }

    /// <summary>
    /// Disconnects the websocket, clears the user, returns to the login view, hides every game
    /// group and stops background music, in that order.
    /// </summary>
    public void FinishLogout(string msg) {
        print("Finish Logout: " + msg);
        WebsocketManager.Init.Logout();
        MasterController.Init.user = null;
        LOADING = false;
        loginCtrl.ClickBackLogin();
        CloseAllGroup();
        AudioManager.init.StopBGM();
    }

    public void FailedLogout(string msg) {
        print("Failed Logout: " + msg);
        LOADING = false;
    }
    /// <summary>
    /// Disconnects the websocket when the application quits.
    /// </summary>
    void OnApplicationQuit() {
        WebsocketManager.Init.Logout();
    }
}
