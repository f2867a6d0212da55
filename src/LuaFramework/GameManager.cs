using System;
using System.Collections;

namespace LuaFramework {
    /// <summary>
    /// Updates the lobby, loads its bundles and enters Lua; loads a game's bundles for the language
    /// and connects to the game server.
    /// </summary>
    public class GameManager : Manager {
        void Start() {
            if (AppConst.UpdateMode) {
                AppFacade.Instance.GetManager<UpdateManager>("UpdateManager").CheckExtractResource("Lobby");
            } else {
                InitResource();
            }
        }

        /// <summary>
        /// 资源初始化：加载大厅资源包，运行更新后的Main.lua，再进入Lua
        /// </summary>
        public void InitResource() {
            LoaderManager loader = AppFacade.Instance.GetManager<LoaderManager>("LoaderManager");
            StartCoroutine(loader.Initialize(OnResourceInited));
        }

        void OnResourceInited() {
            AppFacade.Instance.GetManager<LuaManager>("LuaManager").DoFile("Main.lua");
            Util.CallMethod("Game", "OnInitOK");
        }

        /// <summary>
        /// Loads the current game's bundles, only those of the supported languages that is the
        /// current one, then calls back.
        /// </summary>
        public IEnumerator InitGameLanAndRes(Action callback) {
            LoaderManager loader = AppFacade.Instance.GetManager<LoaderManager>("LoaderManager");
            string languages = Convert.ToString(Util.CallMethod("Localize", "getAllLanguage")[0]);
            loader.InitSupportLanguages(languages.Replace(',', '|'));
            yield return loader.InitializeGame(AppConst.GameName);
            if (callback != null) callback();
        }

        /// <summary>
        /// 连接游戏服务器
        /// </summary>
        public void GameStart() {
            AppFacade.Instance.GetManager<NetworkManager>("NetworkManager").SendConnect();
        }
    }
}
