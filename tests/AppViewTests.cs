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
end");
		AppView view = GameObject.Find("GameManager").GetComponent<AppView>();
		Assert.Equal(true, World.Call("_G.Use", view, new Message("UPDATE_PROGRESS", "S-1:progress:5"))[0]);
		Assert.Contains("no overload", World.Error("self:ClearList(1)", view));
		Assert.Contains("no overload", World.Error("self:ClearH5List()", view));
		Assert.Contains("IMessage expected", World.Error("self:OnMessage('x')", view));
		Assert.Contains("string expected", World.Error("self:UpdateMessage({})", view));
	}
}
