namespace LuaFramework {
    /// <summary>
    /// 协议类表
    /// </summary>
    public class Protocal {
        /// <summary>
        /// WebSocketClient passes these codes to NetworkManager.AddEvent; each value must stay
        /// distinct.
        /// </summary>
        public const int Connect = 101;        //连接服务器
        public const int Exception = 102;   //异常掉线
        public const int Disconnect = 103;  //正常断线
        public const int Message = 104;        //接受服务器消息
    }
}
