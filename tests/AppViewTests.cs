using UnityEngine;
using Xunit;

public class AppViewTests
{
	[Fact]
	public void AppViewWrapFromLua()
	{
		World.Reset();
		World.Start(@"
function Use(view, message)
	view:UpdateMessage('a') view:UpdateExtract('b') view:UpdateDownload('c') view:UpdateProgress('d')
	view:OnMessage(message)
	view:ClearH5List('S-1')
	view:ClearList()
	return view == view
end
function Fail(view, code)
	local ok, err = pcall(loadstring('local view = ... ' .. code), view)
	return err
end");
		AppView view = GameObject.Find("GameManager").GetComponent<AppView>();
		Assert.Equal(true, World.Call("_G.Use", view, new Message("UPDATE_PROGRESS", "S-1:progress:5"))[0]);
		Assert.Contains("no overload", (string)World.Call("_G.Fail", view, "view:ClearList(1)")[0]);
		Assert.Contains("no overload", (string)World.Call("_G.Fail", view, "view:ClearH5List()")[0]);
		Assert.Contains("IMessage expected", (string)World.Call("_G.Fail", view, "view:OnMessage('x')")[0]);
		Assert.Contains("string expected", (string)World.Call("_G.Fail", view, "view:UpdateMessage({})")[0]);
	}
}
