/*
 * Links the current account to a new username and password. On success the profile takes the new
 * name, the fast-account flag is cleared and the phone-number screen opens. On failure a message
 * asks for a different name.
 */
using UnityEngine;
using com.gosu.gosuSDK;


public class LienkettaikhoanControls : MonoBehaviour {
    public UILabel lblName;
    public UIInput inputName;
    public UIInput inputPass;
    // Use this for initialization
    void Start() {
        lblName.text = SdkControls.It._profile.UserID;
    }
    public void lienkettaikhoan() {
        GosuSDK.lienkettaikhoan(SdkControls.It._profile.UserName, inputName.value, inputPass.value, (result) => {
            if (result) {
                SdkControls.It._profile.UserName = inputName.value;
                SdkControls.It.isRegFastAccount = false;
                SdkControls.It.showNhapSdt();
            } else {
                SdkControls.It.showMessage("Tài khoản liên kết đã tồn tại, vui lòng nhập lại tài khoản khác");
            }
        });

    }
    public void back() {
        SdkControls.It.showTaikhoan();
    }
}
