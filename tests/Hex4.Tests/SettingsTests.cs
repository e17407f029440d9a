/*
 * Two tests of the settings panel on the map HUD's top bar. Each starts a new player and closes
 * the pre-start before opening Settings. One switches the language to Jp and accepts the confirm
 * message, then checks that the energy label and the settings title are in Japanese. The other
 * types a blacklisted name, sees the refusal and dismisses it, then types a good name and checks
 * that it is shown and saved.
 */
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The settings of the map's HUD: the language page, the rename page.
	[Collection(PlayerLoopCollection.Name)]
	public class SettingsTests : PlayerLoopTest
	{
		/// <summary>
		/// Closes the pre-start, which covers the map, before tapping Settings, so the caller must
		/// have that pre-start open.
		/// </summary>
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
			Assert.Equal("Full", Text("AppHUDScreen/AppHUD/TopBar/Energy/Normal/NextIn"));
			Assert.Equal("Settings", Text("SettingsScreen/Settings/Base/Title"));

			Program.Tap("SettingsScreen/Settings/Base/LanguageButton");
			PlayerLoop.RunFrames(30);
			Program.Tap("SettingsScreen/Settings/Language/Jp");
			// Jp and Ok are tapped with no frames between them, since both are on the language
			// page.
			Program.Tap("SettingsScreen/Settings/Language/Ok");
			PlayerLoop.RunFrames(30);
			// The change waits for a two-button confirm, and the 120 frames give the labels time
			// to show the new language.
			Program.Tap("CommonViewScreen/Common/Message/TwoButtons/Ok");
			PlayerLoop.RunFrames(120);
			Assert.Equal("満タン", Text("AppHUDScreen/AppHUD/TopBar/Energy/Normal/NextIn"));

			// The panel is reopened so its title is read again in Japanese.
			OpenSettings();
			Assert.Equal("設定", Text("SettingsScreen/Settings/Base/Title"));
		}

		[Fact]
		public void ANameFromTheBlacklistIsRefused_AGoodOneIsKeptAndSaved()
		{
			const string SETTINGS = "SettingsScreen/Settings/";
			StartTests.StartNewPlayer(300);
			OpenSettings();
			Program.Tap(SETTINGS + "Base/Rename");
			PlayerLoop.RunFrames(30);

			// "stupid" is on Txt/blacklist
			GameObject.Find(SETTINGS + "Rename/Input").GetComponent<UIInput>().value = "StupidCat";
			Program.Tap(SETTINGS + "Rename/Ok");
			PlayerLoop.RunFrames(30);
			Assert.Equal("This name cannot be used. Please choose another.", Text("CommonViewScreen/Common/Picture/Text"));
			Program.Tap("CommonViewScreen/Common/Picture/OneButton/Ok");
			PlayerLoop.RunFrames(30);

			GameObject.Find(SETTINGS + "Rename/Input").GetComponent<UIInput>().value = "Alice";
			Program.Tap(SETTINGS + "Rename/Ok");
			PlayerLoop.RunFrames(30);
			Assert.Equal("Alice", Text(SETTINGS + "Base/Name"));
			Program.Tap(SETTINGS + "Base/Close");
			PlayerLoop.RunFrames(60);
			// Saved reads from disk, so the new name must be written by the time the panel's Close
			// has run.
			var saved = Saved();
			Assert.Equal("Alice", saved.userName);
		}
	}
}
