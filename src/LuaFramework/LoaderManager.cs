/*
 * Loads Unity asset bundles from local data folders into static dictionaries keyed by bundle name,
 * then hands out prefabs, sprites and text assets from them. Initialize reads the lobby index
 * bundle's manifest, and LoadAllAssetBundle then loads every bundle it lists into bundles.
 * InitializeGame does the same for one game's folder: it first unloads the previous game's bundles
 * if there are any, and filters the list by language through checkLanguage. The manifest field is
 * shared state, so each initializer must set it before its loading loop reads it. The Load*
 * methods look bundles up by lowercased name plus ".unity3d", so they only find what an
 * initializer has already added.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using LuaInterface;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace LuaFramework
{
    public class LoaderManager : Manager
    {
        private GameObject go;
        /// <summary>
        /// Manifest from the most recently opened index bundle. Initialize and InitializeGame both
        /// overwrite it, so whichever ran last decides what the loading loops enumerate.
        /// </summary>
        private AssetBundleManifest manifest = null;
        private AssetBundle shared;
        private AssetBundle assetbundle;
        private string dir = string.Empty;
        /// <summary>
        /// Set by InitSupportLanguages and used as a regular expression pattern in checkLanguage,
        /// so it must be set before InitializeGame runs.
        /// </summary>
        private string supportLanguages = string.Empty;


        private IEnumerator loadCoroutine;

        /// <summary>
        /// 掉线、登出，停止加载
        /// </summary>
        private bool IsStopCoroutine;
        
        /// <summary>
        /// Static registry of every loaded bundle keyed by manifest name. Game bundles are added
        /// here too, so the Load* lookups can find them.
        /// </summary>
        public static Dictionary<string, AssetBundle> bundles;
        /// <summary>
        /// Holds only the current game's bundles, so UnLoadAllGameAssetBundle can remove just those
        /// from bundles.
        /// </summary>
        public static Dictionary<string, AssetBundle> gameBundles;

        /// <summary>
        /// 资源模式，显示在版本号后
        /// </summary>
        public string Mode
        {
            get { return AppConst.DebugMode ? "debug" : "release"; }
        }

        public void InitSupportLanguages(string languages)
        {
            supportLanguages = languages;
        }

        /// <summary>
        /// 加载文件夹，只加载文件夹底下对应语言文件夹中的ab包和公共的ab包
        /// </summary>
        /// <param name="arr">某个游戏的所有ab包</param>
        /// <returns></returns>
        private List<string> checkLanguage(string[] arr)
        {
            List<string> bundleFilterArray = new List<string>();
            // A name that matches the language pattern is kept only when the matched text equals
            // AppConst.Language; a name with no match counts as shared and is always kept.
            // Example: with pattern "en|zh" and language "zh", "ui_zh" is kept, "ui_en" is dropped
            // and "common" is kept.
            Regex languageRegex = new Regex(supportLanguages);
            for (int i = 0; i < arr.Length; i++ )
            {
                Match match = languageRegex.Match(arr[i]);
                if ( match.Success )
                {
                    if (match.Value == AppConst.Language)
                    {
                        bundleFilterArray.Add(arr[i]);
                    }
                }
                else
                {
                    bundleFilterArray.Add(arr[i]);
                }
            }


            return bundleFilterArray;
        }

        /// <summary>
        /// 加载所有共用的资源包
        /// </summary>
        public IEnumerator Initialize(Action action)
        {
            byte[] stream;
            string uri = string.Empty;
            // A fresh dictionary on each call, so the Add calls in LoadAllAssetBundle start from
            // empty.
            bundles = new Dictionary<string, AssetBundle>();

            uri = Util.DataPath + "lobby_elribex";
            // If the index file is absent, the coroutine ends without loading anything and action
            // is never invoked.
            if (!File.Exists(uri)) yield break;

            stream = File.ReadAllBytes(uri);
            // The index bundle holds the AssetBundleManifest asset that lists every other bundle
            // name, and it stays loaded in the assetbundle field.
            assetbundle = AssetBundle.LoadFromMemory(stream); //关联数据的素材绑定
            manifest = assetbundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");

            // Runs the per-bundle loop inside this coroutine, so action fires only after every
            // listed bundle is in bundles.
            yield return LoadAllAssetBundle();

            if (action != null)
                action();
        }

        /// <summary>
        /// 加载某游戏全部的资源包
        /// </summary>
        public IEnumerator InitializeGame(string gameName)
        {
            Debug.LogWarning("LoaderManager InitializeGame!!!!!!!!!!!!!!! " + DateTime.Now);
            // Clears any earlier stop request, so this load runs unless StopLoadCoroutine is
            // called again.
            IsStopCoroutine = false;

            byte[] stream;
            string uri = string.Empty;
            // Bundles from a previously entered game are unloaded with their assets and removed
            // from bundles before the new set is built.
            if (gameBundles != null && gameBundles.Count > 0)
            {
                Debug.LogWarning("game bundles's count = "+ gameBundles.Count + " "+ DateTime.Now);
                UnLoadAllGameAssetBundle();
            }
            gameBundles = new Dictionary<string, AssetBundle>();

            uri = Util.GameDataPath + gameName;
            if (!File.Exists(uri))
                yield break;

            stream = File.ReadAllBytes(uri);

            AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(stream);
            assetbundle = request.assetBundle;
            manifest = assetbundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            // Unload(false) frees the index bundle but keeps the manifest object already loaded
            // from it usable.
            assetbundle.Unload(false);

            yield return StartCoroutine(LoadAllGameAssetBundle());
            Debug.Log("InitializeGame End!!!!!!!!!!");
        }

        public IEnumerator LoadAllAssetBundle()
        {
            AssetBundle bundle = null;
            // Each manifest name is read from Util.DataPath and loaded one yielded request at a
            // time, so bundles fill in manifest order.
            string[] allAssetBundle = manifest.GetAllAssetBundles();
            for (int i = 0; i < allAssetBundle.Length; i++)
            {
                byte[] stream;
                string uri = Util.DataPath + allAssetBundle[i];
                Debug.LogWarning("LoadFile::>> " + uri);

                stream = File.ReadAllBytes(uri);

                AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(stream);
                // Yielding the request waits until Unity has created the bundle before its
                // assetBundle is read.
                yield return request;
                bundle = request.assetBundle;
                // The Load* methods look entries up by lowercased name plus ".unity3d", so they
                // only hit keys written in that form.
                bundles.Add(allAssetBundle[i], bundle);
            }
        }

        /// <summary>
        /// 加载游戏全部资源包
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadAllGameAssetBundle()
        {
            AssetBundle bundle = null;
            string[] allAssetBundle = manifest.GetAllAssetBundles();

            //检查之后需要加载的包的列表
            List<string> needBundles = checkLanguage(allAssetBundle);

            for (int i = 0; i < needBundles.Count; i++)
            {
                byte[] stream;
                // Game bundles come from Util.GameDataPath rather than Util.DataPath.
                string uri = Util.GameDataPath + needBundles[i];

                stream = File.ReadAllBytes(uri);

                // The stop flag is checked once per bundle before its load starts. When set, the
                // loop waits one frame and exits, leaving the bundles already loaded registered in
                // both dictionaries.
                if (IsStopCoroutine)
                {

                    Debug.LogWarning("LoadManager StopCoroutine@@@@@@@@@@@@@@@@@@" + DateTime.Now);
                    yield return null;
                    break;
                }
                AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(stream);
                yield return request;

                Debug.LogWarning("LoadFile::>> " + uri + " " + gameBundles.Count + " ##################### " + DateTime.Now);
                bundle = request.assetBundle;
                // Each game bundle goes into both dictionaries: bundles for lookup by the Load*
                // methods, and gameBundles so it can be unloaded on the next InitializeGame.
                bundles.Add(needBundles[i], bundle);
                gameBundles.Add(needBundles[i], bundle);
            }
            Debug.Log("LoadAllGameAssetBundle End!!!!!!!!!!");
        }

        public void StopLoadCoroutine()
        {
            // Takes effect only at the next per-bundle check in LoadAllGameAssetBundle; a bundle
            // load already in progress still completes.
            IsStopCoroutine = true;
        }

        /// <summary>
        /// 实例化加载的GameObject
        /// </summary>
        /// <returns></returns>
        public IEnumerator InitializeAllGameObject()
        {
            AssetBundle bundle = null;
            foreach (KeyValuePair<string, AssetBundle> pair in gameBundles)
            { 
                bundle = pair.Value;
                // Loads every GameObject asset of each game bundle, then instantiates and destroys
                // each one, waiting for the end of the frame between them so the work is spread
                // over frames.
                AssetBundleRequest request = bundle.LoadAllAssetsAsync(typeof(GameObject));
                yield return request;
                for (int i = 0; i < request.allAssets.Length; i++)
                {
                    GameObject go = Instantiate(request.allAssets[i]) as GameObject;
                    Destroy(go);
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        /// <summary>
        /// 卸载某游戏的所有ab包
        /// </summary>
        public static void UnLoadAllGameAssetBundle()
        {
            foreach (KeyValuePair<string, AssetBundle> pair in gameBundles)
            {
                // Unload(true) also destroys the assets already loaded from each bundle.
                pair.Value.Unload(true);
                Debug.LogWarning("Unload File : " + pair.Key +" "+ gameBundles.Count + " " + DateTime.Now);

                // Removing from bundles inside the loop is allowed because that is a different
                // dictionary. gameBundles itself is cleared only after the loop, since changing it
                // during foreach would throw.
                bundles.Remove(pair.Key);
            }
            gameBundles.Clear();
        }

        /// <summary>
        /// //加载预制体
        /// </summary>
        public object LoadPrefab(string abName, string[] assetNames) {
            // Example: abName "Lobby" becomes the key "lobby.unity3d".
            abName = abName.ToLower() + ".unity3d";
            AssetBundle bundle = null;
            bundles.TryGetValue(abName, out bundle);
            var result = new List<Object>();

            for (int i = 0; i < assetNames.Length; i++)
            {
                Object go = bundle.LoadAsset<Object>(assetNames[i]);

                // Missing names are logged and skipped, so the returned array can be shorter than
                // assetNames and its indexes may not line up with it.
                if (go != null) result.Add(go);
                else Debug.LogWarning("no asset: " + assetNames[i]);
            }
            return result.ToArray();
        }

        /// <summary>
        /// 加载单被预制体
        /// </summary>
        /// <param name="abName">ab包名称</param>
        /// <param name="assetName">资源名称</param>
        /// <returns></returns>
        public GameObject LoadSinglePrefab(string abName, string assetName) 
        {
            abName = abName.ToLower() + ".unity3d";
            AssetBundle bundle = null;
            bundles.TryGetValue(abName, out bundle);
            // Returns null when the bundle holds no GameObject by that name.
            GameObject go = bundle.LoadAsset<GameObject>(assetName);
            return go;

        }

        /// <summary>
        /// 用于图片加载
        /// </summary>
        public object loadSprite(string abName, string[] assetNames) {
            abName = abName.ToLower() + ".unity3d";
            AssetBundle bundle = null;
            bundles.TryGetValue(abName, out bundle);
            Texture2D texture = null;
            Sprite sprite = null;
            var result = new List<Sprite>();

            for (int i = 0; i < assetNames.Length; i++)
            {
                // Tries the name as a Sprite first. If none is found, it loads a Texture2D and
                // wraps it in a new sprite covering the full texture, pivot at the centre, 100
                // pixels per unit. Example: a 256x128 texture gives rect (0,0,256,128) and a
                // sprite 2.56 by 1.28 units.
                Sprite obj = bundle.LoadAsset<Sprite>(assetNames[i]);
                //如果是Sprite
                if (obj != null)
                {
                    result.Add(obj);
                }
                else//如果是帖图
                {
                    texture = bundle.LoadAsset<Texture2D>(assetNames[i]);
                    sprite = texture == null ? null : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
                    // A name found as neither Sprite nor texture is dropped, so the result may be
                    // shorter than assetNames.
                    if (sprite != null) result.Add(sprite);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// 用于图片加载
        /// </summary>
        public object loadSpriteAsync(string abName, string[] assetNames) 
        {
            abName = abName.ToLower() + ".unity3d";
            AssetBundle bundle = null;
            bundles.TryGetValue(abName, out bundle);
            Texture2D texture = null;
            Sprite sprite = null;

            var result = new List<Sprite>();

            for (int i = 0; i < assetNames.Length; i++)
            {
                AssetBundleRequest abr = bundle.LoadAssetAsync<Sprite>(assetNames[i]);
                // The request's asset is read right after the request is created, with no yield in
                // between.
                Sprite obj = abr.asset as Sprite;

                //如果是Sprite
                if (obj != null)
                {
                    result.Add(obj);
                }
                else//如果是帖图
                {
                    texture = bundle.LoadAsset<Texture2D>(assetNames[i]);
                    if (texture != null)
                    {
                        sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
                        if (sprite != null) result.Add(sprite);
                    }
                    else
                    {
                        Debug.Log("no sprite = " + assetNames[i]);
                        // Unlike loadSprite, a name found as neither adds a null entry, which
                        // keeps that position aligned with assetNames.
                        result.Add(obj);
                    }

                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// 数据表格文件加载
        /// </summary>
        public object loadText(string abName, string[] assetNames) {
            abName = abName.ToLower() + ".unity3d";
            AssetBundle bundle = null;
            bundles.TryGetValue(abName, out bundle);

            var result = new List<TextAsset>();

            for (int i = 0; i < assetNames.Length; i++)
            {
                TextAsset text = bundle.LoadAsset<TextAsset>(assetNames[i]);
                // Only TextAssets that were found are added; missing names are dropped without a
                // log.
                if (text != null) {
                    result.Add(text);
                }
            }
            return result.ToArray();
        }
    }
}
