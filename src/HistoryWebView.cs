using UnityEngine;

/// <summary>
/// Shows a history page in a web view under this object, and its callbacks in status.
/// </summary>
public class HistoryWebView : MonoBehaviour
{
	public string Url = string.Empty;

	public GUIText status;

	public Rect btnRect;

	private WebViewObject webViewObject;

	void Awake()
	{
		btnRect = new Rect(Screen.width - 70, 20, 50, 50);
	}

	public void SetBtnRect(Rect rect)
	{
		btnRect = rect;
	}

	/// <summary>
	/// The web view is made on first use and shown; spaces in the url are escaped.
	/// </summary>
	public void OpenUrl(string url)
	{
		if (webViewObject == null)
		{
			webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
			webViewObject.transform.SetParent(transform);
			webViewObject.Init(CallFromJS, true, string.Empty, CallOnError, null, CallOnLoaded, true, false, null, CallOnStarted);
			webViewObject.SetMargins(0, 0, 0, 0);
			webViewObject.SetVisibility(true);
		}
		webViewObject.LoadURL(url.Replace(" ", "%20"));
	}

	public void CallFromJS(string msg)
	{
		Show(string.Format("CallFromJS[{0}]", msg));
	}

	public void CallOnError(string msg)
	{
		Show(string.Format("CallOnError[{0}]", msg));
	}

	public void CallOnStarted(string msg)
	{
		Show(string.Format("CallOnStarted[{0}]", msg));
	}

	/// <summary>
	/// Also asks the page for its user agent, which comes back through CallFromJS.
	/// </summary>
	public void CallOnLoaded(string msg)
	{
		Show(string.Format("CallOnLoaded[{0}]", msg));
		webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
	}

	private void Show(string text)
	{
		Debug.Log(text);
		if (status != null)
		{
			status.text = text;
		}
	}
}
