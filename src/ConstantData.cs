/// <summary>
/// Holds the type strings for bet, clear-bet and send-win messages.
/// </summary>
public class ConstantData : UnityEngine.MonoBehaviour
{
	public const string TIPE_BET = "BET";
	public const string TIPE_CLEAR = "CLEAR_BET";
	public const string TIPE_SEND_WIN = "SEND_WIN";
}
