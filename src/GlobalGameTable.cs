/// <summary>
/// Holds one record as public string fields without logic; even total, timer and maxplayer stay
/// text, and all start null.
/// </summary>
public class GlobalGameTable {
    public string id;
    public string macid;
    public string macname;
    public string tgltrans;
    public string hasil;
    public string total;
    public string startbet;
    public string timer;
    public string timerinput;
    public string betkecil;
    public string betbesar;
    public string aktif;
    public string maxplayer;
    public string admmonid;
	
    public GlobalGameTable() {}
}
