using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The scripts' singletons are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the example's scene afresh against the server stand-in, which runs in this process.
public abstract class SceneTest : IDisposable
{
    protected static readonly GameServer server = StartServer();

    static GameServer StartServer()
    {
        NetworkMod.ServerHost = "127.0.0.1";
        GameServer started = new GameServer();
        started.Start();
        return started;
    }

    protected SceneTest()
    {
        server.Load();
        Engine.Reset();
        NotificationService.posted.Clear();
        Scene.Build();
        Scene.RunUntilIdle();
    }

    // A request still in flight would hold NetworkMod's static request for the next scene.
    public void Dispose()
    {
        Scene.RunUntilIdle();
        WebsocketManager.Init.Disconnect();
        Engine.Reset();
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands) Scene.Do(command);
    }

    // Runs a command while the server cannot be reached.
    protected static void DoUnreachable(string command)
    {
        NetworkMod.ServerHost = "127.0.0.2";
        try { Do(command); }
        finally { NetworkMod.ServerHost = "127.0.0.1"; }
    }

    protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    protected static MasterController Master { get { return MasterController.Init; } }

    protected static PopUpController PopUp { get { return Find<PopUpController>(); } }

    protected static void Login(string name = "alice", string password = "alice123")
    {
        Do("type LoginRegisterController.inputUsername " + name, "type LoginRegisterController.inputPassword " + password, "LoginRegisterController.ClickLogin");
    }
}
