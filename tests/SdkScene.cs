/*
 * Builds in code the scene that the SDK tests run against: a fresh scene, an orthographic UI
 * camera, one SdkControls with its config, and a template for each screen whose control fields are
 * wired to named children made by Child. Templates sit under the inactive holder s_holder, which
 * each Build replaces, and SdkControls receives each template through its template fields. Open
 * and Follow run one engine frame after acting, so the SDK's reactions land before a test reads
 * the screens under SdkControls.It.
 */
using System;
using UnityEngine;

/// <summary>Marks the top-up screen's ATM tab: counts how often one is opened.</summary>
class AtmTab : MonoBehaviour
{
    /// <summary>
    /// Static and never reset, so it counts across tests; tests compare it before and after.
    /// </summary>
    public static int Opened;
    void Awake() { Opened++; }
}

/// <summary>
/// The game's scene with SdkControls, its settings and its screen templates, built in code; the templates are kept
/// under an inactive holder, as prefab assets are.
/// </summary>
static class SdkScene
{
    /// <summary>
    /// Being inactive, it keeps template components asleep until an active copy is made; each Build
    /// sets it anew, and Template and Webview use it.
    /// </summary>
    static GameObject s_holder;

    public static SdkControls Build()
    {
        Host.NewScene();
        s_holder = new GameObject("Templates");
        s_holder.SetActive(false);
        // An orthographic size of 1 sees two units vertically; from z = -10 the camera faces the z
        // = 0 plane where the corner markers set below at ±0.5 and ±1 lie.
        var ui = new GameObject("UI Camera", typeof(Camera)).GetComponent<Camera>();
        ui.orthographic = true;
        ui.orthographicSize = 1;
        ui.transform.position = new Vector3(0, 0, -10);

        var sdk = new GameObject("SDK").AddComponent<SdkControls>();
        sdk.txtConfig = Resources.Load<TextAsset>("Config/sdk_config");
        sdk.cmr = ui;
        sdk.iconGame = new Sprite { name = "icon" };
        sdk.gameName = "Test Game";

        GameObject message = Template("Message");
        message.AddComponent<MessageControls>().lblMessage = Child<UILabel>(message, "lblMessage");
        sdk.obMessage = message;

        GameObject login = Template("Login");
        var lc = login.AddComponent<LoginControls>();
        lc.lblId = Child<UIInput>(login, "lblId");
        lc.lblPass = Child<UIInput>(login, "lblPass");
        // Masking changes this label, so the login test reads the shown password from it.
        lc.lblPass.label = Child<UILabel>(lc.lblPass.gameObject, "Label");
        lc.lblHead = Child<UILabel>(login, "lblHead");
        var toggle = login.AddComponent<myButtonToge>();
        toggle.btnDangNhap = Child<UIButton>(login, "btnDangNhap");
        toggle.btnDangKy = Child<UIButton>(login, "btnDangKy");
        // The highlight starts under the login button, and the toggle reparents it to whichever
        // button is chosen.
        toggle.backgroundActive = Child<UISprite>(toggle.btnDangNhap.gameObject, "Active");
        // The toggle shows and hides the same input that the login screen reads the password from.
        toggle.inputAnhien = lc.lblPass;
        toggle.lblAnhien = Child<UILabel>(login, "lblAnhien");
        // Provider buttons only need to exist by name; the OAuth test finds them with FindChild.
        foreach (string button in new[] { "btnFacebook", "btnGoogle", "btnDuo" }) Child<UIButton>(login, button);
        sdk.obLogin = login;

        // Three web views are made: the SDK's own under the holder, one inside the payment screen
        // and one for the top-up screen.
        sdk.obWebview = Webview(s_holder);

        GameObject account = Template("Taikhoan");
        var tk = account.AddComponent<TaiKhoanControls>();
        tk.lblNameTaiKhoan = Child<UILabel>(account, "lblNameTaiKhoan");
        tk.btnBaovetaikhoan = Child<UIButton>(account, "btnBaovetaikhoan");
        Child<UI2DSprite>(tk.btnBaovetaikhoan.gameObject, "Icon");
        tk.UILockTaiKhoan = new Sprite { name = "lock" };
        sdk.obTaikhoan = account;

        GameObject phone = Template("NhapSdt");
        phone.AddComponent<NhapSdtControls>().lblsdt = Child<UIInput>(phone, "lblsdt");
        sdk.obNhapSdt = phone;

        GameObject code = Template("NhapCode");
        var nc = code.AddComponent<NhapCodeControls>();
        nc.lblSDT = Child<UILabel>(code, "lblSDT");
        nc.txtCode = Child<UIInput>(code, "txtCode");
        sdk.obNhapCode = code;

        GameObject link = Template("Lienket");
        var lk = link.AddComponent<LienkettaikhoanControls>();
        lk.lblName = Child<UILabel>(link, "lblName");
        lk.inputName = Child<UIInput>(link, "inputName");
        lk.inputPass = Child<UIInput>(link, "inputPass");
        sdk.obLienkettaikhoan = link;

        GameObject payment = Template("Payment");
        var pay = payment.AddComponent<ThongBaoMuaVatPhamControls>();
        pay.lblGosu = Child<UILabel>(payment, "lblGosu");
        pay.lblNamegame = Child<UILabel>(payment, "lblNamegame");
        pay.iconGame = Child<UI2DSprite>(payment, "iconGame");
        pay.point_leftbottom = Child<UISprite>(payment, "point_leftbottom");
        // The payment screen's corners sit at ±0.5 units.
        pay.point_leftbottom.transform.localPosition = new Vector3(-0.5f, -0.5f, 0);
        pay.point_rightTop = Child<UISprite>(payment, "point_rightTop");
        pay.point_rightTop.transform.localPosition = new Vector3(0.5f, 0.5f, 0);
        pay.obWebview = Webview(payment);
        sdk.obPayment = payment;

        GameObject topUp = Template("NapThe");
        var nt = topUp.AddComponent<ControlsButtonLeftNapThe>();
        nt.btnTheCao = Child<UIButton>(topUp, "btn_1");
        nt.btnATM = Child<UIButton>(topUp, "btn_2");
        nt.spriteActive = Child<UI2DSprite>(nt.btnTheCao.gameObject, "Active");
        nt.lblGosu = Child<UILabel>(topUp, "lblGosu");
        nt.lblGameName = Child<UILabel>(topUp, "lblGameName");
        nt.iconGame = Child<UI2DSprite>(topUp, "iconGame");
        nt.top_right = Child<Transform>(topUp, "top_right").gameObject;
        nt.top_right.transform.localPosition = new Vector3(1, 0.5f, 0);
        nt.bottom_left = Child<Transform>(topUp, "bottom_left").gameObject;
        nt.bottom_left.transform.localPosition = new Vector3(-1, -0.5f, 0);
        nt.obWebview = Webview(s_holder);
        nt.obATM = Template("ATM");
        nt.obATM.AddComponent<AtmTab>();
        nt.obTheCao = Template("TheCao");
        var card = nt.obTheCao.AddComponent<ControlsNapTheCao>();
        card.lblNamehead = Child<UILabel>(nt.obTheCao, "lblNamehead");
        card.ipserial = Child<UIInput>(nt.obTheCao, "ipserial");
        card.ipnumber = Child<UIInput>(nt.obTheCao, "ipnumber");
        var cards = nt.obTheCao.AddComponent<ButtonTogetherListCard>();
        cards.lstButton = new UIButton[6];
        // Six card buttons, btn_1 to btn_6; the highlight starts under the first.
        for (int i = 0; i < 6; i++) cards.lstButton[i] = Child<UIButton>(nt.obTheCao, "btn_" + (i + 1));
        cards.img_active = Child<UI2DSprite>(cards.lstButton[0].gameObject, "Active");
        sdk.obNapThe = topUp;

        // One frame lets the new components' Start run before a test uses the SDK.
        EngineHost.RunFrame();
        return sdk;
    }

    static GameObject Webview(GameObject parent)
    {
        GameObject web = Child<Transform>(parent, "Webview").gameObject;
        var wc = web.AddComponent<WebviewControls>();
        wc.ObWebview = Child<Transform>(web, "View").gameObject;
        wc.head = Child<Transform>(web, "head").gameObject;
        Child<UILabel>(wc.head, "lblName");
        wc.btnClose = Child<Transform>(web, "btnClose").gameObject;
        return web;
    }

    static GameObject Template(string name)
    {
        return Child<Transform>(s_holder, name).gameObject;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        // Every GameObject already has a Transform, so Child<Transform> returns that one; any
        // other type is added.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>Does what the player did, then a frame, and gives the screen of that type now open.</summary>
    public static T Open<T>(Action action) where T : Component
    {
        action();
        EngineHost.RunFrame();
        return SdkControls.It.GetComponentInChildren<T>();
    }

    public static string Message()
    {
        // Reads the first message screen under the SDK, and throws if none is open.
        return SdkControls.It.GetComponentInChildren<MessageControls>().lblMessage.text;
    }

    /// <summary>The address the page now loads in that web view, as a user would follow it.</summary>
    public static void Follow(WebviewControls view, string url)
    {
        // The frame lets the web view's load reach the SDK before the test checks the result.
        view.webview.Load(url);
        EngineHost.RunFrame();
    }
}
