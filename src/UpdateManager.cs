/*
 * Keeps a game's local files in line with a file list on a download server, and can first copy the
 * files bundled in the app into the data directory. Each list line holds a relative path and an
 * MD5 separated by '|'. OnUpdateResource downloads entries that are missing locally or whose hash
 * differs, skipping files whose URL names a language other than the current one. Downloads run one
 * after another inside a coroutine and are announced through facade messages for the total, each
 * finished file, failure and completion. The counters and download list are fields reset at the
 * start of each update run, and DoLanChanged stops the coroutine stored by StartUpdate.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using LuaFramework;

/// <summary>
/// 资源加压更新模块
/// </summary>
public class UpdateManager : Manager
{
    /// <summary>
    /// Set by StartUpdate and overwritten with the game code of each finished download in
    /// OnThreadCompleted.
    /// </summary>
    private string downloadGameName = null;
    private List<string> downloadFiles = new List<string>();
    /// <summary>
    /// Files expected in the current run: the bundled list length during extraction, then the
    /// number queued for download. Failure is reported once failures plus successes reach this
    /// count.
    /// </summary>
    private int downloadFileLength = 0;
    private int totalNeedDownloadCount = 0;

    //记录解压成功和失败的数量
    private int failedCount = 0;
    private int successedCount = 0;

    //标记是否是语言改变
    private bool IsLanChanged = false;

    //游戏更新的协程。
    private IEnumerator updateGameIEnume;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Also sets the global AppConst.GameName. The coroutine is kept so DoLanChanged can stop this
    /// run; this path skips the extraction step that CheckExtractResource may add.
    /// </summary>
    public void StartUpdate(string gameCode)
    {
        downloadGameName = gameCode;
        AppConst.GameName = gameCode;
        updateGameIEnume = OnUpdateResource(gameCode);
        StartCoroutine(updateGameIEnume);
    }

    public void DoLanChanged()
    {
        // The flag also makes a download loop that is still running stop before its next file.
        // This relies on updateGameIEnume having been set by StartUpdate, and on a GameManager
        // object with an AppView component existing.
        IsLanChanged = true;
        StopCoroutine(updateGameIEnume);

        //删除已更新内容
        GameObject gm = GameObject.Find("GameManager");
        gm.GetComponent<AppView>().ClearList();
    }

    public bool GetLanChanged()
    {
        return IsLanChanged;
    }

    /// <summary>
    /// 检查解压资源
    /// </summary>
    public void CheckExtractResource(string gameCode)
    {
        //防止本地文件缺失
        bool isExists = Directory.Exists(Util.GameDataPath) &&
            Directory.Exists(Util.GameDataPath + "lua/") && File.Exists(Util.GameDataPath + "files.txt");
        // Local data counts as present only when the game directory, its lua folder and files.txt
        // all exist; debug mode skips extraction in any case.
        if (isExists || AppConst.DebugMode)
        {
            StartCoroutine(OnUpdateResource(gameCode));
            return;
        }
        StartCoroutine(OnExtractResource(gameCode));    //启动释放协成 
    }

    IEnumerator OnExtractResource(string gameCode)
    {
        // Wipes and recreates the data directory, then copies every file named in the bundled
        // files.txt from the app content path.
        string dataPath = Util.DataPath;  //数据目录
        string resPath = Util.AppContentPath(); //游戏包资源目录

        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
        Directory.CreateDirectory(dataPath);

        string infile = resPath + "files.txt";
        string outfile = dataPath + "files.txt";
        if (File.Exists(outfile)) File.Delete(outfile);

        string message = "正在解包文件:>files.txt";

        // On Android the bundled files sit inside the APK and are read with WWW; on other
        // platforms File.Copy reads them directly.
        if (Application.platform == RuntimePlatform.Android)
        {
            WWW www = new WWW(infile);
            yield return www;
            if (www.isDone)
            {
                File.WriteAllBytes(outfile, www.bytes);
            }
            yield return 0;
        }
        else File.Copy(infile, outfile, true);
        yield return new WaitForEndOfFrame();

        //释放所有文件到数据目录
        string[] files = File.ReadAllLines(outfile);
        downloadFileLength = files.Length;
        foreach (var file in files)
        {
            // Only the path before the first '|' is used; the hash part is ignored during
            // extraction.
            string[] fs = file.Split('|');
            infile = resPath + fs[0];
            outfile = dataPath + fs[0];

            message = "正在解包文件:>" + fs[0];

            string dir = Path.GetDirectoryName(outfile);
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

            if (Application.platform == RuntimePlatform.Android)
            {
                WWW www = new WWW(infile);
                yield return www;
                if (www.isDone)
                {
                    File.WriteAllBytes(outfile, www.bytes);
                }
                yield return 0;
            }
            else
            {
                if (File.Exists(outfile))
                {
                    File.Delete(outfile);
                }
                File.Copy(infile, outfile, true);
            }
            // Yielding after each file spreads the copying over frames instead of blocking a
            // single one.
            yield return new WaitForEndOfFrame();
        }
        message = "解包完成!!!";
        yield return new WaitForSeconds(0.1f);

        message = string.Empty;
        //释放完成，开始启动更新资源
        StartCoroutine(OnUpdateResource(gameCode));
    }

    IEnumerator OnUpdateResource(string gameCode)
    {
        // Clears this run's state, so counts from an earlier run do not affect the failure check
        // below.
        downloadFiles.Clear();
        failedCount = 0;
        successedCount = 0;
        Debug.Log("Start download!!!");

        string dataPath = Util.GameDataPath;  //数据目录
        Debug.Log("dataPath = " + dataPath);

        // Files are fetched from the download base, then the game code, then each relative path.
        string url = Util.GetGameDownloadUrl() + gameCode + "/";

        string message = string.Empty;

        //Lood time problem can't download updated files continually sometimes.
        string random = DateTime.Now.ToString("yyyymmddhhmmss");
        // A timestamp query keeps caches from returning an older list.
        string listUrl = (url + "files.txt" + "?v=" + random);
        Debug.LogWarning("LoadUpdate---->>>" + listUrl);
        WWW www = new WWW(listUrl);
        yield return www;
        // If the list cannot be fetched, failure is reported and this object is destroyed before
        // anything is written locally.
        if (www.error != null)
        {
            OnUpdateFailed(string.Empty, gameCode);
            yield break;
        }
        if (!Directory.Exists(dataPath))
        {
            Directory.CreateDirectory(dataPath);
        }
        // The remote list replaces the local files.txt before any file is checked, so the saved
        // list matches the server even if later downloads fail.
        File.WriteAllBytes(dataPath + "files.txt", www.bytes);
        string filesText = www.text;

        // Splitting on '\n' leaves any '\r' at line ends; the hash is trimmed before comparison,
        // and the joined local path is trimmed as well.
        string[] files = filesText.Split('\n');

        List<string> willDownLoadUrl = new List<string>();
        List<string> willDownLoadFileName = new List<string>();
        List<string> willDownLoadDestination = new List<string>();

        //根据当前语言下载相应内容，节省流量
        string languageStr = Convert.ToString(Util.CallMethod("Localize", "getAllLanguage")[0]);
        //拆分多语言语言字符串
        string[] languageArr = languageStr.Split(',');

        for (int i = 0; i < files.Length; i++)
        {
            if (string.IsNullOrEmpty(files[i])) continue;

            string[] keyValue = files[i].Split('|');
            string f = keyValue[0];
            string localfile = (dataPath + f).Trim();
            // Entries that resolve outside the data directory, such as '../other/file', are logged
            // and skipped.
            if (!IsUnderDirectory(dataPath, localfile))
            {
                Debug.LogError("Invalid file entry: " + f);
                continue;
            }
            string path = Path.GetDirectoryName(localfile);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            string fileUrl = url + f + "?v=" + random;

            // A file is fetched when it is missing or its local MD5 differs from the listed one. A
            // mismatched file is deleted here, before the language filter, so it is removed even
            // when the filter then skips it.
            bool canUpdate = !File.Exists(localfile);
            if (!canUpdate)
            {
                string remoteMd5 = keyValue[1].Trim();
                string localMd5 = Util.md5file(localfile);
                canUpdate = !remoteMd5.Equals(localMd5);

                if (canUpdate)
                {
                    File.Delete(localfile);
                }
            }

            //所有语言文件都不下载，只下载当前语言的文件，节省流量
            bool isOtherLanFile = false;
            for (int j = 0; j < languageArr.Length; j++)
            {
                // A file belongs to another language when its lowercased URL contains any listed
                // code other than AppConst.Language; with codes 'en,zh' and current 'en', a URL
                // containing 'zh' is excluded.
                if (languageArr[j] != AppConst.Language && fileUrl.ToLower().Contains(languageArr[j]))
                {
                    isOtherLanFile = true;
                }
            }
            if (isOtherLanFile)
            {
                canUpdate = false;
            }

            if (canUpdate)
            {
                //列入下载列表
                willDownLoadUrl.Add(fileUrl);
                willDownLoadFileName.Add(keyValue[0]);
                willDownLoadDestination.Add(localfile);
            }
        }
        downloadFileLength = willDownLoadUrl.Count;
        //发送需要下载游戏的文件总数。
        if (willDownLoadUrl.Count > 0)
        {
            int count_temp = 0;
            // The per-game total is first set to this run's count, then replaced by any total
            // saved under gameCode_Total. Example: a first run queues 10 and saves 10; after 4
            // succeed and the app restarts, 6 are queued but the reported total stays 10.
            if (!AppConst.updateAllCountList.TryGetValue(gameCode, out count_temp))
            {
                AppConst.updateAllCountList.Add(gameCode, downloadFileLength);
            }
            else
            {
                AppConst.updateAllCountList[gameCode] = downloadFileLength;
            }

            //判断是否已经有此游戏的配置文件中的Totla条目。
            if (PlayerPrefs.GetString(gameCode + "_Total") != string.Empty)
            {
                int savedTotal = Convert.ToInt32(PlayerPrefs.GetString(gameCode + "_Total"));
                AppConst.updateAllCountList[gameCode] = savedTotal;
            }
            else
            {
                AppConst.updateAllCountList[gameCode] = willDownLoadUrl.Count;
                PlayerPrefs.SetString(gameCode + "_Total", AppConst.updateAllCountList[gameCode].ToString());
            }
            facade.SendMessageCommand("UPDATE_ALL_COUNT", gameCode);
        }


        for (int i = 0; i < willDownLoadUrl.Count; i++)
        {
            // A language change stops the loop before the next file; files already written stay on
            // disk.
            if (IsLanChanged)
            {
                break;
            }

            object[] param = { willDownLoadDestination[i] };
            ThreadEvent ev = new ThreadEvent();
            ev.Key = "THREAD_DOWNLOAD";
            ev.gameCode = gameCode;
            ev.evParams.AddRange(param);

            // Each request is awaited before the next starts, so only one download is in flight at
            // a time.
            var www2 = new WWW(willDownLoadUrl[i]);
            yield return www2;
            if (!string.IsNullOrEmpty(www2.error))
            {
                failedCount++;
                Debug.LogError(www2.error);
            }
            else
            {
                // The file is written only after the whole response has arrived.
                File.WriteAllBytes(willDownLoadDestination[i], www2.bytes);

                NotiData data = new NotiData("THREAD_DOWNLOAD", ev);
                // Called directly on the main thread to record the file and send
                // UPDATE_FINISH_ONE.
                OnThreadCompleted(data);

                successedCount++;
            }

            // Failure is reported once every queued file has been tried and at least one failed;
            // with 5 queued and 1 failure, it fires after the fifth attempt.
            if ((failedCount + successedCount) == downloadFileLength && failedCount > 0)
            {
                facade.SendMessageCommand("UPDATE_FAILED", gameCode);

                string tip = failedCount + "个文件更新失败!>";
                Debug.LogError(tip);
                GameObject.Destroy(this.gameObject);
            }
        }

        //等待释放文件完成
        yield return new WaitForEndOfFrame();
        message = "更新完成!!";
        // UPDATE_COMPLETE and the removal of the saved keys happen only when nothing needed
        // downloading; a run that downloaded files ends without them, and they come from a later
        // run that finds every file current.
        if (willDownLoadUrl.Count == 0)
        {
            PlayerPrefs.DeleteKey(gameCode + "_Total");
            PlayerPrefs.DeleteKey(gameCode + "_DownLoadCount");
            facade.SendMessageCommand("UPDATE_COMPLETE", gameCode);
        }
    }

    private static bool IsUnderDirectory(string baseDir, string path)
    {
        // Both paths are resolved to absolute form and compared by ordinal prefix. The root gets a
        // trailing separator, so a root of '/data/game' does not match '/data/gamex/file'.
        string root = Path.GetFullPath(Path.Combine(baseDir, "."));
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
            !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        string full = Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    void OnUpdateFailed(string file, string gameCode)
    {
        // The file argument appears only in the log text. Destroying the game object also stops
        // this component's coroutines.
        string message = "更新失败!>" + file;

        facade.SendMessageCommand("UPDATE_FAILED", gameCode);

        Debug.Log(message);
        Destroy(gameObject);
    }

    /// <summary>
    /// 是否文件已经扩展出来
    /// </summary>
    bool IsDownOK(string file)
    {
        return downloadFiles.Contains(file);
    }

    /// <summary>
    /// 开始下载文件
    /// </summary>
    IEnumerator BeginDownload(string url, string file, string gameCode)
    {
        object[] param = { file };
        ThreadEvent ev = new ThreadEvent();
        ev.Key = "THREAD_DOWNLOAD";
        ev.gameCode = gameCode;
        ev.evParams.AddRange(param);

        // Same per-file steps as the download loop in OnUpdateResource, for one URL and
        // destination path.
        var www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            failedCount++;
            Debug.LogError(www.error);
        }
        else
        {
            File.WriteAllBytes(file, www.bytes);

            NotiData data = new NotiData("THREAD_DOWNLOAD", ev);
            OnThreadCompleted(data);

            successedCount++;
        }

        if ((failedCount + successedCount) == downloadFileLength && failedCount > 0)
        {
            facade.SendMessageCommand("UPDATE_FAILED", gameCode);

            string tip = failedCount + "个文件更新失败!>";
            Debug.LogError(tip);
            GameObject.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// 线程完成
    /// </summary>
    void OnThreadCompleted(NotiData data)
    {
        // THREAD_EXTRACT is accepted and ignored. For THREAD_DOWNLOAD, evParam must be the
        // ThreadEvent built by the download code, and its game code becomes the payload of
        // UPDATE_FINISH_ONE.
        switch (data.evName)
        {
            case "THREAD_EXTRACT":  //解压完成
                break;
            case "THREAD_DOWNLOAD": //下载完成
                downloadFiles.Add(data.evParam.ToString());
                ThreadEvent te = (ThreadEvent)data.evParam;
                downloadGameName = te.gameCode;
                facade.SendMessageCommand("UPDATE_FINISH_ONE", downloadGameName);
                break;
        }
    }
}
