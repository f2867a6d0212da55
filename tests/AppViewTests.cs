using LuaFramework;
using UnityEngine;
using Xunit;

public class AppViewTests
{
	/// <summary>
	/// A game's queued messages reach Lua one a frame; ClearH5List drops only that game's, whose
	/// progress bodies start with its code and ':', and ClearList drops them all.
	/// </summary>
	[Fact]
	public void AppViewWrapFromLua()
	{
		World.Reset();
		AppConst.UpdateMode = false;
		World.Start(@"
AppView = { OnMessage = add }
function Use(view, ...)
	view:UpdateMessage('a') view:UpdateExtract('b') view:UpdateDownload('c') view:UpdateProgress('d')
	for _, message in ipairs({...}) do view:OnMessage(message) end
	view:ClearH5List('S-1')
end
function Clear(view) view:ClearList() end");
		AppView view = GameObject.Find("GameManager").GetComponent<AppView>();
		World.Call("_G.Use", view, new Message("UPDATE_PROGRESS", "S-1:progress:5"), new Message("UPDATE_COMPLETE", "S-2"),
			new Message("UPDATE_COMPLETE", "S-1"), new Message("UPDATE_PROGRESS", "S-10:progress:7"));
		World.Frames(3);
		Assert.Equal("UPDATE_COMPLETE S-2;UPDATE_PROGRESS S-10:progress:7", World.Log());
		World.Call("_G.Use", view, new Message("UPDATE_COMPLETE", "S-2"));
		World.Call("_G.Clear", view);
		World.Frames(2);
		Assert.Equal("", World.Log());
		Assert.Contains("no overload", World.Error("self:ClearList(1)", view));
		Assert.Contains("no overload", World.Error("self:ClearH5List()", view));
		Assert.Contains("IMessage expected", World.Error("self:OnMessage('x')", view));
		Assert.Contains("string expected", World.Error("self:UpdateMessage({})", view));
	}

}
