/*
 * Covers the session from the login panel. It logs in with the default account, gets a refusal,
 * logs out and in as another player, quits by Escape, and checks the loading overlay and the VIP
 * sign-up link. The checks read both the shared state on the master controller and the server's
 * online list, which should hold the regId "1" while the default player is connected. The VIP test
 * captures the console, because the opened address is checked in the text written there.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 1 to 5: log in, log out, quit, the loading overlay and the VIP sign-up.
public class SessionTests : SceneTest
{
    [Fact]
    public void LoginOpensTheGameAndConnectsTheWebsocket()
    {
        Assert.Equal(1, Find<LoginRegisterController>().groupLogin.alpha);
        Login();
        Assert.Equal("alice", Master.user.uplay);
        Assert.Equal("1", Master.regId);
        Assert.Equal("11", Master.gameId);
        // The player's regId appears in the server's online list once the websocket has connected.
        Assert.Contains("1", server.online);
        ProfileController profile = Find<ProfileController>();
        Assert.Equal("alice", profile.txtNameProfile.text);
        Assert.Equal("1000", profile.txtBalanceProfile.text);
        Assert.Equal("Alice Holm", profile.txtName.text);
        Assert.Equal("Denmark", profile.txtRegion.text);
        BaseGameGroupController game = Find<BaseGameGroupController>();
        Assert.Equal(0, Find<LoginRegisterController>().groupLogin.alpha);
        Assert.Equal(1, game.groupMainGame.alpha);
        Assert.Equal(1, game.groupWelcome.alpha);
        Assert.False(game.LOADING);

        // The websocket is open: what the client sends comes back from the node.
        Do("WebsocketManager.AdminActionSend ADMSTARTROUND");
        Assert.Equal("1003", Master.transId);

        // The welcome group hides by itself; after the 4.2 second wait it must be gone.
        Do("wait 4.2");
        Assert.Equal(0, game.groupWelcome.alpha);
    }

    [Fact]
    public void WrongPasswordShowsTheServersRefusal()
    {
        Login("alice", "wrong");
        // LOADING must also be cleared on a refusal, or the overlay would stay over the login
        // panel.
        Assert.Null(Master.user);
        Assert.Equal(1, Find<LoginRegisterController>().groupLogin.alpha);
        Assert.Equal("Failed", PopUp.txtHead.text);
        Assert.Contains("wrong user name or password", PopUp.txtIsi.text);
        Assert.False(Find<BaseGameGroupController>().LOADING);
    }

    [Fact]
    public void LogoutReturnsToTheLoginPanelAndStopsTheMusic()
    {
        Login();
        Assert.True(AudioManager.init.bgmSource.isPlaying);
        Do("BaseGameGroupController.ClickLogout");
        Assert.Null(Master.user);
        // Logout also takes the player off the server's online list and stops the music. Logging
        // in again as another account then works in the same scene.
        Assert.DoesNotContain("1", server.online);
        Assert.Equal(1, Find<LoginRegisterController>().groupLogin.alpha);
        Assert.Equal(0, Find<BaseGameGroupController>().groupMainGame.alpha);
        Assert.False(AudioManager.init.bgmSource.isPlaying);

        Login("bob", "bob456");
        Assert.Equal("bob", Master.user.uplay);
    }

    [Fact]
    public void EscapeAsksAndYesQuitsAndLogsOutOfTheNode()
    {
        Login();
        // Escape only opens the confirm dialog, and No closes it without quitting.
        Do("key Escape");
        Assert.Equal(1, PopUp.GetComponent<CanvasGroup>().alpha);
        Assert.Equal("Are you sure, you want to quit?", PopUp.txtIsi.text);
        Assert.True(PopUp.buttYes.gameObject.activeSelf);
        Do("PopUpController.ClickNo");
        Assert.False(Engine.quitting);
        Assert.Equal(0, PopUp.GetComponent<CanvasGroup>().alpha);

        // Yes quits and also logs the player out of the node, so the online list drops the regId.
        Do("key Escape", "PopUpController.ClickYes");
        Assert.True(Engine.quitting);
        Assert.DoesNotContain("1", server.online);
    }

    [Fact]
    public void LoadingOverlayFollowsLoading()
    {
        BaseGameGroupController game = Find<BaseGameGroupController>();
        // Each change of LOADING is followed by a frame before the overlay's alpha is checked.
        game.LOADING = true;
        Scene.Frame();
        Assert.Equal(1, game.Canvasloading.alpha);
        game.LOADING = false;
        Scene.Frame();
        Assert.Equal(0, game.Canvasloading.alpha);
    }

    [Fact]
    public void VipSignUpOpensTheServersAddressOrShowsTheFailure()
    {
        // The console is swapped for a StringWriter and restored in finally, so a failing assert
        // cannot leave later tests writing into it.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Do("BaseGameGroupController.ClickVIPRegister");
            Assert.Contains("OpenURL: http://vip.example.com/signup", output.ToString());
            // With the host unreachable the request times out. That shows the Failed dialog and
            // clears LOADING, checked once the console is restored.
            DoUnreachable("BaseGameGroupController.ClickVIPRegister");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("Failed", PopUp.txtHead.text);
        Assert.Equal("Network Request Time Out", PopUp.txtIsi.text);
        Assert.False(Find<BaseGameGroupController>().LOADING);
    }
}
