/// <summary>
/// Holds an int id, a string number and a double bet, with no logic.
/// </summary>
public class LotteryBet {
    public int       id;
    public string number;    public double    bet;

	public LotteryBet() {}
}
