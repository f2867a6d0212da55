using System.IO;
using UnityEngine;
using Xunit;

public class WebViewTests
{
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
}
