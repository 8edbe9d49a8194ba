/*
 * Backs the login screen: password login, registration, OAuth login chosen by button name, and a
 * one-tap fast account. Each calls GosuSDK and, on success, stores the returned profile in
 * SdkControls.It._profile and opens the account screen. Every path except fastlogin clears
 * isRegFastAccount first, and fastlogin sets it only after the server succeeds.
 */
using UnityEngine;
using com.gosu.gosuSDK;
public class LoginControls : MonoBehaviour {
    public UIInput lblId;
    public UIInput lblPass;
    public static LoginControls It;
    public UILabel lblHead;
    // Use this for initialization
    void Start() {
        It = this;
    }

    public void login() {
        SdkControls.It.isRegFastAccount = false;
        // An empty id or password stops here with a message, and no request is sent.
        if (lblId.value == string.Empty || lblPass.value == string.Empty) {
            SdkControls.It.showMessage("Tài khoản hoặc mật khẩu không được để trống!");
            return;
        }
        GosuSDK.login(lblId.value, lblPass.value, (result, profile) => {
            if (result) {
                SdkControls.It._profile = profile;
                SdkControls.It.showTaikhoan();
            } else {
                SdkControls.It.showMessage("Tài khoản hoặc mật khẩu không đúng, vui lòng nhập lại!");
            }
        });
    }

    public void change_type(int value) {
        if (value == 1) {
            lblHead.text = "Đăng nhập tài khoản";
        } else if (value == 2) {
            lblHead.text = "Đăng ký tài khoản";
        }
    }

    public void regAcount() {
        SdkControls.It.isRegFastAccount = false;
        if (lblId.value == string.Empty || lblPass.value == string.Empty) {
            SdkControls.It.showMessage("Tài khoản hoặc mật khẩu không được để trống!");
            return;
        }
        // The password "123456" is rejected before registering, and no other strength check is
        // made here.
        if (lblPass.value == "123456") {
            SdkControls.It.showMessage("Mật khẩu đơn giản, vui lòng đặt lại");
            return;
        }
        GosuSDK.regAcount(lblId.value, lblPass.value, (result, profile) => {
            if (result) {
                SdkControls.It._profile = profile;
                SdkControls.It.showTaikhoan();
            } else {
                SdkControls.It.showMessage("Tài khoản đã được sử dụng, vui lòng tạo tài khoản mới!");
            }
        });
    }
    /// <summary>
    /// The clicked button's name picks the provider, and names other than the three listed do
    /// nothing.
    /// </summary>
    public void loginOuth(GameObject _gobClick) {
        SdkControls.It.isRegFastAccount = false;
        if (_gobClick.name == "btnFacebook") {
            SdkControls.It.loginOuth(GosuSDK.oauFacebook(), "Facebook");
        } else if (_gobClick.name == "btnGoogle") {
            SdkControls.It.loginOuth(GosuSDK.oauGoogle(), "Google");
        } else if (_gobClick.name == "btnDuo") {
            SdkControls.It.loginOuth(GosuSDK.oauthDuo(), "Duo");
        }
    }
    public void CallSuport() {
        Application.OpenURL("tel:19000000");
    }
    public void fastlogin() {
        // The key is written before the request result is known, and SdkControls.Start parses it
        // into isRegFastAccount on the next launch.
        PlayerPrefs.SetString("RegFastAcount", "true");
        GosuSDK.reg_fast_account((result, profile) => {
            if (result) {
                SdkControls.It.isRegFastAccount = true;
                SdkControls.It._profile = profile;
                SdkControls.It.showTaikhoan();
            } else {
                SdkControls.It.showMessage("Có sự cố, vui lòng tạo lại!.");
            }
        });
    }

    public void support() {
        Application.OpenURL("http://support.helpdesk.example");
    }
}
