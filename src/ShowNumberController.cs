/*
 * Shows drawn lottery balls on numbered labels and keeps a session caption in step with the
 * current transaction id. Update polls two shared singletons every frame. A changed transId clears
 * the first seven labels. A flagged socket message of the draw type fills those labels and, on the
 * first such message, opens the draw view. CheckBall and CheckBallLast ask the network layer for
 * results; their callbacks fill labels 7 to 10, or the labels for the parts of the latest draw
 * record.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using JsonFx.Json;
public class ShowNumberController : MonoBehaviour
{
   public Image[] imgNumber;
   public Sprite[] sprNumber;
   public int[] intNumber = new int[7];
   public Text txtSesion;
   /// <summary>
   /// Set true in Start and false by the first draw message, so a socket message opens the draw
   /// view at most once in this component's life.
   /// </summary>
   private bool AwalLoading;

   IEnumerator Start()
   {
       AwalLoading = true;
       // This loop only waits for a logged-in user and nothing follows it, so AwalLoading is
       // already true while it waits.
       while(MasterController.Init.user == null)
       {
           yield return null;
       }
   }

   void Update()
   {
       // The caption holds "Session Id " plus the id, so stripping the prefix gives the shown id
       // to compare with. The block runs once per new id, not every frame.
       if(MasterController.Init.transId != string.Empty &&
	  txtSesion.text.Replace("Session Id ",string.Empty) != MasterController.Init.transId)
       {
           print("masuk sini");
           txtSesion.text = "Session Id " + MasterController.Init.transId;
           for (int i = 0; i < intNumber.Length; i++)
           {
               imgNumber[i].GetComponentInChildren<Text>().text = "0";
           }
       }
       if (WebsocketManager.Init.receiver != null && WebsocketManager.Init.receiver.update)
       {
	       // The flag is cleared first so each message is handled in one frame only.
	       WebsocketManager.Init.receiver.update = false;
	       string[] sNumber = WebsocketManager.Init.receiver.content.Split('-');
           string sBalls = string.Empty;
           MasterController.Init.baseController.GetComponent<LoginRegisterController>().CekIdTrans();
	       if (WebsocketManager.Init.receiver.tipe == "ADMPROCRESLOTTE")
	       {
	           // Content needs at least seven '-' parts or sNumber[i] throws, and int.Parse throws
	           // on any non-numeric part. Example: "1-0-3-0-0-0-0" builds sBalls "1  0  3  0  0  0
	           // 0  ".
	           for (int i = 0; i < intNumber.Length; i++)
	           {
                   print("i=" + i + " arrnumber="+ sNumber.Length);
                   intNumber[i] = int.Parse(sNumber[i]);
                   sBalls = sBalls + sNumber[i];
                   sBalls = sBalls + "  ";
                   if(sNumber[i] == "0")
                   {
                       imgNumber[i].GetComponentInChildren<Text>().text = "0";
                   }
                   else
                   {
                       imgNumber[i].GetComponentInChildren<Text>().text = intNumber[i].ToString();
                   }
               }
               print("LALALLLLLAAAAAAAAAAAAA");
               if (AwalLoading)
               {

                   print("MASUK SINIIIIIIII");
                   AwalLoading = false;
                   MasterController.Init.baseController.OpenShowNumber();
                   MasterController.Init.baseController.CekUiAktif();
                   MasterController.Init.baseController.ticketBetCtrl.ClickDrawing();
               }
                // Each ball is one digit and an undrawn ball reads "0": the zeros are dropped, a
                // drawn 0 with them.
                MasterController.Init.baseController.SetAndroidNotification("Ball " + sBalls.Replace("0", string.Empty));
           }
       }
   }

    public void CheckBall()
    {
        NetworkManager.Instance.ResultCalculationOfNumber(Finish, Failed, Null);
    }
    public void CheckBallLast()
    {
        NetworkManager.Instance.LaporanAngkaTerakhirYangkeluar(FinishShow,Failed, Null);
    }
    public void Finish(string msg)
    {
        // msg must hold at least four characters, one per label, and imgNumber needs at least
        // eleven entries.
        print(" finish BALLL =" + msg[3].ToString());
        imgNumber[7].GetComponentInChildren<Text>().text = msg[0].ToString();
        imgNumber[8].GetComponentInChildren<Text>().text = msg[1].ToString();
        imgNumber[9].GetComponentInChildren<Text>().text = msg[2].ToString();
        imgNumber[10].GetComponentInChildren<Text>().text = msg[3].ToString();
    }
    public void FinishShow(string msg)
    {
   		msg = Security.Instance.DecryptJSON(msg);
        print("Bola Yang keluar=" + msg);
        LotteryDisplay[] ld = JsonReader.Deserialize<LotteryDisplay[]>(msg);
        if (ld.Length == 0)
            return;
        // Only the first record is shown, and one label is written per '-' part of hasil.
        string[] sBall = ld[0].hasil.Split('-');

        txtSesion.text = "Session Id " + ld[0].id;
        MasterController.Init.lastId = ld[0].id;
        for (int i = 0; i < sBall.Length; i++)
        {
            imgNumber[i].GetComponentInChildren<Text>().text = sBall[i];
        }
        MasterController.Init.baseController.OpenShowNumber();
        MasterController.Init.baseController.CekUiAktif();
        MasterController.Init.baseController.ticketBetCtrl.ClickDrawing();
    }
    public void Failed(string msg)
    {
        print("failed BALLL =" + msg);
    }
    public void Null(string msg)
    {
        print(" null BALLL =" + msg);
    }
}
