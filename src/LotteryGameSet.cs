/// <summary>
/// Holds one record's settings as strings, so minbet and maxbet need parsing before any comparison.
/// </summary>
public class LotteryGameSet {
    public string id;
    public string regid;    public string gamename;
    public string minbet;
    public string maxbet;
    public string disc;    public string payxtimewin;
    public string includecap;
    public string ket;

	public LotteryGameSet() {}
}
