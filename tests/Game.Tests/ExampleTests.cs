/*
 * Runs the whole program on scripted input lines, writing into a string, with a fresh temporary
 * save folder, then checks the screen shown after each prompt.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The start as a player types it: the scenes joined by the start, from the start screen into a round
// through level 1's tutorial, with the boot's services started.
public class ExampleTests : GameTest
{
	[Fact]
	public void TypedLinesGoFromTheStartScreenIntoARoundAndPrintTheBoard()
	{
		string save = Path.Combine(Path.GetTempPath(), "example-test-" + Guid.NewGuid().ToString("N"));
		StringWriter output = new StringWriter();
		try
		{
			Program.Run(new StringReader("tap Start\ntap Claim\ntap 0\ntap Play\nswap 0 0 2 0\ntap Continue\ntap BoardFinger\njump\nquit\ntap Start\n"), output, save, true);
		}
		finally
		{
			// The folder is deleted even when Run throws, and recursively, so whatever the run
			// wrote there goes too.
			Directory.Delete(save, true);
		}
		// Each piece after the first begins with the echoed command: screens[1] is "tap Start",
		// screens[4] "tap Play", screens[9] "quit".
		string[] screens = output.ToString().Split("> ");

		Assert.Contains("map: 1 next (tap 0), 2 locked (tap 1), 3 locked (tap 2)", screens[2]);
		Assert.StartsWith("tap 0\n== Area1 | popup: PreGamePopup", screens[3]);
		string round = screens[4];
		Assert.StartsWith("tap Play\n== Game\nscore 0  moves left 20\n", round);
		// Exactly eight rows match: a row number from 0 to 7, then eight cells, each a letter from
		// RYGBP with an optional space or star after it.
		Assert.Equal(8, round.Split('\n').Count(row => Regex.IsMatch(row, @"^ [0-7] ( [RYGBP][ *]?){8}$")));
		Assert.Equal("swap 0 0 2 0\na swap is between two neighbouring spaces\n", screens[5]);
		Assert.Contains("score 0  moves left 20", screens[6]);
		Assert.Contains("moves left 19", screens[7]);
		Assert.StartsWith("jump\ncommands:", screens[8]);
		// Nothing follows quit here, so the trailing "tap Start" is never read.
		Assert.Equal("quit\n", screens[9]);
		Assert.DoesNotContain("\n!", output.ToString());
		Assert.True(Helpshift.HelpshiftSdk.Calls.Contains("install helpshift-app-id") && AdColony.ConfiguredZoneIds.Length == 2);
	}
}
