/*
 * Checks the dialogs, the ticket panel's tab buttons, the main panel switching and the frame-rate
 * readout, mostly without logging in. Dialogs are opened by direct calls and closed through scene
 * commands. Each test checks which callback ran and, through LastSound, which clip the effects
 * source played last. The panel test sets the shared aktif value on the master controller to
 * choose what CekUiAktif turns back. The FPS test advances the engine by fixed frame lengths, so
 * the readout and its colour are known exactly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 18 to 20 and 28: dialogs, tabs and sounds, panel switching and the FPS readout.
public class ScreenTests : SceneTest
{
    /// <summary>
    /// Reads the name of the clip the effects source played most recently, so each check sees only
    /// the latest sound.
    /// </summary>
    static string LastSound { get { return AudioManager.init.sfxSource.lastPlayed.name; } }

    [Fact]
    public void DialogsRunTheCallbackOfTheButtonPressed()
    {
        string pressed = null;
        // With the question flag true only Yes and No show; the three callbacks let the test tell
        // which button ran.
        PopUp.Show("Sure?", "Question", true, () => pressed = "ok", () => pressed = "yes", () => pressed = "no");
        Assert.Equal("Question", PopUp.txtHead.text);
        Assert.False(PopUp.buttOk.gameObject.activeSelf);
        Assert.True(PopUp.buttYes.gameObject.activeSelf && PopUp.buttNo.gameObject.activeSelf);
        // ClickNo runs only the no callback and hides the dialog.
        Do("PopUpController.ClickNo");
        Assert.Equal("no", pressed);
        Assert.Equal(0, PopUp.GetComponent<CanvasGroup>().alpha);
        // A Show with only text brings back the single Ok button. Pressing it runs none of the
        // earlier callbacks, so pressed stays "no".
        PopUp.Show("Done");
        Assert.True(PopUp.buttOk.gameObject.activeSelf);
        Assert.False(PopUp.buttYes.gameObject.activeSelf);
        Do("PopUpController.ClickOk");
        Assert.Equal("no", pressed);

        PopUpInfo info = Find<PopUpInfo>();
        // Type 0 shows one Ok button and plays the transition clip; clicking it hides the group
        // and plays the selection clip.
        info.Setup(0, "Saved");
        Assert.Equal("menu tansisi", LastSound);
        Assert.Equal("Ok", info.button[0].GetComponentInChildren<Text>().text);
        Assert.False(info.button[1].gameObject.activeSelf);
        Do("PopUpInfo.ClickButton 0");
        Assert.Equal(0, info.group.alpha);
        Assert.Equal("selection", LastSound);

        int chosen = -1;
        // Type 1 hides button 0 and labels buttons 1 and 2 from the array, so "Later" lands on
        // button 2. The callback receives the button index, and the dialog stays open until
        // ClosePopUp.
        info.Setup(1, "Buy?", "Ticket", new[] { "Buy", "Later" }, i => chosen = i);
        Assert.Equal("Ticket", info.txtHead.text);
        Assert.Equal("Later", info.button[2].GetComponentInChildren<Text>().text);
        Assert.False(info.button[0].gameObject.activeSelf);
        Do("PopUpInfo.ClickButton 2");
        Assert.Equal(2, chosen);
        Assert.Equal(1, info.group.alpha);
        Do("PopUpInfo.ClosePopUp");
        Assert.False(info.group.blocksRaycasts);
    }

    [Fact]
    public void TabButtonsSwitchTheirSpritesAndClicksSound()
    {
        TicketBetController bet = Find<TicketBetController>();
        Image buy = bet.btnBuyTicket.GetComponent<Image>(), message = bet.btnMessage.GetComponent<Image>();
        Image view = bet.btnViewLottery.GetComponent<Image>(), profile = bet.btnProfil.GetComponent<Image>();
        // Each tab puts its own button on sprite 1 and every other tab on sprite 0, so only the
        // tab last opened shows as selected.
        Do("TicketBetController.OpenTicketBet");
        Assert.Equal(1, bet.groupTicketBet.alpha);
        // Opening the ticket panel also starts the base controller's light animation.
        Assert.True(Find<BaseGameGroupController>().animLight.GetBool("play"));
        Assert.Equal(new[] { bet.sprBuyTicket[1], bet.sprMessage[0], bet.sprViewLottery[0], bet.sprProfil[0] }, new[] { buy.sprite, message.sprite, view.sprite, profile.sprite });
        Do("TicketBetController.ClickMessage");
        Assert.Equal(new[] { bet.sprBuyTicket[0], bet.sprMessage[1], bet.sprViewLottery[0], bet.sprProfil[0] }, new[] { buy.sprite, message.sprite, view.sprite, profile.sprite });
        // The message tab also sets the "mulai" flag on its animator.
        Assert.True(bet.runTabMessage.GetBool("mulai"));
        Do("TicketBetController.ClickDrawing");
        Assert.Equal(new[] { bet.sprBuyTicket[0], bet.sprMessage[0], bet.sprViewLottery[1], bet.sprProfil[0] }, new[] { buy.sprite, message.sprite, view.sprite, profile.sprite });
        Do("TicketBetController.ClickProfil");
        Assert.Equal(new[] { bet.sprBuyTicket[0], bet.sprMessage[0], bet.sprViewLottery[0], bet.sprProfil[1] }, new[] { buy.sprite, message.sprite, view.sprite, profile.sprite });
        Do("PanelSound.ClickSound");
        Assert.Equal("bet click", LastSound);
    }

    [Fact]
    public void PanelsSwitchAsTheButtonsAsk()
    {
        BaseGameGroupController game = Find<BaseGameGroupController>();
        // ClickBack shows both the start group and the main game group.
        Do("BaseGameGroupController.ClickBack");
        Assert.Equal(1, game.groupStartAwal.alpha);
        Assert.Equal(1, game.groupMainGame.alpha);
        Do("BaseGameGroupController.OpenTotalPrize");
        Assert.Equal(1, game.groupTotalPrize.alpha);
        Do("BaseGameGroupController.OpenShowNumber");
        Assert.Equal(1, game.groupNumberShow.alpha);
        // Passing the start group's name hides that group, which ClickBack had shown.
        Do("BaseGameGroupController.Visible groupStartAwal");
        Assert.Equal(0, game.groupStartAwal.alpha);
        // The three alphas summing to 0 proves that the main, number and prize groups are all
        // hidden.
        Do("BaseGameGroupController.CloseAllGroup");
        Assert.Equal(0, game.groupMainGame.alpha + game.groupNumberShow.alpha + game.groupTotalPrize.alpha);

        // CekUiAktif turns back the panel that aktif names, once.
        Master.aktif = "History";
        // "History" turns back the ticket history panel: it sets its "balik" flag, stops its input
        // and resets aktif to "None".
        Do("BaseGameGroupController.CekUiAktif");
        Assert.True(game.ticketHistoryCtrl.GetComponent<Animator>().GetBool("balik"));
        Assert.False(game.ticketHistoryCtrl.GetComponent<CanvasGroup>().interactable);
        Assert.Equal("None", Master.aktif);
        Master.aktif = "Tiket";
        Do("BaseGameGroupController.CekUiAktif");
        Assert.True(game.ticketViewCtrl.GetComponent<Animator>().GetBool("balik"));
        Assert.Equal("None", Master.aktif);
        // A value that names no panel is left as it was.
        Master.aktif = "Other";
        Do("BaseGameGroupController.CekUiAktif");
        Assert.Equal("Other", Master.aktif);
    }

    [Fact]
    public void FramesPerSecondAreColouredBySpeed()
    {
        // Two readings' worth of frames, so that the last reading saw only frames of that length.
        Text fps = Find<HUDFPS>().text;
        // Twelve frames of 0.2 seconds read as 1 / 0.2 = 5 FPS in red. Frames of 0.05 seconds give
        // 20 FPS in yellow, and frames of 0.02 seconds give 50 FPS in green, with two decimals
        // each time.
        for (int i = 0; i < 12; i++) Engine.Frame(0.2f);
        Assert.Equal("5.00 FPS", fps.text);
        Assert.True(fps.color == Color.red);
        for (int i = 0; i < 30; i++) Engine.Frame(0.05f);
        Assert.Equal("20.00 FPS", fps.text);
        Assert.True(fps.color == Color.yellow);
        for (int i = 0; i < 60; i++) Engine.Frame(0.02f);
        Assert.Equal("50.00 FPS", fps.text);
        Assert.True(fps.color == Color.green);
    }
}
