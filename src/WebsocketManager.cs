/*
 * Manages the lottery websocket connection as a lazily created singleton that survives scene
 * loads. Login and Logout go over HTTP through NetworkMod. GameConnect opens the socket, and
 * outgoing messages are built as WebsocketObject and serialized to JSON. Incoming text is
 * decrypted when it is long enough, then routed by substring to branches. These branches write
 * round status, transaction id, timers and flags into MasterController. Start must run before
 * messages arrive so that decrypter is set, and Login must run so that mCtrl is set.
 */
using System;
using UnityEngine;

public class WebsocketManager : MonoBehaviour, WebSocketUnityDelegate {

    public const string TIPE_PREPARE = "ADMPREPAREROUND";
    public const string TIPE_START   = "ADMSTARTROUND";
    public const string TIPE_STOP    = "ADMSTOPROUND";
    public const string TIPE_PROCES  = "ADMPROCRESLOTTE";
    public const string TIPE_GET_ID  = "ADMSENDCURID";
    public const string ID_LOTTERY  = "LOTTE";

    public const string NODE = "28285/";

    public const string _webAddr = "//203.0.113.10:";
    /// <summary>
    /// Ends with a colon, so appending NODE gives host:28285/ followed by a path such as login?id=.
    /// </summary>
    public static string _myWebAddr { get { return "http://" + NetworkMod.ServerHost + ":"; } }

    protected static WebsocketManager instance;

	WebSocketUnity webSocket;
	public WebSocketReceiver receiver,recOther;
    public WebsocketSyncGameObject syncObj;
    public WSRoom[] gameRooms;
    public bool isUpdateRoom;

    private string gameId;
    private WSNodeDecrypter decrypter;
    private bool cekMoney;

    /// <summary>
    /// Only Login assigns mCtrl, and the message handlers write to it.
    /// </summary>
    private MasterController mCtrl; 
    private NetworkManager nm;

    public static WebsocketManager Init
    {
        get
        {
            if (instance == null)
            {
                // Creates the GameObject on first access; Start then keeps it across scene loads.
                instance = new GameObject(" Websocket Manager").AddComponent<WebsocketManager>();
            }
            return instance;
        }
    }

    public void Login(NetworkMod.OnSuccessRequest Finish = null, NetworkMod.OnFailedRequest Failed = null, NetworkMod.OnNullValueReturn Null = null)
    {
        mCtrl = MasterController.Init;

        print("websocket login " + MasterController.Init.user.id);
        // Sends the user id in the query string; the form body carries a fixed field built by
        // AddForm.
        ModWWW www = new ModWWW(
            _myWebAddr + NODE + "login?id=" + MasterController.Init.user.id,
            NetworkMod.Instance.AddForm("M->sakit")
            );
        NetworkMod.Instance.Request(www, Finish, Failed, Null);     
    }

    public void Logout(NetworkMod.OnSuccessRequest Finish = null, NetworkMod.OnFailedRequest Failed = null, NetworkMod.OnNullValueReturn Null = null)
    {
        print("websocket logout " + MasterController.Init.user.id);
        ModWWW www = new ModWWW(
            _myWebAddr + NODE + "logout?id=" + MasterController.Init.user.id,
            NetworkMod.Instance.AddForm("id->" + MasterController.Init.user.id)
            );
        NetworkMod.Instance.Request(www, Finish, Failed, Null);
    }

    public void GameConnect()
    {
        // Closes an open previous socket before the reference is replaced.
        Disconnect();
        gameId = ID_LOTTERY;
        webSocket = new WebSocketUnity ("ws://" + NetworkMod.ServerHost + ":" + NODE + "?id=" + MasterController.Init.user.id, this);
		webSocket.Open();
    }

	public void Disconnect(){
		if(webSocket!=null)
			if(webSocket.IsOpened()){
				webSocket.Close();
			}
	}
		
    //action scoket
	public void SendJson(WebsocketObject obj){
		// Needs GameConnect to have created webSocket first, or this throws. The object is
		// serialized a second time only for the log line.
		webSocket.Send(JsonFx.Json.JsonWriter.Serialize( obj ));
		print ("Json " + JsonFx.Json.JsonWriter.Serialize (obj));
 
	}

    void Start()
    {
        isUpdateRoom = false;
        cekMoney = false;
        decrypter = WSNodeDecrypter.Init; 
        DontDestroyOnLoad(this);
    }

	void Update () {
        
	}

    //sendsocket
    public void BroadcastSyncWebObj(string data)
    {
        WebsocketObject obj = new WebsocketObject();
        // Requires a numeric user id, or Int32.Parse throws FormatException. tipe stays null and
        // interval stays 0.
        obj.playerid     = Int32.Parse (MasterController.Init.user.id);
        obj.gameid       = this.gameId;
        obj.roomid       = 1;
        obj.sendtime     = DateTime.Now.ToString();
        obj.content      = data;
        SendJson(obj);
    }
	
	//outputsocket
    public void AdminActionSend(string action,string nilai = "0")
    {
        WebsocketObject obj = new WebsocketObject();
        obj.tipe = action;
        obj.gameid = this.gameId;
        obj.roomid = 1;
        obj.interval = 1;
        // Sends actions outside these four with content left null. TIPE_PROCES carries the current
        // transId and nilai, which defaults to "0".
        switch(action)
        {
            case TIPE_PREPARE:
                    obj.content = "PRE";
                break;
            case TIPE_START:
                    obj.content = "STR";
                break;
            case TIPE_STOP:
                obj.content = "STP";
                break;
            case TIPE_PROCES:
                obj.transid = MasterController.Init.transId;
                obj.content = nilai;
                break;
        }
        SendJson(obj);
    }
    
	public void OnWebSocketUnityOpen (string sender) {
		Debug.Log("WebSocket connected, " + sender);
	}
	
	public void OnWebSocketUnityClose ( string reason) {
        Debug.Log("WebSocket Close : " + reason);
	}
	
	public void OnWebSocketUnityReceiveMessage (string message) {

        // Treats messages of 30 characters or fewer as plain text; longer ones must be Base64
        // ciphertext, or DecryptData throws.
        if (message.Length > 30)
        {
            message = decrypter.DecryptData(message);
        }
        Debug.Log("Received from server (after decrypt) : " + message.Replace("\\\"", "\""));

        // Branch order matters: any text containing ADM, which begins each of the five TIPE_
        // constants, is handled here even if it also contains STATUS or RESULT. Each branch
        // expects a JSON array whose first element holds the fields.
        if (message.Contains("ADM"))
        {
            var admMessage = new JSONObject(message);
            receiver = new WebSocketReceiver();

            receiver.tipe = admMessage[0].GetField("tipe").str;
            receiver.gameid = admMessage[0].GetField("gameid").str;
            receiver.roomid = admMessage[0].GetField("roomid").i.ToString();
            receiver.interval = admMessage[0].GetField("interval").i.ToString();
            receiver.content = admMessage[0].GetField("content").str;

            if (receiver.tipe == TIPE_GET_ID)
            {
                print("ADMIN NNNNN");
                // For the current-id reply, the content field is re-read as raw JSON text and
                // parsed again; the id of its first element becomes the transaction id.
                receiver.content = admMessage[0].GetField("content").ToString();
                mCtrl.transId = new JSONObject(receiver.content)[0].GetField("id").i.ToString();

                switch (receiver.content)
                {
                    case "PRE": mCtrl.status = "PREPARE"; break;
                    case "STR": mCtrl.status = "START"; break;
                    case "STP": mCtrl.status = "STOP"; break;
                    case "": mCtrl.status = "BA"; break;
                    default: mCtrl.status = "PROCESS"; break;
                }
            }
            else
            {
                print("ADMIN ELSEEEEE=" + receiver.content);
                // Marks receiver as holding a newly arrived admin command.
                receiver.update = true;
                switch (receiver.content)
                {
                    case "PRE":
                        mCtrl.status = "PREPARE";
                        break;
                    case "STR":
                        mCtrl.status = "START";

                        // STR sets timeNeeded to 300 and raises the wait and video flags; STP
                        // below zeroes the timer and clears transId.
                        MasterController.Init.waitWaktu = true;
                        MasterController.Init.loadVideo = true;
                        MasterController.Init.timeNeeded = 300;
                        break;
                    case "STP":
                        MasterController.Init.timeNeeded = 0;
                        MasterController.Init.transId = string.Empty;
                        mCtrl.status = "STOP";

                        MasterController.Init.waitWaktu = true;
                        MasterController.Init.loadVideo = true;
                        break;
                    case "":
                        mCtrl.status = "BA";
                        break;
                    default:
                        // Any other non-empty content, such as a result value, sets the processing
                        // status.
                        mCtrl.status = "PROCESS";
                        break;
                }
            }
        }
		else if(message.Contains("STATUS"))
		{
            print("STATUSSSS");
            var status = new JSONObject(message);
            var cont = status[0].GetField("content").str;
			// Maps two-letter codes to the same status names; an unknown code leaves the status
			// unchanged.
			switch(cont){
				case "BA": mCtrl.status = "BA"; break;
				case "PR": mCtrl.status = "PREPARE"; break;
				case "SA": mCtrl.status = "START"; break;
				case "SO": mCtrl.status = "STOP"; break;
				case "PO": mCtrl.status = "PROCESS"; break;
			}
		}
		else if (message.Contains("RESULT"))
		{
            print("masuk result");
			MasterController.Init.waitWaktu = true;
			MasterController.Init.timeNeeded = 5;	
			
			var admMessage = new JSONObject(message);
			receiver = new WebSocketReceiver();

			// Stores the result under TIPE_PROCES whatever type the message carries, after a
			// 5-unit timer is set above.
			receiver.tipe = TIPE_PROCES;
			receiver.gameid = admMessage[0].GetField("gameid").str;
			receiver.roomid = admMessage[0].GetField("roomid").i.ToString();
			receiver.interval = admMessage[0].GetField("interval").i.ToString();
			receiver.content = admMessage[0].GetField("content").str;
			receiver.update = true;
			mCtrl.status = "PROCESS";
		}
		else if (message.Contains("CHECKYOURMAIL"))
		{
			// Only sets checkMSG; nothing else is read from this message.
			mCtrl.checkMSG = true;
		}
    }

	public void OnWebSocketUnityReceiveDataOnMobile (string base64EncodedData) {

		// Mobile platforms deliver binary data as Base64, which is decoded before the shared byte
		// handler.
		byte[] data = webSocket.decodeBase64String (base64EncodedData);
		OnWebSocketUnityReceiveData (data);
	}
	
	public void OnWebSocketUnityReceiveData (byte[] data) 
	{
		// Reads two 32-bit ints in the platform's byte order from bytes 0 to 7, so fewer than 8
		// bytes throws. The values are only logged.
		int int1 = BitConverter.ToInt32(data, 0);
		int int2 = BitConverter.ToInt32(data, 4);
		Debug.Log("Received data from server : " + int1 + ", " + int2);	  		  
	}
	
	public void OnWebSocketUnityError (string error) {
		Debug.LogError("WebSocket Error : " + error);
        // Shows the maintenance popup only in scenes whose name contains Menu, with
        // Application.Quit as its callback; elsewhere the error is only logged.
        if (Application.loadedLevelName.Contains("Menu"))
        {
            MasterController.Init.baseController.popUp.Show("Server is in maintenance, please try again later.", "Info", true, 
                Application.Quit);
        }
	}

    public void Restart()
    {
        // Reloads the first scene in the build list.
        Application.LoadLevel(0);
    }
}
