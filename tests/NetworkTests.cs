using System.Collections.Generic;
using System.Linq;
using System.Text;
using JsonFx.Json;
using UnityEngine;
using Xunit;

// Jobs 21 to 23: the request API and the websocket, against the server stand-in.
public class NetworkTests : SceneTest
{
    [Fact]
    public void RequestsAreQueuedAndTheirRepliesRouted()
    {
        List<string> seen = new List<string>();
        NetworkManager.Instance.ServerVersion(m => seen.Add("version " + m), m => seen.Add("failed " + m), m => seen.Add("null " + m));
        NetworkManager.Instance.LoadPlayer("2", m => seen.Add(JsonReader.Deserialize<LLVUser[]>(Security.Instance.DecryptJSON(m))[0].uplay), null, null);
        NetworkManager.Instance.LoginPlayer("bob", "nope", null, m => seen.Add("failed " + m), null);
        server.state["ticker"] = string.Empty;
        NetworkManager.Instance.DisplayRunText(null, null, m => seen.Add("null " + m));
        Scene.RunUntilIdle();
        Assert.Equal(new[] { "version 1.0", "bob", "failed Login Failed: wrong user name or password", "null " }, seen);

        // AddForm: TT and NO get their minus signs back, CT and P are URI-encoded, the rest pass as they are.
        WWWForm form = NetworkMod.Instance.AddForm("TT->~5", "NO->1~2", "CT->a b", "P->x&y", "ID->7");
        Assert.Equal("TT=-5&NO=1-2&CT=a%2520b&P=x%2526y&ID=7", Encoding.UTF8.GetString(form.data));

        // Cancelling drops the reply in flight and the queued requests; the next request is answered.
        seen.Clear();
        NetworkManager.Instance.ServerVersion(m => seen.Add("first"), null, null);
        Scene.Frame();
        NetworkManager.Instance.ServerVersion(m => seen.Add("second"), null, null);
        NetworkMod.Instance.CancelRequest();
        Scene.RunUntilIdle();
        Assert.Empty(seen);
        NetworkManager.Instance.ServerVersion(m => seen.Add("third"), null, null);
        Scene.RunUntilIdle();
        Assert.Equal(new[] { "third" }, seen);
        // A request alone in flight is cancelled too; a cancel with none in flight drops no later reply.
        NetworkManager.Instance.ServerVersion(m => seen.Add("fourth"), null, null);
        Scene.Frame();
        NetworkMod.Instance.CancelRequest();
        Scene.RunUntilIdle();
        NetworkManager.Instance.ServerVersion(m => seen.Add("fifth"), null, null);
        NetworkMod.Instance.CancelRequest();
        NetworkManager.Instance.ServerVersion(m => seen.Add("sixth"), null, null);
        Scene.RunUntilIdle();
        Assert.Equal(new[] { "third", "sixth" }, seen);
    }

    [Fact]
    public void RoundControlIsRelayedToTheClientsAndRecorded()
    {
        Login();
        Do("WebsocketManager.AdminActionSend ADMPREPAREROUND");
        Assert.Equal("PREPARE", Master.status);
        Do("WebsocketManager.AdminActionSend ADMSTARTROUND");
        Assert.Equal("START", Master.status);
        Assert.Equal("1003", Master.transId);
        Assert.Equal(300, Master.timeNeeded);
        Do("WebsocketManager.AdminActionSend ADMPROCRESLOTTE 4-0-0-0-0-0-0");
        Assert.Equal("PROCESS", Master.status);
        Assert.Equal("4-0-0-0-0-0-0", (string)server.state["draws"].Last["hasil"]);
        Assert.Equal("1003", (string)server.state["draws"].Last["id"]);
        Do("WebsocketManager.AdminActionSend ADMSTOPROUND");
        Assert.Equal("STOP", Master.status);
    }

    [Fact]
    public void WebsocketMessagesSetTheSharedState()
    {
        Login();
        WebsocketManager ws = WebsocketManager.Init;
        ws.SendJson(new WebsocketObject { tipe = "STATUS", gameid = "LOTTE", roomid = 1, content = "SA" });
        Scene.RunUntilIdle();
        Assert.Equal("START", Master.status);

        ws.SendJson(new WebsocketObject { tipe = "RESULT", gameid = "LOTTE", roomid = 1, content = "9-8-7-6-5-4-3" });
        Scene.RunUntilIdle();
        Assert.Equal("PROCESS", Master.status);
        Assert.Equal(5, Master.timeNeeded);
        Assert.Equal("9", Find<ShowNumberController>().imgNumber[0].GetComponentInChildren<UnityEngine.UI.Text>().text);

        Master.checkMSG = false;
        Do("WebsocketManager.BroadcastSyncWebObj CHECKYOURMAIL");
        Assert.True(Master.checkMSG);

        // A client that connects during a round learns its session id.
        Do("WebsocketManager.AdminActionSend ADMSTARTROUND");
        Master.transId = string.Empty;
        Do("WebsocketManager.GameConnect");
        Assert.Equal("1003", Master.transId);

        // Restart loads the scene again; what is kept across loads stays.
        BaseGameGroupController before = Find<BaseGameGroupController>();
        Do("WebsocketManager.Restart");
        Assert.True(before == null);
        Assert.NotNull(Find<BaseGameGroupController>());
        Assert.Same(ws, WebsocketManager.Init);
        Assert.Equal("alice", Master.user.uplay);
        Assert.Equal(2, Engine.objects.Count(go => go.GetComponent<DontDestroyObject>() != null));

        // A node that cannot be reached is reported in a dialog.
        DoUnreachable("WebsocketManager.GameConnect");
        Assert.Equal("Server is in maintenance, please try again later.", PopUp.txtIsi.text);
    }
}
