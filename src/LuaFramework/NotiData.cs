/*
 * Plain data holders: NotiData pairs an event name with one payload, and ThreadEvent carries a
 * key, a game code and a parameter list that starts empty rather than null.
 */
using System.Collections.Generic;

namespace LuaFramework {
    /// <summary>
    /// 线程通知数据
    /// </summary>
    public class NotiData {
        public string evName;
        public object evParam;

        public NotiData(string name, object param) {
            this.evName = name;
            this.evParam = param;
        }
    }

    /// <summary>
    /// 线程事件
    /// </summary>
    public class ThreadEvent {
        public string Key;
        public string gameCode;
        public List<object> evParams = new List<object>();
    }
}
