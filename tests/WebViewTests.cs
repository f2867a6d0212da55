/*
 * Exercises the web view components inside the test host. BlackWebView opens pages under a panel
 * object, H5WebView is driven from a Lua script and reports progress to message listeners, both
 * H5WebView and HistoryWebView are used through their Lua bindings, and HistoryWebView writes its
 * callbacks into a GUIText. Each test starts with World.Reset, which gives a fresh temporary
 * folder. Page tests serve that folder through a ResourceServer disposed at the end. Host.Frame
 * advances one frame so component start-up and queued messages run.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WebViewTests
{
	/// <summary>
	/// The view is looked up by the path HistoryWebPanel/BlackViewObject, so the panel must keep
	/// exactly that name. One frame must pass after Url is set before the child exists.
	/// </summary>
	private static WebViewObject OpenBlack(string url)
	{
		new GameObject("HistoryWebPanel").AddComponent<BlackWebView>().Url = url;
		Host.Frame();
		return GameObject.Find("HistoryWebPanel/BlackViewObject").GetComponent<WebViewObject>();
	}

	[Fact]
	public void BlackWebViewLoadsHttpWithSpacesEscaped()
	{
		string folder = World.Reset();
		File.WriteAllText(Path.Combine(folder, "my page.html"), "<html></html>");
		using (ResourceServer server = new ResourceServer(folder))
		{
			WebViewObject view = OpenBlack(server.Url + "my page.html");
			// The space in the file name is expected to reach the view escaped as %20.
			Assert.Equal(server.Url + "my%20page.html", view.url);
			Assert.True(view.visible);
			Assert.Equal("Unity.call('ua=' + navigator.userAgent)", view.script);
		}
	}

	[Fact]
	public void BlackWebViewCopiesALocalPageOutOfStreamingAssets()
	{
		string folder = World.Reset();
		Application.streamingAssetsPath = Path.Combine(folder, "streaming");
		Application.persistentDataPath = Path.Combine(folder, "data");
		Directory.CreateDirectory(Application.streamingAssetsPath);
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "history.html"), "<p>history</p>");
		WebViewObject view = OpenBlack("history.html");
		string copy = Path.Combine(Application.persistentDataPath, "history.html");
		Assert.Equal("<p>history</p>", File.ReadAllText(copy));
		Assert.Equal("file://" + copy, view.url);
	}

	/// <summary>
	/// Test.Open registers callbacks that set the Lua globals started, failed and finished, and
	/// forwards JS messages back to CallFromJS. It returns started and failed right after OpenUrl,
	/// so callbacks that fire synchronously are visible to the caller.
	/// </summary>
	private const string Script = @"
Test = {}
function Test.Open(h5, url)
	h5:SetStartCallBack(function() started = true end)
	h5:SetErrorCallBack(function() failed = true end)
	h5:SetJSCallBack(function(msg) h5:CallFromJS(msg) end)
	h5.OnPageFinished = h5.OnPageFinished + function(msg) finished = msg end
	h5:OpenUrl('S-LK01', url)
	return started, failed
end
function Test.Finished() return finished, failed end
AppView = { OnMessage = add }
";

	[Fact]
	public void H5WebViewLoadsTheGameAndReportsItsProgress()
	{
		string folder = World.Reset();
		File.WriteAllText(Path.Combine(folder, "game index.html"), "<html></html>");
		World.Start(Script);
		Recorder recorder = new Recorder("UPDATE_PROGRESS", "UPDATE_FAILED");
		H5WebView h5 = new GameObject("H5").AddComponent<H5WebView>();
		using (ResourceServer server = new ResourceServer(folder))
		{
			Assert.Equal(new object[] { true, null }, World.Call("Test.Open", h5, server.Url + "game index.html"));
			WebViewObject view = h5.transform.Find("H5S-LK01").GetComponent<WebViewObject>();
			// Opening with the id S-LK01 renames the component's object to H5S-LK01, and the child
			// view carries the same name.
			Assert.Equal("H5S-LK01", h5.name);
			Assert.Equal(server.Url + "game%20index.html", view.url);
			Assert.False(view.visible);

			// A progress message becomes an UPDATE_PROGRESS body prefixed with the id, e.g.
			// S-LK01:progress:42.5. Once progress reaches 100, the view object is destroyed and
			// Unity's null check turns false.
			view.CallFromJS("progress:42.5");
			Host.Frame();
			Assert.Equal("S-LK01:progress:42.5", recorder.messages[0].Body);
			Assert.True(view);
			view.CallFromJS("progress:100");
			Host.Frame();
			Assert.False(view);

			// OnPageFinished is a non-public field, so it is invoked through reflection to check
			// that the handler added from Lua receives "done".
			FieldInfo field = typeof(H5WebView).GetField("OnPageFinished", BindingFlags.Instance | BindingFlags.NonPublic);
			((H5WebView.PageFinishedDelegate)field.GetValue(h5))("done");
			Assert.Equal(new object[] { "done", null }, World.Call("Test.Finished"));

			// Index 2 follows the two progress messages. A missing page yields UPDATE_FAILED with
			// the bare id and sets failed through the error callback.
			World.Call("Test.Open", h5, server.Url + "missing.html");
			Assert.Equal("UPDATE_FAILED", recorder.messages[2].Name);
			Assert.Equal("S-LK01", recorder.messages[2].Body);
			Assert.Equal(true, World.Call("Test.Finished")[1]);
		}
	}

	[Fact]
	public void WebViewWrapsFromLua()
	{
		World.Reset();
		World.Start(Script + @"
function Test.Use(h5, history, status)
	h5.Url = 'a.html'
	history.Url = 'b.html'
	history.status = status
	h5:SetOnPageFinished(H5WebView.PageFinishedDelegate(function(msg) end))
	return h5.Url, history.Url, history.status, h5 == h5, history == history
end");
		H5WebView h5 = new GameObject("H5").AddComponent<H5WebView>();
		HistoryWebView history = new GameObject("History").AddComponent<HistoryWebView>();
		GUIText status = history.gameObject.AddComponent<GUIText>();
		Assert.Equal(new object[] { "a.html", "b.html", status, true, true }, World.Call("Test.Use", h5, history, status));
		// Each call expects Lua to reject wrong arguments, a plain assignment to the event, or a
		// non-GUIText status.
		Assert.Contains("no overload", World.Error("self:OpenUrl('S-1')", h5));
		Assert.Contains("no overload", World.Error("self:CallFromJS()", h5));
		Assert.Contains("can only appear on the left hand side", World.Error("self.OnPageFinished = function() end", h5));
		Assert.Contains("no overload", World.Error("self:OpenUrl()", history));
		Assert.Contains("UnityEngine.GUIText expected", World.Error("self.status = 'ok'", history));
	}

	[Fact]
	public void HistoryWebViewShowsItsCallbacks()
	{
		string folder = World.Reset();
		File.WriteAllText(Path.Combine(folder, "history.html"), "<html></html>");
		HistoryWebView history = new GameObject("History").AddComponent<HistoryWebView>();
		history.status = history.gameObject.AddComponent<GUIText>();
		using (ResourceServer server = new ResourceServer(folder))
		{
			history.OpenUrl(server.Url + "history.html");
			WebViewObject view = history.transform.Find("WebViewObject").GetComponent<WebViewObject>();
			Assert.Equal("CallOnLoaded[" + server.Url + "history.html]", history.status.text);
			Assert.Equal("Unity.call('ua=' + navigator.userAgent)", view.script);
			Assert.True(view.visible);
			history.OpenUrl(server.Url + "old days.html");
			Assert.StartsWith("CallOnError[", history.status.text);
			Assert.Equal(server.Url + "old%20days.html", view.url);
		}
		// CallFromJS still updates the status after the server has been disposed.
		history.CallFromJS("ua=test");
		Assert.Equal("CallFromJS[ua=test]", history.status.text);
	}
}
