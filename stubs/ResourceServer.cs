// Stand-in for the download server: serves a folder over HTTP on 127.0.0.1 at a free port, with
// HEAD and Range requests; query strings are ignored and what is missing is a 404.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class ResourceServer : IDisposable
{
	private readonly HttpListener listener = new HttpListener();
	private readonly string root;

	/// <summary>
	/// The base URL, ending in "/".
	/// </summary>
	public string Url { get; private set; }

	public ResourceServer(string folder)
	{
		root = folder;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Listen) { IsBackground = true }.Start();
	}

	private void Listen()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			ThreadPool.QueueUserWorkItem(_ => Serve(context));
		}
	}

	private void Serve(HttpListenerContext context)
	{
		HttpListenerResponse response = context.Response;
		try
		{
			string path = Path.Combine(root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/')));
			if (!File.Exists(path))
			{
				response.StatusCode = 404;
				return;
			}
			byte[] data = File.ReadAllBytes(path);
			int start = 0;
			string range = context.Request.Headers["Range"];
			if (range != null && range.StartsWith("bytes="))
			{
				// Only the first number of the range is read, so bytes=100-199 on a 1000-byte file
				// still gets bytes 100 to 999, where HTTP would send only 100 to 199.
				start = int.Parse(range.Substring(6).Split('-')[0]);
				response.StatusCode = 206;
				response.AddHeader("Content-Range", "bytes " + start + "-" + (data.Length - 1) + "/" + data.Length);
			}
			response.ContentLength64 = data.Length - start;
			if (context.Request.HttpMethod != "HEAD")
			{
				response.OutputStream.Write(data, start, data.Length - start);
			}
		}
		catch (Exception)
		{
		}
		finally
		{
			response.Close();
		}
	}

	public void Dispose()
	{
		listener.Close();
	}
}
