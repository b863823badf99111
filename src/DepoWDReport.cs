/// <summary>
/// Holds one record as plain public string fields with no logic, and every field starts null.
/// </summary>
public class DepoWDReport {
    public string id;
    public string tgl;
    public string bank;
    public string bankaccname;
    public string bankaccno;
    public string uangdepo;
    public string uangwd;
    public string ket;

	public DepoWDReport() {}
}
