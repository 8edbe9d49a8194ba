/*
 * Drives the SDK's login, registration, guest, web sign-in, saved-login and account-protection
 * screens through their own handlers, and checks which screen and text each step leaves open. Each
 * test starts from SdkScene.Build and acts through SdkScene.Open, which runs the action and one
 * engine frame and then returns the screen of the requested type under SdkControls.It. Accounts
 * live in GosuSDK's static state and in PlayerPrefs, so names come from Unique and each test
 * registers its own.
 */
using System;
using com.gosu.gosuSDK;
using UnityEngine;
using Xunit;

public class SdkLoginTests
{
    /// <summary>
    /// Appends the first eight of the 32 hex digits that a new GUID gives in "N" format, so "user"
    /// becomes something like "user3f9a0c12".
    /// </summary>
    static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

    /// <summary>
    /// Every call opens a fresh login screen and types into it; callers pass one of its handlers
    /// (login, regAcount, fastlogin) to SdkScene.Open.
    /// </summary>
    static LoginControls LoginScreen(string id, string pass)
    {
        LoginControls login = SdkScene.Open<LoginControls>(SdkControls.It.login);
        login.lblId.value = id;
        login.lblPass.value = pass;
        return login;
    }

    /// <summary>
    /// GetComponentInChildren gives null when no account screen is open, and this call then throws,
    /// so call it only once an account screen is expected.
    /// </summary>
    static string AccountName() { return SdkControls.It.GetComponentInChildren<TaiKhoanControls>().lblNameTaiKhoan.text; }

    [Fact]
    public void LoginScreenChecksTheFieldsAndSignsIn()
    {
        SdkScene.Build();
        string name = Unique("user");
        GosuSDK.regAcount(name, "secret1", (ok, p) => { });

        // Tries an empty password, a wrong one and the right one: the first two must each end on a
        // message screen with its own text, and only the last on the account screen.
        SdkScene.Open<MessageControls>(LoginScreen(name, "").login);
        Assert.Equal("Tài khoản hoặc mật khẩu không được để trống!", SdkScene.Message());
        SdkScene.Open<MessageControls>(LoginScreen(name, "wrong").login);
        Assert.Equal("Tài khoản hoặc mật khẩu không đúng, vui lòng nhập lại!", SdkScene.Message());
        SdkScene.Open<TaiKhoanControls>(LoginScreen(name, "secret1").login);
        Assert.Equal(name, AccountName());
    }

    [Fact]
    public void ButtonToggleSwitchesLoginAndRegisterAndShowsThePassword()
    {
        SdkScene.Build();
        LoginControls login = LoginScreen(Unique("new"), "secret2");
        var toggle = login.GetComponent<myButtonToge>();

        // Choosing a button swaps the header and reparents the shared backgroundActive highlight
        // under that button, and the parent is what the test checks.
        toggle.OnClick(toggle.btnDangKy.gameObject);
        Assert.Equal("Đăng ký tài khoản", login.lblHead.text);
        Assert.Same(toggle.btnDangKy.transform, toggle.backgroundActive.transform.parent);
        toggle.OnClick(toggle.btnDangNhap.gameObject);
        Assert.Equal("Đăng nhập tài khoản", login.lblHead.text);
        Assert.Same(toggle.btnDangNhap.transform, toggle.backgroundActive.transform.parent);

        // The first call shows "secret2" in the input's label; the second masks it again with
        // seven asterisks, one for each character here.
        toggle.changeAnhien();
        Assert.Equal(new[] { "Hiện", "secret2" }, new[] { toggle.lblAnhien.text, login.lblPass.label.text });
        toggle.changeAnhien();
        Assert.Equal(new[] { "Ẩn", "*******" }, new[] { toggle.lblAnhien.text, login.lblPass.label.text });

        // The first click puts the screen back in register mode; clicking the same button while
        // already in register mode submits, which registers the typed id and opens its account
        // screen.
        toggle.OnClick(toggle.btnDangKy.gameObject);
        SdkScene.Open<TaiKhoanControls>(() => toggle.OnClick(toggle.btnDangKy.gameObject));
        Assert.Equal(login.lblId.value, AccountName());
    }

    [Fact]
    public void RegisterRefusesASimplePasswordAndATakenName()
    {
        SdkScene.Build();
        string name = Unique("reg");

        // Order matters: the simple password is refused first, "secret3" then registers the name,
        // and only after that can a second registration meet the taken-name message.
        SdkScene.Open<MessageControls>(LoginScreen(name, "123456").regAcount);
        Assert.Equal("Mật khẩu đơn giản, vui lòng đặt lại", SdkScene.Message());
        SdkScene.Open<TaiKhoanControls>(LoginScreen(name, "secret3").regAcount);
        Assert.Equal(name, AccountName());
        SdkScene.Open<MessageControls>(LoginScreen(name, "other4").regAcount);
        Assert.Equal("Tài khoản đã được sử dụng, vui lòng tạo tài khoản mới!", SdkScene.Message());
    }

    [Fact]
    public void FastLoginOpensAGuestAccount()
    {
        SdkScene.Build();
        // Fast login needs no id or password; the guest's generated UserID becomes the shown
        // account name.
        SdkScene.Open<TaiKhoanControls>(LoginScreen("", "").fastlogin);

        Assert.Equal(-9, SdkControls.It._profile.Status);
        Assert.True(SdkControls.It.isRegFastAccount);
        Assert.Equal("true", PlayerPrefs.GetString("RegFastAcount"));
        Assert.Equal(SdkControls.It._profile.UserID, AccountName());
    }

    [Fact]
    public void OAuthProvidersSignInThroughTheWebView()
    {
        // The scene is rebuilt on each pass; each tuple holds the button's child name and the
        // provider name that the web view header shows.
        foreach (var provider in new[] { ("btnFacebook", "Facebook"), ("btnGoogle", "Google"), ("btnDuo", "Duo") })
        {
            SdkScene.Build();
            LoginControls login = LoginScreen("", "");
            login.loginOuth(login.transform.FindChild(provider.Item1).gameObject);
            WebviewControls view = SdkControls.It.GetComponentInChildren<WebviewControls>();
            Assert.Equal("Login by " + provider.Item2, view.head.transform.FindChild("lblName").GetComponent<UILabel>().text);

            // One frame completes the web sign-in; the account name is the lower-cased provider
            // name plus ".user", so "Duo" gives "duo.user".
            SdkScene.Open<TaiKhoanControls>(EngineHost.RunFrame);
            Assert.Equal(provider.Item2.ToLower() + ".user", AccountName());
        }
    }

    [Fact]
    public void SavedLoginRefreshesTheTokenUntilLogout()
    {
        SdkControls sdk = SdkScene.Build();
        string name = Unique("saved");
        SdkScene.Open<TaiKhoanControls>(LoginScreen(name, "secret5").regAcount);
        BackProfile entered = null;
        OnLoginComplete handler = p => entered = p;
        // onLoginComplete is static, so the handler is removed in finally even if vaogame throws.
        SdkControls.onLoginComplete += handler;
        try { SdkControls.It.GetComponentInChildren<TaiKhoanControls>().vaogame(); }
        finally { SdkControls.onLoginComplete -= handler; }
        // Both values are read before sdk.login refreshes the token; saved keeps the old token for
        // the stale-token case at the end.
        string token = GosuSDK.accecstoken, saved = PlayerPrefs.GetString("profile");

        Assert.Equal(name, entered.username);
        Assert.True(sdk.isLogined);
        Assert.Contains(token, PlayerPrefs.GetString("profile"));
        // With a saved profile, login skips the login screen and opens the account screen with a
        // new access token.
        Assert.NotNull(SdkScene.Open<TaiKhoanControls>(sdk.login));
        Assert.Null(sdk.GetComponentInChildren<LoginControls>());
        Assert.NotEqual(token, GosuSDK.accecstoken);
        Assert.Equal(name, sdk._profile.UserName);
        sdk.closePop();
        Assert.NotNull(SdkScene.Open<TaiKhoanControls>(sdk.login));

        sdk.logoOut();
        Assert.False(sdk.isLogined);
        Assert.NotNull(SdkScene.Open<LoginControls>(sdk.login));

        sdk.closePop();
        // A saved profile whose token is replaced by "stale" must lead back to the login screen.
        PlayerPrefs.SetString("profile", saved.Replace(token, "stale"));
        Assert.NotNull(SdkScene.Open<LoginControls>(sdk.login));
    }

    [Fact]
    public void AccountScreenShowsProtectionByPaymentAndPhoneAndLeadsOn()
    {
        SdkScene.Build();
        string name = Unique("acct");
        GosuSDK.regAcount(name, "secret6", (ok, p) => { });
        // The flags are changed in GosuSDK.Accounts and only take effect on the next login; with
        // payment off the protection button is hidden.
        GosuSDK.Accounts[name].EnablePayment = 0;
        TaiKhoanControls account = SdkScene.Open<TaiKhoanControls>(LoginScreen(name, "secret6").login);
        Assert.False(account.btnBaovetaikhoan.gameObject.activeSelf);

        GosuSDK.Accounts[name].EnablePayment = 1;
        GosuSDK.Accounts[name].SmsStatus = 1;
        account = SdkScene.Open<TaiKhoanControls>(LoginScreen(name, "secret6").login);
        Assert.True(account.btnBaovetaikhoan.gameObject.activeSelf);
        Assert.False(account.btnBaovetaikhoan.enabled);
        Assert.Same(account.UILockTaiKhoan, account.btnBaovetaikhoan.GetComponentInChildren<UI2DSprite>().sprite2D);

        // baovetaikhoan is called directly, so the disabled button does not block it: a named
        // account goes to phone entry, and a fast-login guest goes to the linking screen.
        Assert.NotNull(SdkScene.Open<NhapSdtControls>(account.baovetaikhoan));
        account = SdkScene.Open<TaiKhoanControls>(LoginScreen("", "").fastlogin);
        Assert.NotNull(SdkScene.Open<LienkettaikhoanControls>(account.baovetaikhoan));
        account = SdkScene.Open<TaiKhoanControls>(SdkControls.It.showTaikhoan);
        Assert.NotNull(SdkScene.Open<LoginControls>(account.handleDoitaikhoan));
    }

    [Fact]
    public void PhoneProtectionBindsThePhoneWithTheCodeSent()
    {
        SdkScene.Build();
        string name = Unique("phone");
        NhapSdtControls phone = SdkScene.Open<NhapSdtControls>(SdkScene.Open<TaiKhoanControls>(LoginScreen(name, "secret7").regAcount).baovetaikhoan);
        SdkScene.Open<MessageControls>(phone.get_activeCode);
        Assert.Equal("Nhập số điện thoại!", SdkScene.Message());

        phone = SdkScene.Open<NhapSdtControls>(SdkControls.It.showNhapSdt);
        phone.lblsdt.value = "0901234567";
        NhapCodeControls code = SdkScene.Open<NhapCodeControls>(phone.get_activeCode);
        Assert.Equal("0901234567", code.lblSDT.text);
        code.handle_getCode();
        // Chooses a code that cannot match the one sent; a wrong code must keep the same code
        // screen open.
        code.txtCode.value = "000000" == GosuSDK.LastCodeSent ? "111111" : "000000";
        Assert.Same(code, SdkScene.Open<NhapCodeControls>(code.handle_activeCode));

        code.txtCode.value = GosuSDK.LastCodeSent;
        SdkScene.Open<TaiKhoanControls>(code.handle_activeCode);
        Assert.Equal(new[] { 1, 0 }, new[] { SdkControls.It._profile.SmsStatus, SdkControls.It._profile.Status });
        Assert.Equal(1, GosuSDK.Accounts[name].SmsStatus);
        code = SdkScene.Open<NhapCodeControls>(SdkControls.It.showNhapCode);
        Assert.NotNull(SdkScene.Open<TaiKhoanControls>(code.back));
        Assert.NotNull(SdkScene.Open<TaiKhoanControls>(SdkScene.Open<NhapSdtControls>(SdkControls.It.showNhapSdt).handle_back));
    }

    [Fact]
    public void GuestLinkingRenamesTheGuestUnlessTheNameIsTaken()
    {
        SdkScene.Build();
        string taken = Unique("taken");
        GosuSDK.regAcount(taken, "secret8", (ok, p) => { });
        LienkettaikhoanControls link = SdkScene.Open<LienkettaikhoanControls>(SdkScene.Open<TaiKhoanControls>(LoginScreen("", "").fastlogin).baovetaikhoan);
        Assert.Equal(SdkControls.It._profile.UserID, link.lblName.text);
        link.inputName.value = taken;
        link.inputPass.value = "secret9";
        SdkScene.Open<MessageControls>(link.lienkettaikhoan);
        Assert.Equal("Tài khoản liên kết đã tồn tại, vui lòng nhập lại tài khoản khác", SdkScene.Message());

        string name = Unique("linked");
        link = SdkScene.Open<LienkettaikhoanControls>(SdkControls.It.showLienkettaikhoan);
        link.inputName.value = name;
        link.inputPass.value = "secret9";
        // A free name links the guest: phone entry follows, the profile takes the new name and the
        // guest flag is cleared.
        Assert.NotNull(SdkScene.Open<NhapSdtControls>(link.lienkettaikhoan));
        Assert.Equal(name, SdkControls.It._profile.UserName);
        Assert.False(SdkControls.It.isRegFastAccount);
        TaiKhoanControls account = SdkScene.Open<TaiKhoanControls>(SdkScene.Open<NhapSdtControls>(SdkControls.It.showNhapSdt).handle_back);
        OnLoginComplete none = p => { };
        SdkControls.onLoginComplete += none;
        try { account.vaogame(); }
        finally { SdkControls.onLoginComplete -= none; }
        // The check sits inside the callback, so it runs when GosuSDK.login reports whether the
        // linked name and password sign in.
        GosuSDK.login(name, "secret9", (ok, p) => Assert.True(ok));
        Assert.NotNull(SdkScene.Open<TaiKhoanControls>(SdkControls.It.login));
        EngineHost.RunFrame();
        Assert.Equal(name, AccountName());
    }

    [Fact]
    public void MessagesShowAndCloseAndSupportOpensItsAddresses()
    {
        SdkScene.Build();
        MessageControls message = SdkScene.Open<MessageControls>(() => SdkControls.It.showMessage("x"));
        message.close();
        Assert.False(message.gameObject.activeSelf);
        message.Init("hello");
        Assert.True(message.gameObject.activeSelf);
        Assert.Equal("hello", message.lblMessage.text);

        LoginControls login = LoginScreen("", "");
        login.CallSuport();
        login.support();
        // Each call opens one address recorded in EngineHost.OpenedUrls; GetRange(Count - 2, 2)
        // takes the last two, in the order they were called.
        Assert.Equal(new[] { "tel:19000000", "http://support.helpdesk.example" }, EngineHost.OpenedUrls.GetRange(EngineHost.OpenedUrls.Count - 2, 2));
    }
}
