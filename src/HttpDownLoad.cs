/*
 * Downloads one URL into a file on a background thread, resuming from whatever bytes the file
 * already holds. DownLoad first gets the full size with a HEAD request through GetLength. It then
 * requests only the remaining byte range and appends it chunk by chunk, updating progress and
 * calling the callbacks from the worker thread. The stop flag, the thread and both open streams
 * are fields shared by the worker and Close; Close sets the flag, aborts and joins the thread,
 * then releases the streams.
 */
using System;
using UnityEngine;
using System.Net;
using System.IO;
using System.Threading;

public class HttpDownLoad
{
    /// <summary>
    /// Checked once per 1024-byte chunk by the worker; when set, the loop leaves before writing the
    /// next chunk and the file keeps what was already written, so a later DownLoad resumes from
    /// there.
    /// </summary>
    bool isStop = false;
    private Thread thread;
    private FileStream fs;
    private Stream stream;

    /// <summary>
    /// Fraction from 0 to 1 of the HEAD-reported size that is now in the file; written by the
    /// worker thread.
    /// </summary>
    public float progress { get; private set; }
    public bool isDone { get; private set; }

    /// <summary>
    /// Returns as soon as the thread starts. Both callbacks run on the background thread, not on
    /// Unity's main thread, and progressCallBack receives a percentage (progress times 100).
    /// </summary>
    public void DownLoad(string url, string savePath, string fileName, Action<float> progressCallBack, Action completeCallBack)
    {
        isStop = false;
        Debug.Log("Strt Download!!!!!!!!!!!!!!!!!!!!!!");

        try
        {
            thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    //文件保存目录 
                    if (!Directory.Exists(savePath))
                    {
                        Directory.CreateDirectory(savePath);
                    }

                    string path = savePath + "/" + fileName;

                    Debug.Log("new FileStream before!!!!!!!!!!!!!!!!!!!!!!!");
                    // OpenOrCreate keeps any existing bytes, so the file's current length is how
                    // much is already downloaded and becomes the resume offset.
                    fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
                    Debug.Log("new FileStream after!!!!!!!!!!!!!!!!!!!!!!!");

                    long fileLength = fs.Length;

                    Debug.Log("fileLength = " + fileLength);
                    long totalLength = GetLength(url);
                    Debug.Log("totalLength = " + totalLength);
                    // Example: with 400 bytes on disk of a 1000-byte file, bytes are requested
                    // from offset 400 on; if the file is as long as the reported total or longer,
                    // no request is made and progress is set straight to 1.
                    if (fileLength < totalLength)
                    {
                        fs.Seek(fileLength, SeekOrigin.Begin);
                        //添加Range属性，实现断点续传  
                        HttpWebRequest httpRequest = WebRequest.Create(url) as HttpWebRequest;

                        // Sends a Range header starting at the current file length, so the server
                        // returns only the missing tail.
                        httpRequest.AddRange((int)fileLength);

                        stream = httpRequest.GetResponse().GetResponseStream();//接收从请求转换的数据流

                        byte[] bytes = new byte[1024];
                        int length = stream.Read(bytes, 0, bytes.Length);

                        while (length > 0)
                        {
                            if (isStop)
                            {
                                break;
                            }
                            fs.Write(bytes, 0, length);  //写多少读多少  
                            fileLength += length;
                            // Progress is measured against the HEAD size; for example, 600 of 1000
                            // bytes gives 0.6, and the callback receives 60.
                            progress = (float)fileLength / totalLength;
                            Debug.Log(progress);
                            if (progressCallBack != null)
                            {
                                progressCallBack(progress * 100);//完成进度  
                            }

                            length = stream.Read(bytes, 0, bytes.Length);
                        }
                        stream.Close();
                        stream.Dispose();
                    }
                    else
                    {
                        progress = 1;
                    }
                    fs.Close();
                    fs.Dispose();
                    // Completion is reported only when progress equals exactly 1, so a stopped
                    // download leaves isDone false and completeCallBack is not called.
                    if (progress == 1.0f)
                    {
                        isDone = true;
                        if (completeCallBack != null)
                        {
                            completeCallBack();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Any failure in the worker, including a failed HEAD or range request, is only
                    // logged; the streams are closed and neither callback runs.
                    Debug.Log("Error: " + ex.Message);
                    stream?.Close();
                    fs?.Close();
                }
            }));

            // A background thread does not keep the process alive when the application exits.
            thread.IsBackground = true;

            thread.Start();
        }
        catch (System.Exception ex)
        {
            // Only failures while creating or starting the thread reach this handler; errors
            // during the download are caught on the worker.
            Debug.Log("Error: " + ex.Message);
            Debug.Log("Source: " + ex.Source);
            Debug.Log("Track: " + ex.StackTrace);
        }
        
    }

    /// <summary>  
    /// 获取下载文件的大小  
    /// </summary>  
    private long GetLength(string url)
    {
        Debug.Log("getlength url = " + url);

        // The timestamp query makes each HEAD URL differ from the last, so a cache has no stored
        // response for it.
        string random = System.DateTime.Now.ToString("yyyymmddhhmmss");
        HttpWebRequest httpWebRequest = WebRequest.Create(url + "?=" + random) as HttpWebRequest;
        httpWebRequest.Method = "HEAD";
        using (HttpWebResponse response = httpWebRequest.GetResponse() as HttpWebResponse)
        {
            // ContentLength is -1 when the server sends no length; a file length of 0 or more is
            // then never below it, and DownLoad treats the file as complete.
            return response.ContentLength;
        }
    }

    /// <summary>
    /// Stops and waits for the worker before closing the streams, so they are not closed under a
    /// running read. Every field is null-checked, so this can be called before DownLoad or more
    /// than once.
    /// </summary>
    public void Close()
    {
        isStop = true;
        if (thread != null)
        {
            thread.Abort();
            thread.Join();
            thread = null;
        }

        if (fs != null)
        {
            fs.Close();
            fs.Dispose();
            fs = null;
        }

        if (stream != null)
        {
            stream.Close();
            stream.Dispose();
            stream = null;
        }
    }

    public bool GetStop()
    {
        // DownLoad clears this flag again at its start.
        return isStop;
    }
}
