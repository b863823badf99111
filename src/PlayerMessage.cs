/// <summary>
/// Holds one record's string fields, all null until assigned, with no logic.
/// </summary>
public class PlayerMessage {
    public string id;
    public string tgl;
    public string keterangan;
    public string sdhbaca;
    public string ketreply;

	public PlayerMessage() {}
}
