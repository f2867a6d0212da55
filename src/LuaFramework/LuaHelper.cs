/*
 * Static access to the facade's LoaderManager, null until AppFacade.StartUp adds it.
 */
namespace LuaFramework {
    public static class LuaHelper {
        /// <summary>
        /// 资源管理器
        /// </summary>
        public static LoaderManager GetResManager() {
            return AppFacade.Instance.GetManager<LoaderManager>("LoaderManager");
        }
    }
}
