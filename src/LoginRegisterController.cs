/*
 * Drives the login as a chain of callbacks. ClickLogin raises the shared LOADING flag and starts
 * LoginPlayer. Each Finish step then decrypts its reply with Security, deserializes it with
 * JsonReader and stores the result on MasterController.Init. It then starts the next request, with
 * the next Finish step as that request's success callback. FailedLogin serves as both failure
 * callbacks of every request, so a failed step ends the chain, clears LOADING and shows the reply
 * text in the pop-up. The controller shares its object with the BaseGameGroupController that Start
 * fetches.
 */
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;

/// <summary>
/// Login panel. A login loads the player, logs into the node, takes the active region and its game
/// set, then opens the game.
/// </summary>
public class LoginRegisterController : MonoBehaviour {

    public CanvasGroup groupLogin;
    public InputField inputUsername;
    public InputField inputPassword;

    BaseGameGroupController baseCtrl;

    void Start() {
        baseCtrl = GetComponent<BaseGameGroupController>();
        ClickBackLogin();
    }

    public void ClickBackLogin() {
        UIModule.GroupSetter(groupLogin, true);
    }

    public void CekIdTrans() {
        MasterController.Init.TICKET_BET_CONTROLLER.KetSesi.text = "Session Id " + MasterController.Init.transId;
    }

    public void ClickLogin() {
        baseCtrl.LOADING = true;
        NetworkManager.Instance.LoginPlayer(inputUsername.text, inputPassword.text, FinishLogin, FailedLogin, FailedLogin);
    }

    public void FinishLogin(string msg) {
        msg = Security.Instance.DecryptJSON(msg);
        MasterController.Init.user = JsonReader.Deserialize<LLVUser[]>(msg)[0];
        WebsocketManager.Init.Login();
        NetworkManager.Instance.ListRegionalLottery(FinishRegional, FailedLogin, FailedLogin);
    }

    public void FinishRegional(string msg) {
        LotteryRegional[] regional = JsonReader.Deserialize<LotteryRegional[]>(Security.Instance.DecryptJSON(msg));
        // When several regions are active the last one wins; with none, regId keeps whatever value
        // it held before.
        for (int i = 0; i < regional.Length; i++) {
            if (regional[i].isAktif) {
                MasterController.Init.regId = regional[i].id;
            }
        }
        NetworkManager.Instance.DisplayActiveLottery(MasterController.Init.regId, FinishGameSet, FailedLogin, FailedLogin);
    }

    public void FinishGameSet(string msg) {
        MasterController.Init.gameId = JsonReader.Deserialize<LotteryGameSet[]>(Security.Instance.DecryptJSON(msg))[0].id;
        baseCtrl.profileCtrl.Setup();
        UIModule.GroupSetter(groupLogin, false);
        baseCtrl.LOADING = false;
        baseCtrl.OpenWelcomeScreen();
    }

    public void FailedLogin(string msg) {
        print("Failed Login: " + msg);
        baseCtrl.LOADING = false;
        baseCtrl.popUp.Show(msg, "Failed");
    }
}
