/*
 * Lets a UI panel be dragged by the pointer while keeping it inside a canvas-sized area. Start
 * subscribes the drag callbacks through EventTriggerListener and sizes the area from the screen
 * and its orientation. Each drag or drag-end event converts the pointer into mParent's local space
 * and moves the panel only if that point lies inside the area, shrunk by half the panel's size.
 * CanvasWidth and CanvasHeight link the sizing to the bounds checks, so updateCanvasVaule must run
 * before drag limits make sense.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragableObj : MonoBehaviour
{
    /// <summary>
    /// Area dimensions in the units set by updateCanvasVaule; zero until Start calls it.
    /// </summary>
    public float CanvasWidth;
    public float CanvasHeight;

    /// <summary>
    /// Parent whose local space the pointer position is converted into for the bounds check; it
    /// must be assigned before any drag.
    /// </summary>
    public GameObject mParent;

    // Start is called before the first frame update
    void Start()
    {
        LuaFramework.EventTriggerListener.Get(base.gameObject).onBeginDrag += OnBeginDrag;
        LuaFramework.EventTriggerListener.Get(base.gameObject).onDrag += OnDrag;
        LuaFramework.EventTriggerListener.Get(base.gameObject).onEndDrag += OnEndDrag;

        updateCanvasVaule(Screen.orientation);
    }

    /// <summary>
    /// Scales the screen so its short side, width in portrait and height otherwise, becomes 810
    /// while keeping aspect. For example, portrait 1080x1920 gives ratio 0.75, width 810 and height
    /// 1440, and landscape 1920x1080 gives width 1440 and height 810.
    /// </summary>
    public void updateCanvasVaule(ScreenOrientation orientation)
    {
        float screenW = Screen.width;
        float screenH = Screen.height;

        float ratio = 1;
        if (orientation == ScreenOrientation.Portrait)
        {
            ratio = 810 / screenW;
            CanvasWidth = Mathf.Min(screenW * ratio, screenH * ratio);
            CanvasHeight = Mathf.Max(screenW * ratio, screenH * ratio);
        }
        else
        {
            ratio = 810 / screenH;
            CanvasWidth = Mathf.Max(screenW * ratio, screenH * ratio);
            CanvasHeight = Mathf.Min(screenW * ratio, screenH * ratio);

        }

    }

    public void OnBeginDrag(GameObject go, PointerEventData eventData)
    {

    }

    public void OnDrag(GameObject go, PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
        
    }

    public void OnEndDrag(GameObject go, PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
    }

    /// <summary>
    /// Limits are the area's half-extents pulled in by half the panel's sizeDelta; for example,
    /// width 810 and panel width 200 give x limits of -305 to 305.
    /// </summary>
    private void SetDraggedPosition(PointerEventData eventData)
    {
        RectTransform panelRectTransform = gameObject.GetComponent<RectTransform>();

        float leftOffset = -CanvasWidth / 2 + panelRectTransform.sizeDelta.x / 2;
        float rightOffset = CanvasWidth / 2 - panelRectTransform.sizeDelta.x / 2;
        float topOffset = -CanvasHeight / 2 + panelRectTransform.sizeDelta.y / 2;
        float bottomOffset = CanvasHeight / 2 - panelRectTransform.sizeDelta.y / 2;

        Vector3 newPos = mParent.transform.InverseTransformPoint(eventData.position);
        Debug.Log("leftOffset = " + leftOffset);
        Debug.Log("rightOffset = " + rightOffset);
        Debug.Log("topOffset = " + topOffset);
        Debug.Log("bottomOffset = " + bottomOffset);
        Debug.Log("pos = " + newPos.x + "," + newPos.y);

        // Outside the limits the move is skipped, so the panel keeps its last accepted position
        // instead of being pushed to the edge.
        if (newPos.x >= leftOffset && newPos.x <= rightOffset && newPos.y >= topOffset && newPos.y <= bottomOffset)
        {
            panelRectTransform.position = new Vector3(eventData.position.x, eventData.position.y, panelRectTransform.position.z);
        }
        else
        {

        }


    }

    /// <summary>
    /// Clamps localPosition to the same half-extent limits used while dragging, checking and
    /// writing the x axis and then the y axis.
    /// </summary>
    private void AdjustPos()
    {
        RectTransform panelRectTransform = gameObject.GetComponent<RectTransform>();
        Vector2 panelSize = panelRectTransform.sizeDelta;
        var localPos = transform.localPosition;

        if (localPos.x < -CanvasWidth / 2 + panelSize.x / 2)
        {
            transform.localPosition = new Vector3(-CanvasWidth / 2 + panelSize.x / 2, localPos.y, localPos.z);
        }
        else if (localPos.x > CanvasWidth / 2 - panelSize.x / 2)
        {
            transform.localPosition = new Vector3(CanvasWidth / 2 - panelSize.x / 2, localPos.y, localPos.z);
        }

        if (localPos.y < -CanvasHeight / 2 + panelSize.y / 2)
        {
            transform.localPosition = new Vector3(localPos.x, -CanvasHeight / 2 + panelSize.y / 2, localPos.z);
        }
        else if (localPos.y > CanvasHeight / 2 - panelSize.y / 2)
        {
            transform.localPosition = new Vector3(localPos.x, CanvasHeight / 2 - panelSize.y / 2, localPos.z);
        }
    }
}
