/*
 * Shows the list of past draws. Opening the view shows a loading marker and requests draw reports
 * for the current regId; the success callback rebuilds one row per record under content. Each row
 * gets the drawn numbers, a session id and a video link. Rows without a link have their camera
 * button disabled, which TicketHistoryTicketController.ClickHistory checks.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TicketHistoryController : MonoBehaviour {
    public BaseGameGroupController _parent;
    public CanvasGroup groupTicketHistory;
    public GameObject content;
    public GameObject loading;
    public TicketHistoryTicketController prefab;

    List<TicketHistoryTicketController> listTicket = new List<TicketHistoryTicketController>();
    void Start()
    {
        // Takes the group from this object and starts hidden.
        groupTicketHistory = GetComponent<CanvasGroup>();
        CloseAllGroup();
    }

    public void OpenHistoryView()
    {
        _parent.CekUiAktif();
        MasterController.Init.baseController.CloseTopGroup();
        print("MASUK history");
        CloseAllGroup();
        UIModule.GroupSetter(groupTicketHistory, true);
        // The bools are cleared before "mulai" is set true, so the opening animation parameters
        // end in a fixed state.
        GetComponent<Animator>().SetBool("balik", false);
        GetComponent<Animator>().SetBool("mulai", false);
        GetComponent<Animator>().SetBool("mulai", true);
        loading.gameObject.SetActive(true);
        NetworkManager.Instance.LaporanAngka(MasterController.Init.regId, FinishDisplayBet, FailedDisplayBet,FailedDisplayBet);
        MasterController.Init.aktif = "History";
    }

    void Update()
    {

    }

    public void CloseAllGroup()
    {
        UIModule.GroupSetter(groupTicketHistory, false);
    }

    public void FinishDisplayBet(string msg)
    {
        loading.gameObject.SetActive(false);
        print("Finish Display Bet: " + msg);
        msg = Security.Instance.DecryptJSON(msg);
        print("Hasil: " + msg);
        // Old rows are destroyed before new ones are made, so repeated opens do not stack rows.
        for (int i = 0; i < listTicket.Count; i++)
        {
            Destroy(listTicket[i].gameObject);
        }
        listTicket.Clear();

        LotteryDisplay[] disp = JsonReader.Deserialize<LotteryDisplay[]>(msg);
        for (int i = 0; i < disp.Length; i++)
        {
            TicketHistoryTicketController ht = Instantiate(prefab);
            ht.transform.parent = content.transform;
            ht.Setup(this, disp[i]);
            // Overwrites the betnilai text that Setup wrote with the draw result.
            ht.txtNumber.text = disp[i].hasil;
            ht.urlHistory = disp[i].scurl;
            ht.txtSesi.text = "Session Id " + disp[i].id;
            if (disp[i].scurl == null)
            {
                ht.camera.interactable = false;
            }
            else
            {
                ht.camera.interactable = true;
            }
            listTicket.Add(ht);
        }
        // Scrolls the list back to the top.
        content.transform.localPosition = new Vector2(content.transform.localPosition.x, 0);
    }

    public void FailedDisplayBet(string msg)
    {
        loading.gameObject.SetActive(false);
        print("Failed Display Bet: " + msg);
    }
}
