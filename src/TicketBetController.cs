/*
 * Drives the ticket-buying screen. The player picks a digit per slot and enters a stake; bets
 * collect in listBet, show as TicketItem rows and go out together in one network call. Stakes are
 * checked against the chip balance held on MasterController. Confirming fades in a thank-you
 * panel: the success callback fades it out and refreshes the balance, while the failure callback
 * stops the fade and shows the error. The tab buttons share one sprite rule: index 1 marks the
 * active tab and index 0 the others.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using JsonFx.Json;
using System.Linq;

public class TicketBetController : MonoBehaviour {

    public CanvasGroup groupTicketBet;
    public CanvasGroup groupTicketPreview;
    public CanvasGroup groupNumberChoose;
    public CanvasGroup groupThankYouPayment;

    public TicketItem prefabTicketItem;
    public GameObject containerTicketItem;

    public InputField inputBet;
    public Text[] txtNumberChoose;
    /// <summary>
    /// Slot index the picker writes into. ClickArrNumber sets it; ClickNumber and ClickClear read
    /// it.
    /// </summary>
    private int choosenNumber;
    private double dbBet;

    public Button btnBuyTicket;
    public Button btnViewLottery;
    public Button btnMessage;
    public Button btnProfil;
    public Sprite[] sprBuyTicket;
    public Sprite[] sprViewLottery;
    public Sprite[] sprMessage;
    public Sprite[] sprProfil;

    public Animator animViewList;
    public Animator runTabMessage;
    /// <summary>
    /// Holds one value per slot, but ClickBuyAgain puts only indices 0 to 5 into a bet string.
    /// </summary>
    private int[] numberChoose = new int[7];
    private List<LotteryBet> listBet = new List<LotteryBet>();
    /// <summary>
    /// Preview rows in listBet order. RemoveSelect keeps their index fields contiguous.
    /// </summary>
    public List<TicketItem> listTicketView = new List<TicketItem>();
    public BaseGameGroupController baseCtrl;
    public Text KetSesi;
    public Text txtSaldo;

    void Start()
    {
        // The group field is taken from this object, so this component sits on the ticket-bet
        // panel itself.
        groupTicketBet = GetComponent<CanvasGroup>();
        CloseAllGroup();
        ResetNumber();

        // TicketItem.ClickPilihan reaches listTicketView through this shared reference.
        MasterController.Init.TICKET_BET_CONTROLLER = this;
    }

    public void OpenTicketBet()
    {
        groupTicketPreview.GetComponent<Animator>().SetBool("mulai", false);
        MasterController.Init.baseController.CloseBottomGroup();
        CloseAllGroup();
        UIModule.GroupSetter(groupTicketBet, true);
		MasterController.Init.baseController.animLight.SetTrigger("play");

        btnBuyTicket.GetComponent<Image>().sprite = sprBuyTicket[1];
        btnMessage.GetComponent<Image>().sprite = sprMessage[0];
        btnViewLottery.GetComponent<Image>().sprite = sprViewLottery[0];
        btnProfil.GetComponent<Image>().sprite = sprProfil[0];
    }

    public void ClickMessage()
    {
        runTabMessage.SetBool("mulai", false);
        btnBuyTicket.GetComponent<Image>().sprite = sprBuyTicket[0];
        btnMessage.GetComponent<Image>().sprite = sprMessage[1];
        btnViewLottery.GetComponent<Image>().sprite = sprViewLottery[0];
        runTabMessage.SetBool("mulai", true);
        btnProfil.GetComponent<Image>().sprite = sprProfil[0];

    }
    public void ClickDrawing()
    {
        btnBuyTicket.GetComponent<Image>().sprite = sprBuyTicket[0];
        btnMessage.GetComponent<Image>().sprite = sprMessage[0];
        btnViewLottery.GetComponent<Image>().sprite = sprViewLottery[1];
        btnProfil.GetComponent<Image>().sprite = sprProfil[0];
    }
    public void ClickProfil()
    {
        btnBuyTicket.GetComponent<Image>().sprite = sprBuyTicket[0];
        btnMessage.GetComponent<Image>().sprite = sprMessage[0];
        btnViewLottery.GetComponent<Image>().sprite = sprViewLottery[0];
        btnProfil.GetComponent<Image>().sprite = sprProfil[1];
    }
    void Update()
    {

    }

    public void InputBet()
    {
        // Runs on each edit. A valid number is written back in normal form, e.g. "010" becomes
        // "10"; invalid text sets dbBet to 0 but stays in the field.
        if(double.TryParse(inputBet.text, out dbBet))
        {
            inputBet.text = dbBet.ToString();
        }
        else
        {
            dbBet = 0;
        }
    }
    public void EndInputBet()
    {
        if (double.TryParse(inputBet.text, out dbBet))
        {
            // sldchip is a string, so the balance is parsed here. A stake above it resets the
            // field to "0", while dbBet keeps the parsed value.
            if(dbBet > double.Parse(MasterController.Init.user.sldchip))
            {
                inputBet.text = "0";
                baseCtrl.popUp.Show("You Don't Have Enough Money", "Warning", false, null, null, null);
            }
            else
                inputBet.text = dbBet.ToString();
        }
        else
        {
            dbBet = 0;
            inputBet.text = "0";
        }
    }

    public void ClickArrNumber(int num)
    {
        choosenNumber = num;
        UIModule.GroupSetter(groupNumberChoose, true);
        // Places the picker 80 units to the right of the chosen slot's label.
        groupNumberChoose.transform.position = new Vector2(txtNumberChoose[num].transform.position.x + 80, txtNumberChoose[num].transform.position.y);
        MasterController.Init.PANEL_SOUND.ClickSound();
    }

    public void ClickNumber(int num)
    {
        // Each slot takes one digit. A slot with a nonzero digit refuses more until ClickClear
        // sets it back to "0". Example: "0" then 7 gives "7", and a second press shows the
        // warning.
        if(txtNumberChoose[choosenNumber].text.Length > 0 && txtNumberChoose[choosenNumber].text != "0")
        {
            baseCtrl.popUp.Show("INSERT NUMBER 0 - 9 ", "WARNING", false, null, null, null);
            return;
        }
        if (txtNumberChoose[choosenNumber].text == "0")
            txtNumberChoose[choosenNumber].text = num.ToString();
        else
            txtNumberChoose[choosenNumber].text = txtNumberChoose[choosenNumber].text + num.ToString();
        numberChoose[choosenNumber] = int.Parse(txtNumberChoose[choosenNumber].text);
    }

    public void ClickOkTyping()
    {
        UIModule.GroupSetter(groupNumberChoose, false);
    }

    public void ClickClear(int num)
    {
        // Stores num as the value while the label shows "0", so the two agree only when num is 0.
        numberChoose[choosenNumber] = num;
        txtNumberChoose[choosenNumber].text = "0";
    }

    public void ClickRandomNumber()
    {
        // Fills slots 2 to 5 only; slots 0, 1 and 6 keep their values.
        for (int i = 2; i < numberChoose.Length-1; i++)
        {
            numberChoose[i] = Random.Range(0, 10);
            txtNumberChoose[i].text = numberChoose[i].ToString();
        }
    }

    /// <summary>
    /// The popup does not stop the add, only dbBet &lt; 1 does.
    /// </summary>
    public void ClickBuyAgain()
    {
        if (double.Parse(inputBet.text) <= 0)
        {
            baseCtrl.popUp.Show("INSERT YOUR BET", "WARNING", false, null, null, null);
        }
        if (dbBet < 1)
            return;
        // Builds "0-" followed by slots 0 to 5 joined by '-'. Example: slots 1,2,3,4,5,6,9 give
        // "0-1-2-3-4-5-6".
        LotteryBet lb = new LotteryBet();
        lb.bet = dbBet;
        for (int i = 0; i < numberChoose.Length-1; i++)
        {
            if (i == 0)
            {
                lb.number += "0";
                lb.number += "-";
            }
            lb.number += numberChoose[i].ToString();
            if (i < numberChoose.Length - 2)
                lb.number += "-";
        }
        // The selection is not cleared here; ClickBuyTicket resets it afterwards.
        listBet.Add(lb);
    }
    public void ClickBuyTicket()
    {
        ClickBuyAgain();
        
        // Rows are rebuilt from listBet each time, so the list, not the rows, holds the bets.
        TicketItem[] items = containerTicketItem.GetComponentsInChildren<TicketItem>();
        for (int i = 0; i < items.Length; i++)
        {
            Destroy(items[i].gameObject);
        }

        for (int i = 0; i < listBet.Count; i++)
        {
            TicketItem ti = Instantiate(prefabTicketItem);
            ti.transform.parent = containerTicketItem.transform;
            ti.Setup(this, listBet[i]);
            ti.index = i;
        }
        // Clears the slots but keeps the stake for the next ticket. When the stake text is "0" the
        // slots stay as they are.
        if (inputBet.text != "0")
        {
        ResetNumberKeepBet();
        }
    }

    public void ClickBuyViewTicket()
    {
        CloseAllGroup();
        UIModule.GroupSetter(groupTicketPreview, true);
        TicketItem[] items = containerTicketItem.GetComponentsInChildren<TicketItem>();
        for (int i = 0; i < items.Length; i++)
        {
            Destroy(items[i].gameObject);
        }
        listTicketView.Clear();
        for (int i = 0; i < listBet.Count; i++)
        {
            TicketItem ti = Instantiate(prefabTicketItem);
            ti.transform.parent = containerTicketItem.transform;
            ti.Setup(this, listBet[i]);
            ti.index = i;
            listTicketView.Add(ti);
        }
        // The bool is set false before true, so the preview animation parameter always ends true.
        groupTicketPreview.GetComponent<Animator>().SetBool("mulai", false);
        groupTicketPreview.GetComponent<Animator>().SetBool("mulai", true);

    }

    public void ClearTicketItem()
    {
        TicketItem[] items = containerTicketItem.GetComponentsInChildren<TicketItem>();
        for (int i = 0; i < items.Length; i++)
        {
            items[i].ClickClose();
        }
    }

    public void ConfirmTicketBuy()
    {
        // With no collected bets, the current slots become the single bet, unless slot 0 still
        // reads "0".
        if(listBet.Count < 1)
        {
            if (txtNumberChoose[0].text == "0")
            {
                print("return=" + txtNumberChoose[0].text);
                return;
            }
            else
            print("tidak return=" + txtNumberChoose[0].text);
            if (double.Parse(inputBet.text) <= 0)
            {
                baseCtrl.popUp.Show("INSERT YOUR BET", "WARNING", false, null, null, null);
                return;
            }
            ClickBuyTicket();
        }
        // The sum of all stakes, not the last one, is compared with the balance. Example: stakes
        // 10 and 5 against a balance of 12 give 15 > 12, so nothing is sent.
        double dtotal = 0;
        for (int i = 0; i < listBet.Count; i++)
        {
            dtotal += listBet[i].bet;
        }
        // The balance check runs only when the stake field parses as a number.
        if (double.TryParse(inputBet.text, out dbBet))
        {
            if(dtotal > double.Parse(MasterController.Init.user.sldchip))
            {
                inputBet.text = "0";
                baseCtrl.popUp.Show("You Don't Have Enough Money", "Warning", false, null, null, null);
                return;
            }
        }
        string sNumber = string.Empty;
        string sBet = string.Empty;
        string sBetPrice = string.Empty;
        for (int i = 0; i < listBet.Count; i++)
        {
            // Bets go out as three '#'-joined lists in the same order, and the bet and price lists
            // are identical. Example: stakes 10 and 5 give "10#5".
            sNumber += listBet[i].number + "#";
            sBet += listBet[i].bet.ToString() + "#";
            sBetPrice += listBet[i].bet.ToString() + "#";
        }
        // Drops the trailing '#'. Skipped when listBet is empty.
        if (sNumber.Length > 0)
        {
            sNumber = sNumber.Remove(sNumber.Length - 1);
            sBet = sBet.Remove(sBet.Length - 1);
            sBetPrice = sBetPrice.Remove(sBetPrice.Length - 1);
        }
        print("PI->" + MasterController.Init.user.id + " BN->" + sNumber + " BA->" + sBet + " BP->" + sBetPrice);
        NetworkManager.Instance.PlayerBetLotteryAll(MasterController.Init.regId, MasterController.Init.gameId, MasterController.Init.user.id, sNumber, sBet, sBetPrice, FinishBetLottery, FailedBetLottery, FailedBetLottery);
        // Each row's ClickClose removes its bet from listBet and destroys the row, which empties
        // the basket right after the request is sent.
        ClearTicketItem();

        // LOADING stays true until FinishSaldo, FailedSaldo or FailedBetLottery clears it.
        StartCoroutine("ShowThankYouPayment");
        listTicketView.Clear();
        MasterController.Init.baseController.LOADING = true;
    }

    #region ShowThanksForPaymentUI
    IEnumerator ShowThankYouPayment()
    {
        UIModule.GroupSetter(groupThankYouPayment, true);
        groupThankYouPayment.alpha = 0;
        // Fades in over about one second, at one alpha unit per second.
        while (groupThankYouPayment.alpha < 1)
        {
            groupThankYouPayment.alpha += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator HideThankYouPayment()
    {
        // Waits for the fade-in to finish so a fast reply does not cut it short, then holds one
        // second before fading out.
        while (groupThankYouPayment.alpha < 1)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1);
        while (groupThankYouPayment.alpha > 0)
        {
            groupThankYouPayment.alpha -= Time.deltaTime;
            yield return null;
        }
        UIModule.GroupSetter(groupThankYouPayment, false);
    }
    #endregion

    public void CloseTicketItem(LotteryBet bet)
    {
        // Removes by reference, so a bet already removed is ignored.
        listBet.Remove(bet);
    }

    /// <summary>
    /// Also zeroes the stake field; ResetNumberKeepBet keeps it.
    /// </summary>
    private void ResetNumber()
    {
        for (int i = 0; i < numberChoose.Length; i++)
        {
            numberChoose[i] = 0;
            txtNumberChoose[i].text = "0";
            // txtNumberChoose needs at least seven labels, one per slot.
            inputBet.text = "0";
        }
    }
    private void ResetNumberKeepBet()
    {
        for (int i = 0; i < numberChoose.Length; i++)
        {
            numberChoose[i] = 0;
            txtNumberChoose[i].text = "0";
        }
    }

    public void CloseAllGroup()
    {
        UIModule.GroupSetter(groupTicketBet, false);
        UIModule.GroupSetter(groupTicketPreview, false);
        UIModule.GroupSetter(groupNumberChoose, false);
        UIModule.GroupSetter(groupThankYouPayment, false);
    }

    public void RemoveSelect()
    {
        bool isFound = false;
        int indexDelete =0;
        // The selected row is found by its sprite name; if several rows match, the last one is
        // removed. Rows after a match get index reduced by one. Example: with indices 0,1,2 and
        // row 1 selected, row 2 becomes 1.
        for (int i = 0; i < listTicketView.Count; i++)
        {
            if (listTicketView[i].GetComponent<Image>().sprite.name.Contains("ditekan"))
            {
                isFound = true;
                indexDelete = i;
                print("index=" + i);
            }
            else
            {
                if (isFound)
                {
                    listTicketView[i].index = listTicketView[i].index - 1;
                }
            }
            
        }
        if (isFound)
        {
            // The bet, its row object and its list entry are removed together so listBet and
            // listTicketView stay aligned.
            listBet.Remove(listTicketView[indexDelete].lotBet);
            Destroy(listTicketView[indexDelete].gameObject);
            listTicketView.RemoveAt(indexDelete);
            
        }
    }
    public void FinishBetLottery(string msg)
    {
        print("Bet Lottery Finish: " + msg);
        // The balance refresh runs alongside the fade-out, and FinishSaldo ends the loading state.
        StartCoroutine("HideThankYouPayment");
        UpdateSaldo();
    }
    public void FailedBetLottery(string msg)
    {
        print("Bet Lottery Failed: " + msg); 
        // Stops both fade coroutines so the panel can be hidden at once.
        StopAllCoroutines();
        UIModule.GroupSetter(groupThankYouPayment, false);
        MasterController.Init.baseController.LOADING = false;
        baseCtrl.popUp.Show(msg, "Failed");
    }

    #region SALDO
    public void FinishSaldo(string msg)
    {
        msg = Security.Instance.DecryptJSON(msg);
        // Expects at least one record and reads only the first.
        LLVUser[] user = JsonReader.Deserialize<LLVUser[]>(msg);
        print("Saldo Lottery Finish: " + msg);
        txtSaldo.text = user[0].sldchip;
        MasterController.Init.user.sldchip = user[0].sldchip;
        MasterController.Init.baseController.LOADING = false;
    }
    public void FailedSaldo(string msg)
    {
        print("Saldo Lottery Failed: " + msg);
        MasterController.Init.baseController.LOADING = false;
    }

    public void UpdateSaldo()
    {
        print("Update Saldo");
        NetworkManager.Instance.UpdateSaldo(MasterController.Init.user.id, FinishSaldo, FailedSaldo, FailedSaldo);
    }
    #endregion
}
