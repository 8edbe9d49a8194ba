/*
 * Shows the purchase confirmation with the balance and game details, then creates a payment order
 * on the server. If the returned code is above zero, it loads the checkout URL into the webview,
 * sized to the area between two corner markers. The caller's callback is handed on to the webview
 * unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.gosu.gosuSDK;

public class ThongBaoMuaVatPhamControls : MonoBehaviour {
    public UILabel lblName;
    public UILabel lblCoint;
    public UILabel lblGoi;
    public UI2DSprite iconGame;
    public UILabel lblNamegame;
    public UILabel lblGosu;
    public UILabel lblMessage;
    public UISprite point_leftbottom;
    public UISprite point_rightTop;
    public GameObject obWebview;
    // Use this for initialization
    void Start() {
    }
    void Awake() {

    }
    public void Init(int gosuCurrent, int price, string orderId, string orderInfo, int amout, System.Action<CODE_ERROS> result) {
        // A balance of -1 is displayed as 0.
        lblGosu.text = string.Format("{0} Gosu", gosuCurrent == -1 ? 0 : gosuCurrent);
        iconGame.sprite2D = SdkControls.It.iconGame;
        lblNamegame.text = SdkControls.It.gameName;

        StartCoroutine(handle_Order(orderId, orderInfo, amout, resu => {
            if (resu.code > 0) {
                obWebview.GetComponent<WebviewControls>().payment(resu.message, rect_webview(), result);
            }
        }));

    }
    /// <summary>
    /// Signs the order with an MD5 hash of the client id, service id, order id, amount, a fixed
    /// text and the service key, concatenated in that order. It then posts the signature with the
    /// order fields to the paygate init endpoint.
    /// </summary>
    public static IEnumerator handle_Order(string OrderID, string OrderInfo, int amout, System.Action<CODE_ERROS> result) {
        Debug.Log(OrderID);
        WWWForm fOrder = new WWWForm();

        string signature = GosuSdkHellper.GetMd5Hash(GosuSDK._config.client_id + GosuSDK._config.service_id + OrderID + amout + "gosuhttp://sdkapp.example/" + GosuSDK._config.servicekey);
        fOrder.AddField("client_id", GosuSDK._config.client_id);
        fOrder.AddField("service_id", GosuSDK._config.service_id);
        fOrder.AddField("order_id", OrderID);
        fOrder.AddField("order_info", OrderInfo);
        fOrder.AddField("amount", amout);
        fOrder.AddField("redirect_url", "http://sdkapp.example/");
        fOrder.AddField("payment_method", "gosu");
        fOrder.AddField("signature", signature);
        WWW wwwrequest = new WWW("https://id.payportal.example/paygate/init", fOrder);
        yield return wwwrequest;
        Debug.Log(wwwrequest.text);
        Debug.Log(wwwrequest.text);
        SimpleJSON.JSONNode _node = SimpleJSON.JSON.Parse(wwwrequest.text);
        // The token is the text between the first "=" and the next double quote in the quoted Data
        // value. For example, a Data of checkout?token=abc serialises with quotes, so it yields
        // abc, and a Data with no "=" throws IndexOutOfRangeException.
        string msg = _node["Data"].ToString().Split('=')[1].Split('"')[0];
        result(new CODE_ERROS() { code = _node["Code"].AsInt, message = string.Format("https://id.payportal.example/Paygate/CheckoutMobile?sdk={0}&token={1}&access_token={2}", 1, msg, GosuSDK.accecstoken) });

    }
    public void Payment(string url) {
    }
    /// <summary>
    /// Turns the corner markers into pixel distances from each screen edge, in the same way as the
    /// recharge panel.
    /// </summary>
    public Anchor_Rec rect_webview() {
        Vector3 p2 = SdkControls.It.cmr.WorldToScreenPoint(this.point_rightTop.transform.position);
        Vector3 p1 = SdkControls.It.cmr.WorldToScreenPoint(this.point_leftbottom.transform.position);
        Anchor_Rec rec = new Anchor_Rec();
        rec.top = UniWebViewHelper.screenHeight - p2.y;
        rec.bottom = (p1.y);
        rec.left = (p1.x);
        rec.right = UniWebViewHelper.screenWidth - p2.x;
        return rec;
    }


    // Update is called once per frame
    void Update() {

    }
    public void Close() {
        SdkControls.It.closePop();
    }
    public void NapThe() {
        SdkControls.It.shownapThe();
    }
}
/// <summary>
/// Holds margins in screen pixels from the top, bottom, left and right edges, as filled in by the
/// rect_webview methods.
/// </summary>
public class Anchor_Rec {
    public float top { get; set; }
    public float bottom { get; set; }
    public float left { get; set; }
    public float right { get; set; }
}
