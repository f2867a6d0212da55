using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using LuaFramework;

/// <summary>
/// Test data: zip bundles, image headers and the update lists of served folders.
/// </summary>
public static class Data
{
	/// <summary>
	/// A bundle from entry names and contents; a ".png" entry gets an image header of the size "WxH".
	/// </summary>
	public static byte[] Bundle(params string[] entries)
	{
		MemoryStream zip = new MemoryStream();
		using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create))
		{
			for (int i = 0; i < entries.Length; i += 2)
			{
				using (Stream s = archive.CreateEntry(entries[i]).Open())
				{
					byte[] data = entries[i].EndsWith(".png") ? Png(entries[i + 1]) : Encoding.UTF8.GetBytes(entries[i + 1]);
					s.Write(data, 0, data.Length);
				}
			}
		}
		return zip.ToArray();
	}

	private static byte[] Png(string size)
	{
		string[] wh = size.Split('x');
		List<byte> png = new List<byte> { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' };
		foreach (string n in wh)
		{
			int v = int.Parse(n);
			png.AddRange(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
		}
		return png.ToArray();
	}

	public static void Write(string path, byte[] data)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, data);
	}

	/// <summary>
	/// Writes the files into the folder with a files.txt listing them and their md5.
	/// </summary>
	public static void Publish(string folder, Dictionary<string, byte[]> files)
	{
		StringBuilder list = new StringBuilder();
		foreach (KeyValuePair<string, byte[]> file in files)
		{
			Write(Path.Combine(folder, file.Key), file.Value);
			list.Append(file.Key).Append('|').Append(Util.md5file(Path.Combine(folder, file.Key))).Append('\n');
		}
		File.WriteAllText(Path.Combine(folder, "files.txt"), list.ToString());
	}
}
