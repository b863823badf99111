/*
 * Shows and edits the profile held in MasterController.Init.user through three sub-groups: show,
 * edit and avatar choice. Avatar changes and profile edits go to NetworkManager, and _connection
 * records which request is pending so that the shared Finish and Failed callbacks know how to
 * react. A successful edit chains a player reload whose decrypted JSON replaces the user, and
 * Setup then copies the user's fields into the texts and images. The base controller's LOADING
 * flag stays set from each request until its final callback clears it.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using JsonFx.Json;

public class ProfileController : MonoBehaviour
{
    public Image imgAvatar;
    public Text txtNameProfile; //tooltip user name
    public Text txtBalanceProfile; //tooltip user money
    public Text txtName;
    public Text txtGender;
    public Text txtAge;
    public Text txtDate;
    public Text txtRegion;

    CanvasGroup group;

    public CanvasGroup groupShow;
    public CanvasGroup groupEdit;
    public CanvasGroup groupAvatar;

    public InputField inputNama;
    public InputField inputAge;
    public InputField inputRegion;
    public InputField inputPassword;
    public InputField inputNewPassword;
    public InputField inputConfirmNewPassword;
    public Image imgMale;
    public Image imgFemale;

    /// <summary>
    /// Index into avatarSprite. Setup parses it from user.avatar, ClickChooseAvatar sets it before
    /// the request is answered, and Failed restores it from user.avatar.
    /// </summary>
    int avatarIndex = 0;
    public Button[] btnAvatarSelect;
    public Sprite[] avatarSprite;

    /// <summary>
    /// Names the pending request: "Avatar", "Edit Profile" or "Load Player". Starting a second
    /// request before the first answers overwrites it, and the first reply is then handled as the
    /// second kind.
    /// </summary>
    string _connection;

    public Image[] avatarTambahan;

    public RectTransform ScrollAvatar;
    /// <summary>
    /// Held-button flags; while either is set, Update scrolls the avatar strip by 10 units every
    /// frame.
    /// </summary>
    public bool iskanan;
    public bool iskiri;

    /// <summary>
    /// Position that groupShow is moved to when the edit view opens.
    /// </summary>
    public Vector2 posProfil;

    public Vector2 posDefaultProfil;

    public Button btnEditProfil;
    public Button[] btnIlang;

    // Use this for initialization
    void Start()
    {
        group = this.GetComponent<CanvasGroup>();
        CloseProfile();
    }

    public void CloseProfile()
    {
        UIModule.GroupSetter(group, false);
        UIModule.GroupSetter(groupShow, false);
        UIModule.GroupSetter(groupEdit, false);
        UIModule.GroupSetter(groupAvatar, false);
    }

    /// <summary>
    /// Everything is hidden first, so only the main group and the show group end up visible
    /// whatever was open before.
    /// </summary>
    public void OpenProfile()
    {
        MasterController.Init.baseController.CloseBottomGroup();

        CloseProfile();

        UIModule.GroupSetter(group, true);
        UIModule.GroupSetter(groupShow, true);

        Sprite spriteAvatar = avatarSprite[avatarIndex];

        avatarTambahan[1].sprite = spriteAvatar;
        avatarTambahan[0].sprite = spriteAvatar;

        // A show group that lies left of -200 (moved aside for editing) is animated back with
        // "balik".
        if (groupShow.GetComponent<RectTransform>().anchoredPosition.x < -200f)
        {
            groupShow.GetComponent<Animator>().SetBool("balik", true);

        }
        btnEditProfil.gameObject.SetActive(true);
        VisibleIlang(false);
    }

    /// <summary>
    /// Fills the profile texts and images from MasterController.Init.user. It runs after each
    /// avatar change and each player load.
    /// </summary>
    public void Setup()
    {
        // An empty balance is shown as "0".
        if (MasterController.Init.user.sldchip.Length < 1)
        {
            MasterController.Init.user.sldchip = "0";
        }
        print("tes" + MasterController.Init.user.avatar + "  sa" + avatarIndex);

        Sprite spriteAvatar = avatarSprite[avatarIndex];

        avatarTambahan[1].sprite = spriteAvatar;
        avatarTambahan[0].sprite = spriteAvatar;

        print("avatar=" + MasterController.Init.user.avatar);
        // int.Parse throws on a non-numeric avatar, and the number must be a valid index into
        // avatarSprite.
        avatarIndex = int.Parse(MasterController.Init.user.avatar);
        imgAvatar.sprite = avatarSprite[avatarIndex];
        txtNameProfile.text = MasterController.Init.user.uplay;
        txtBalanceProfile.text = MasterController.Init.user.sldchip;

        txtName.text = MasterController.Init.user.realname;
        txtGender.text = MasterController.Init.user.sex;
        txtAge.text = MasterController.Init.user.age;
        txtDate.text = MasterController.Init.user.regdate;
        txtRegion.text = MasterController.Init.user.country;

        inputNama.text = MasterController.Init.user.realname;
        inputAge.text = MasterController.Init.user.age;
        inputRegion.text = MasterController.Init.user.country;

        // Any value other than "Male" or "Female" leaves both gender images as they were.
        switch (MasterController.Init.user.sex)
        {
            case "Male": imgMale.enabled = true; imgFemale.enabled = false; break;
            case "Female": imgMale.enabled = false; imgFemale.enabled = true; break;
        }

        // The password fields and edit fields are left empty each time the data is refreshed.
        inputPassword.text = string.Empty;
        inputNewPassword.text = string.Empty;
        inputConfirmNewPassword.text = string.Empty;
        inputNama.text = string.Empty;
        inputAge.text = string.Empty;
        inputRegion.text = string.Empty;
    }

    void Update()
    {
        if (iskanan)
        {
            ClickScroolAvatar(true);
        }
        if(iskiri){
            ClickScroolAvatar(false);
        }
    }

    /// <summary>
    /// Button i is taken to stand for avatar i; the current avatar's button is disabled so it
    /// cannot be chosen again.
    /// </summary>
    public void OpenAvatarSelect()
    {
        UIModule.GroupSetter(groupAvatar, true);

        for (int i = 0; i < btnAvatarSelect.Length; i++)
        {
            if (i == avatarIndex)
            {
                btnAvatarSelect[i].interactable = false;
            }
            else
            {
                btnAvatarSelect[i].interactable = true;
            }
        }
    }

    /// <summary>
    /// Setting "mulai" false and then true restarts that animation. The coroutine is started by
    /// name, so the string must match AnimasiJeda.
    /// </summary>
    public void OpenEditProfile()
    {
        CloseProfile();

        UIModule.GroupSetter(group, true);
        UIModule.GroupSetter(groupEdit, true);
        UIModule.GroupSetter(groupShow, true);
        groupShow.GetComponent<RectTransform>().anchoredPosition = posProfil;
        btnEditProfil.gameObject.SetActive(false);
        groupShow.GetComponent<Animator>().SetBool("balik", false);
        groupShow.GetComponent<Animator>().SetBool("mulai", false);
        groupShow.GetComponent<Animator>().SetBool("mulai", true);
        StartCoroutine("AnimasiJeda");
    }

    /// <summary>
    /// Runs the same show-group animation as OpenEditProfile but hides the edit group and keeps the
    /// current position.
    /// </summary>
    public void NoOpenProfil()
    {
        VisibleIlang(false);
        btnEditProfil.gameObject.SetActive(false);
        UIModule.GroupSetter(groupEdit, false);
        groupShow.GetComponent<Animator>().SetBool("balik", false);
        groupShow.GetComponent<Animator>().SetBool("mulai", false);
        groupShow.GetComponent<Animator>().SetBool("mulai", true);
        StartCoroutine("AnimasiJeda");
    }

    /// <summary>
    /// Shows the btnIlang buttons 0.2 seconds after the animation starts.
    /// </summary>
    IEnumerator AnimasiJeda()
    {
        yield return new WaitForSeconds(0.2f);
        VisibleIlang(true);
    }

    public void VisibleIlang(bool isbool)
    {
        for (int i = 0; i < btnIlang.Length; i++)
        {
            if (isbool == true)
            {
                btnIlang[i].gameObject.SetActive(true);
            }else
            {
                btnIlang[i].gameObject.SetActive(false);
            }
        }
    }

    public void ClickGender(bool isMale)
    {
        if (isMale)
        {
            imgMale.enabled = true;
            imgFemale.enabled = false;
        }
        else
        {
            imgMale.enabled = false;
            imgFemale.enabled = true;
        }
    }

    /// <summary>
    /// Gender is read from whichever image is enabled, so Female is sent whenever the Male image is
    /// off.
    /// </summary>
    public void ClickConfirmEditAccount()
    {
        string gender;
        if (imgMale.enabled)
        {
            gender = "Male";
        }
        else
        {
            gender = "Female";
        }

        // With both new-password fields empty, the current password fills them; e.g. "abc" is sent
        // as old, new and confirm, so the request keeps the password unchanged.
        if (inputNewPassword.text == string.Empty && inputConfirmNewPassword.text == string.Empty)
        {
            inputNewPassword.text = inputPassword.text;
            inputConfirmNewPassword.text = inputPassword.text;
        }

        _connection = "Edit Profile";
        NetworkManager.Instance.ModifyPlayerUserAccount(MasterController.Init.user.uplay, inputPassword.text, inputNewPassword.text, inputConfirmNewPassword.text,
            inputNama.text, gender, inputAge.text, inputRegion.text,
            Finish, Failed, Failed);

        MasterController.Init.baseController.LOADING = true;

        AudioManager.init.PlaySFX("selection");
    }

    /// <summary>
    /// avatarIndex changes before the server replies; Finish stores it in the user, and Failed puts
    /// back the stored value.
    /// </summary>
    public void ClickChooseAvatar(int number)
    {
        _connection = "Avatar";

        avatarIndex = number;

        NetworkManager.Instance.ModifyPlayerAvatar(MasterController.Init.user.uplay, avatarIndex.ToString(),
            Finish, Failed, Failed);

        MasterController.Init.baseController.LOADING = true;
    }

    /// <summary>
    /// Success callback for every profile request; it branches on _connection.
    /// </summary>
    public void Finish(string msg)
    {
        print(_connection + " Finish " + msg);

        switch (_connection)
        {
            case "Avatar":
                MasterController.Init.user.avatar = avatarIndex.ToString();
                UIModule.GroupSetter(groupAvatar, false);
                MasterController.Init.baseController.LOADING = false;
                Setup();
                break;
            case "Load Player":

                print("Pesan =" + msg);
                // The reply is decrypted first, and the first element of the resulting LLVUser
                // array becomes the user.
                msg = Security.Instance.DecryptJSON(msg);
                print("Hasil: " + msg);

                MasterController.Init.user = JsonReader.Deserialize<LLVUser[]>(msg)[0];

                // An empty sex is stored as "Male", so Setup's switch picks an image.
                if (MasterController.Init.user.sex == string.Empty)
                {
                    MasterController.Init.user.sex = "Male";
                }

                Setup();
                MasterController.Init.baseController.LOADING = false;
                break;
            // LOADING stays set because the reload reuses these callbacks and clears it in the
            // "Load Player" branch. OpenProfile runs at once, so the profile shows the old data
            // until the reload answers.
            case "Edit Profile":
                _connection = "Load Player";
                NetworkManager.Instance.LoadPlayer(MasterController.Init.user.id, Finish, Failed, Failed);

                OpenProfile();
                break;
        }
    }

    public void Failed(string msg)
    {
        print(_connection + " Failed " + msg);
        switch (_connection)
        {
            case "Avatar":
                avatarIndex = int.Parse(MasterController.Init.user.avatar);
                UIModule.GroupSetter(groupAvatar, false);
                MasterController.Init.baseController.LOADING = false;

                MasterController.Init.baseController.popUp.Show(msg, "Failed");
                break;
            case "Edit Profile":
                MasterController.Init.baseController.LOADING = false;
                MasterController.Init.baseController.popUp.Show(msg, "Failed");
                break;

            // Failed reloads only clear the loading state and show no message.
            default:
                MasterController.Init.baseController.LOADING = false;
                break;
        }
    }

    /// <summary>
    /// True starts the continuous scroll to the right, and false stops it.
    /// </summary>
    public void ClickKanan(bool isActiv)
    {
        if (isActiv)
        {
            iskanan = true;
            return;
        }
        iskanan = false;

    }

    public void ClickKiri(bool isActiv)
    {
        if (isActiv)
        {
            iskiri = true;
            return;
        }

        iskiri = false;
    }

    /// <summary>
    /// Moves 10 units per frame without time scaling and clamps at 533 and -531. From x = 528 one
    /// step gives 538, and the next step clamps it to 533.
    /// </summary>
    public void ClickScroolAvatar(bool iskanantem)
    {
        if (iskanantem)
        {
            if (ScrollAvatar.anchoredPosition.x < 533f)
            {
                ScrollAvatar.anchoredPosition = new Vector2(ScrollAvatar.anchoredPosition.x + 10, ScrollAvatar.anchoredPosition.y);
            }
            else
            {
                ScrollAvatar.anchoredPosition = new Vector2(533, ScrollAvatar.anchoredPosition.y);
            }
            return;
        }else{
            if (ScrollAvatar.anchoredPosition.x > -531f)
            {
                ScrollAvatar.anchoredPosition = new Vector2(ScrollAvatar.anchoredPosition.x - 10, ScrollAvatar.anchoredPosition.y);
            }
            else
            {
                ScrollAvatar.anchoredPosition = new Vector2(-531, ScrollAvatar.anchoredPosition.y);
            }
        }
    }
}
