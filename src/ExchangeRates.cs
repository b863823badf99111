/// <summary>
/// Carries one record's fields as strings, all null until assigned.
/// </summary>
public class ExchangeRates {
    public string id;
    public string tgl;
    public string adminid;
    public string buyrates;
    public string sellrates;
	
	public ExchangeRates() {}
}
