namespace LuaFramework {
    /// <summary>
    /// 应用配置
    /// </summary>
    public static class AppConst {
        public static string Language = string.Empty;           //当前语言
    }
}
