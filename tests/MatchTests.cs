/*
 * Tests of the match scripts through the host. They build the match scene, drive it with wait,
 * key, click and OBJECT.METHOD commands, and check the returned blocks, the sprites Program.Shown
 * reports and the scripts' fields. Time passes in 0.02 s frames. Clicks are GUI coordinates tested
 * against the button rectangles the blocks print, on the 480 by 854 screen Build sets. The scene,
 * time and log are static, so each test starts with Build.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene, time and log are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MatchTests
{
	/// <summary>
	/// GameObject.Find skips inactive objects, so these throw once the object is inactive or gone.
	/// </summary>
	private static CreateGame Game => (CreateGame)GameObject.Find("Main Camera").GetComponent(typeof(CreateGame));
	private static ManData Data => (ManData)GameObject.Find("data").GetComponent(typeof(ManData));
	private static Rigidbody Puck => (Rigidbody)GameObject.Find("Sphere").GetComponent(typeof(Rigidbody));

	// Seven goals of one side, each after the last one's banner and countdown; the last goal's block.
	private static string GameOver(string goal)
	{
		Program.Build(false);
		string block = "";
		for (int i = 0; i < 7; i++)
		{
			// 4.2 s covers the first countdown, and after each goal the 2.7 s banner plus the 1.5
			// s countdown traced in the computer-goal test.
			Program.Run("wait 4.2");
			block = Program.Run("Main Camera." + goal);
		}
		return block;
	}

	[Fact]
	public void CountdownShowsThreeTwoOneAtHalfSecondStepsThenPlayStarts()
	{
		Program.Build(false);
		// The countdown steps every 0.5 s: 3 at 0.3 s, 2 at 0.8 s, 1 at 1.3 s. At 1.8 s NumTime is
		// gone from Find and play starts, with GameState 0.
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

	[Fact]
	public void ComputerGoalResetsThePaddleShowsTheBannerThenCountsDownAgain()
	{
		Program.Build(false);
		Program.Run("wait 2");
		Transform paddle = GameObject.Find("Player(Clone)").transform;
		paddle.position = new Vector3(0, 0, 2);
		Assert.Contains("sounds: inhole", Program.Run("Main Camera.AddAiGoal"));
		// Exact values the scripts compute for the reset paddle.
		Assert.Equal(new Vector3(1.20173f, -0.6114149f, 0.06867553f), paddle.position);
		Assert.Equal("nums1_1", Program.Shown("Num1"));
		Assert.Equal(1, Game.GameState);
		Transform banner = GameObject.Find("GameResult").transform;
		Assert.Equal("s_goal_computer", Program.Shown("GameResult"));
		Assert.Equal(3.929826f, banner.position.z);
		// The banner holds scale 0.005 from 0.8 s to 1.7 s after the goal. At 2.7 s it is at
		// 0.00005 and hidden, and the countdown starts again; 1.5 s more reaches play.
		Program.Run("wait 0.8");
		Assert.Equal(0.005f, banner.localScale.x, 6);
		Program.Run("wait 0.9");
		Assert.Equal(0.005f, banner.localScale.x, 6);
		Program.Run("wait 1");
		Assert.Equal(0.00005f, banner.localScale.x, 6);
		Assert.False(banner.gameObject.active);
		Assert.Equal("s_countdown3", Program.Shown("NumTime"));
		Program.Run("wait 1.5");
		Assert.Equal(0, Game.GameState);
	}

	[Fact]
	public void PlayerGoalCountsForThePlayerWithItsOwnBanner()
	{
		Program.Build(false);
		Program.Run("wait 2");
		Transform paddle = GameObject.Find("Ai(Clone)").transform;
		paddle.position = new Vector3(0, 0, 2);
		Program.Run("Main Camera.AddPlayGoal");
		Assert.Equal(4.753047f, paddle.position.z);
		Assert.Equal("nums1_1", Program.Shown("Num2"));
		Assert.Equal("s_goal", Program.Shown("GameResult"));
		Assert.Equal(0.863205f, GameObject.Find("GameResult").transform.position.z);
		Program.Run("wait 4.2");
		Assert.Equal(0, Game.GameState);
	}

	[Theory]
	[InlineData("AddAiGoal", "failsd", "lost")]
	[InlineData("AddPlayGoal", "sucesssd", "win")]
	public void SeventhGoalEndsTheMatch(string goal, string sound, string picture)
	{
		string block = GameOver(goal);
		Assert.Contains("sounds: inhole, " + sound + "\n", block);
		Assert.Contains("Back on", block);
		// Rectangles read x,y,width,height in GUI pixels.
		Assert.Contains("gui: texture " + picture + " -35,360,550,189; button Replay 101,569,278,101; button Menu 101,690,278,101", block);
		Assert.Contains("GameState 3", Program.Run("wait 3"));
	}

	[Fact]
	public void BackKeyPausesOnlyDuringPlay()
	{
		Program.Build(false);
		// During the countdown, Escape only plays the button sound. After 2 s, in play, it pauses:
		// GameState 1, Back on, the puck kinematic and an ad at position 3.
		string block = Program.Run("key Escape");
		Assert.Contains("sounds: buttons", block);
		Assert.Equal(-1, Game.GameState);
		Program.Run("wait 2");
		block = Program.Run("key Escape");
		Assert.Equal(1, Game.GameState);
		Assert.Contains("Back on", block);
		Assert.True(Puck.isKinematic);
		Assert.Contains("gui: texture pause 89,360,303,108; button Menu 101,488,278,101; button Resume 101,611,278,101", block);
		Assert.Contains("java DisplayAd(3)", block);
	}

	[Fact]
	public void ResumeCountsDownThenGivesThePuckItsMotionBack()
	{
		Program.Build(false);
		Program.Run("wait 2");
		Program.Run("key Escape");
		// 240 661 lies in the Resume button 101,611,278,101, whose rows run from 611 up to 712.
		string block = Program.Run("click 240 661");
		Assert.Contains("java DisplayAd(1)", block);
		Assert.Contains("Back off", block);
		Assert.Equal("s_countdown3", Program.Shown("NumTime"));
		Program.Run("wait 1");
		// The puck stays kinematic through the countdown and gets its saved motion back once the
		// countdown ends, within 1.6 s.
		Assert.True(Puck.isKinematic);
		Program.Run("wait 0.6");
		Assert.False(Puck.isKinematic);
		Assert.Equal(new Vector3(0.5f, 0, 1.5f), Puck.velocity);
		Assert.Equal(new Vector3(0, 2, 0), Puck.angularVelocity);
		Assert.Equal(0, Game.GameState);
	}

	[Fact]
	public void MenuLoadsTheStartLevelAndOnlyTheDataObjectStays()
	{
		Program.Build(false);
		Program.Run("wait 2");
		Program.Run("key Escape");
		// 240 538 lies in the Menu button 101,488,278,101.
		Assert.Contains("LoadLevel StartG", Program.Run("click 240 538"));
		// Each object left is data itself or a child of it.
		Assert.All(Engine.objects, o => Assert.Equal("data", (o.transform.parent?.gameObject ?? o).name));
	}

	[Fact]
	public void ReplayAsksToRateFirstAndNoLeavesTheMenuUntilReplayRestarts()
	{
		GameOver("AddAiGoal");
		// 240 619 lies in the Replay button 101,569,278,101. The first press brings up the rate
		// prompt instead of restarting, so the score stays 7.
		Program.Run("click 240 619");
		Assert.Equal(7, Game.AiNum);
		// At 354 762 the No press's own frame still draws the prompt, and no rating page opens.
		// The next Replay press restarts with ad 1, the score at 0 and a new countdown.
		string block = Program.Run("click 354 762");
		Assert.Contains("texture rate", block);
		Assert.DoesNotContain("java appStartRateActivity()", block);
		block = Program.Run("click 240 619");
		Assert.Contains("texture lost", block);
		Assert.Contains("java DisplayAd(1)", block);
		Assert.Equal(0, Game.AiNum);
		Assert.Equal("nums1_0", Program.Shown("Num1"));
		Assert.Equal("s_countdown3", Program.Shown("NumTime"));
	}

	[Fact]
	public void YesOpensTheRatingPageAndIsNeverAskedAgain()
	{
		GameOver("AddPlayGoal");
		// 240 740 lies in the Menu button 101,690,278,101 and first brings the rate prompt; 126
		// 762 presses Yes.
		Program.Run("click 240 740");
		Assert.Contains("java appStartRateActivity()", Program.Run("click 126 762"));
		// After Yes, AddRate gives false six times in a row.
		Assert.DoesNotContain(true, Enumerable.Range(0, 6).Select(i => Data.AddRate()));
		Assert.Contains("LoadLevel StartG", Program.Run("click 240 740"));
	}

	[Fact]
	public void RatePromptComesOnTheFirstAskAndEveryFifthAfter()
	{
		Program.Build(false);
		Program.Run("wait 0.02");
		// The 1st, 6th and 11th asks are true.
		bool[] asks = Enumerable.Range(0, 11).Select(i => Data.AddRate()).ToArray();
		Assert.Equal(new[] { true, false, false, false, false, true, false, false, false, false, true }, asks);
	}

	/// <summary>
	/// An x of 1 gives a left glow and 2 a right one. A z of 6, 4, -1 or 1 picks U, T, B or L.
	/// </summary>
	[Theory]
	[InlineData("1,0,6", "BorderLU1Glow")]
	[InlineData("1,0,4", "BorderLT1Glow")]
	[InlineData("1,0,-1", "BorderLB1Glow")]
	[InlineData("1,0,1", "BorderLL1Glow")]
	[InlineData("2,0,6", "BorderRU1Glow")]
	[InlineData("2,0,4", "BorderRT1Glow")]
	[InlineData("2,0,-1", "BorderRB1Glow")]
	[InlineData("2,0,1", "BorderRL1Glow")]
	public void BorderGlowLightsTheGlowOfThatSideAndZone(string position, string glow)
	{
		Program.Build(false);
		Program.Run("wait 0.02");
		Assert.Contains("glows: " + glow + "\n", Program.Run("Main Camera.BorderGlow " + position));
	}

	[Fact]
	public void SparksAndHitSoundsStopAtFiveAndGlowsFadeOut()
	{
		Program.Build(false);
		Program.Run("wait 0.02");
		for (int i = 0; i < 7; i++)
		{
			Program.Run("Main Camera.CreatePar 1,0,2");
			Program.Run("Main Camera.SphereGlow");
		}
		// Seven sparks and hit sounds leave five of each.
		Assert.Equal(5, GameObject.Find("Par").transform.childCount);
		Assert.Equal(5, GameObject.FindGameObjectsWithTag("hitcount").Length);
		Program.Run("Main Camera.PlayerGlow");
		Assert.Contains("glows: sptex2, pltex2, Aitex2\n", Program.Run("Main Camera.AiGlow"));
		// With the default fadeTime of 0.5, a glow at 1 loses 0.04 a frame, so it reaches 0 after
		// 0.5 s, well within 1 s.
		Assert.Contains("glows: \n", Program.Run("wait 1"));
	}

	[Fact]
	public void SoundsPlayAsCopiesAtTheCameraUntilTheyEnd()
	{
		Program.Build(false);
		Program.Run("wait 0.02");
		Transform data = GameObject.Find("data").transform;
		// An unknown name plays nothing. The one copy sits at the camera and is gone once its
		// one-second clip ends, within 1.1 s.
		Program.Run("data.PlaySource inhole");
		Program.Run("data.PlaySource nosuch");
		Assert.Equal(1, data.childCount);
		Assert.Equal(GameObject.Find("Main Camera").transform.position, data.GetChild(0).position);
		Program.Run("wait 1.1");
		Assert.Equal(0, data.childCount);
		// A looping copy still plays after 2 s, and StopPlay removes it.
		Program.Run("data.PlaySource buttons true");
		Program.Run("wait 2");
		Assert.True(Data.isPlaying("buttons"));
		Program.Run("data.StopPlay buttons");
		Assert.Equal(0, data.childCount);
		Program.Run("data.PlaySource hitsd");
		Program.Run("data.PausePlay hitsd");
		Assert.False(Data.isPlaying("hitsd"));
		// Type 2 is music.
		Program.Run("data.PlaySource failsd false 2");
		Assert.True(Data.isPlaying("failsd"));
	}

	[Fact]
	public void SavedSoundOffPlaysNothing()
	{
		Program.Build(false);
		// With sound saved as off, a goal leaves data with no sound copies.
		Program.Run("data.SaveSound 0");
		Program.Run("Main Camera.AddAiGoal");
		Assert.Equal(0, GameObject.Find("data").transform.childCount);
	}
}
