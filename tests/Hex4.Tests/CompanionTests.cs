using System;
using System.Collections.Generic;
using Alsanor.Hex4;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The companion: its skill, charged by the player's matches, fires when tapped, changes the board as its config says,
	// and its charge starts again.
	[Collection(PlayerLoopCollection.Name)]
	public class CompanionTests : PlayerLoopTest
	{
		const string COMPANION = "Companion/Companion/";

		static bool Cleared(IBoard board, int index)
		{
			// A place counts as cleared once its item layer holds the Empty type.
			return board.GetItemAt(LayerId.Items, index).GetComponent<ItemType>(CId.ItemType).id == ItemTypeId.Empty;
		}

		// frames until the board takes input again
		static void Settle()
		{
			// At most 600 frames in steps of 10; it returns even if input never comes back, and
			// the asserts below catch that.
			for (int frame = 0; frame < 600 && Game<IGamePhases>().currentType != PhaseType.ReceivingInput; frame += 10)
			{
				PlayerLoop.RunFrames(10);
			}
		}

		[Fact]
		public void TheSkillChargedByMatches_ChangesTheBoardWhenTapped_AndItsChargeStartsAgain()
		{
			// level 4 with its recommended avatar, the dragon (skillconfig 2: 3 rows burst, 25 charge), and the dragon's mini
			// character (buff 21: 20% more charge); level 4's fixed colours: the swaps 21-28, 41-48 and 45-52 make two clusters
			// of 4 gems each, 24 gems that charge 28.8 (the cascades often charge it sooner)
			PlayTests.StartLevel(4, 0, u =>
			{
				u.avatarData.AddAvatarByID(new List<int> { 2000 });
				u.avatarData.currentFightAvatarID = 2000;
				u.miniLevelData.AddMapGotMiniID(902);
			});
			var companion = Game<ICompanion>();
			var board = Game<IBoard>();
			Assert.Equal(CompanionTypeId.RowBurster, Game<ILevel>().companionType);
			foreach (var swap in new[] { new[] { 21, 28 }, new[] { 41, 48 }, new[] { 45, 52 } })
			{
				// Once the cascades have charged it, the later swaps are skipped.
				if (companion.state != CompanionState.Ready)
				{
					Program.Drag(BOARD + swap[0], BOARD + swap[1]);
					Settle();
				}
			}
			Assert.Equal(CompanionState.Ready, companion.state);
			Assert.Equal(PhaseType.ReceivingInput, Game<IGamePhases>().currentType);
			Assert.Equal("100%", Text(COMPANION + "Progress/Amount"));
			PlayerLoop.RunFrames(30);

			// a tap on the charged companion shows the skill's bubble, whose Use fires it at the board's first gem: its row is
			// cleared, and every second place of the rows beside it
			Program.Tap(COMPANION + "Button");
			PlayerLoop.RunFrames(20);
			Assert.Equal(CompanionState.Activated, companion.state);
			// x and y are the column and row of the first place a special can go.
			int target = board.FindFirstCanPlaceSpecial(), x = board.GetGridX(target), y = board.GetGridY(target);
			var hit = new List<int>();
			for (int i = 0; i < board.width; i++)
			{
				hit.Add(board.GetIndex(i, y));
				// Odd distances from x only; with x = 2, columns 1, 3, 5, ... of row y + 1.
				if (Math.Abs(x - i) % 2 == 1)
				{
					hit.Add(board.GetIndex(i, y + 1));
				}
			}
			Program.Tap(COMPANION + "Bubble/Use");
			// Up to 30 single frames, left as soon as every hit place is clear.
			for (int frame = 0; frame < 30 && !hit.TrueForAll(i => Cleared(board, i)); frame++)
			{
				PlayerLoop.RunFrames(1);
			}
			Assert.All(hit, i => Assert.True(Cleared(board, i)));
			// The charge is 0 at once; the label only reads 0% after the 300 frames below.
			Assert.Equal(0f, companion.chargeLevel);

			PlayerLoop.RunFrames(300);
			Assert.Equal("0%", Text(COMPANION + "Progress/Amount"));
		}
	}
}
