/*
 * Sets up the account screen from SdkControls.It._profile. For provider ids "1002" and "2003", the
 * protect button is shown only when EnablePayment is 1. The label shows UserID when Status is -9
 * and UserName otherwise, and an SmsStatus of 1 disables the button and swaps in the lock sprite.
 */
using UnityEngine;
using com.gosu.gosuSDK;

public class TaiKhoanControls : MonoBehaviour {
    public UILabel lblNameTaiKhoan;
    public UIButton btnBaovetaikhoan;
    public Sprite UILockTaiKhoan;
    // Use this for initialization
    void Start() {
        if (GosuSDK._config.providerid == "1002" || GosuSDK._config.providerid == "2003") {
            btnBaovetaikhoan.gameObject.SetActive(SdkControls.It._profile.EnablePayment == 1);
        }

        lblNameTaiKhoan.text = SdkControls.It._profile.Status == -9 ? SdkControls.It._profile.UserID : SdkControls.It._profile.UserName;
        if (SdkControls.It._profile.SmsStatus == 1) {
            btnBaovetaikhoan.enabled = false;
            btnBaovetaikhoan.GetComponentInChildren<UI2DSprite>().sprite2D = UILockTaiKhoan;
        }
    }

    // Update is called once per frame
    void Update() {

    }
    public void vaogame() {
        SdkControls.It.vaogame();
    }
    public void handleDoitaikhoan() {
        SdkControls.It.showLogin();
    }
    /// <summary>
    /// Fast accounts go to account linking first, and all others go straight to phone verification.
    /// </summary>
    public void baovetaikhoan() {
        if (!SdkControls.It.isRegFastAccount) {
            SdkControls.It.showNhapSdt();
        } else {
            SdkControls.It.showLienkettaikhoan();
        }
    }
}
