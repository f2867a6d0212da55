/*
 * Unity entry component; its Awake builds the persistent GameManager object and its managers.
 */
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// 框架主入口
    /// </summary>
    public class Main : MonoBehaviour {
        void Awake() {
            AppFacade.Instance.StartUp();   //启动游戏
        }
    }
}
