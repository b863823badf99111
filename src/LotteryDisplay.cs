/// <summary>
/// Holds one record's fields as strings, including amount-like ones such as betamount and total,
/// with no logic; each starts null.
/// </summary>
public class LotteryDisplay {
    public string id;
    public string lotteid;
    public string tgltrans;
    public string regional;
    public string gamename;
    public string betnilai;
    public string betamount;
    public string betpay;
    public string diskon;    public string total;
    public string betshio;
    public string hasil;
    public string scurl;

	public LotteryDisplay() {}
}
