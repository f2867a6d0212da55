using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine world for each test: the repository's src as the data folder and an empty
/// temporary persistent folder.
/// </summary>
public static class World
{
	public static readonly string Root = FindRoot();

	private static string FindRoot()
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.csproj")))
		{
			dir = Path.GetDirectoryName(dir);
		}
		return dir;
	}

	public static string Reset()
	{
		Host.Reset();
		Application.dataPath = Path.Combine(Root, "src");
		string temp = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(temp);
		Application.persistentDataPath = temp;
		return temp;
	}
}
