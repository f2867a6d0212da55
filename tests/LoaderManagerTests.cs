/*
 * Drives LoaderManager's loading coroutines a frame at a time with Host.Frame, over zip bundles
 * written by Data. The constructor writes a lobby manifest, lobby_elribex, that names main and
 * common. It also writes a manifest for the game S-LK01 that names a game bundle and two language
 * UI bundles, then sets English with three supported languages. The tests check the static bundles
 * and gameBundles tables after each step.
 */
using System.Collections;
using LuaFramework;
using UnityEngine;
using Xunit;

public class LoaderManagerTests
{
	private readonly LoaderManager loader;

	public LoaderManagerTests()
	{
		World.Reset();
		loader = new GameObject("GameManager").AddComponent<LoaderManager>();
		Data.Write(Util.DataPath + "lobby_elribex", Data.Bundle("AssetBundleManifest", "main.unity3d\ncommon.unity3d\n"));
		Data.Write(Util.DataPath + "main.unity3d", Data.Bundle("Hero.prefab", "", "icon.png", "64x32"));
		Data.Write(Util.DataPath + "common.unity3d", Data.Bundle("config.txt", "speed=3"));
		AppConst.GameName = "S-LK01";
		Data.Write(Util.GameDataPath + "S-LK01", Data.Bundle("AssetBundleManifest", "game.unity3d\nen_us_ui.unity3d\nzh_cn_ui.unity3d\n"));
		Data.Write(Util.GameDataPath + "game.unity3d", Data.Bundle("Reel.prefab", "", "Wheel.prefab", ""));
		Data.Write(Util.GameDataPath + "en_us_ui.unity3d", Data.Bundle("title.png", "10x10"));
		Data.Write(Util.GameDataPath + "zh_cn_ui.unity3d", Data.Bundle("title.png", "10x10"));
		AppConst.Language = "en_us";
		loader.InitSupportLanguages("zh_cn|en_us|th_th");
	}

	/// <summary>
	/// Runs the coroutine on the loader and counts the frames until it ends.
	/// </summary>
	private int Run(IEnumerator routine)
	{
		bool done = false;
		loader.StartCoroutine(Wrap(routine, () => done = true));
		int frames = 0;
		// Capped at 50 frames, so a coroutine that never ends fails the assert below instead of
		// hanging.
		while (!done && frames < 50)
		{
			Host.Frame();
			frames++;
		}
		Assert.True(done);
		return frames;
	}

	private static IEnumerator Wrap(IEnumerator routine, System.Action done)
	{
		// Yielding the routine runs it as a nested coroutine, so done fires only after it
		// finishes.
		yield return routine;
		done();
	}

	[Fact]
	public void LobbyBundlesLoadAndServeTheirAssets()
	{
		bool called = false;
		Run(loader.Initialize(() => called = true));
		Assert.True(called);
		Assert.Equal(new[] { "main.unity3d", "common.unity3d" }, LoaderManager.bundles.Keys);

		// "Main" still finds main.unity3d, and the missing name is left out rather than given a
		// null slot.
		object[] prefabs = (object[])loader.LoadPrefab("Main", new[] { "Hero", "Missing" });
		Assert.Equal("Hero", ((GameObject)prefabs[0]).name);
		Assert.Single(prefabs);
		Assert.False(loader.LoadSinglePrefab("main", "Hero").activeInHierarchy);
		Sprite icon = (Sprite)((object[])loader.loadSprite("main", new[] { "icon" }))[0];
		Assert.Equal(new[] { 64f, 32f }, new[] { icon.rect.width, icon.rect.height });
		// Unlike loadText and LoadPrefab, loadSpriteAsync keeps a null slot for a missing name.
		object[] sprites = (object[])loader.loadSpriteAsync("main", new[] { "icon", "none" });
		Assert.Equal(64f, ((Sprite)sprites[0]).rect.width);
		Assert.Null(sprites[1]);
		object[] texts = (object[])loader.loadText("common", new[] { "config", "none" });
		Assert.Equal("speed=3", ((TextAsset)texts[0]).text);
		Assert.Single(texts);
	}

	[Fact]
	public void GameBundlesFollowTheLanguageAndReplaceTheLastGame()
	{
		Run(loader.Initialize(null));
		Run(loader.InitializeGame("S-LK01"));
		// Only the en_us UI bundle loads, and the 4 in bundles are the 2 lobby bundles plus these
		// 2.
		Assert.Equal(new[] { "game.unity3d", "en_us_ui.unity3d" }, LoaderManager.gameBundles.Keys);
		Assert.Equal(4, LoaderManager.bundles.Count);
		Assert.Equal("Reel", ((GameObject)((object[])loader.LoadPrefab("game", new[] { "Reel" }))[0]).name);
		Assert.True(Run(loader.InitializeAllGameObject()) >= 2);

		AppConst.GameName = "S-2";
		Data.Write(Util.GameDataPath + "S-2", Data.Bundle("AssetBundleManifest", "other.unity3d\n"));
		Data.Write(Util.GameDataPath + "other.unity3d", Data.Bundle("x.txt", "x"));
		Run(loader.InitializeGame("S-2"));
		// Loading S-2 replaces S-LK01's bundles rather than adding to them.
		Assert.Equal(new[] { "main.unity3d", "common.unity3d", "other.unity3d" }, LoaderManager.bundles.Keys);

		LoaderManager.UnLoadAllGameAssetBundle();
		Assert.Empty(LoaderManager.gameBundles);
		Assert.Equal(2, LoaderManager.bundles.Count);
	}

	[Fact]
	public void StopLoadCoroutineStopsBetweenBundles()
	{
		Run(loader.Initialize(null));
		bool done = false;
		loader.StartCoroutine(Wrap(loader.InitializeGame("S-LK01"), () => done = true));
		// Stopped before the first frame; the expected table holds only the first bundle, so
		// loading ends between bundles rather than at once.
		loader.StopLoadCoroutine();
		for (int i = 0; i < 10; i++)
		{
			Host.Frame();
		}
		Assert.True(done);
		Assert.Equal(new[] { "game.unity3d" }, LoaderManager.gameBundles.Keys);
	}
}
