/*
 * Scene tests for the draw screens: each test logs in, drives the scene through Do steps that call
 * a behaviour's method or push an admin action, and then asserts on the UI fields the scripts
 * wrote. The ticker test first checks the text the server sends before any login. Ball reads the
 * digit shown under one of ShowNumberController's ball images, and Player is the media player that
 * the live-stream view drives, so tests can check which file was loaded and whether it plays.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 10 to 14: the draw history, the video, the live balls, the last draw and the countdown.
public class DrawTests : SceneTest
{
    /// <summary>
    /// Indices 0 to 6 hold the drawn balls and 7 to 10 the extra balls, as the last-draw test reads
    /// them.
    /// </summary>
    static string Ball(int i) { return Find<ShowNumberController>().imgNumber[i].GetComponentInChildren<Text>().text; }

    static MediaPlayerCtrl Player { get { return Find<LiveStreaming>()._ctrlLive; } }

    [Fact]
    public void HistoryListsTheDrawsAndOffersTheirReplay()
    {
        Login();
        Do("TicketHistoryController.OpenHistoryView");
        TicketHistoryController history = Find<TicketHistoryController>();
        Assert.Equal(1, history.groupTicketHistory.alpha);
        Assert.Equal("History", Master.aktif);
        TicketHistoryTicketController[] rows = history.content.GetComponentsInChildren<TicketHistoryTicketController>();
        // Rows come newest session first, so session 1002 sits above 1001.
        Assert.Equal(new[] { "Session Id 1002", "Session Id 1001" }, rows.Select(r => r.txtSesi.text));
        Assert.Equal("2-7-1-8-2-8-1", rows[0].txtNumber.text);
        // Only the newer draw has a replay, so only its camera button is enabled; clicking the
        // older row gives the no-video popup instead.
        Assert.True(rows[0].camera.interactable);
        Assert.False(rows[1].camera.interactable);

        Do("TicketHistoryTicketController#1.ClickHistory");
        Assert.Equal("No Video In 2026-12-11 20:00", PopUp.txtIsi.text);
        Do("TicketHistoryTicketController#0.ClickHistory");
        PopOpVideo video = Find<PopOpVideo>();
        Assert.Equal(1, video.GetComponent<CanvasGroup>().alpha);
        Assert.Equal("Do You Want Watch Video In 2026-12-12 20:00 ?", video.txtMessage.text);
        // Confirming closes the popup and plays the chosen replay in the shared player.
        Do("PopOpVideo.ClickYes", "PopOpVideo.Show false", "LiveStreaming.PlayYoutube play1");
        Assert.Equal("http://video.example.com/replay/1002.mp4", Player.loadedFile);
        Assert.True(Player.isPlaying);
        Assert.False(video.Activ);
    }

    [Fact]
    public void VideoButtonsPlayTheAddressesLoadedAtRoundStart()
    {
        Login();
        LiveStreaming live = Find<LiveStreaming>();
        Do("WebsocketManager.AdminActionSend ADMSTARTROUND");
        Assert.Equal("http://video.example.com/live/lotto.m3u8", Find<BaseGameGroupController>().UrlYoutube);

        // Zoom toggles imgZoom: the first call hides it (alpha 0) and the second call further down
        // shows it again.
        Do("LiveStreaming.Zoom _parent");
        Assert.Equal(0, live.imgZoom.alpha);
        // Play toggles: the first press loads the replay, turns its button red, disables the other
        // video button and shows the live overlay; the second press stops playback and reverses
        // all of this.
        Do("LiveStreaming.Play play0");
        Assert.Equal("http://video.example.com/replay/1002.mp4", Player.loadedFile);
        Assert.True(live.play[0].color == Color.red);
        Assert.False(live.play[1].GetComponent<Button>().interactable);
        Assert.Equal(1, live.imglive.alpha);
        Assert.True(Find<BaseGameGroupController>()._LoadingStream.activeSelf);
        Do("LiveStreaming.Zoom _parent");
        Assert.Equal(1, live.imgZoom.alpha);
        Do("LiveStreaming.Play play0");
        Assert.False(Player.isPlaying);
        Assert.True(live.play[1].GetComponent<Button>().interactable);
        Assert.Equal(0, live.imglive.alpha);

        // The live button works the same way as Play but loads the stream address that round start
        // sent.
        Do("LiveStreaming.PlayYoutube play1");
        Assert.Equal("http://video.example.com/live/lotto.m3u8", Player.loadedFile);
        Assert.False(live.play[0].GetComponent<Button>().interactable);
        Do("LiveStreaming.PlayYoutube play1");
        Assert.False(Player.isPlaying);
        Assert.True(live.play[0].GetComponent<Button>().interactable);

        // A draw's replay address is read again when the round stops.
        Do("WebsocketManager.AdminActionSend ADMPROCRESLOTTE 1-2-3-4-5-6-7", "WebsocketManager.AdminActionSend ADMSTOPROUND");
        Assert.Equal("http://video.example.com/replay/1003.mp4", live._ctrlLive.GetComponent<YoutubeEasyMovieTexture>().streamVideo);
    }

    [Fact]
    public void PushedBallsShowAndOpenTheDrawScreenOnce()
    {
        Login();
        // The zeros are balls not drawn yet: the display shows them as 0, but the notification
        // names only balls 1 and 2.
        Do("WebsocketManager.AdminActionSend ADMSTARTROUND", "WebsocketManager.AdminActionSend ADMPROCRESLOTTE 1-2-0-0-0-0-0");
        BaseGameGroupController game = Find<BaseGameGroupController>();
        Assert.Equal(new[] { "1", "2", "0", "0", "0", "0", "0" }, Enumerable.Range(0, 7).Select(Ball));
        Assert.Equal(1, game.groupNumberShow.alpha);
        Assert.Equal("Session Id 1003", Find<ShowNumberController>().txtSesion.text);
        Assert.Equal("Session Id 1003", Find<TicketBetController>().KetSesi.text);
        // Trailing spaces are trimmed here, while the full notification below is compared with its
        // trailing spaces kept.
        Assert.Equal("#1 DENMARK LIVELOTTERY: Ball 1  2", NotificationService.posted.Last().TrimEnd());

        // After ClickBack the next result updates the balls without reopening the draw screen, so
        // it opens only once.
        Do("BaseGameGroupController.ClickBack", "WebsocketManager.AdminActionSend ADMPROCRESLOTTE 1-2-3-4-5-6-7");
        Assert.Equal("7", Ball(6));
        Assert.Equal(0, game.groupNumberShow.alpha);
        Assert.Equal("#2 DENMARK LIVELOTTERY: Ball 1  2  3  4  5  6  7  ", NotificationService.posted.Last());
    }

    [Fact]
    public void LastDrawAndTheExtraBallsAreShown()
    {
        Login();
        Do("ShowNumberController.CheckBallLast");
        Assert.Equal("Session Id 1002", Find<ShowNumberController>().txtSesion.text);
        Assert.Equal("1002", Master.lastId);
        Assert.Equal(new[] { "2", "7", "1", "8", "2", "8", "1" }, Enumerable.Range(0, 7).Select(Ball));
        Assert.Equal(1, Find<BaseGameGroupController>().groupNumberShow.alpha);
        Do("ShowNumberController.CheckBall");
        // The extra balls follow the seven main balls, in indices 7 to 10.
        Assert.Equal(new[] { "0", "9", "9", "9" }, Enumerable.Range(7, 4).Select(Ball));
    }

    [Fact]
    public void TickerShowsTheServersTextAndTheRoundCountdown()
    {
        RunningText ticker = Find<RunningText>();
        // Waiting 2.5 seconds lets the server's ticker text arrive.
        Do("wait 2.5");
        Assert.Equal("Welcome to the live lottery: the draw is every evening at 20:00", ticker.runningText.text);
        Login();
        float start = ticker.runningText.rectTransform.anchoredPosition.x;
        Do("wait 0.5");
        // While the text is showing it scrolls left, so x falls below its starting value.
        Assert.True(ticker.runningText.rectTransform.anchoredPosition.x < start);

        Do("WebsocketManager.AdminActionSend ADMSTARTROUND");
        // The countdown for the open round shows 04:59 both in the timer and in the ticker.
        Assert.Equal("04:59", ticker.waktuText.text);
        Assert.Equal("LOTTERY OPEN 04:59", ticker.runningText.text);
        Assert.True(ticker.bagShowNumber.gameObject.activeSelf);

        // Stopping the round stops the countdown and clears the session.
        Do("WebsocketManager.AdminActionSend ADMSTOPROUND");
        Assert.Equal("STOP", Master.status);
        Assert.Equal(string.Empty, Master.transId);
        Assert.Equal("Time Prepare", ticker.waktuText.text);
        Assert.Equal("DENMARK LIVE LOTTERY", ticker.runningText.text);
        Assert.False(ticker.bagShowNumber.gameObject.activeSelf);
        // After the stop, waiting 1.2 seconds leaves the label unchanged, which shows that the
        // countdown no longer ticks.
        Do("wait 1.2");
        Assert.Equal("Time Prepare", ticker.waktuText.text);
    }
}
