/*
 * Static helpers for the managers and Lua: paths over Unity's persistent and streaming folders, a
 * file's MD5 as hex, invariant number parsing, Lua calls by module and function name through the
 * facade's LuaManager, rotation settings and background scaling.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace LuaFramework {
    public static class Util {
        /// <summary>
        /// 数据目录
        /// </summary>
        public static string DataPath {
            // The trailing slash lets callers append names directly, as LuaManager does with
            // "lua/".
            get { return Application.persistentDataPath + "/"; }
        }

        /// <summary>
        /// 当前游戏的数据目录，大厅为数据目录本身
        /// </summary>
        public static string GameDataPath {
            // With GameName set to abc, the result is DataPath + "abc/".
            get { return string.IsNullOrEmpty(AppConst.GameName) ? DataPath : DataPath + AppConst.GameName + "/"; }
        }

        /// <summary>
        /// 应用程序内容路径
        /// </summary>
        public static string AppContentPath() {
            return Application.streamingAssetsPath + "/";
        }

        public static string GetGameDownloadUrl() {
            return AppConst.WebUrl;
        }

        /// <summary>
        /// 计算文件的MD5值
        /// </summary>
        public static string md5file(string file) {
            using (FileStream fs = File.OpenRead(file))
            using (MD5 md5 = MD5.Create()) {
                // The 16-byte hash becomes dash-separated hex from BitConverter, then 32
                // lower-case hex characters once the dashes go; the example writes these into
                // files.txt.
                return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "").ToLower();
            }
        }

        public static bool isNumberic(string message, out double result) {
            // Float style with the invariant culture: "1.5" and "-2e3" parse on any device locale,
            // while "1,5" and "1,000" fail and leave result at 0.
            return double.TryParse(message, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// 执行Lua方法；Lua未启动或方法不存在时为null
        /// </summary>
        public static object[] CallMethod(string module, string func, params object[] args) {
            LuaManager luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
            if (luaMgr == null) return null;
            // The Lua name is module, a dot, then func: CallMethod("Game", "OnInitOK") calls
            // Game.OnInitOK.
            return luaMgr.CallFunction(module + "." + func, args);
        }

        /// <summary>
        /// 允许竖屏和左右横屏，不允许倒置
        /// </summary>
        public static void SetPortraitEnable() {
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
        }

        /// <summary>
        /// 按屏幕当前的形状适配背景
        /// </summary>
        public static void AdaptBackground(Transform bg) {
            // A square screen counts as landscape, since only width below height picks portrait.
            AdaptBackgroundByOrientation(bg, Screen.width < Screen.height ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft);
        }

        /// <summary>
        /// The canvas's short side is 810 (portrait 810 wide, landscape 810 high), its long side
        /// from the screen's ratio; the background, at its native size, is scaled evenly to cover it.
        /// </summary>
        public static void AdaptBackgroundByOrientation(Transform bg, ScreenOrientation orientation) {
            // At 1080x1920 the long side is 810 * 1920 / 1080 = 1440, so a portrait canvas is 810
            // by 1440.
            float longSide = 810f * Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
            float width = orientation == ScreenOrientation.Portrait ? 810f : longSide;
            float height = orientation == ScreenOrientation.Portrait ? longSide : 810f;
            Vector2 size = bg.GetComponent<RectTransform>().sizeDelta;
            // Max rather than Min makes the background cover both sides, overflowing one:
            // 1080x1920 on 810x1440 gives max(0.75, 0.75) = 0.75, but 1000x1000 gives max(0.81,
            // 1.44) = 1.44, 1440 wide.
            float scale = Mathf.Max(width / size.x, height / size.y);
            bg.localScale = new Vector3(scale, scale, 1);
        }

        /// <summary>
        /// 清理内存
        /// </summary>
        public static void ClearMemory() {
            // The C# collector runs first; the Lua collector runs only when the LuaManager exists.
            GC.Collect();
            LuaManager luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
            if (luaMgr != null) luaMgr.LuaGC();
        }
    }
}
