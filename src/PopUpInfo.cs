/*
 * A configurable popup. Setup picks its layout from a mode, labels the buttons, stores one
 * callback that receives the pressed button's index, shows the group and plays a sound.
 * ClickButton sends each press either to that callback or to ClosePopUp.
 */
using UnityEngine;

using UnityEngine.UI;

public class PopUpInfo : MonoBehaviour 
{
    public delegate void OnClickButton(int i);
    public int mode;
    public CanvasGroup group;
    public Text txtHead;
    public Text txtInfo;
    /// <summary>
    /// Needs at least three entries: index 0 is the single-button layout, and 1 and 2 are the
    /// two-button layout.
    /// </summary>
    public Button[] button;
    public OnClickButton clickButt;

	// Use this for initialization
	void Start () 
    {
	
	}

    public void Setup(int m, string info, string head = "info", string[] butt = null, OnClickButton buttFunc = null)
    {
        mode = m;

        // Mode 0 gives one button and any other value gives two. A non-null butt must hold one
        // label for mode 0 and two otherwise, e.g. {"Buy","Cancel"} labels buttons 1 and 2.
        if (mode == 0)
        {
            button[0].gameObject.SetActive(true);
            if (butt == null)
            {
                button[0].GetComponentInChildren<Text>().text = "Ok";
            }
            else
            {
                button[0].GetComponentInChildren<Text>().text = butt[0];
            }
            button[1].gameObject.SetActive(false);
            button[2].gameObject.SetActive(false);
        }
        else
        {
            button[0].gameObject.SetActive(false);
            button[1].gameObject.SetActive(true);
            button[2].gameObject.SetActive(true);

            if (butt == null)
            {
                button[1].GetComponentInChildren<Text>().text = "Yes";
                button[2].GetComponentInChildren<Text>().text = "No";
            }
            else
            {
                button[1].GetComponentInChildren<Text>().text = butt[0];
                button[2].GetComponentInChildren<Text>().text = butt[1];
            }
        }

        clickButt = buttFunc;

        txtHead.text = head;
        txtInfo.text = info;

        group.alpha = 1;
        group.interactable = true;
        group.blocksRaycasts = true;

        AudioManager.init.PlaySFX("menu tansisi");
    }

    public void ClosePopUp()
    {
        group.alpha = 0;
        group.interactable = false;
        group.blocksRaycasts = false;
    }

    public void ClickButton(int tipe)
    {
        // When a callback is set the popup stays open, so the callback must call ClosePopUp itself
        // when the popup should close.
        if (clickButt == null)
        {
            ClosePopUp();
        }
        else
        {
            clickButt(tipe);
        }
        AudioManager.init.PlaySFX("selection");
    }

	// Update is called once per frame
	void Update () 
    {
	
	}
}
