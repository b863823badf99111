/// <summary>
/// Holds string fields plus a bool isAktif that defaults to false; the strings start null.
/// </summary>
public class LotteryRegional {
    public string id;
    public string regional;
    public string closebettime;
    public string revealbettime;
    public string lotteaktifid;
    public bool   isAktif;

	public LotteryRegional() {}
}
