using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The settings of the map's HUD: the language page.
	[Collection(PlayerLoopCollection.Name)]
	public class SettingsTests : PlayerLoopTest
	{
		static void OpenSettings()
		{
			Program.Tap("PreStartScreen/PreStart/Close");
			PlayerLoop.RunFrames(60);
			Program.Tap("AppHUDScreen/AppHUD/TopBar/Settings");
			PlayerLoop.RunFrames(60);
		}

		[Fact]
		public void SwitchingTheLanguageToJp_ShowsTheLabelsInJapanese()
		{
			StartTests.StartNewPlayer(300);
			OpenSettings();
			Assert.Equal("Full", Text("AppHUDScreen/AppHUD/TopBar/Energy/NextIn"));
			Assert.Equal("Settings", Text("SettingsScreen/Settings/Base/Title"));

			Program.Tap("SettingsScreen/Settings/Base/LanguageButton");
			PlayerLoop.RunFrames(30);
			Program.Tap("SettingsScreen/Settings/Language/Jp");
			Program.Tap("SettingsScreen/Settings/Language/Ok");
			PlayerLoop.RunFrames(30);
			Program.Tap("CommonViewScreen/Common/Message/TwoButtons/Ok");
			PlayerLoop.RunFrames(120);
			Assert.Equal("満タン", Text("AppHUDScreen/AppHUD/TopBar/Energy/NextIn"));

			OpenSettings();
			Assert.Equal("設定", Text("SettingsScreen/Settings/Base/Title"));
		}
	}
}
