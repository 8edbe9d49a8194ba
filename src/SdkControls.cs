/*
 * Coordinates the SDK popup flow. The static It gives every screen access to the shared profile,
 * fast-account flag and phone number, and each show method destroys the child in obActive before
 * instantiating the next prefab, so one screen is shown at a time. Start initialises GosuSDK from
 * the config text and restores the fast-account flag. login either shows the login screen or
 * refreshes a saved token. vaogame saves the profile and raises onLoginComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using com.gosu.gosuSDK;

public class SdkControls : MonoBehaviour {
    public TextAsset txtConfig;
    public static SdkControls It;
    private GameObject obActive;
    public GameObject obMessage;
    public GameObject obLogin;
    public GameObject obWebview;
    public GameObject obTaikhoan;
    public GameObject obNhapSdt;
    public GameObject obNhapCode;
    public GameObject obLienkettaikhoan;
    public GameObject obPayment;
    public GameObject obNapThe;
    public PROFILE _profile;
    public bool isRegFastAccount;
    public string sdt;
    public Sprite iconGame;
    public string gameName;
    public float scale;
    public Camera cmr;
    public bool isLogined;
    /// <summary>
    /// Both events are raised directly in vaogame and onPaymentDone, so a handler must be
    /// subscribed before then, because raising an event with none throws NullReferenceException.
    /// </summary>
    public static event OnLoginComplete onLoginComplete;
    public static event OnPaymentComplete onPayment;
    // Use this for initialization
    void Awake() {

    }
    void Start() {
        It = this;
        GosuSDK.Init(this, txtConfig.text);
        // A stored value must parse as a bool, and the screens here only ever write "true".
        if (PlayerPrefs.HasKey("RegFastAcount")) {
            isRegFastAccount = System.Boolean.Parse(PlayerPrefs.GetString("RegFastAcount"));
        } else {
            isRegFastAccount = false;
        }
    }
    public void login() {
        // A missing or empty "profile" entry, as left by logoOut, leads to the login screen;
        // otherwise the saved token is refreshed.
        if (!PlayerPrefs.HasKey("profile") || PlayerPrefs.GetString("profile") == string.Empty) {
            showLogin();
        } else {
            string _jSon = PlayerPrefs.GetString("profile");
            JSONNode _node = JSON.Parse(_jSon);
            // Only accecstoken from the restored data is used below, and on success the profile is
            // fetched again from the server.
            BackProfile savedProfile = new BackProfile {
                userID = _node["userID"],
                username = _node["username"],
                enablePayment = _node["enablePayment"].AsInt,
                accecstoken = _node["accecstoken"]
            };
            StartCoroutine(this.refertoken(savedProfile.accecstoken, result => {
                if (result) {
                    showTaikhoan();
                } else {
                    showLogin();
                }
            }));
        }
    }
    public void onPaymentDone(CODE_ERROS _code) {
        onPayment(_code);
    }
    public void shownapThe() {
        NGUITools.Destroy(obActive);
        obActive = NGUITools.AddChild(gameObject, obNapThe);
    }
    public void closePop() {
        NGUITools.Destroy(obActive);
    }
    public void logoOut() {
        PlayerPrefs.SetString("profile", string.Empty);
        NGUITools.Destroy(obActive);
        isLogined = false;
    }
    /// <summary>
    /// Posts the saved token to the refresh endpoint and reports false on a transport error.
    /// Otherwise it fetches the profile with the returned access_token. Only if that fetch succeeds
    /// does it store the token in GosuSDK.accecstoken, replace _profile and report true.
    /// </summary>
    IEnumerator refertoken(string token, System.Action<bool> result) {
        WWWForm wform = new WWWForm();
        wform.AddField("access_token", token);
        WWW wrequest = new WWW("https://id.payportal.example/auth/FreshToken", wform);
        yield return wrequest;
        if (wrequest.error != null) {
            wrequest.Dispose();
            result(false);
            yield break;
        }
        JSONNode data = JSON.Parse(wrequest.text);
        wrequest.Dispose();
        StartCoroutine(GosuSDK.requestProfile(data["access_token"], (res, profile) => {
            if (res) {
                GosuSDK.accecstoken = data["access_token"];
                _profile = profile;
                result(true);
            } else {
                result(false);
            }
        }));
    }

    public void showLienkettaikhoan() {
        NGUITools.Destroy(obActive);
        obActive = NGUITools.AddChild(gameObject, obLienkettaikhoan);
    }

    public void loginOuth(string url, string name) {
        NGUITools.Destroy(obActive);
        obActive = NGUITools.AddChild(gameObject, obWebview);
        obActive.GetComponent<WebviewControls>().OauthLogin(url, (result, profile) => {
            if (result) {
                _profile = profile;
                showTaikhoan();
            }
        }, name);
    }

    public void showTaikhoan() {
        NGUITools.Destroy(obActive);
        obActive = NGUITools.AddChild(gameObject, obTaikhoan);
    }
    public void showLogin() {
        NGUITools.Destroy(obActive);
        obActive = NGUITools.AddChild(gameObject, obLogin);
        isLogined = false;
    }

    public void showNhapSdt() {
        NGUITools.Destroy(obActive);
        obActive = NGUITools.AddChild(gameObject, obNhapSdt);
    }

    public void showNhapCode() {
        NGUITools.Destroy(obActive);
        obActive = NGUITools.AddChild(gameObject, obNhapCode);
    }
    /// <summary>
    /// Fetches the balance first and then opens the purchase screen with it, passing amout as both
    /// price and amount. When that screen reports back, the popup closes, the message is shown and
    /// the result goes to the caller.
    /// </summary>
    public void showPayment(string orderID, string oderInfo, int amout, System.Action<CODE_ERROS> result) {
        StartCoroutine(GosuSDK.requesGosu(_profile.UserName, code => {
            Debug.Log(code.Balance);
            NGUITools.Destroy(obActive);
            obActive = NGUITools.AddChild(gameObject, obPayment);
            obActive.GetComponent<ThongBaoMuaVatPhamControls>().Init(code.Balance, amout, orderID, oderInfo, amout, res => {
                closePop();
                showMessage(res.message);
                result(res);
            });

        }));
    }


    // Update is called once per frame
    void Update() {

    }
    public void showMessage(string message) {
        NGUITools.Destroy(obActive);
        obActive = NGUITools.AddChild(gameObject, obMessage);
        // The message prefab needs a direct child named lblMessage that carries a UILabel.
        UILabel ActiveMessage = obActive.transform.FindChild("lblMessage").GetComponent<UILabel>();
        if (ActiveMessage != null) {
            ActiveMessage.text = message;
        }
    }

    public void GamoLogout() {
        logoOut();
    }
    /// <summary>
    /// Closes the popup and writes the username, userID, both payment flags and the current access
    /// token as JSON under "profile", which login reads on a later run. It then raises
    /// onLoginComplete with the same values and marks the session as logged in.
    /// </summary>
    public void vaogame() {
        NGUITools.Destroy(obActive);
        BackProfile backProfile = new BackProfile {
            username = this._profile.UserName,
            userID = this._profile.UserID,
            enablePayment = this._profile.EnablePayment,
            accecstoken = GosuSDK.accecstoken,
            enablePayment_IOS = this._profile.EnablePayment_iOS
        };
        JSONClass _json = new JSONClass();
        _json["username"] = this._profile.UserName;
        _json["userID"] = this._profile.UserID;
        _json["enablePayment"].AsInt = this._profile.EnablePayment;
        _json["accecstoken"] = GosuSDK.accecstoken;
        _json["enablePayment_IOS"].AsInt = this._profile.EnablePayment_iOS;
        PlayerPrefs.SetString("profile", _json.ToString());
        GosuSDK.send_provide_id();
        onLoginComplete(backProfile);
        isLogined = true;
    }
}

/// <summary>
/// Carries the login data handed to onLoginComplete and mirrored in the saved "profile" JSON.
/// </summary>
public class BackProfile {
    public string username { get; set; }
    public string userID { get; set; }
    public string accecstoken { get; set; }
    public int enablePayment { get; set; }
    public int enablePayment_IOS { get; set; }
}
