using UnityEngine;

/// <summary>
/// Shared state of the game, reached by every screen through MasterController.Init; it is kept
/// across scene loads.
/// </summary>
public class MasterController : MonoBehaviour {

    protected static MasterController instance;

    public static MasterController Init
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject(" Master Controller").AddComponent<MasterController>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public BaseGameGroupController baseController;
    public PanelSound PANEL_SOUND;
    public TicketBetController TICKET_BET_CONTROLLER;

    public LLVUser user;
    public string regId;
    public string gameId;
    public string transId = string.Empty;
    public string lastId;
    // Names the top panel that CekUiAktif reverses: "Tiket", "History" or "None".
    public string aktif = "None";
    public string status;
    public bool checkMSG;
    public bool loadVideo;
    public bool waitWaktu;
    // Seconds of the round's countdown.
    public double timeNeeded;
}
