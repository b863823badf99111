/*
 * Checks the ticket panel after logging in with the default account, whose balance is 1000. It
 * covers picking digits and a stake, then the ticket rows, then buying and the my-tickets list.
 * Pick and AddTwo build tickets through the same commands a player uses. Bet and Rows look the
 * controller and its rows up on every access, so they follow rows being added and removed.
 * Purchases are checked against the bets the server stores. One test lowers the server's stored
 * balance so that the server refuses what the client allowed.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 6 to 9: picking digits and a stake, the ticket rows, buying and my tickets.
public class TicketTests : SceneTest
{
    TicketBetController Bet { get { return Find<TicketBetController>(); } }

    /// <summary>
    /// Rows are found again on each access; GetComponentsInChildren returns them in hierarchy
    /// order, so Rows[0] is the first row.
    /// </summary>
    static TicketItem[] Rows { get { return Find<TicketBetController>().containerTicketItem.GetComponentsInChildren<TicketItem>(); } }

    // Digits in slots 0 and 1, then random digits in slots 2 to 5, and a stake.
    static void Pick(int first, int second, string stake)
    {
        // ClickOkTyping closes the number picker before the random digits and the stake are set,
        // and slot 6 is left as it is.
        Do("TicketBetController.ClickArrNumber 0", "TicketBetController.ClickNumber " + first,
            "TicketBetController.ClickArrNumber 1", "TicketBetController.ClickNumber " + second, "TicketBetController.ClickOkTyping",
            "TicketBetController.ClickRandomNumber", "type TicketBetController.inputBet " + stake, "TicketBetController.EndInputBet");
    }

    static void AddTwo(string firstStake, string secondStake)
    {
        // Each ClickBuyTicket turns the current pick into one row; the digits reset while the
        // stake is kept.
        Pick(1, 2, firstStake);
        Do("TicketBetController.ClickBuyTicket");
        Pick(3, 4, secondStake);
        Do("TicketBetController.ClickBuyTicket");
    }

    [Fact]
    public void DigitsAndStakeArePickedWithTheirChecks()
    {
        Login();
        // Opening slot 3 shows the number picker and plays the bet click clip.
        Do("TicketBetController.ClickArrNumber 3");
        Assert.Equal(1, Bet.groupNumberChoose.alpha);
        Assert.Equal("bet click", AudioManager.init.sfxSource.lastPlayed.name);
        Do("TicketBetController.ClickNumber 4");
        Assert.Equal("4", Bet.txtNumberChoose[3].text);
        // A slot holds one digit: a second digit is refused with a dialog and the first one stays.
        Do("TicketBetController.ClickNumber 5");
        Assert.Equal("4", Bet.txtNumberChoose[3].text);
        Assert.Equal("INSERT NUMBER 0 - 9 ", PopUp.txtIsi.text);
        Do("TicketBetController.ClickClear 0");
        Assert.Equal("0", Bet.txtNumberChoose[3].text);
        Do("TicketBetController.ClickOkTyping");
        Assert.Equal(0, Bet.groupNumberChoose.alpha);

        // Random digits fill slots 2 to 5 with values 0 to 9 and leave the digit picked for slot 0
        // as it was.
        Do("TicketBetController.ClickArrNumber 0", "TicketBetController.ClickNumber 9", "TicketBetController.ClickRandomNumber");
        Assert.Equal("9", Bet.txtNumberChoose[0].text);
        Assert.All(Bet.txtNumberChoose.Skip(2).Take(4), t => Assert.InRange(int.Parse(t.text), 0, 9));
        Assert.Equal("0", Bet.txtNumberChoose[6].text);

        // A stake above the 1000 balance is refused with a dialog and the input is reset to "0".
        Do("type TicketBetController.inputBet 2000", "TicketBetController.EndInputBet");
        Assert.Equal("0", Bet.inputBet.text);
        Assert.Equal("You Don't Have Enough Money", PopUp.txtIsi.text);
        // InputBet leaves non-numeric text in place while typing, and EndInputBet then resets it
        // to "0".
        Do("type TicketBetController.inputBet ten", "TicketBetController.InputBet");
        Assert.Equal("ten", Bet.inputBet.text);
        Do("TicketBetController.EndInputBet");
        Assert.Equal("0", Bet.inputBet.text);
        // A numeric stake within the balance survives both calls.
        Do("type TicketBetController.inputBet 25", "TicketBetController.InputBet", "TicketBetController.EndInputBet");
        Assert.Equal("25", Bet.inputBet.text);
    }

    [Fact]
    public void RowsAreBuiltPreviewedSelectedAndRemoved()
    {
        Login();
        Pick(1, 2, "10");
        // The random digits are read before the buy, because the row shows slots 2 to 5 joined by
        // dashes.
        string random = string.Join("-", Bet.txtNumberChoose.Skip(2).Take(4).Select(t => t.text));
        Do("TicketBetController.ClickBuyTicket");
        Assert.Equal(random, Rows.Single().txtNumber.text);
        Assert.Equal("10", Rows.Single().txtBet.text);
        Assert.Equal("0", Bet.txtNumberChoose[0].text);
        Assert.Equal("10", Bet.inputBet.text);
        Pick(3, 4, "20");
        Do("TicketBetController.ClickBuyTicket", "TicketBetController.ClickBuyViewTicket");
        Assert.Equal(1, Bet.groupTicketPreview.alpha);
        Assert.Equal(new[] { "10", "20" }, Rows.Select(r => r.txtBet.text));
        // The preview lists both rows in the order they were added, with one listTicketView entry
        // per row.
        Assert.Equal(2, Bet.listTicketView.Count);

        // With none selected nothing is removed; the selected row goes.
        Do("TicketBetController.RemoveSelect");
        Assert.Equal(2, Rows.Length);
        // TicketItem#0 is the first row. Selecting it puts "ditekan" in its sprite's name, and the
        // other row keeps its own sprite.
        Do("TicketItem#0.ClickPilihan");
        Assert.Contains("ditekan", Rows[0].GetComponent<Image>().sprite.name);
        Assert.DoesNotContain("ditekan", Rows[1].GetComponent<Image>().sprite.name);
        Do("TicketBetController.RemoveSelect");
        Assert.Equal("20", Rows.Single().txtBet.text);
        // ClickClose removes its own row without a selection, and reopening the preview afterwards
        // builds no rows.
        Do("TicketItem#0.ClickClose");
        Assert.Empty(Rows);
        Do("TicketBetController.ClickBuyViewTicket");
        Assert.Empty(Rows);
    }

    [Fact]
    public void AFractionalStakeAddsATicketAndBuysOne()
    {
        Login();
        // A fractional stake is kept as typed, both in the row and in the amount sent to the
        // server.
        Pick(5, 6, "2.5");
        Do("TicketBetController.ClickBuyTicket");
        Assert.Equal("2.5", Rows.Single().txtBet.text);
        // Bought with no ticket rows saved.
        Do("TicketBetController.ClearTicketItem");
        Pick(5, 6, "2.5");
        // With no rows saved, the confirm buys the ticket currently picked, so exactly one bet is
        // stored.
        Do("TicketBetController.ConfirmTicketBuy");
        Assert.Equal("2.5", (string)server.state["bets"].Single()["betamount"]);
    }

    [Fact]
    public void BuyingSendsEveryTicketAndRefreshesTheBalance()
    {
        Login();
        // Each 600 stake passes the check on its own, but together they exceed the 1000 balance.
        // The confirm therefore refuses, and no bet reaches the server.
        AddTwo("600", "600");
        Do("TicketBetController.ConfirmTicketBuy");
        Assert.Equal("You Don't Have Enough Money", PopUp.txtIsi.text);
        Assert.Empty(server.state["bets"]);

        Do("TicketBetController.ClearTicketItem");
        AddTwo("10", "15");
        // One bet per row is sent, in order. After the server replies the balance shown and stored
        // drops by 10 + 15 = 25, from 1000 to 975.
        Do("TicketBetController.ConfirmTicketBuy");
        JToken[] bets = server.state["bets"].ToArray();
        Assert.Equal(new[] { "10", "15" }, bets.Select(b => (string)b["betamount"]));
        // Each stored number begins with 0 and the two picked digits, followed by the random ones.
        Assert.StartsWith("0-1-2-", (string)bets[0]["betnilai"]);
        Assert.StartsWith("0-3-4-", (string)bets[1]["betnilai"]);
        // The thank-you group is visible right after the buy and hidden again after the 3.5 second
        // wait.
        Assert.InRange(Bet.groupThankYouPayment.alpha, 0.01f, 1f);
        Assert.Empty(Rows);
        Assert.Equal("975", Bet.txtSaldo.text);
        Assert.Equal("975", Master.user.sldchip);
        Assert.False(Find<BaseGameGroupController>().LOADING);
        Do("wait 3.5");
        Assert.Equal(0, Bet.groupThankYouPayment.alpha);
    }

    [Fact]
    public void AFailedPurchaseOrBalanceRefreshEndsTheLoadingState()
    {
        Login();
        // The balance was spent elsewhere: the client's check passes and the server refuses.
        server.state["players"][0]["sldchip"] = "5";
        Pick(1, 2, "10");
        // The wait lets the refusal arrive. The failure must show the server's message, skip the
        // thank-you group and clear LOADING.
        Do("TicketBetController.ConfirmTicketBuy", "wait 1.5");
        Assert.Empty(server.state["bets"]);
        Assert.Equal("Failed", PopUp.txtHead.text);
        Assert.Equal("Bet Failed: not enough balance", PopUp.txtIsi.text);
        Assert.Equal(0, Bet.groupThankYouPayment.alpha);
        BaseGameGroupController baseCtrl = Find<BaseGameGroupController>();
        Assert.False(baseCtrl.LOADING);

        // LOADING is set by hand so the check sees UpdateSaldo's failure path clear it when the
        // server cannot be reached.
        baseCtrl.LOADING = true;
        DoUnreachable("TicketBetController.UpdateSaldo");
        Assert.False(baseCtrl.LOADING);
    }

    [Fact]
    public void MyTicketsListsTheBetsAndEnlargesOne()
    {
        Login();
        AddTwo("10", "15");
        Do("TicketBetController.ConfirmTicketBuy", "TicketViewController.OpenTicketView");
        TicketViewController view = Find<TicketViewController>();
        Assert.Equal(1, view.groupTicketView.alpha);
        // Opening the list sets aktif to "Tiket", the value CekUiAktif uses to turn this panel
        // back.
        Assert.Equal("Tiket", Master.aktif);
        Assert.False(view.loading.activeSelf);
        TicketViewTicketController[] rows = view.content.GetComponentsInChildren<TicketViewTicketController>();
        Assert.Equal(new[] { "10", "15" }, rows.Select(r => r.txtBet.text));
        // Both bets were made in the same session, so every row shows the same session id.
        Assert.All(rows, r => Assert.Equal("Session Id 1002", r.txtSesi.text));
        Assert.Equal((string)server.state["bets"][1]["betnilai"], rows[1].txtNumber.text);

        Do("TicketViewTicketController#2.ClickMe");
        Assert.Equal(1, view.groupBigTicket.alpha);
        // The enlarged ticket shows the same number as the second row.
        Assert.Equal(rows[1].txtNumber.text, view.bigTicket.txtNumber.text);
        // A click with no target closes the enlarged ticket.
        Do("click");
        Assert.Equal(0, view.groupBigTicket.alpha);
    }
}
