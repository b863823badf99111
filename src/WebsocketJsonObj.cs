/*
 * Holds plain data classes for websocket traffic. WebsocketObject is the outgoing message
 * serialized to JSON, and WebSocketReceiver stores fields parsed from incoming admin and result
 * messages as strings. The remaining classes only carry sync, room and player fields.
 */
using System;

public class WebsocketSyncGameObject
{
    public string playerid;
    public string tipe;
    public string name;
    public string value;
    public bool update;
}

public class WebsocketObject
{
    public int playerid;
    public string tipe;
    public string gameid;
    public int roomid;
    public int interval;
    public string sendtime;
    public string transid;
    public string content;
}

public class WebSocketReceiver
{
    public bool update;
    public string tipe = String.Empty;
	public string gameid = String.Empty;
	public string roomid = String.Empty;
	public string interval = String.Empty;
	public string content = String.Empty;
}

public class WSRoom
{
    public int roomid;
    public int count;
}

public class WSPlayer
{
    public int playerid;
    public string avatar;
    public string uplay;
}
