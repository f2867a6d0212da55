/*
 * Creates a web view object under the scene object named "HistoryWebPanel" when the component
 * starts, applies the stored margins, and loads a page. An address starting with "http" is loaded
 * directly. Any other value is treated as a page path under streaming assets, copied to persistent
 * storage, and loaded from there as a file. The callbacks only log, except that the loaded
 * callback asks the page to report its user agent back through the JS callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class BlackWebView : MonoBehaviour
{
	public string Url;

	private WebViewObject webViewObject;

	[SerializeField]
	private Texture btnTexture;

	private int marginTop;

	private int marginLeft;

	private int marginRight;

	private int marginBottom;

	private IEnumerator Start()
	{
		webViewObject = new GameObject("BlackViewObject").AddComponent<WebViewObject>();
		webViewObject.transform.SetParent(GameObject.Find("HistoryWebPanel").transform);
		webViewObject.Init(delegate(string msg)
		{
			Debug.Log(string.Format("CallFromJS[{0}]", msg));
		}, true, string.Empty, delegate(string msg)
		{
			Debug.Log(string.Format("CallOnError[{0}]", msg));
		}, null, delegate(string msg)
		{
			Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
			webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
		}, true, false, null, delegate(string msg)
		{
			Debug.Log(string.Format("CallOnStarted[{0}]", msg));
		});
		// The margins are read only here, so SetMargins has to run before Start to affect the
		// view.
		webViewObject.SetMargins(marginLeft, marginTop, marginRight, marginBottom);
		webViewObject.SetVisibility(true);
		if (Url.StartsWith("http"))
		{
			webViewObject.LoadURL(Url.Replace(" ", "%20"));
		}
		else
		{
			// With ".html" as the only entry, the Replace leaves the path unchanged, and the loop
			// loads the page and breaks on its first pass.
			string[] Exts = new string[1] { ".html" };
			foreach (string ext in Exts)
			{
				string url = Url.Replace(".html", ext);
				string Src = Path.Combine(Application.streamingAssetsPath, url);
				string Dst = Path.Combine(Application.persistentDataPath, url);
				byte[] Result = null;
				// A streaming assets path that is a URL rather than a plain file path cannot be
				// read with File, so it is fetched with WWW while the coroutine waits.
				if (Src.Contains("://"))
				{
					WWW www = new WWW(Src);
					yield return www;
					Result = www.bytes;
					www.Dispose();
				}
				else
				{
					Result = File.ReadAllBytes(Src);
				}
				File.WriteAllBytes(Dst, Result);
				if (ext == ".html")
				{
					webViewObject.LoadURL("file://" + Dst.Replace(" ", "%20"));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Only stores the values; Start applies them once.
	/// </summary>
	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}
}
