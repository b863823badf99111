/*
 * One row in the draw history. Setup fills the number and date from the record and resets the
 * row's transform under its new parent. ClickHistory either warns that there is no video or fills
 * the shared video popup and shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TicketHistoryTicketController : MonoBehaviour {

    private RectTransform rect;
    public TicketHistoryController ctrl;
    public Text txtNumber;
    public Text txtDate;
    public string urlHistory;
    public Text txtSesi;
    public Button camera;
    private LotteryDisplay bet;

    void Start()
    {

    }

    public void Setup(TicketHistoryController c, LotteryDisplay lb)
    {
        rect = GetComponent<RectTransform>();
        ctrl = c;
        bet = lb;
        txtNumber.text = bet.betnilai;
        txtDate.text = bet.tgltrans;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        transform.position = Vector3.zero;
        rect.anchoredPosition3D = Vector3.zero;
    }

    void Update()
    {
    }

    public void ClickHistory()
    {
        // The parent disables the camera button when the record has no scurl, so interactable here
        // means the row has a video.
        if(!camera.interactable)
        {
            MasterController.Init.baseController.popUp.Show("No Video In " + txtDate.text, "Warning", false, null, null, null);
            return;
        }
        MasterController.Init.baseController._popOpVideo.txtMessage.text = "Do You Want Watch Video In " + txtDate.text + " ?";
        MasterController.Init.baseController._popOpVideo.Url = urlHistory;
        MasterController.Init.baseController._popOpVideo.Show(true);
    }
}
