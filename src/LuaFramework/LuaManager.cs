using LuaInterface;

namespace LuaFramework {
    /// <summary>
    /// Starts Lua with every wrap bound and runs Main.lua; scripts are looked for in the data folder
    /// first, then in the packaged content.
    /// </summary>
    public class LuaManager : Manager {
        private LuaState lua;

        void Awake() {
            lua = new LuaState();
            LuaBinder.Bind(lua);
            DelegateFactory.Init();
            lua.AddSearchPath(Util.DataPath + "lua/");
            lua.AddSearchPath(Util.AppContentPath() + "lua/");
            lua.DoFile("Main.lua");
        }

        public void DoFile(string filename) {
            lua.DoFile(filename);
        }

        /// <summary>
        /// null when the function does not exist.
        /// </summary>
        public object[] CallFunction(string funcName, params object[] args) {
            LuaFunction func = lua.GetFunction(funcName);
            if (func == null) return null;
            object[] result = func.Call(args);
            func.Dispose();
            return result;
        }

        public void LuaGC() {
            lua.LuaGC();
        }

        void OnDestroy() {
            lua.Dispose();
            lua = null;
        }
    }
}
