/*
 * Calls wrapped C# types from Lua: native audio, the Android media player listeners, an enum,
 * several Spine classes and ToJ.Mask. Each test gets a reset world and a fresh LuaState from
 * LuaRun.Bound, which Dispose closes. lua.Run passes C# objects in as the chunk's varargs and
 * returns its results. lua.Error returns the message of a failing call, which shows how each
 * binding rejects wrong arguments.
 */
using System.Collections.Generic;
using System.IO;
using LuaInterface;
using PelviNia.AndroidNativeAudio;
using Spine;
using ToJ;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LuaBindingTests : System.IDisposable
{
	private readonly LuaState lua;

	public LuaBindingTests()
	{
		World.Reset();
		lua = LuaRun.Bound();
	}

	public void Dispose()
	{
		lua.Dispose();
	}

	[Fact]
	public void NativeAudioLoadsPlaysAndUnloadsFromLua()
	{
		object[] r = lua.Run(@"
			AndroidNativeAudio.makePool()
			local loaded
			local id = AndroidNativeAudio.load('click.wav', false, function(sound) loaded = sound end)
			local other = AndroidNativeAudio.load('coin.wav')
			local stream = AndroidNativeAudio.play(id, 0.5)
			AndroidNativeAudio.setVolume(stream, 0.2)
			AndroidNativeAudio.setLoop(stream, 2)
			AndroidNativeAudio.pause(stream)
			AndroidNativeAudio.stop(stream)
			AndroidNativeAudio.unload(id)
			return id, loaded, other, stream");
		// The id that load returns is the one its callback receives, and a second load gets
		// another id; Lua numbers come back as doubles, hence 0.0.
		Assert.Equal(r[0], r[1]);
		Assert.NotEqual(r[0], r[2]);
		Assert.NotEqual(0.0, r[3]);
	}

	[Fact]
	public void NativeAudioRejectsWrongArguments()
	{
		// Too many or too few arguments give the invalid-arguments message, and a wrong type where
		// the count fits names the expected type; stop with no arguments instead reports no
		// overload.
		Assert.Contains("invalid arguments to method: AndroidNativeAudio.load", lua.Error("AndroidNativeAudio.load('a', true, nil, 1)"));
		Assert.Contains("invalid arguments to method: AndroidNativeAudio.play", lua.Error("AndroidNativeAudio.play()"));
		Assert.Contains("invalid arguments to method: AndroidNativeAudio.setVolume", lua.Error("AndroidNativeAudio.setVolume(1)"));
		Assert.Contains("invalid arguments to method: AndroidNativeAudio.makePool", lua.Error("AndroidNativeAudio.makePool(1, 2)"));
		Assert.Contains("number expected, got string", lua.Error("AndroidNativeAudio.play('loud')"));
		Assert.Contains("boolean expected", lua.Error("AndroidNativeAudio.load('a', 'yes')"));
		Assert.Contains("no overload", lua.Error("AndroidNativeAudio.stop()"));
		// A number given where a callback is wanted is refused as not a System.Action.
		Assert.Contains("bad argument #3 (System.Action", lua.Error("AndroidNativeAudio.load('a', true, 5)"));
	}

	[Fact]
	public void ListenersReportTheirOwnPlayersSession()
	{
		List<int> reported = new List<int>();
		AndroidJavaObject first = new AndroidJavaObject("android.media.MediaPlayer");
		AndroidJavaObject second = new AndroidJavaObject("android.media.MediaPlayer");
		new OnCompletionListener(reported.Add).Invoke("onCompletion", new object[] { second });
		new OnPreparedListener(reported.Add).Invoke("onPrepared", new object[] { first });
		// Each listener reports the session of the player handed to it: the second player made
		// reports 2 and the first reports 1, in the order they were called.
		Assert.Equal(new[] { 2, 1 }, reported);
	}

	[Fact]
	public void BlendModeEnumFromLua()
	{
		object[] r = lua.Run("local m = UnityEngine.AnimationBlendMode return m.Blend, m.Additive, m.IntToEnum(1), tostring(m.IntToEnum(0)), m.IntToEnum(7)");
		// IntToEnum gives the undefined value 7 as a plain cast instead of failing, and tostring
		// gives the member name.
		Assert.Equal(new object[] { AnimationBlendMode.Blend, AnimationBlendMode.Additive, AnimationBlendMode.Additive, "Blend", (AnimationBlendMode)7 }, r);
		Assert.Contains("read-only", lua.Error("UnityEngine.AnimationBlendMode.Blend = 1"));
	}

	[Fact]
	public void SpineLoaderFindsRegionsOfItsAtlas()
	{
		// The atlas text declares one page, hero.png, holding the regions head and body, which the
		// Lua side looks up by name.
		Atlas atlas = new Atlas(new StringReader("\nhero.png\nsize: 64,64\nformat: RGBA8888\nhead\n  xy: 2, 2\nbody\n  xy: 20, 2\n"));
		object[] r = lua.Run(@"
			local atlas, skin = ...
			local loader = Spine.AtlasAttachmentLoader.New(atlas)
			return loader:FindRegion('head'), loader:NewRegionAttachment(skin, 'face', 'head'),
				loader:NewMeshAttachment(skin, 'torso', 'body'), loader:NewPointAttachment(skin, 'tip')", atlas, new Skin());
		Assert.Same(atlas.FindRegion("head"), r[0]);
		Assert.IsType<RegionAttachment>(r[1]);
		Assert.IsType<MeshAttachment>(r[2]);
		Assert.IsType<PointAttachment>(r[3]);
		// A name that no region has fails with a message naming it.
		Assert.Contains("no atlas holds a region at arm", lua.Error("local l = Spine.AtlasAttachmentLoader.New(...) l:NewRegionAttachment(nil, 'a', 'arm')", atlas));
		Assert.Contains("invalid arguments to ctor method: Spine.AtlasAttachmentLoader.New", lua.Error("Spine.AtlasAttachmentLoader.New('atlas')"));
		Assert.Contains("no overload", lua.Error("local l = Spine.AtlasAttachmentLoader.New(...) l:FindRegion()", atlas));
	}

	[Fact]
	public void SkeletonJsonReadsAnimationsFromLua()
	{
		string file = Path.Combine(World.Reset(), "hero.json");
		File.WriteAllText(file, @"{ ""animations"": { ""wave"": {} } }");
		object[] r = lua.Run(@"
			local file, map = ...
			local json = Spine.SkeletonJson.New(Spine.AtlasAttachmentLoader.New())
			json.Scale = 2
			local data = json:ReadSkeletonData(file)
			json:ReadAnimation2(map, 'jump', data)
			return data, json.Scale", file, new Dictionary<string, object>());
		// Scale set from Lua reads back as a double; the file's wave comes first, and jump, read
		// from an empty map, is appended after it.
		Assert.Equal(2.0, r[1]);
		Assert.Equal(new[] { "wave", "jump" }, ((SkeletonData)r[0]).Animations.ConvertAll(a => a.Name));
		Assert.Contains("invalid arguments to method: Spine.SkeletonJson.ReadSkeletonData", lua.Error("Spine.SkeletonJson.New(Spine.AtlasAttachmentLoader.New()):ReadSkeletonData(1)"));
		Assert.Contains("invalid arguments to ctor method: Spine.SkeletonJson.New", lua.Error("Spine.SkeletonJson.New(1)"));
	}

	[Fact]
	public void TransformConstraintDataPropertiesFromLua()
	{
		BoneData target = new BoneData();
		object[] r = lua.Run(@"
			local c = Spine.TransformConstraintData.New('aim')
			c.Order = 2.9
			c.RotateMix = 0.5
			c.OffsetX = 4
			c.Relative = true
			c.Target = ...
			return c, c.Name, c.Order, c.RotateMix, c.OffsetX, c.Relative, c.Local, c.Target, c.Bones", target);
		Assert.Equal("aim", r[1]);
		// Order takes 2.9 and gives back 2, so the fraction is lost on the way in; Local, never
		// set, stays false.
		Assert.Equal(new object[] { 2.0, 0.5, 4.0, true, false, target }, new[] { r[2], r[3], r[4], r[5], r[6], r[7] });
		// Bones comes back as the same list object, not a copy.
		Assert.Same(((TransformConstraintData)r[0]).Bones, r[8]);
		Assert.Contains("read-only", lua.Error("Spine.TransformConstraintData.New('aim').Name = 'x'"));
		// Name is read-only, Weight is not a member, and Local and Target refuse values of the
		// wrong type.
		Assert.Contains("does not exist", lua.Error("Spine.TransformConstraintData.New('aim').Weight = 1"));
		Assert.Contains("boolean expected", lua.Error("Spine.TransformConstraintData.New('aim').Local = 1"));
		Assert.Contains("Spine.BoneData expected", lua.Error("Spine.TransformConstraintData.New('aim').Target = 'root'"));
		Assert.Contains("invalid arguments to ctor method: Spine.TransformConstraintData.New", lua.Error("Spine.TransformConstraintData.New()"));
	}

	[Fact]
	public void MaskMethodsAndFieldsFromLua()
	{
		GameObject go = new GameObject("mask");
		Image own = go.AddComponent<Image>();
		Mask mask = go.AddComponent<Mask>();
		GameObject child = new GameObject("icon");
		child.transform.SetParent(go.transform);
		Image icon = child.AddComponent<Image>();
		Material material = new Material();
		object[] r = lua.Run(@"
			local mask, material = ...
			mask.invertAxis = true
			mask.clampingBorder = 0.25
			mask:SetMaskBoolValueInMaterial('_ClampHorizontal', true, material)
			mask:SetMaskMappingAxisInMaterial(mask.maskMappingWorldAxis, material)
			mask:SetMaskRendererActive(false)
			mask:ApplyMaskToChildren()
			return mask == mask, mask.invertAxis, mask.clampingBorder, mask.maskMappingWorldAxis", mask, material);
		// mask == mask goes through the binding's equality, and maskMappingWorldAxis, never set in
		// the script, comes back as X_Y.
		Assert.Equal(new object[] { true, true, 0.25, Mask.MappingAxis.X_Y }, r);
		Assert.True(mask.invertAxis);
		// The true was written into the material as 1, SetMaskRendererActive(false) disabled the
		// mask's own Image, and ApplyMaskToChildren gave the child Image a material.
		Assert.Equal(1f, material.GetFloat("_ClampHorizontal"));
		Assert.False(own.enabled);
		Assert.NotNull(icon.material);
		lua.Run("(...):DisableMaskToChildren()", mask);
		// Disabling clears the child's material back to null, which the stub Graphic's plain field
		// lets the test see.
		Assert.Null(icon.material);
		Assert.Contains("no overload", lua.Error("(...):ApplyMaskToChildren(1)", mask));
		Assert.Contains("ToJ.Mask+MappingAxis expected", lua.Error("(...).maskMappingWorldAxis = 1", mask));
	}
}
