// Stand-in for the UniWebView plug-in: a web view that nothing renders. Load starts loading, and on a later
// frame OnLoadBegin then OnLoadComplete(true) are raised for that address, as a real view loads asynchronously.
using UnityEngine;

public class UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}

public struct UniWebViewMessage
{
	public string rawMessage;
}

public static class UniWebViewHelper
{
	public static int screenWidth { get { return Screen.width; } }
	public static int screenHeight { get { return Screen.height; } }
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

	public event LoadCompleteDelegate OnLoadComplete;
	public event LoadBeginDelegate OnLoadBegin;
	public event ReceivedMessageDelegate OnReceivedMessage;

	public string url;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
	public bool visible;
	string m_loading;

	public void Load()
	{
		m_loading = url;
	}

	public void Load(string aUrl)
	{
		url = aUrl;
		Load();
	}

	public void Show()
	{
		visible = true;
	}

	public void Hide()
	{
		visible = false;
	}

	public void CleanCookie(string key)
	{
	}

	void Update()
	{
		if (m_loading == null) return;
		string loading = m_loading;
		m_loading = null;
		if (OnLoadBegin != null) OnLoadBegin(this, loading);
		if (OnLoadComplete != null) OnLoadComplete(this, true, null);
	}
}
