/*
 * Holds the card recharge form. The selected card type starts at 1 in Start, is changed by
 * changeType and picks the header text. napThe sends the type, together with the serial and number
 * fields, to GosuSDK.WalletRechargeForMobile.
 */
using UnityEngine;
using com.gosu.gosuSDK;
public class ControlsNapTheCao : MonoBehaviour {
    public static ControlsNapTheCao It;
    public UILabel lblNamehead;
    public UIInput ipserial;
    public UIInput ipnumber;
    public int _type;
    // Use this for initialization
    void Start() {
        _type = 1;
        lblNamehead.text = "Thẻ Bit Lanmelio";
        It = this;
    }

    // Update is called once per frame
    void Update() {

    }
    /// <summary>
    /// Values 1 to 6 each set a header, and any other value is still stored in _type but leaves the
    /// header unchanged.
    /// </summary>
    public void changeType(int value) {
        _type = value;

        if (_type == 1) {
            lblNamehead.text = "Thẻ Bit Lanmelio";
        } else if (_type == 2) {
            lblNamehead.text = "Thẻ Mobilephone";
        } else if (_type == 3) {
            lblNamehead.text = "Thẻ VinaPhone";
        } else if (_type == 4) {
            lblNamehead.text = "Thẻ Viettel";
        } else if (_type == 5) {
            lblNamehead.text = "Thẻ FPT";
        } else if (_type == 6) {
            lblNamehead.text = "Thẻ VTC";
        }

    }
    public void napThe() {
        Debug.Log(_type);
        StartCoroutine(GosuSDK.WalletRechargeForMobile(SdkControls.It._profile.UserName, _type, ipserial.value, ipnumber.value, code => {
            // A nonzero code reports -1 to the payment listeners and shows the server's message,
            // and a code of zero reports 1 with a fixed message.
            if (code.code != 0) {
                SdkControls.It.onPaymentDone(new CODE_ERROS { code = -1, message = "nạp thẻ thất bại" });
                SdkControls.It.showMessage(code.message);
            } else {
                SdkControls.It.onPaymentDone(new CODE_ERROS { code = 1, message = "nạp thẻ thành công" });
                SdkControls.It.showMessage("Nạp thẻ thành công!");
            }

        }));
    }
}
