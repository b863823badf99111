/*
 * One placed-bet row. Setup fills the numbers with '#' turned into '-', plus the stake, date and
 * session id, and resets the transform under its parent. ClickMe plays a click and hands the
 * record to the controller to show enlarged.
 */
using UnityEngine;
using UnityEngine.UI;

public class TicketViewTicketController : MonoBehaviour {
    private RectTransform rect;
    public TicketViewController ctrl;
    public Text txtNumber;
    public Text txtBet;
    public Text txtTanggal;
    public Text txtSesi;

    private LotteryDisplay bet;
    void Start()
    {

    }

    public void Setup(TicketViewController c, LotteryDisplay lb)
    {
        rect = GetComponent<RectTransform>();
        ctrl = c;
        bet = lb;
        txtNumber.text = bet.betnilai.Replace("#","-");
        txtBet.text = bet.betamount;
        txtTanggal.text = bet.tgltrans;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        transform.position = Vector3.zero;
        rect.anchoredPosition3D = Vector3.zero;
        txtSesi.text = "Session Id " + lb.lotteid;
    }

    public void ClickMe()
    {
        // ctrl and bet come from Setup, which must run before a click.
        MasterController.Init.PANEL_SOUND.ClickSound();
        ctrl.ClickTicket(bet);
    }

    void Update()
    {

    }
}
