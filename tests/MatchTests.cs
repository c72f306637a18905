using UnityEngine;
using Xunit;

// The stand-in's scene, time and log are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MatchTests
{
	private static CreateGame Game => (CreateGame)GameObject.Find("Main Camera").GetComponent(typeof(CreateGame));

	[Fact]
	public void CountdownShowsThreeTwoOneAtHalfSecondStepsThenPlayStarts()
	{
		Program.Build(false);
		Program.Run("wait 0.3");
		Assert.Equal("s_countdown3", Program.Shown("NumTime"));
		Program.Run("wait 0.5");
		Assert.Equal("s_countdown2", Program.Shown("NumTime"));
		Program.Run("wait 0.5");
		Assert.Equal("s_countdown1", Program.Shown("NumTime"));
		Assert.Equal(-1, Game.GameState);
		Program.Run("wait 0.5");
		Assert.Null(GameObject.Find("NumTime"));
		Assert.Equal(0, Game.GameState);
	}
}
