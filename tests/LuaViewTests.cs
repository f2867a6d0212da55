/*
 * Checks LuaBehaviour from both sides. Each test resets the World and starts Lua with a script
 * whose functions record entries through add. It then drives Unity objects and frames from C# and
 * compares World.Log() with the expected semicolon-joined entries. The shared Script gives Panel
 * the lifecycle functions that a LuaBehaviour on an object named Panel calls, and gives Test
 * functions that register click and drag handlers through the panel.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LuaViewTests
{
	/// <summary>
	/// Test.Wire puts one click handler on the button, and two click handlers plus the three drag
	/// handlers on plain; the button's handler takes only go, while the others take data and go.
	/// </summary>
	private const string Script = @"
Panel = {}
function Panel.Awake(go) add('Awake ' .. tostring(go)) end
function Panel.Start() add('Start') end
function Panel.OnDestroy(go) add('OnDestroy') end
function Panel.Hello(a, b) add('Hello ' .. a .. b) end
Test = {}
function Test.Wire(panel, button, plain)
	panel:AddClick(button, function(go) add('button ' .. tostring(go)) end)
	panel:AddClick(plain, function(data, go) add('click ' .. tostring(go)) end)
	panel:AddClick(plain, function() add('second') end)
	panel:AddBeginDrag(plain, function(data, go) add('begin') end)
	panel:AddDrag(plain, function(data, go) add('drag') end)
	panel:AddEndDrag(plain, function(data, go) add('end') end)
end
function Test.Keyed(panel, go) panel:AddClick(go, function(data, go) add('keyed ' .. tostring(go)) end, 'k') end
";

	[Fact]
	public void LuaBehaviourRunsItsScriptByObjectName()
	{
		World.Reset();
		World.Start(Script);
		GameObject go = new GameObject("Panel");
		go.AddComponent<LuaBehaviour>();
		Host.Frame();
		Assert.Equal("Awake Panel (UnityEngine.GameObject);Start", World.Log());
		Object.Destroy(go);
		// The destroy takes effect at the next frame, and that is when Panel.OnDestroy is logged.
		Host.Frame();
		Assert.Equal("OnDestroy", World.Log());
	}

	[Fact]
	public void ClickAndDragHandlersReachLuaUntilRemoved()
	{
		World.Reset();
		World.Start(Script);
		LuaBehaviour panel = new GameObject("Panel").AddComponent<LuaBehaviour>();
		GameObject button = new GameObject("ok");
		button.AddComponent<Button>();
		GameObject plain = new GameObject("card");
		World.Call("Test.Wire", panel, button, plain);
		// Reading the log discards what Wire logged, so the next assertion sees only the events
		// raised below.
		World.Log();
		// plain had no EventTrigger, so registering through the panel added one; the button's
		// handler goes through its onClick instead.
		EventTrigger trigger = plain.GetComponent<EventTrigger>();
		button.GetComponent<Button>().onClick.Invoke();
		trigger.OnPointerClick(new PointerEventData { pointerPress = plain });
		trigger.OnBeginDrag(new PointerEventData { pointerPress = plain });
		trigger.OnDrag(new PointerEventData { pointerPress = plain });
		trigger.OnEndDrag(new PointerEventData { lastPress = plain });
		// Only the first click handler on plain fires: the expected log has 'click card' but no
		// 'second'.
		Assert.Equal("button ok (UnityEngine.GameObject);click card (UnityEngine.GameObject);begin;drag;end", World.Log());

		// RemoveClick stops the click handler but leaves the drag handlers, so only 'drag' is
		// logged.
		panel.RemoveClick(plain);
		trigger.OnPointerClick(new PointerEventData { pointerPress = plain });
		trigger.OnDrag(new PointerEventData { pointerPress = plain });
		Assert.Equal("drag", World.Log());
		// RemoveDragEvents takes away begin, drag and end together.
		panel.RemoveDragEvents(plain);
		trigger.OnBeginDrag(new PointerEventData { pointerPress = plain });
		trigger.OnDrag(new PointerEventData { pointerPress = plain });
		trigger.OnEndDrag(new PointerEventData { lastPress = plain });
		Assert.Equal("", World.Log());

		World.Call("Test.Wire", panel, button, plain);
		// ClearClick after re-wiring silences the clicks and end-drag on plain and the button's
		// onClick alike.
		panel.ClearClick();
		trigger.OnPointerClick(new PointerEventData { pointerPress = plain });
		trigger.OnEndDrag(new PointerEventData { lastPress = plain });
		button.GetComponent<Button>().onClick.Invoke();
		Assert.Equal("", World.Log());
		// After ClearClick the button can be wired again, and it fires once.
		World.Call("Test.Wire", panel, button, new GameObject("tile"));
		button.GetComponent<Button>().onClick.Invoke();
		Assert.Equal("button ok (UnityEngine.GameObject)", World.Log());

		GameObject plate = new GameObject("plate");
		// Keyed passes 'k' as a third argument to AddClick, and the click still reaches Lua with
		// the object as go.
		World.Call("Test.Keyed", panel, plate);
		plate.GetComponent<EventTrigger>().OnPointerClick(new PointerEventData { pointerPress = plate });
		Assert.Equal("keyed plate (UnityEngine.GameObject)", World.Log());
	}

	[Fact]
	public void LuaBehaviourWrapFromLua()
	{
		World.Reset();
		World.Start(Script + @"
function Test.Use(panel)
	panel:CallFunc('Hello', 'a', 'b')
	return panel == panel, panel:GetSafeArea(), panel:GetLeft() + panel:GetRight() + panel:GetTop() + panel:GetBottom(), panel:GetDeviceDirection()
end");
		// At 1080x1920 the safe area is the full 1920 high and the four insets sum to 0.
		Screen.SetResolution(1080, 1920, true);
		LuaBehaviour panel = new GameObject("Panel").AddComponent<LuaBehaviour>();
		World.Log();
		object[] r = World.Call("Test.Use", panel);
		Assert.Equal("Hello ab", World.Log());
		Assert.Equal(true, r[0]);
		Assert.Equal(1920f, ((Rect)r[1]).height);
		// Lua numbers come back as doubles, so the inset sum and the device direction compare as
		// 0.0.
		Assert.Equal(new object[] { 0.0, 0.0 }, new[] { r[2], r[3] });
		// World.Error runs each bad call under pcall; these cover a nil argument, no arguments, an
		// extra argument, a non-function callback and a missing function name.
		Assert.Contains("invalid arguments to method: LuaFramework.LuaBehaviour.AddClick", World.Error("self:AddClick(nil)", panel));
		Assert.Contains("invalid arguments to method: LuaFramework.LuaBehaviour.RemoveClick", World.Error("self:RemoveClick()", panel));
		Assert.Contains("no overload", World.Error("self:GetLeft(1)", panel));
		Assert.Contains("function expected", World.Error("self:AddDrag(nil, 1)", panel));
		Assert.Contains("string expected", World.Error("self:CallFunc()", panel));
	}

	[Fact]
	public void ScreenShotIsSizedByTheCanvasScale()
	{
		World.Reset();
		World.Start(Script + "function Test.Shoot(panel) panel:GetScreenShot(function(img) shot = img end) end function Test.Shot() return shot end");
		Screen.SetResolution(1080, 1920, true);
		GameObject canvas = new GameObject("Canvas");
		canvas.tag = "CanvasRoot";
		canvas.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		LuaBehaviour panel = new GameObject("Panel").AddComponent<LuaBehaviour>();
		World.Call("Test.Shoot", panel);
		// The callback has not run yet; shot is filled only after Host.Frame.
		Assert.Null(World.Call("Test.Shot")[0]);
		Host.Frame();
		GameObject img = (GameObject)World.Call("Test.Shot")[0];
		Assert.Equal("img", img.name);
		// The 1080x1920 screen divided by the canvas scale of 1.5 gives a 720x1280 image, while
		// its sprite keeps the full 1080-pixel width.
		Assert.Equal(new Vector2(720, 1280).ToString(), ((RectTransform)img.transform).sizeDelta.ToString());
		Assert.Equal(1080f, img.GetComponent<Image>().sprite.rect.width);
	}

	[Fact]
	public void AViewGetsATimeChecker()
	{
		World.Reset();
		GameObject go = new GameObject("view");
		go.AddComponent<LuaFramework.View>();
		Assert.NotNull(go.GetComponent<TimeChecker>());
	}

	[Fact]
	public void BaseEqualityTreatsDestroyedAsNil()
	{
		World.Reset();
		World.Start("function Same(a, b) return a == b end");
		Manager first = new GameObject("a").AddComponent<Manager>();
		Manager second = new GameObject("b").AddComponent<Manager>();
		Assert.Equal(false, Util.CallMethod("_G", "Same", first, second)[0]);
		Object.Destroy(first);
		Object.Destroy(second);
		Host.Frame();
		// While live, the two managers differ in Lua; once both are destroyed and a frame has
		// passed, Lua's == finds them equal.
		Assert.Equal(true, Util.CallMethod("_G", "Same", first, second)[0]);
	}
}
