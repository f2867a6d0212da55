/*
 * Bridges Unity UI objects to Lua. LuaBehaviour forwards Awake, Start, OnClick and OnDestroy to
 * Lua through Util.CallMethod, addressed by the GameObject's name. It keeps a dictionary of
 * LuaFunction handlers keyed by object name plus an optional suffix ("begindrag", "drag",
 * "enddrag" or a caller's keyAttr). Registration wires either a Button onClick listener or an
 * EventTrigger entry. Both paths look the handler up at event time, so removing a key silences a
 * listener that stays attached. Removal and destroy dispose the LuaFunction handles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using LuaInterface;

namespace LuaFramework {
    public class View : MonoBehaviour {
        protected void TryAddDefaultComponent() {
        }

        private void EnableUpdateCheck() {
            // Checked first so an object never gets a second TimeChecker.
            if (GetComponent<TimeChecker>() == null) {
                gameObject.AddComponent<TimeChecker>();
            }
        }

        protected virtual void Awake() {
            TryAddDefaultComponent();
            EnableUpdateCheck();
        }
    }

    public class TimeChecker : MonoBehaviour {
        /// <summary>
        /// Realtime of this component's latest Awake or Update; NaN until Awake runs.
        /// </summary>
        private float _lastUpdateTime = float.NaN;
        void Awake() {
            _lastUpdateTime = Time.realtimeSinceStartup;
        }

        void Update() {
            _lastUpdateTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// 视图基类
    /// </summary>
    public class LuaBehaviour : View {

        private string data;

        private Dictionary<string, LuaFunction> buttons = new Dictionary<string, LuaFunction>();

        public LuaBehaviour() {

        }

        public int GetDeviceDirection()
        {
            return 0;
        }


        /// <summary>
        /// Returns the full screen from the origin rather than Screen.safeArea; for example, a
        /// 1080x1920 screen gives (0, 0, 1080, 1920). The GetLeft/Right/Top/Bottom insets below are
        /// likewise always 0.
        /// </summary>
        public Rect GetSafeArea()
        {
            float x = 0;
            float y = 0;
            float width = Screen.width;
            float height = Screen.height;

            Rect rect = new Rect(x, y, width, height);
            return rect;
        }

        /// <summary>
        /// 获取安全区域左边距离
        /// </summary>
        /// <returns></returns>
        public float GetLeft()
        {
            return 0;
        }

        /// <summary>
        /// 获取安全区域右边距离
        /// </summary>
        /// <returns></returns>
        public float GetRight()
        {            
            return 0;
        }

        /// <summary>
        /// 获取安全区域上方距离
        /// </summary>
        /// <returns></returns>
        public float GetTop()
        {
            return 0;
        }


        public float GetBottom()
        {
            return 0;
        }

        protected override void Awake() {
            // base.Awake adds the TimeChecker before Lua's Awake runs.
            base.Awake();
            // Only Awake and OnDestroy pass the GameObject to Lua; Start and OnClick pass nothing.
            Util.CallMethod(name, "Awake", gameObject);
        }

        protected void Start() {
            Util.CallMethod(name, "Start");
        }

        protected void OnClick() {
            Util.CallMethod(name, "OnClick");
        }

        protected void OnClickEvent(GameObject go) {
            Util.CallMethod(name, "OnClick", go);
        }

        public void CallFunc(string funcName, params object[] args) {
            Util.CallMethod(name, funcName, args);
        }

        /// <summary>
        /// Sizes the image by dividing pixel size by the canvas root's x scale, so it shows at
        /// screen size. For example, a 1080 px capture at scale 0.75 gets width 1440. The new
        /// object has no parent, and the callback is called once and then disposed.
        /// </summary>
        public void GetScreenShot(LuaFunction callback) {
            StartCoroutine(RecordFrame((tex) => {
                float scale = GameObject.FindWithTag("CanvasRoot").GetComponent<RectTransform>().localScale.x;
                Sprite source = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                GameObject img = new GameObject();
                img.name = "img";
                Image comp = img.AddComponent<Image>();
                comp.sprite = source;
                img.GetComponent<RectTransform>().sizeDelta = new Vector2(source.rect.width / scale, source.rect.height / scale);
                callback.Call(img);
                callback.EndPCall();
                callback.Dispose();
                callback = null;
            }));
        }

        /// <summary>
        /// The texture is created at the safe area's size, truncated to int. ReadPixels must wait
        /// for WaitForEndOfFrame, when the frame has finished rendering.
        /// </summary>
        IEnumerator RecordFrame(Action<Texture2D> callback) {
            var safeRect = Screen.safeArea;
            Texture2D screenShot = new Texture2D((int)safeRect.width, (int)safeRect.height, TextureFormat.RGB24, false);

            yield return new WaitForEndOfFrame();
            screenShot.ReadPixels(safeRect, 0, 0);
            screenShot.Apply();
            callback(screenShot);
        }

        /// <summary>
        /// The key is go.name alone, so objects sharing a name share one slot. A second
        /// registration is ignored while the first is present.
        /// </summary>
        public void AddClick(GameObject go, LuaFunction luafunc) {
            if (go == null || luafunc == null || buttons.ContainsKey(go.name))
                return;
            buttons.Add(go.name, luafunc);

            if (go.GetComponent<Button>() == null) {
                // The trigger path goes through OnPointerClick, which passes (pdata, go); the
                // Button path passes only go.
                AddTriggersListener(go, EventTriggerType.PointerClick, OnPointerClick);
            } else {
                go.GetComponent<Button>().onClick.AddListener(() => {
                    if (IsCurrent(go.name, luafunc)) {
                        luafunc.Call(go);
                    }
                });
            }
        }

        /// <summary>
        /// A different keyAttr lets one object name hold several click handlers. Here the trigger
        /// path checks IsCurrent in its own closure instead of using OnPointerClick.
        /// </summary>
        public void AddClick(GameObject go, LuaFunction luafunc, string keyAttr) {
            if (go == null || luafunc == null || buttons.ContainsKey(go.name + keyAttr))
                return;
            buttons.Add(go.name + keyAttr, luafunc);

            if (go.GetComponent<Button>() == null) {
                AddTriggersListener(go, EventTriggerType.PointerClick, (data) => {
                    if (IsCurrent(go.name + keyAttr, luafunc)) {
                        luafunc.Call(data, go);
                    }
                });
            } else {
                go.GetComponent<Button>().onClick.AddListener(() => {
                    if (IsCurrent(go.name + keyAttr, luafunc)) {
                        luafunc.Call(go);
                    }
                });
            }
        }

        /// <summary>
        /// True while luafunc is still the handler under key, so a listener left behind by a
        /// removal or an earlier AddClick does nothing.
        /// </summary>
        private bool IsCurrent(string key, LuaFunction luafunc) {
            LuaFunction current = null;
            return buttons.TryGetValue(key, out current) && current == luafunc;
        }

        public void AddBeginDrag(GameObject go, LuaFunction luafunc) {
            if (go == null || luafunc == null || buttons.ContainsKey(go.name + "begindrag"))
                return;
            buttons.Add(go.name + "begindrag", luafunc);
            AddTriggersListener(go, EventTriggerType.BeginDrag, OnBeginDrag);
        }

        public void AddDrag(GameObject go, LuaFunction luafunc) {
            if (go == null || luafunc == null || buttons.ContainsKey(go.name + "drag"))
                return;
            buttons.Add(go.name + "drag", luafunc);
            AddTriggersListener(go, EventTriggerType.Drag, OnDrag);
        }

        public void AddEndDrag(GameObject go, LuaFunction luafunc) {
            if (go == null || luafunc == null || buttons.ContainsKey(go.name + "enddrag"))
                return;
            buttons.Add(go.name + "enddrag", luafunc);
            AddTriggersListener(go, EventTriggerType.EndDrag, OnEndDrag);
        }

        protected void OnPointerClick(BaseEventData data) {
            PointerEventData pdata = (PointerEventData)data;
            LuaFunction luafunc = null;
            // The handler is resolved by the pressed object's name when the click happens, not
            // when it is registered.
            var go = pdata.pointerPress;
            if (buttons.TryGetValue(go.name, out luafunc)) {
                luafunc.Call(pdata, go);
            }
        }

        protected void OnBeginDrag(BaseEventData data) {
            PointerEventData pdata = (PointerEventData)data;
            LuaFunction luafunc = null;
            var go = pdata.pointerPress;
            if (buttons.TryGetValue(go.name + "begindrag", out luafunc)) {
                luafunc.Call(pdata, go);
            }
        }

        protected void OnDrag(BaseEventData data) {
            PointerEventData pdata = (PointerEventData)data;
            LuaFunction luafunc = null;
            var go = pdata.pointerPress;
            if (buttons.TryGetValue(go.name + "drag", out luafunc)) {
                luafunc.Call(pdata, go);
            }
        }

        protected void OnEndDrag(BaseEventData data) {
            PointerEventData pdata = (PointerEventData)data;
            LuaFunction luafunc = null;
            // Uses lastPress because the input module has already cleared pointerPress on release,
            // before end-drag fires.
            var go = pdata.lastPress;
            if (buttons.TryGetValue(go.name + "enddrag", out luafunc)) {
                luafunc.Call(pdata, go);
            }
        }

        /// <summary>
        /// 添加UGUI事件监听
        /// </summary>
        protected void AddTriggersListener(GameObject obj, EventTriggerType eventType, UnityAction<BaseEventData> action) {
            // Reuses an existing EventTrigger. Every call appends a new entry, even when one for
            // the same event already exists.
            EventTrigger trigger = obj.GetComponent<EventTrigger>();
            if (trigger == null) {
                trigger = obj.AddComponent<EventTrigger>();
            }

            if (trigger.triggers.Count == 0) {
                trigger.triggers = new List<EventTrigger.Entry>();
            }
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = eventType;
            // Wraps the action's Invoke in a new UnityAction delegate instance.
            UnityAction<BaseEventData> callback = new UnityAction<BaseEventData>(action.Invoke);
            entry.callback.AddListener(callback);
            trigger.triggers.Add(entry);
        }

        /// <summary>
        /// Disposes the handler and deletes its key. The Button or trigger listener stays attached
        /// but then finds no handler. Handlers added with a keyAttr need the overload with the same
        /// keyAttr.
        /// </summary>
        public void RemoveClick(GameObject go) {
            if (go == null)
                return;
            LuaFunction luafunc = null;
            if (buttons.TryGetValue(go.name, out luafunc)) {
                luafunc.EndPCall();
                luafunc.Dispose();
                luafunc = null;
                buttons.Remove(go.name);
            }
        }

        public void RemoveClick(GameObject go, string keyAttr) {
            if (go == null)
                return;
            LuaFunction luafunc = null;
            if (buttons.TryGetValue(go.name + keyAttr, out luafunc)) {
                luafunc.EndPCall();
                luafunc.Dispose();
                luafunc = null;
                buttons.Remove(go.name + keyAttr);
            }
        }

        /// <summary>
        /// Clears the plain name key and the three drag keys; keys built with a keyAttr are not
        /// touched.
        /// </summary>
        public void RemoveDragEvents(GameObject go) {
            if (go == null)
                return;
            LuaFunction luafunc = null;
            if (buttons.TryGetValue(go.name, out luafunc)) {
                luafunc.EndPCall();
                luafunc.Dispose();
                luafunc = null;
                buttons.Remove(go.name);
            }
            if (buttons.TryGetValue(go.name + "begindrag", out luafunc)) {
                luafunc.EndPCall();
                luafunc.Dispose();
                luafunc = null;
                buttons.Remove(go.name + "begindrag");
            }
            if (buttons.TryGetValue(go.name + "drag", out luafunc)) {
                luafunc.EndPCall();
                luafunc.Dispose();
                luafunc = null;
                buttons.Remove(go.name + "drag");
            }
            if (buttons.TryGetValue(go.name + "enddrag", out luafunc)) {
                luafunc.EndPCall();
                luafunc.Dispose();
                luafunc = null;
                buttons.Remove(go.name + "enddrag");
            }
        }

        public void ClearClick() {

            // The handlers are disposed during the loop, and the dictionary is cleared only
            // afterward, so it is never modified while being enumerated.
            foreach (KeyValuePair<string, LuaFunction> de in buttons) {
                if (de.Value != null) {
                    de.Value.EndPCall();
                    de.Value.Dispose();
                }
            }
            buttons.Clear();
        }

        /// <summary>
        /// 页面被销毁时
        /// </summary>
        protected void OnDestroy() {
            // Handlers are disposed before Lua's OnDestroy runs, so the Lua side cannot rely on
            // them at that point.
            ClearClick();
            Util.ClearMemory();
            Util.CallMethod(name, "OnDestroy", gameObject);
            Debug.Log("~" + name + " was destroy!");
        }
    }
}
