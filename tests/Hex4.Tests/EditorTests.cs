using System.Collections.Generic;
using System.IO;
using Hex4.Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The level editor, started as the host starts it (`editor`: Scene.CreateEditor).
	[Collection(PlayerLoopCollection.Name)]
	public class EditorTests : PlayerLoopTest
	{
		const string HUD = "EditorHUDScreen/EditorHUD/";

		[Fact]
		public void AStoneTappedOntoLevelOnesBoard_IsInTheLevelThatSaveWritesToDisk()
		{
			string data = StartEditor();

			// level 1 from the list, the stone category's stone onto place 38
			EditLevelOne();
			Program.Tap(HUD + "SelectBrush");
			PlayerLoop.RunFrames(10);
			Program.Tap("SelectBrushScreen/SelectBrush/Brushes/#31");
			PlayerLoop.RunFrames(10);
			// Add is tapped with no frames between it and the tap on the board.
			Program.Tap(HUD + "Add");
			Program.Tap("GameScreen/Context/Board/TouchCollider_38");
			PlayerLoop.RunFrames(10);
			Program.Tap(HUD + "Save");
			PlayerLoop.RunFrames(30);

			// place 38 is row 5, column 3 of level 1 (n 0) in the written normal levels
			var level = JObject.Parse(File.ReadAllText(Path.Combine(data, "Assets", "Resources", "Configuration", "normal_level_1.json")))["content"]["0000"];
			// 38 = 5 * 7 + 3 on level 1's 7-wide board: row 5, column 3; the stone is written as
			// 'T'.
			Assert.Equal('T', ((string)level["items"]["types"][5])[3]);
		}

		[Fact]
		public void ABackgroundFieldAndAConverterCoverPainted_AreSavedAndStandOnTheBoardWhenReadBack()
		{
			string data = StartEditor();
			EditLevelOne();

			// the background category's first brush (one hitpoint) on place 29, the converters' first (to bullets) on 31
			PaintWith(1, 29);
			PaintWith(3, 31);
			Program.Tap(HUD + "Save");
			PlayerLoop.RunFrames(30);

			// places 29 and 31 are row 4, columns 1 and 3
			var level = JObject.Parse(File.ReadAllText(Path.Combine(data, "Assets", "Resources", "Configuration", "normal_level_1.json")))["content"]["0000"];
			// 29 = 4 * 7 + 1 and 31 = 4 * 7 + 3.
			Assert.Equal('X', ((string)level["fields"]["types"][4])[1]);
			Assert.Equal('V', ((string)level["covers"]["types"][4])[3]);

			// the next start reads them back onto level 1's board
			PlayerLoop.Reset();
			Scene.CreateEditor();
			PlayerLoop.RunFrames(200);
			EditLevelOne();
			// The field and the cover objects are named with their place's index.
			Assert.NotNull(GameObject.Find("GameScreen/Context/Board/BackgroundFieldPrefab_29"));
			Assert.NotNull(GameObject.Find("GameScreen/Context/Board/ConverterCover_Bullet_31"));
		}

		// the editor started as the host starts it, for a designer who has played (the first avatar fights); the data folder
		static string StartEditor()
		{
			// Level 0 saved; its data folder is where Save writes Assets/Resources/Configuration.
			string data = StartTests.SaveUser(0, user =>
			{
				user.avatarData.AddAvatarByID(new List<int> { 1000 });
				user.avatarData.currentFightAvatarID = 1000;
			});
			PlayerLoop.Reset();
			Scene.CreateEditor();
			PlayerLoop.RunFrames(200);
			return data;
		}

		// level 1 from the list: a tap selects it, the second edits it
		static void EditLevelOne()
		{
			// The two taps need no frames between them.
			Program.Tap("LevelListScreen/LevelList/Levels/0");
			Program.Tap("LevelListScreen/LevelList/Levels/0");
			PlayerLoop.RunFrames(300);
		}

		/// <summary>
		/// The brush list's #category entry painted on the place, with no Add tap, unlike the
		/// stone.
		/// </summary>
		static void PaintWith(int category, int place)
		{
			Program.Tap(HUD + "SelectBrush");
			PlayerLoop.RunFrames(10);
			Program.Tap("SelectBrushScreen/SelectBrush/Brushes/#" + category);
			PlayerLoop.RunFrames(10);
			Program.Tap("GameScreen/Context/Board/TouchCollider_" + place);
			PlayerLoop.RunFrames(10);
		}
	}
}
