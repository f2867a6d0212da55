/*
 * Checks DragableObj's canvas size in each orientation and how drags sent through its
 * EventTriggerListener move the button. Screen resolution is set by hand, after World.Reset clears
 * the scene.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class DragableObjTests
{
	[Fact]
	public void CanvasSizeFollowsTheOrientation()
	{
		World.Reset();
		Screen.SetResolution(1080, 1920, true);
		DragableObj button = new GameObject("homeBtn").AddComponent<DragableObj>();
		button.updateCanvasVaule(ScreenOrientation.Portrait);
		// 1080 by 1920 becomes 810 by 1440, both scaled by 810 / 1080 = 0.75; landscape swaps the
		// two.
		Assert.Equal(new[] { 810f, 1440f }, new[] { button.CanvasWidth, button.CanvasHeight });
		Screen.SetResolution(1920, 1080, true);
		button.updateCanvasVaule(ScreenOrientation.LandscapeLeft);
		Assert.Equal(new[] { 1440f, 810f }, new[] { button.CanvasWidth, button.CanvasHeight });
	}

	[Fact]
	public void DragMovesTheButtonOnlyWithinTheCanvas()
	{
		World.Reset();
		Screen.SetResolution(1080, 1920, true);
		GameObject canvas = new GameObject("Canvas");
		canvas.transform.localPosition = new Vector3(540, 960, 0);
		// This scale makes the canvas's 810 units span the 1080-pixel screen width.
		canvas.transform.localScale = new Vector3(1080 / 810f, 1080 / 810f, 1);
		GameObject go = new GameObject("homeBtn");
		go.transform.SetParent(canvas.transform);
		((RectTransform)go.transform).sizeDelta = new Vector2(200, 200);
		DragableObj button = go.AddComponent<DragableObj>();
		button.mParent = canvas;
		// The listener fetched next is looked up only after a frame has run.
		Host.Frame();
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		listener.OnBeginDrag(new PointerEventData { position = new Vector2(540, 960) });
		listener.OnDrag(new PointerEventData { position = new Vector2(600, 1000) });
		Assert.Equal(new Vector3(600, 1000, 0).ToString(), go.transform.position.ToString());
		// 1070 is 10 pixels from the right edge, too near for a 200-unit button, so the assert
		// expects neither this drag nor the end drag at y 1850 to move it.
		listener.OnDrag(new PointerEventData { position = new Vector2(1070, 1000) });
		listener.OnEndDrag(new PointerEventData { position = new Vector2(900, 1850) });
		Assert.Equal(new Vector3(600, 1000, 0).ToString(), go.transform.position.ToString());
		listener.OnEndDrag(new PointerEventData { position = new Vector2(900, 1700) });
		Assert.Equal(new Vector3(900, 1700, 0).ToString(), go.transform.position.ToString());
	}
}
