/*
 * Collects a phone number and asks GosuSDK to send an activation code to it. Only after the server
 * accepts is the number stored in SdkControls.It.sdt, which the code-entry screen opened next
 * reads in its Start.
 */
using UnityEngine;
using com.gosu.gosuSDK;

public class NhapSdtControls : MonoBehaviour {
    public UIInput lblsdt;
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
    public void handle_back() {
        SdkControls.It.showTaikhoan();
    }

    public void get_activeCode() {
        if (lblsdt.value == null || lblsdt.value == string.Empty) {
            SdkControls.It.showMessage("Nhập số điện thoại!");
            return;
        }
        GosuSDK.reg_codeactive(SdkControls.It._profile.UserName, lblsdt.value, result => {
            if (result) {
                SdkControls.It.sdt = lblsdt.value;
                SdkControls.It.showNhapCode();
            } else {
                SdkControls.It.showMessage("Có lỗi, vui lòng nhập lại sđt");
            }
        });
    }
}
