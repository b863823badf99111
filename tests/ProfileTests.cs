/*
 * Drives the profile panel, its editor, the avatar picker and the rules panel through scene
 * commands, then reads the controllers' fields. Profile looks the controller up on every access,
 * so it follows the current scene. The edit test depends on its order. A failed confirm must leave
 * the shown values untouched. Then a correct password commits the typed values, and a last confirm
 * with empty fields shows what is kept. The avatar and rules tests also read or change the
 * server's state to see what was sent or fetched.
 */
using UnityEngine;
using Xunit;

// Jobs 15 to 17: the profile and its editor, the avatar, the rules panel.
public class ProfileTests : SceneTest
{
    ProfileController Profile { get { return Find<ProfileController>(); } }

    [Fact]
    public void ProfileIsShownAndEdited()
    {
        Login();
        Do("ProfileController.OpenProfile");
        Assert.Equal(1, Profile.groupShow.alpha);
        Assert.Equal("Female", Profile.txtGender.text);
        Assert.True(Profile.btnEditProfil.gameObject.activeSelf);
        Assert.False(Profile.btnIlang[0].gameObject.activeSelf);
        // After NoOpenProfil and the 0.3 second wait, the button states are the reverse of those
        // OpenProfile left.
        Do("ProfileController.NoOpenProfil", "wait 0.3");
        Assert.False(Profile.btnEditProfil.gameObject.activeSelf);
        Assert.True(Profile.btnIlang[0].gameObject.activeSelf);

        Do("ProfileController.OpenEditProfile");
        Assert.Equal(1, Profile.groupEdit.alpha);
        // Opening the editor shows the edit group and sets the animator flag "mulai" on the show
        // group.
        Assert.True(Profile.groupShow.GetComponent<Animator>().GetBool("mulai"));
        Do("ProfileController.ClickGender true");
        Assert.True(Profile.imgMale.enabled);
        Assert.False(Profile.imgFemale.enabled);
        // With a wrong current password the server refuses. The typed name is not applied, a
        // Failed dialog names the cause, and LOADING is cleared so the screen is not left blocked.
        Do("type ProfileController.inputPassword wrong", "type ProfileController.inputNama Alex Holm", "ProfileController.ClickConfirmEditAccount");
        Assert.Equal("Failed", PopUp.txtHead.text);
        Assert.Contains("wrong old password", PopUp.txtIsi.text);
        Assert.Equal("Alice Holm", Profile.txtName.text);
        Assert.False(Find<BaseGameGroupController>().LOADING);

        // The name typed in the failed attempt is still in its input. This confirm therefore
        // applies it, together with the gender chosen earlier and the new age, region and
        // password.
        Do("type ProfileController.inputPassword alice123", "type ProfileController.inputAge 32", "type ProfileController.inputRegion Guinea-Bissau",
            "type ProfileController.inputNewPassword secret", "type ProfileController.inputConfirmNewPassword secret", "ProfileController.ClickConfirmEditAccount");
        Assert.Equal("Alex Holm", Profile.txtName.text);
        Assert.Equal("Male", Profile.txtGender.text);
        Assert.Equal("32", Profile.txtAge.text);
        Assert.Equal("Guinea-Bissau", Profile.txtRegion.text);
        Assert.Equal("secret", Master.user.pword);
        Assert.Equal(1, Profile.groupShow.alpha);
        // A successful save returns to the show group and clears the name input.
        Assert.Equal(string.Empty, Profile.inputNama.text);

        // Empty fields keep their values; empty new passwords keep the old one.
        Do("type ProfileController.inputPassword secret", "ProfileController.ClickConfirmEditAccount");
        Assert.Equal("Alex Holm", Profile.txtName.text);
        Assert.Equal("secret", Master.user.pword);
    }

    [Fact]
    public void AvatarIsChosenAndItsStripScrolls()
    {
        Login();
        // The shown sprite is the player's stored avatar, and below, that avatar's own select
        // button is disabled.
        Assert.Same(Profile.avatarSprite[1], Profile.imgAvatar.sprite);
        Do("ProfileController.OpenAvatarSelect");
        Assert.Equal(1, Profile.groupAvatar.alpha);
        Assert.False(Profile.btnAvatarSelect[1].interactable);
        Assert.True(Profile.btnAvatarSelect[3].interactable);
        Do("ProfileController.ClickChooseAvatar 3");
        Assert.Equal("3", Master.user.avatar);
        // The choice is stored both locally and in the server's player record, and the picker then
        // closes.
        Assert.Equal("3", (string)server.state["players"][0]["avatar"]);
        Assert.Same(Profile.avatarSprite[3], Profile.imgAvatar.sprite);
        Assert.Equal(0, Profile.groupAvatar.alpha);

        // Holding the right button scrolls while held. After 0.2 seconds x lies inside the range
        // checked, and releasing stops it, so x stays put.
        Do("ProfileController.ClickKanan true", "wait 0.2");
        float x = Profile.ScrollAvatar.anchoredPosition.x;
        Assert.InRange(x, 10, 533);
        Do("ProfileController.ClickKanan false", "wait 0.2");
        Assert.Equal(x, Profile.ScrollAvatar.anchoredPosition.x);
        // Holding longer than a full scroll needs stops at the right limit, 533; three seconds the
        // other way stops at the left limit, -531.
        Do("ProfileController.ClickKanan true", "wait 2", "ProfileController.ClickKanan false");
        Assert.Equal(533, Profile.ScrollAvatar.anchoredPosition.x);
        Do("ProfileController.ClickKiri true", "wait 3", "ProfileController.ClickKiri false");
        Assert.Equal(-531, Profile.ScrollAvatar.anchoredPosition.x);
    }

    [Fact]
    public void RulesAreLoadedOnceAndKept()
    {
        // Runs without logging in; the panel starts hidden.
        PanelMoreInfo rules = Find<PanelMoreInfo>();
        string text = (string)server.state["rules"];
        Assert.Equal(0, rules.GetComponent<CanvasGroup>().alpha);
        // A balance shown first does not pass for the rules.
        Do("PanelMoreInfo.ShowSaldo Balance 1000", "PanelMoreInfo.Show true");
        Assert.Equal(1, rules.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(text, rules.txtRules.text);
        Assert.False(rules.panelLoading.activeSelf);
        // The server's rules change after the first load, but reopening still shows the old text,
        // so no second fetch happens.
        server.state["rules"] = "changed";
        Do("PanelMoreInfo.Show false", "PanelMoreInfo.Show true");
        Assert.NotEqual("changed", rules.txtRules.text);
        // A later balance overwrites the field, yet Show brings back the kept rules and not the
        // server's changed text.
        Do("PanelMoreInfo.ShowSaldo Balance 975");
        Assert.Equal("Balance 975", rules.txtRules.text);
        Do("PanelMoreInfo.Show true");
        Assert.Equal(text, rules.txtRules.text);
    }
}
