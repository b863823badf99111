// Stand-in for the WebSocketUnity plug-in, handed on to websocket-sharp. As the plug-in does inside
// Unity, its callbacks reach the delegate on the frame loop, never beside the scripts' Update.
using System;
using System.Threading;
using UnityEngine;
using WebSocketSharp;

public interface WebSocketUnityDelegate
{
    void OnWebSocketUnityOpen(string sender);
    void OnWebSocketUnityClose(string reason);
    void OnWebSocketUnityReceiveMessage(string message);
    void OnWebSocketUnityReceiveData(byte[] data);
    void OnWebSocketUnityError(string error);
}

public class WebSocketUnity
{
    readonly WebSocket socket;
    int connecting;

    public WebSocketUnity(string url, WebSocketUnityDelegate listener)
    {
        socket = new WebSocket(url);
        socket.OnOpen += (s, e) => Deliver(() => listener.OnWebSocketUnityOpen(url));
        // A connection that closes before it opened failed: the plug-in reports that as an error.
        socket.OnClose += (s, e) => Deliver(connecting == 1 ? (Action)(() => listener.OnWebSocketUnityError(e.Reason)) : () => listener.OnWebSocketUnityClose(e.Reason));
        socket.OnError += (s, e) => Deliver(() => listener.OnWebSocketUnityError(e.Message));
        socket.OnMessage += (s, e) => Deliver(e.IsText ? (Action)(() => listener.OnWebSocketUnityReceiveMessage(e.Data)) : () => listener.OnWebSocketUnityReceiveData(e.RawData));
    }

    void Deliver(Action callback)
    {
        Engine.Post(callback);
        if (Interlocked.Exchange(ref connecting, 0) == 1) Interlocked.Decrement(ref Engine.busy);
    }

    public void Open()
    {
        connecting = 1;
        Interlocked.Increment(ref Engine.busy);
        socket.ConnectAsync();
    }

    public bool IsOpened() { return socket.ReadyState == WebSocketState.Open; }
    public void Close() { socket.Close(); }
    public void Send(string message) { socket.Send(message); }
    public byte[] decodeBase64String(string data) { return Convert.FromBase64String(data); }
}
