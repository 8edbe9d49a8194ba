/*
 * Runs a UniWebView for login and payment pages and reacts when it loads the SDK's app address.
 * Awake adds the view to ObWebview and Start hooks its events. OauthLogin, payment and NapATM each
 * store a type_action of 1, 2 or 3, set the header and insets, then load and show a URL.
 * _uniwebview_OnLoadBegin reads the query key of each loading URL. It hands a login code or order
 * id to GosuSDK coroutines or reports an ATM result through SdkControls, then unhooks the events
 * and hides the view.
 */
using UnityEngine;
using com.gosu.gosuSDK;
using LitJson;
using System;
	

public class WebviewControls : MonoBehaviour {

	public UniWebView webview;
	public GameObject ObWebview;
	public GameObject head;
	public GameObject btnClose;

	private int type_action;
	private Action<bool,PROFILE> actionLogin;
	private Action<CODE_ERROS> Payment_code;

	void Awake(){
		webview = ObWebview.AddComponent<UniWebView>(); 
	}
	// Use this for initialization
	void Start () {
		uniwebviewInit();
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void close(){
		SdkControls.It.closePop();
	}
	public void back(){
		Debug.Log(type_action);
		// Types 1 and 3 reopen a screen on SdkControls before this object is destroyed; type 2
		// only destroys it.
		if(type_action==1)
			SdkControls.It.showLogin();
		if(type_action==3)
			SdkControls.It.shownapThe();


		NGUITools.Destroy(gameObject);
	}
	public void Init(string Url){
	}

	public void OauthLogin(string Url, Action<bool,PROFILE> result,String type){
		btnClose.SetActive(false);
		// Cookies are cleared first, so the login page loads without cookies from an earlier
		// visit.
		webview.CleanCookie(null);
		Debug.Log(Url);
		type_action = 1;
		head.transform.FindChild("lblName").GetComponent<UILabel>().text = "Login by "+type;
		head.SetActive(true);
		// The top inset is a tenth of the screen height, leaving space for the header shown above;
		// for example, 1920 pixels gives 192.
		webview.insets = new UniWebViewEdgeInsets(UniWebViewHelper.screenHeight/10, 0, 0, 0);
		actionLogin = result;
		webview.url = Url;
		webview.Load();
		webview.Show();
	}

	public void payment(String url, Anchor_Rec _rec, Action<CODE_ERROS> _payment){
		btnClose.SetActive(true);
		type_action = 2;
		head.SetActive(false);
		Payment_code = _payment;
		Debug.Log("header set fall");
		Debug.Log(string.Format("{0} -{1}- {2} -{3}",_rec.top,_rec.left,_rec.right,_rec.bottom));
		// Anchor_Rec values are truncated to int and passed in top, left, bottom, right order,
		// which differs from the order logged above.
		webview.insets = new UniWebViewEdgeInsets((int)_rec.top, (int)_rec.left, (int)_rec.bottom, (int)_rec.right);
		webview.Load(url);
		webview.Show();
	}

	public void NapATM(String url,Anchor_Rec rec_webview,Action<CODE_ERROS> _payment)
	{
		btnClose.SetActive(false);
		type_action = 3;
		head.SetActive(false);
		head.transform.FindChild("lblName").GetComponent<UILabel>().text = "Nạp ATM vào game ";

		webview.insets = new UniWebViewEdgeInsets((int)rec_webview.top, (int)rec_webview.left, (int)rec_webview.bottom, (int)rec_webview.right);
		webview.Load(url);
		webview.Show();
	}

	/// <summary>
	/// Called once from Start. _uniwebviewDestroy removes these same three handlers, so after one
	/// handled redirect no handler runs for later loads.
	/// </summary>
	void uniwebviewInit(){
		//register the event handlers
		webview.OnLoadComplete += OnLoadComplete;
		webview.OnReceivedMessage += OnReceivedMessage;
		
		// The webview can begin finishing the load after the callback return.
		webview.OnLoadBegin += _uniwebview_OnLoadBegin;
	}

	void _uniwebviewDestroy(){
		
		webview.OnLoadComplete -= OnLoadComplete;
		webview.OnReceivedMessage -= OnReceivedMessage;
		
		webview.OnLoadBegin -= _uniwebview_OnLoadBegin;
		webview.Hide ();
	}

	// When the page completely loads, simply show it.
	void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		// A failed load is not shown, and the view keeps whatever state it had.
		if (success) {
			webView.Show();
		}
	}
	
	void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {
	}

	void _uniwebview_OnLoadBegin(UniWebView webView, string loadingUrl)
	{
		// For example, if the text before the first '=' is the ?code prefix and the text after it
		// is abc&state=1, then url[1] is abc&state and the code taken below is abc.
		string[] url = loadingUrl.Split('=');
		if(url[0].Equals("http://gosusdk.app/?code"))
		{
			string code = url[1].Split('&')[0];
			webview.Hide();
			_uniwebviewDestroy();
			StartCoroutine(GosuSDK.requestTokenID(code,actionLogin));
		}
		if(url[0]== "http://gosusdk.app/?order_id"){
			StartCoroutine(GosuSDK.QueryOrder(url[1],Payment_code));
			_uniwebviewDestroy();
		}

		if(url[0] == "http://gosusdk.app/?ResponseCode"){
			// A negative ResponseCode is reported as code -1 and calls show_ATM; zero or above is
			// reported as success with code 1.
			if(int.Parse(url[1])<0)
			{
				SdkControls.It.onPaymentDone(new CODE_ERROS(){code=-1, message="Giao dịch thất bại, bạn đã hủy bỏ giao dịch hoặc giao dịch không hợp lệ"});
				ControlsButtonLeftNapThe.It.show_ATM();
				SdkControls.It.showMessage("Giao dịch thất bại, bạn đã hủy bỏ giao dịch hoặc giao dịch không hợp lệ");
				_uniwebviewDestroy();
			}
			else {
				
				SdkControls.It.onPaymentDone(new CODE_ERROS(){code=1, message="Giao dịch thành công"});
				SdkControls.It.showMessage("Giao dịch thành công");
				_uniwebviewDestroy();	
			}
		}
	}


	
}
