/*
 * Verifies an OTP for the phone number in SdkControls.It.sdt and the current user name. On success
 * it sets SmsStatus to 1 and Status to 0, clears the fast-account flag, saves "RegFastAcount" and
 * returns to the account screen, where SmsStatus 1 locks the protect button. handle_getCode asks
 * for a new code for the same number.
 */
using UnityEngine;
using com.gosu.gosuSDK;

public class NhapCodeControls : MonoBehaviour {

    public UILabel lblSDT;
    public UIInput txtCode;
    // Use this for initialization
    void Start() {
        lblSDT.text = SdkControls.It.sdt;
    }

    // Update is called once per frame
    void Update() {

    }
    public void handle_activeCode() {
        GosuSDK.VerifyOTP(txtCode.value, SdkControls.It._profile.UserName, SdkControls.It.sdt, result => {
            if (result) {
                PlayerPrefs.SetString("RegFastAcount", "true");
                SdkControls.It._profile.SmsStatus = 1;
                SdkControls.It._profile.Status = 0;
                SdkControls.It.isRegFastAccount = false;
                SdkControls.It.showTaikhoan();
            }
        });
    }
    public void back() {
        SdkControls.It.showTaikhoan();
    }
    public void handle_getCode() {
        GosuSDK.reg_codeactive(SdkControls.It._profile.UserName, SdkControls.It.sdt, result => {
            if (result) {
                SdkControls.It._profile.SmsStatus = 1;
                Debug.Log(SdkControls.It._profile.SmsStatus);
            } else {
                SdkControls.It.showMessage("Có lỗi trong phần nhập tài khoản, vui lòng thử lại!");
            }
        });
    }
}
