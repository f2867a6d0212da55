using System.Collections.Generic;

namespace LuaFramework {
    /// <summary>
    /// Connects to the game server; the socket's events, which come on other threads, reach Lua
    /// as Network.OnSocket(protocal, message) on the next frame.
    /// </summary>
    public class NetworkManager : Manager {
        private WebSocketClient client = new WebSocketClient();
        private static readonly Queue<KeyValuePair<int, string>> sEvents = new Queue<KeyValuePair<int, string>>();

        public static void AddEvent(int _event, string data) {
            lock (sEvents) {
                sEvents.Enqueue(new KeyValuePair<int, string>(_event, data));
            }
        }

        void Update() {
            KeyValuePair<int, string>[] events;
            lock (sEvents) {
                events = sEvents.ToArray();
                sEvents.Clear();
            }
            foreach (KeyValuePair<int, string> e in events) {
                Util.CallMethod("Network", "OnSocket", e.Key, e.Value);
            }
        }

        /// <summary>
        /// 连接游戏服务器
        /// </summary>
        public void SendConnect() {
            client.OnRegister(AppConst.SocketAddress);
            client.SendConnect();
        }

        /// <summary>
        /// 发送消息：0 已发送，1 未连上，2 未连接或已关闭
        /// </summary>
        public int SendMessage(string message) {
            return client.SendMessage(message);
        }

        void OnDestroy() {
            client.Close();
        }
    }
}
