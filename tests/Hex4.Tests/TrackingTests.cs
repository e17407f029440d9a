using System.IO;
using System.Linq;
using Alsanor.Hex4;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The tracking of a round as the host plays it: level 1 started, one move, quit from the pause; the start and the
	// end of the round reach the tracking's outbox with the round's level, moves and score.
	[Collection(PlayerLoopCollection.Name)]
	public class TrackingTests : PlayerLoopTest
	{
		// the events the game has tracked, in their order
		internal static JObject[] Tracked()
		{
			// The outbox holds one JSON object per line, in the order the events were tracked.
			string outbox = Path.Combine(Application.persistentDataPath, "tracking", "outbox.jsonl");
			return File.ReadAllLines(outbox).Select(JObject.Parse).ToArray();
		}

		[Fact]
		public void ARoundQuitIsTrackedAtItsStartAndEnd_WithItsLevelMovesAndScore()
		{
			PlayTests.StartLevelOne();
			// The same drag from place 38 to 45 that level 1's tutorial asks for; other moves may
			// not be let through.
			Program.Drag(BOARD + 38, BOARD + 45);
			PlayerLoop.RunFrames(300);
			int score = Game<IScore>().amount;
			Assert.True(score > 0);

			PlayTests.QuitFromPause(100);

			// Single fails on none or on several, so each of the round's start and end must be
			// tracked exactly once.
			var start = (JObject)Tracked().Single(e => (string)e["name"] == "sor")["data"];
			var end = (JObject)Tracked().Single(e => (string)e["name"] == "eor")["data"];
			Assert.Equal(1, (int)start["rlvl"]);
			Assert.Equal("level_1", (string)start["rlvln"]);
			// The start and end events of one round share its round_id.
			Assert.Equal((string)start["round_id"], (string)end["round_id"]);
			Assert.Equal(1, (int)end["rlvl"]);
			Assert.Equal("level_1", (string)end["rlvln"]);
			Assert.Equal(1, (int)end["move"]);
			Assert.Equal(score, (int)end["score"]);
			// quit
			Assert.Equal(2, (int)end["outcome"]);
		}
	}
}
