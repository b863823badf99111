/*
 * Shows the current user's placed bets. Opening the view requests them for regId and the user id,
 * and the success callback rebuilds one row per record. Clicking a row fills the shared bigTicket
 * with that record and shows it in its own group. While that group is interactable, any mouse
 * press in Update closes it.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;

public class TicketViewController : MonoBehaviour {
    public BaseGameGroupController _parent;
    public CanvasGroup groupTicketView;
    public CanvasGroup groupBigTicket;
    public GameObject content;
    public GameObject loading;
    public TicketViewTicketController prefab;
    public TicketViewTicketController bigTicket;

    List<TicketViewTicketController> listTicket = new List<TicketViewTicketController>();
	void Start () {
        groupTicketView = GetComponent<CanvasGroup>();
        CloseAllGroup();
	}

    public void OpenTicketView()
    {
        _parent.CekUiAktif();
        MasterController.Init.baseController.CloseTopGroup();
        CloseAllGroup();
        UIModule.GroupSetter(groupTicketView, true);
        loading.gameObject.SetActive(true);
        // The request is sent before the animation bools are set. The loading marker stays on
        // until one of the callbacks hides it.
        NetworkManager.Instance.DisplayPlayerBet(MasterController.Init.regId, MasterController.Init.user.id, FinishDisplayBet, FailedDisplayBet,FailedDisplayBet);
        GetComponent<Animator>().SetBool("balik", false);
        GetComponent<Animator>().SetBool("mulai", false);
        GetComponent<Animator>().SetBool("mulai", true);
        MasterController.Init.aktif = "Tiket";
    }
	
	void Update () {
        // The group's interactable flag serves as the open flag for the big ticket.
        if(groupBigTicket.interactable && Input.GetMouseButtonDown(0))
        {
            CloseBigTicket();
        }
	}

    public void CloseAllGroup()
    {
        UIModule.GroupSetter(groupTicketView, false);
        UIModule.GroupSetter(groupBigTicket, false);
    }

    public void ClickTicket(LotteryDisplay lb)
    {
        bigTicket.Setup(this, lb);
        UIModule.GroupSetter(groupBigTicket, true);
    }

    public void CloseBigTicket()
    {
        UIModule.GroupSetter(groupBigTicket, false);
    }
    public void FinishDisplayBet(string msg)
    {
        loading.gameObject.SetActive(false);
        print("Finish Display Bet: " + msg);
        msg = Security.Instance.DecryptJSON(msg);
        print("Hasil: " + msg);
        // Destroys old rows first so repeated opens do not stack them.
        for (int i = 0; i < listTicket.Count; i++)
        {
            Destroy(listTicket[i].gameObject);
        }
        listTicket.Clear();

        LotteryDisplay[] disp = JsonReader.Deserialize<LotteryDisplay[]>(msg);
        for (int i = 0; i < disp.Length; i++)
        {
            TicketViewTicketController ht = Instantiate(prefab);
            ht.transform.parent = content.transform;
            // Setup writes the same caption again from lotteid.
            ht.txtSesi.text = "Session Id " + disp[i].lotteid;
            ht.Setup(this, disp[i]);
            // Setup already turned '#' into '-', so this replace leaves the text unchanged.
            ht.txtNumber.text = ht.txtNumber.text.Replace("#", "-");
            listTicket.Add(ht);
        }

        // Scrolls the list back to the top.
        content.transform.localPosition = new Vector2(content.transform.localPosition.x, 0);
    }

    public void FailedDisplayBet(string msg)
    {
        print("Failed Display Bet: " + msg);
        loading.gameObject.SetActive(false);
    }
}
