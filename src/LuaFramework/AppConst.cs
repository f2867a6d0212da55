/*
 * Process-wide settings kept as mutable static fields, read at the moment of use rather than
 * copied, so a value set before startup (as the example sets WebUrl to its server) is the one the
 * managers see.
 */
using System.Collections.Generic;

namespace LuaFramework {
    /// <summary>
    /// 应用配置
    /// </summary>
    public static class AppConst {
        public static bool DebugMode = false;                   //调试模式：不解包资源
        /// <summary>
        /// GameManager.Start reads this: true starts UpdateManager.CheckExtractResource("Lobby"),
        /// false goes straight to InitResource.
        /// </summary>
        public static bool UpdateMode = true;                   //启动时更新大厅
        public static bool SubGameMode = false;                 //单独运行子游戏
        public static bool ShowLogo = false;                    //显示Logo
        public static string Language = string.Empty;           //当前语言
        /// <summary>
        /// Util.GameDataPath uses this: empty gives the data folder itself, a name gives a
        /// subfolder of it.
        /// </summary>
        public static string GameName = string.Empty;           //当前游戏，空为大厅
        public static string SocketAddress = string.Empty;      //游戏服务器地址
        public static string WebUrl = string.Empty;             //资源下载地址

        /// <summary>
        /// 每个游戏需要下载的文件数
        /// </summary>
        public static Dictionary<string, int> updateAllCountList = new Dictionary<string, int>();
    }
}
