/*
 * Runs HttpDownLoad against a ResourceServer that serves a folder holding 100000 seeded random
 * bytes as game.zip. xUnit builds a new instance for each test, so each test gets its own
 * World.Reset folder and server, which Dispose shuts down. Downloads run off the test thread, so
 * the tests wait on events or poll before they check the saved file, the progress values and
 * isDone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

public class HttpDownLoadTests : IDisposable
{
	private readonly string folder = World.Reset();
	private readonly ResourceServer server;
	private readonly byte[] data = new byte[100000];

	public HttpDownLoadTests()
	{
		new Random(7).NextBytes(data);
		Directory.CreateDirectory(Path.Combine(folder, "site"));
		File.WriteAllBytes(Path.Combine(folder, "site", "game.zip"), data);
		server = new ResourceServer(Path.Combine(folder, "site"));
	}

	public void Dispose()
	{
		server.Dispose();
	}

	[Fact]
	public void DownloadsTheWholeFileWithProgress()
	{
		List<float> progress = new List<float>();
		ManualResetEvent complete = new ManualResetEvent(false);
		HttpDownLoad download = new HttpDownLoad();
		download.DownLoad(server.Url + "game.zip", Path.Combine(folder, "save"), "game.zip", p => progress.Add(p), () => complete.Set());
		Assert.True(complete.WaitOne(10000));
		Assert.True(download.isDone);
		Assert.Equal(100f, progress[progress.Count - 1]);
		Assert.Equal(data, File.ReadAllBytes(Path.Combine(folder, "save", "game.zip")));
	}

	[Fact]
	public void ResumesFromAPartialFile()
	{
		Directory.CreateDirectory(Path.Combine(folder, "save"));
		// The first 60000 bytes are already saved, so a first progress report above 60 shows that
		// the download went on from 60% rather than starting over.
		File.WriteAllBytes(Path.Combine(folder, "save", "game.zip"), data.Take(60000).ToArray());
		List<float> progress = new List<float>();
		ManualResetEvent complete = new ManualResetEvent(false);
		new HttpDownLoad().DownLoad(server.Url + "game.zip", Path.Combine(folder, "save"), "game.zip", p => progress.Add(p), () => complete.Set());
		Assert.True(complete.WaitOne(10000));
		Assert.True(progress[0] > 60f);
		Assert.Equal(data, File.ReadAllBytes(Path.Combine(folder, "save", "game.zip")));
	}

	[Fact]
	public void AMissingFileFailsAndFreesTheSavedFile()
	{
		bool completed = false;
		HttpDownLoad download = new HttpDownLoad();
		download.DownLoad(server.Url + "none.zip", Path.Combine(folder, "save"), "none.zip", null, () => completed = true);
		FileStream file = null;
		// Up to 500 tries, 20 ms apart: an exclusive open succeeds once the file exists and no
		// other handle holds it.
		for (int i = 0; i < 500 && file == null; i++)
		{
			try
			{
				file = File.Open(Path.Combine(folder, "save", "none.zip"), FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			}
			catch (IOException)
			{
				Thread.Sleep(20);
			}
		}
		Assert.NotNull(file);
		file.Close();
		Assert.False(completed);
		Assert.False(download.isDone);
	}

	[Fact]
	public void CloseStopsTheDownload()
	{
		ManualResetEvent started = new ManualResetEvent(false);
		ManualResetEvent release = new ManualResetEvent(false);
		bool completed = false;
		HttpDownLoad download = new HttpDownLoad();
		// The progress callback blocks the download until release is set, so Close is sure to land
		// mid-transfer.
		download.DownLoad(server.Url + "game.zip", Path.Combine(folder, "save"), "game.zip", p => { started.Set(); release.WaitOne(); }, () => completed = true);
		Assert.True(started.WaitOne(10000));
		download.Close();
		release.Set();
		Thread.Sleep(300);
		Assert.True(download.GetStop());
		Assert.False(completed);
		Assert.False(download.isDone);
		Assert.True(new FileInfo(Path.Combine(folder, "save", "game.zip")).Length < data.Length);
	}
}
