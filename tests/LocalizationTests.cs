/*
 * Checks that LocalizationManager takes its language from the device language, or from a saved
 * "Language" preference ahead of it. It must copy that language to AppConst.Language, look up text
 * by key, and give null for an unknown key.
 */
using LuaFramework;
using UnityEngine;
using Xunit;

public class LocalizationTests
{
	[Theory]
	[InlineData(SystemLanguage.ChineseSimplified, "zh_cn", "正在检查更新...")]
	[InlineData(SystemLanguage.Thai, "th_th", "กำลังตรวจสอบการอัปเดต...")]
	[InlineData(SystemLanguage.English, "en_us", "Checking for updates...")]
	public void DeviceLanguagePicksTheFile(SystemLanguage device, string language, string text)
	{
		World.Reset();
		Application.systemLanguage = device;
		LocalizationManager manager = new LocalizationManager();
		Assert.Equal(language, manager.language);
		Assert.Equal(language, AppConst.Language);
		Assert.Equal(text, manager.GetValue("CHECK_UPDATE"));
	}

	[Fact]
	public void SavedLanguageWinsAndMissingKeyIsNull()
	{
		World.Reset();
		Application.systemLanguage = SystemLanguage.Chinese;
		PlayerPrefs.SetString("Language", "th_th");
		LocalizationManager manager = new LocalizationManager();
		Assert.Equal("th_th", manager.language);
		Assert.Null(manager.GetValue("NO_SUCH_KEY"));
	}
}
