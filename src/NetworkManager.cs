/*
 * Wraps each server operation as one method that builds a form through NetworkMod.AddForm, pairs
 * it with NetworkMod.MyHostGamesAddr plus one of three script names, and hands it to
 * NetworkMod.Request with the loading flag on. Every form starts with an M field whose value
 * differs per method, followed by the method's arguments under short keys. Some arguments go
 * through Security.Instance.Encrypt first and others are sent as given. Nothing is sent here:
 * requests only join NetworkMod's queue, run one at a time in call order, and answer later through
 * the Finish, Failed or Null callback.
 */
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
	/// <summary>
	/// Set only by the Instance getter, which creates a GameObject on first use; that object is not
	/// kept across scene loads, so after a scene change Unity's null check on the destroyed object
	/// makes the next access build a new one.
	/// </summary>
	protected static NetworkManager instance;

	public static NetworkManager Instance
	{
		get
		{
			if (instance == null) 
			{
				instance = new GameObject(" Network Manager").AddComponent<NetworkManager>();
			}
			
			return instance;
		}
	}

    /// <summary>
    /// Script names appended to MyHostGamesAddr; PHPAdmin is used only by LoginAdmin, PHPLottery by
    /// every call from ListRegionalLottery onward, and the rest use PHPPlayer.
    /// </summary>
    public string PHPPlayer = "player.php";
    public string PHPAdmin = "adminlotte.php";
    public string PHPLottery = "lotte.php";

    /// <summary>
    /// None of the keys used in this class are TT, NO, CT or P, so AddForm adds every value exactly
    /// as built here, with no URI escaping or minus restoring. This call sends only the M field.
    /// </summary>
    public void ServerReturn(NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer,NetworkMod.Instance.AddForm("M->SER"));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    /// <summary>
    /// Same shape as ServerReturn with another M value; the reply reaches Finish URI-decoded unless
    /// NetworkMod classifies it as an error or as an empty or markup reply.
    /// </summary>
    public void ServerVersion(NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->SEV"));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    /// <summary>
    /// Calling several of these in a row does not send them together: each is queued, and the next
    /// starts only after the previous reply has been handled.
    /// </summary>
    public void DownloadLink(NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->DLL"));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    /// <summary>
    /// Argument-free as well, so the form carries no player data at all.
    /// </summary>
    public void VIPRegister(NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->VIPR"));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void LoadPlayer(string ID, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // ID is sent unencrypted; a null ID concatenates to "ID->", which AddForm splits into a
        // key and an empty value, so the server receives an empty field.
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->LPL", "ID->"+ID));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void LoginPlayer(string UP, string PW, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // Both credentials are encrypted before being put in the form; reassigning the parameters
        // does not touch the caller's strings.
        UP = Security.Instance.Encrypt(UP);
        PW = Security.Instance.Encrypt(PW);
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->LOP", "UP->" + UP, "PW->" + PW));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void LogoutPlayer(string UP, string PW, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        UP = Security.Instance.Encrypt(UP);
        PW = Security.Instance.Encrypt(PW);
        // Sends the same encrypted UP and PW fields as LoginPlayer, differing only in the M value.
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->LTP", "UP->" + UP, "PW->" + PW));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void RegisterPlayer(string UP, string PW, string EM, string RU, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        UP = Security.Instance.Encrypt(UP);
        PW = Security.Instance.Encrypt(PW);
        // RU is the one field left unencrypted, added after UP, PW and EM.
        EM = Security.Instance.Encrypt(EM);
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->RPL", "UP->"+UP, "PW->"+PW, "EM->"+EM,"RU->"+RU));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void PlayerResetPassword(string EM, string PW, string CPW, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        EM = Security.Instance.Encrypt(EM);
        PW = Security.Instance.Encrypt(PW);
        // All three values are encrypted and sent; PW and CPW are not compared before sending.
        CPW = Security.Instance.Encrypt(CPW);
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->PRP","EM->"+EM, "PW->"+PW, "CPW->"+CPW));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void ModifyPlayerProfile(string UP, string PW, string RN, string AV, string SE, string AG, string CI, string PR, string CO, string BB, string SB, string BFA, string SFA, string BAN, string SAN, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        UP = Security.Instance.Encrypt(UP);
        PW = Security.Instance.Encrypt(PW);
        RN = Security.Instance.Encrypt(RN);
        BB = Security.Instance.Encrypt(BB);
        SB = Security.Instance.Encrypt(SB);
        BFA = Security.Instance.Encrypt(BFA);
        SFA = Security.Instance.Encrypt(SFA);
        BAN = Security.Instance.Encrypt(BAN);
        // Nine of the fifteen arguments are encrypted; AV, SE, AG, CI, PR and CO are added as
        // given, so the form holds sixteen fields counting M.
        SAN = Security.Instance.Encrypt(SAN);
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->MPP", "UP->"+UP, "PW->"+PW, "RN->"+RN, "AV->"+AV,"SE->"+SE, "AG->"+AG, "CI->"+CI,"PR->"+PR,"CO->"+CO, "BB->"+BB,"SB->"+SB,"BFA->"+BFA,"SFA->"+SFA, "BAN->"+BAN, "SAN->"+SAN));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void ModifyPlayerUserAccount(string UP, string OPW, string PW, string CPW, string RN, string SE, string AG, string CO, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        UP = Security.Instance.Encrypt(UP);
        OPW = Security.Instance.Encrypt(OPW);
        PW = Security.Instance.Encrypt(PW);
        CPW = Security.Instance.Encrypt(CPW);
        // UP, OPW, PW, CPW and RN are encrypted, while SE, AG and CO go in plain; all three
        // password values travel in one request.
        RN = Security.Instance.Encrypt(RN);
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->MPU", "UP->" + UP, "OPW->"+OPW, "PW->" + PW, "CPW->"+CPW,"RN->"+RN, "SE->"+SE, "AG->"+AG, "CO->"+CO));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void ModifyPlayerAvatar(string UP, string AV, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // Writes the avatar value to the Unity console on every call; unlike ModifyPlayerProfile,
        // UP is sent here without encryption.
        print("avatar index="+AV);
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->MPA", "UP->" + UP, "AV->" + AV));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void DisplayRunText(NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // Argument-free request to the player script.
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->DRT"));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void SendChatMessage(string ID, string KE, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        ID = Security.Instance.Encrypt(ID);
        // Both ID and KE are encrypted here, whereas LoadPlayer sends ID in plain, so callers pass
        // the raw ID and each method decides its encoding.
        KE = Security.Instance.Encrypt(KE);
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->SCM", "ID->" + ID,"KE->"+KE));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void ReadChatMessage(string ID, string IM, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        ID = Security.Instance.Encrypt(ID);
        // ID and IM are both encrypted before sending.
        IM = Security.Instance.Encrypt(IM);
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->RCM", "ID->" + ID,"IM->"+IM));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void ListChatMessage(string ID, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // Only ID is sent, encrypted, under the same key that CheckNewMessage uses.
        ID = Security.Instance.Encrypt(ID);
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->LCM", "ID->" + ID));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void CheckNewMessage(string ID, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        ID = Security.Instance.Encrypt(ID);
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->CNM", "ID->" + ID));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void LoginAdmin(string AM, string PW, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        AM = Security.Instance.Encrypt(AM);
        PW = Security.Instance.Encrypt(PW);
        // The admin script is reached through MyHostGamesAddr, so its URL is the games directory
        // plus adminlotte.php; AM and PW are encrypted first.
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPAdmin, NetworkMod.Instance.AddForm("M->LOA", "AM->" + AM, "PW->" + PW));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void ResultCalculationOfNumber(NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // Argument-free and posted to the player script, as is TampilkanInformasiPerhitungan
        // below.
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->RCON"));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void TampilkanInformasiPerhitungan(NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPPlayer, NetworkMod.Instance.AddForm("M->MINF"));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void ListRegionalLottery(NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // First of the calls sent to the lottery script; it carries only the M field.
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPLottery, NetworkMod.Instance.AddForm("M->LRL"));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void DisplayActiveLottery(string RI, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // RI is sent as given, without encryption.
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPLottery, NetworkMod.Instance.AddForm("M->DAL", "RI->"+RI));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void PlayerBetLotteryAll(string RI, string GI, string PI, string BN, string BA, string BP, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        RI = Security.Instance.Encrypt(RI);
        GI = Security.Instance.Encrypt(GI);
        PI = Security.Instance.Encrypt(PI);
        BN = Security.Instance.Encrypt(BN);
        BA = Security.Instance.Encrypt(BA);
        BP = Security.Instance.Encrypt(BP);
        // All six values are encrypted before the form is built; the form is one AddForm call
        // split over two lines, with fields in the order listed.
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPLottery, NetworkMod.Instance.AddForm("M->PBLA", "RI->" + RI, "GI->" + GI, "PI->" + PI,
            "BN->" + BN, "BA->"+ BA, "BP->" + BP));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void DisplayPlayerBet(string RI, string PI, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // RI and PI are sent unencrypted.
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPLottery, NetworkMod.Instance.AddForm("M->DPB", "RI->"+RI, "PI->"+PI));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void PlayerCheckKemenangan(string PI, string ID, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // Logs the ID to the Unity console on every call; PI and ID are both sent in plain.
        print("ID="+ID);
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPLottery, NetworkMod.Instance.AddForm("M->PCKL",  "PI->" + PI,  "ID->" + ID));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void LaporanAngka(string RI, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // RI goes in plain, as in DisplayActiveLottery.
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPLottery, NetworkMod.Instance.AddForm("M->LAYK", "RI->" + RI));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void PlaybackVideo(NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // PlaybackVideo, PlayYoutube and LaporanAngkaTerakhirYangkeluar below all post only their
        // M value to the lottery script.
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPLottery, NetworkMod.Instance.AddForm("M->PBV"));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void PlayYoutube(NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPLottery, NetworkMod.Instance.AddForm("M->PYT"));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void LaporanAngkaTerakhirYangkeluar(NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPLottery, NetworkMod.Instance.AddForm("M->LATYK"));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }

    public void UpdateSaldo(string ID, NetworkMod.OnSuccessRequest Finish, NetworkMod.OnFailedRequest Failed, NetworkMod.OnNullValueReturn Null)
    {
        // ID is sent unencrypted to the lottery script, unlike the encrypted ID of the chat calls.
        ModWWW wwwRequest = new ModWWW(NetworkMod.Instance.MyHostGamesAddr + PHPLottery, NetworkMod.Instance.AddForm("M->GSC", "ID->" + ID));
        NetworkMod.Instance.Request(wwwRequest, Finish, Failed, Null);
    }
}
