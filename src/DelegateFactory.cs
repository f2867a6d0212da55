using DG.Tweening;
using DG.Tweening.Core;
using H5WebView;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LuaFramework;

public partial class DelegateFactory
{
	/// <summary>
	/// Start-up entry point; scripts can pass callbacks only after this runs.
	/// </summary>
	public static void Init()
	{
		Register();
	}
}
