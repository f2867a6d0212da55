using LuaInterface;

/// <summary>
/// Registers every generated wrap with the Lua state.
/// </summary>
public static class LuaBinder
{
	public static void Bind(LuaState L)
	{
		UnityEngine_AnimationBlendModeWrap.Register(L);
		AndroidNativeAudioWrap.Register(L);
		Spine_AtlasAttachmentLoaderWrap.Register(L);
		Spine_SkeletonJsonWrap.Register(L);
		Spine_TransformConstraintDataWrap.Register(L);
		ToJ_MaskWrap.Register(L);
	}
}
