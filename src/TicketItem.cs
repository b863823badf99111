/*
 * One bet row in the ticket preview. Setup shows the bet, and ClickClose removes the bet from the
 * controller's listBet and destroys the row. ClickPilihan marks this row as selected for
 * TicketBetController.RemoveSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class TicketItem : MonoBehaviour {

    /// <summary>
    /// Position in listTicketView. ClickPilihan matches rows by this value, not by list position.
    /// </summary>
    public int index;
    private RectTransform rect;
    public TicketBetController ctrl;
    public Text txtNumber;
    public Text txtBet;
    public Text txtPrice;
    public LotteryBet lotBet;
    public Sprite[] sprTekan;
    void Start()
    {

    }

    public void Setup(TicketBetController c, LotteryBet bet)
    {
        rect = GetComponent<RectTransform>();
        ctrl = c;
        // Drops the fixed "0-" prefix and the first two chosen digits, leaving the four that
        // ClickRandomNumber fills. Example: "0-1-2-3-4-5-6" shows "3-4-5-6".
        txtNumber.text = bet.number.Remove(0, 6);
        txtBet.text = bet.bet.ToString();
        // Bet and price both show the same stake value.
        txtPrice.text = bet.bet.ToString();
        lotBet = bet;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        transform.position = Vector3.zero;
        rect.anchoredPosition3D = Vector3.zero;
    }

    public void ClickClose()
    {
        ctrl.CloseTicketItem(lotBet);
        Destroy(gameObject);
    }

    public void ClickPilihan()
    {
        for (int i = 0; i < MasterController.Init.TICKET_BET_CONTROLLER.listTicketView.Count; i++)
        {
            if(index == MasterController.Init.TICKET_BET_CONTROLLER.listTicketView[i].index)
            {
                // sprTekan[1] marks the selected row, and RemoveSelect finds that row by sprite
                // name. Every other row gets sprTekan[0], so only rows whose index matches stay
                // marked.
                MasterController.Init.TICKET_BET_CONTROLLER.listTicketView[i].GetComponent<Image>().sprite = sprTekan[1];
            }
            else
            {
                MasterController.Init.TICKET_BET_CONTROLLER.listTicketView[i].GetComponent<Image>().sprite = sprTekan[0];
            }
        }
    }

    void Update()
    {

    }
}
