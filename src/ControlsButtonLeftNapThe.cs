/*
 * Drives the recharge panel, which keeps one instantiated child view in obActive at a time: card
 * entry, ATM or webview. Start publishes the instance through It, requests the balance and the
 * card list through GosuSDK coroutines, copies the game name and icon from SdkControls.It, and
 * opens the card view first. Every switch destroys the current view before adding the next one.
 */
using UnityEngine;
using com.gosu.gosuSDK;

public class ControlsButtonLeftNapThe : MonoBehaviour {
    public UIButton btnTheCao;
    public UIButton btnATM;
    public UI2DSprite spriteActive;
    public GameObject obTheCao;
    public GameObject obATM;
    public GameObject obWebview;
    protected GameObject obActive;

    public UILabel lblGosu;
    public UILabel lblGameName;
    public UI2DSprite iconGame;
    public static ControlsButtonLeftNapThe It;
    public GameObject top_right;
    public GameObject bottom_left;
    // Use this for initialization

    void Start() {
        It = this;
        StartCoroutine(GosuSDK.requesGosu(SdkControls.It._profile.UserName, (result) => {
            // A balance of -1 is displayed as "0", and every other value is shown as it is.
            lblGosu.text = result.Balance == -1 ? "0" : result.Balance.ToString();
        }));

        lblGameName.text = SdkControls.It.gameName;
        iconGame.sprite2D = SdkControls.It.iconGame;
        StartCoroutine(GosuSDK.getAllCard());
        obActive = NGUITools.AddChild(gameObject, obTheCao);

    }

    // Update is called once per frame
    void Update() {

    }
    /// <summary>
    /// Only "btn_1" (card view) and "btn_2" (ATM view) are handled, and other names leave the view
    /// and highlight unchanged.
    /// </summary>
    public void changeType(GameObject _obClick) {
        if (_obClick.name == "btn_1") {
            NGUITools.Destroy(obActive);
            obActive = NGUITools.AddChild(gameObject, obTheCao);
            spriteActive.transform.parent = btnTheCao.transform;
            spriteActive.transform.localPosition = new Vector3(0, 0);
        } else if (_obClick.name == "btn_2") {
            NGUITools.Destroy(obActive);
            obActive = NGUITools.AddChild(gameObject, obATM);
            spriteActive.transform.parent = btnATM.transform;
            spriteActive.transform.localPosition = new Vector3(0, 0);
        }
    }
    public void Close() {
        SdkControls.It.closePop();
    }
    public void show_ATM() {
        NGUITools.Destroy(obActive);
        obActive = NGUITools.AddChild(gameObject, obATM);
    }
    /// <summary>
    /// Converts the two corner markers to screen points and turns them into margins from each
    /// screen edge. For example, on a 1080-pixel-high screen with the top-right marker at y 900,
    /// top is 180, while bottom and left are simply the bottom-left marker's y and x.
    /// </summary>
    public Anchor_Rec rect_webview() {
        Vector3 p2 = SdkControls.It.cmr.WorldToScreenPoint(this.top_right.transform.position);
        Vector3 p1 = SdkControls.It.cmr.WorldToScreenPoint(this.bottom_left.transform.position);
        Anchor_Rec rec = new Anchor_Rec();
        rec.top = UniWebViewHelper.screenHeight - p2.y;
        rec.bottom = (p1.y);
        rec.left = (p1.x);
        rec.right = UniWebViewHelper.screenWidth - p2.x;
        return rec;
    }
    public void call_nap_atm(int _menhgia) {
        NGUITools.Destroy(obActive);
        obActive = NGUITools.AddChild(gameObject, obWebview);
        // The ATM request string, built from the user name and the chosen denomination, is loaded
        // into the new webview inside the rectangle from rect_webview.
        obActive.GetComponent<WebviewControls>().NapATM(GosuSDK.getStringATM(SdkControls.It._profile.UserName, _menhgia),
        rect_webview(),
        result => {

        });
    }
}
