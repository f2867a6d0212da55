/*
 * LuaManager calls Bind in its Awake right after creating the state, before DelegateFactory.Init
 * and the first DoFile, so the wrapped types exist before any script runs.
 */
using LuaInterface;

/// <summary>
/// Registers every generated wrap with the Lua state.
/// </summary>
public static class LuaBinder
{
	/// <summary>
	/// Each Register call adds one wrapped C# type to the state given, in the order listed.
	/// </summary>
	public static void Bind(LuaState L)
	{
		BaseWrap.Register(L);
		LuaFramework_LuaBehaviourWrap.Register(L);
		AppViewWrap.Register(L);
		H5WebViewWrap.Register(L);
		HistoryWebViewWrap.Register(L);
		UnityEngine_AnimationBlendModeWrap.Register(L);
		AndroidNativeAudioWrap.Register(L);
		Spine_AtlasAttachmentLoaderWrap.Register(L);
		Spine_SkeletonJsonWrap.Register(L);
		Spine_TransformConstraintDataWrap.Register(L);
		ToJ_MaskWrap.Register(L);
	}
}
