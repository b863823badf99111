/*
 * A single reusable message box. Show fills the head and body text, makes the canvas group
 * visible, switches between one Ok button and a Yes/No pair, and stores the callbacks. Each Click
 * method hides the box before running its stored callback.
 */
using UnityEngine;

using UnityEngine.UI;

public class PopUpController : MonoBehaviour
{
    public delegate void OnClick();

    private CanvasGroup group;
    public Text txtHead;
    public Text txtIsi;
    public Button buttOk;
    public Button buttYes;
    public Button buttNo;

    public OnClick OkClickFunction;
    public OnClick YesClickFunction;
    public OnClick NoClickFunction;

    // Use this for initialization
    void Start()
    {
        // The group is cached here, so Show and the Click methods rely on Start having run first.
        group = this.GetComponent<CanvasGroup>();
        UIModule.GroupSetter(group, false);
    }

    void Update()
    {
    }

    public void Show(string isi = "", string head = "Info", bool yesNo = false, OnClick okClick = null, OnClick yesClick = null, OnClick noClick = null)
    {
        txtHead.text = head;
        txtIsi.text = isi;

        UIModule.GroupSetter(group, true);

        if (yesNo)
        {
            buttOk.gameObject.SetActive(false);
            buttYes.gameObject.SetActive(true);
            buttNo.gameObject.SetActive(true);
        }
        else
        {
            buttOk.gameObject.SetActive(true);
            buttYes.gameObject.SetActive(false);
            buttNo.gameObject.SetActive(false);
        }

        // All three callbacks are replaced on every call, so a callback that is left out becomes
        // null and a callback from an earlier box is never run.
        OkClickFunction = okClick;
        YesClickFunction = yesClick;
        NoClickFunction = noClick;
    }

    public void ClickOk()
    {
        // Hiding comes before the callback, so a callback that calls Show again leaves the new box
        // visible.
        UIModule.GroupSetter(group, false);

        if (OkClickFunction != null)
        {
            OkClickFunction();
        }
    }

    public void ClickYes()
    {
        UIModule.GroupSetter(group, false);

        if (YesClickFunction != null)
        {
            YesClickFunction();
        }
    }

    public void ClickNo()
    {
        UIModule.GroupSetter(group, false);

        if (NoClickFunction != null)
        {
            NoClickFunction();
        }
    }

}
