/*
 * Drives the SDK's paid flows: buying an item through the gateway web view, the top-up screen and
 * its tabs, card top-up and ATM top-up. SignedIn builds the scene and registers a fresh buyer,
 * whose registration callback stores its profile in sdk._profile; Payments collects the codes
 * raised on SdkControls.onPayment while an action runs. Web flows end when SdkScene.Follow loads a
 * return address whose query the SDK reads, and GosuSDK.PayOrder, Credit and AcceptCard set the
 * state those answers depend on.
 */
using System;
using System.Collections.Generic;
using com.gosu.gosuSDK;
using UnityEngine;
using Xunit;

public class SdkPaymentTests
{
    static SdkControls SignedIn(out string name)
    {
        SdkControls sdk = SdkScene.Build();
        string user = name = "buyer" + Guid.NewGuid().ToString("N").Substring(0, 8);
        GosuSDK.regAcount(user, "secret1", (ok, p) => sdk._profile = p);
        return sdk;
    }

    /// <summary>The codes the game is told of through SdkControls.onPayment while the action runs.</summary>
    static List<int> Payments(Action action)
    {
        // The handler is removed in finally so that a failing action leaves nothing on the static
        // event; codes are kept in the order they were raised.
        var codes = new List<int>();
        OnPaymentComplete handler = c => codes.Add(c.code);
        SdkControls.onPayment += handler;
        try { action(); }
        finally { SdkControls.onPayment -= handler; }
        return codes;
    }

    static int[] Insets(WebviewControls view)
    {
        // Returns the insets in the order top, left, bottom, right, to match the arrays the tests
        // compare against.
        UniWebViewEdgeInsets i = view.webview.insets;
        return new[] { i.top, i.left, i.bottom, i.right };
    }

    [Fact]
    public void BuyingAnItemPaysThroughTheGatewayAndAsksForTheOrder()
    {
        SdkControls sdk = SignedIn(out string name);
        string order = "order" + Guid.NewGuid().ToString("N");
        CODE_ERROS answer = null;
        sdk.showPayment(order, "sword", 500, r => answer = r);
        var pay = sdk.GetComponentInChildren<ThongBaoMuaVatPhamControls>();
        // A fresh buyer has no balance; the game name and icon come from SdkScene.Build.
        Assert.Equal(new[] { "0 Gosu", "Test Game" }, new[] { pay.lblGosu.text, pay.lblNamegame.text });
        Assert.Same(sdk.iconGame, pay.iconGame.sprite2D);

        // The gateway web view is set up one frame after showPayment.
        EngineHost.RunFrame();
        var view = pay.obWebview.GetComponent<WebviewControls>();
        // The checkout address must carry a token of 32 hex digits and end with the current access
        // token.
        Assert.Matches("^https://id.payportal.example/Paygate/CheckoutMobile\\?sdk=1&token=[0-9a-f]{32}&access_token=" + GosuSDK.accecstoken + "$", view.webview.url);
        Assert.Equal(new[] { 180, 460, 180, 460 }, Insets(view));
        // Following the return address with the order id asks for that order's state: it gives -1
        // while unpaid and 1 after GosuSDK.PayOrder, and either answer is also shown as a message.
        SdkScene.Follow(view, "http://gosusdk.app/?order_id=" + order);
        Assert.Equal(-1, answer.code);
        Assert.Equal(answer.message, SdkScene.Message());

        GosuSDK.PayOrder(order);
        sdk.showPayment(order, "sword", 500, r => answer = r);
        EngineHost.RunFrame();
        SdkScene.Follow(sdk.GetComponentInChildren<ThongBaoMuaVatPhamControls>().obWebview.GetComponent<WebviewControls>(), "http://gosusdk.app/?order_id=" + order);
        Assert.Equal(1, answer.code);
        Assert.Equal(answer.message, SdkScene.Message());

        sdk.showPayment(order, "sword", 500, r => { });
        // Close removes the payment screen; NapThe on a newly shown one opens the top-up screen.
        sdk.GetComponentInChildren<ThongBaoMuaVatPhamControls>().Close();
        Assert.Null(sdk.GetComponentInChildren<ThongBaoMuaVatPhamControls>());
        sdk.showPayment(order, "sword", 500, r => { });
        Assert.NotNull(SdkScene.Open<ControlsButtonLeftNapThe>(sdk.GetComponentInChildren<ThongBaoMuaVatPhamControls>().NapThe));
    }

    [Fact]
    public void TopUpScreenShowsTheBalanceAndSwitchesTabs()
    {
        SdkControls sdk = SignedIn(out string name);
        // Here the balance shows as a bare number, unlike the "0 Gosu" on the payment screen.
        GosuSDK.Credit(name, 250);
        ControlsButtonLeftNapThe topUp = SdkScene.Open<ControlsButtonLeftNapThe>(sdk.shownapThe);
        Assert.Equal(new[] { "250", "Test Game" }, new[] { topUp.lblGosu.text, topUp.lblGameName.text });
        Assert.Same(sdk.iconGame, topUp.iconGame.sprite2D);
        Assert.NotNull(topUp.GetComponentInChildren<ControlsNapTheCao>());

        // changeType swaps the tab content and moves spriteActive under the chosen button.
        SdkScene.Open<AtmTab>(() => topUp.changeType(topUp.btnATM.gameObject));
        Assert.NotNull(topUp.GetComponentInChildren<AtmTab>());
        Assert.Null(topUp.GetComponentInChildren<ControlsNapTheCao>());
        Assert.Same(topUp.btnATM.transform, topUp.spriteActive.transform.parent);
        SdkScene.Open<ControlsNapTheCao>(() => topUp.changeType(topUp.btnTheCao.gameObject));
        Assert.NotNull(topUp.GetComponentInChildren<ControlsNapTheCao>());
        Assert.Same(topUp.btnTheCao.transform, topUp.spriteActive.transform.parent);
    }

    [Fact]
    public void CardTopUpIsRefusedUnlessTheCardIsAccepted()
    {
        SdkControls sdk = SignedIn(out string name);
        // Reopens top-up and runs two frames before looking up the card tab, so each attempt
        // starts on a new card screen.
        ControlsNapTheCao Card() { sdk.shownapThe(); EngineHost.RunFrames(2); return sdk.GetComponentInChildren<ControlsNapTheCao>(); }
        ControlsNapTheCao card = Card();
        var list = card.GetComponent<ButtonTogetherListCard>();
        // The fourth button, at index 3, gives _type 4 and its own header.
        list.OnClick_Change(list.lstButton[3].gameObject);
        Assert.Equal("Thẻ Viettel", card.lblNamehead.text);
        Assert.Equal(4, card._type);
        Assert.Same(list.lstButton[3].transform, list.img_active.transform.parent);
        card.ipserial.value = "S1";
        card.ipnumber.value = "N1";

        // A card that GosuSDK.AcceptCard has not accepted reports a single -1; once it is accepted
        // with value 100, it reports 1 and the balance reads 100.
        Assert.Equal(new[] { -1 }, Payments(card.napThe));
        Assert.Equal("Thẻ không hợp lệ hoặc đã được sử dụng", SdkScene.Message());
        GosuSDK.AcceptCard("S2", "N2", 100);
        card = Card();
        card.ipserial.value = "S2";
        card.ipnumber.value = "N2";
        Assert.Equal(new[] { 1 }, Payments(card.napThe));
        Assert.Equal("Nạp thẻ thành công!", SdkScene.Message());
        Assert.Equal("100", SdkScene.Open<ControlsButtonLeftNapThe>(sdk.shownapThe).lblGosu.text);
    }

    [Fact]
    public void AtmTopUpFollowsTheBanksAnswer()
    {
        SdkControls sdk = SignedIn(out string name);
        WebviewControls Atm(int amount)
        {
            SdkScene.Open<ControlsButtonLeftNapThe>(sdk.shownapThe).call_nap_atm(amount);
            return sdk.GetComponentInChildren<WebviewControls>();
        }

        WebviewControls view = Atm(200);
        Assert.Equal(GosuSDK.getStringATM(name, 200), view.webview.url);
        Assert.Equal(new[] { 180, 280, 180, 280 }, Insets(view));
        // AtmTab.Opened is static and never reset, so it is compared before and after: a failed
        // answer (ResponseCode -5) reports -1 and opens the ATM tab once more.
        int opened = AtmTab.Opened;
        Assert.Equal(new[] { -1 }, Payments(() => SdkScene.Follow(view, "http://gosusdk.app/?ResponseCode=-5")));
        Assert.Equal(opened + 1, AtmTab.Opened);
        Assert.Equal("Giao dịch thất bại, bạn đã hủy bỏ giao dịch hoặc giao dịch không hợp lệ", SdkScene.Message());

        view = Atm(200);
        Assert.Equal(new[] { 1 }, Payments(() => SdkScene.Follow(view, "http://gosusdk.app/?ResponseCode=0")));
        Assert.Equal("Giao dịch thành công", SdkScene.Message());

        // back from the ATM web view returns to top-up, while close leaves no top-up screen at
        // all.
        Assert.NotNull(SdkScene.Open<ControlsButtonLeftNapThe>(Atm(100).back));
        Atm(100).close();
        Assert.Null(sdk.GetComponentInChildren<ControlsButtonLeftNapThe>());
    }
}
