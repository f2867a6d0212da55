// Stand-in for the embedded web browser plug-in: it renders nothing and runs no script. It reads
// the page it is given and reports through the callbacks a browser would call.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private Action<string> onCall;
	private Action<string> onError;
	private Action<string> onLoaded;
	private Action<string> onStarted;

	/// <summary>
	/// The last URL loaded, the last script asked for and whether the view is shown.
	/// </summary>
	public string url { get; private set; }
	public string script { get; private set; }
	public bool visible { get; private set; }

	public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> httpErr,
		Action<string> ld, bool enableWKWebView, bool separated, Action<string> progress, Action<string> started)
	{
		onCall = cb;
		onError = err;
		onLoaded = ld;
		onStarted = started;
	}

	/// <summary>
	/// Reads the page (http:// or file://), then reports it loaded, or the error.
	/// </summary>
	public void LoadURL(string url)
	{
		this.url = url;
		if (onStarted != null)
		{
			onStarted(url);
		}
		try
		{
			WWW.Fetch(url);
		}
		catch (Exception e)
		{
			if (onError != null)
			{
				onError(e.Message);
			}
			return;
		}
		if (onLoaded != null)
		{
			onLoaded(url);
		}
	}

	/// <summary>
	/// A message the page sends with Unity.call, handed to the callback given to Init.
	/// </summary>
	public void CallFromJS(string message)
	{
		if (onCall != null)
		{
			onCall(message);
		}
	}

	public void EvaluateJS(string js)
	{
		script = js;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool v)
	{
		visible = v;
	}
}
