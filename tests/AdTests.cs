/*
 * Tests of the ad scripts PlayMy and gamead. Each test builds the match scene with Program.Build,
 * runs commands through Program.Run, and checks the lines that AndroidJavaObject and Application
 * add to Engine.log. A block prints those lines as they appear. One frame of wait 0.02 comes first
 * wherever the scripts' Awake and Start must already have run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AdTests
{
	[Fact]
	public void PlayMyHandsOverTheGameDataBeforeInitThenShowsItsAdAndGivesItsName()
	{
		Program.Build(false);
		((PlayMy)GameObject.Find("GooglePlayAd").GetComponent(typeof(PlayMy))).Pos = 2;
		Program.Run("wait 0.02");
		// Setup is ten field assignments, then init, then the ad at the position set before the
		// first frame.
		int init = Engine.log.IndexOf("java init()");
		Assert.StartsWith("java new ", Engine.log[0]);
		Assert.Equal(10, Engine.log.Take(init).Count(l => l.Contains(" = ")));
		Assert.Equal("java DisplayAd(2)", Engine.log[init + 1]);
		Assert.Contains("java ObjectName = GooglePlayAd", Engine.log);
	}

	[Theory]
	[InlineData("PlayAd 2", "java DisplayAd(2)")]
	[InlineData("CloseAd", "java CloseAd()")]
	[InlineData("CallShowFullAd", "java displayInterstitialad()")]
	[InlineData("VibratorPhone 200", "java ShakePhone(200)")]
	[InlineData("ShareGame hockey", "java startShareActivity(hockey)")]
	[InlineData("RateGame", "java appStartRateActivity()")]
	[InlineData("MoreGame", "java gaShowMoreGame()")]
	[InlineData("ExitApp", "java AdSplash()")]
	[InlineData("AdFinish done", "Quit")]
	public void PlayMyCallsReachTheirJavaMethodAndAdFinishQuits(string call, string expected)
	{
		Program.Build(false);
		Program.Run("wait 0.02");
		Assert.Contains(expected + "\n", Program.Run("GooglePlayAd." + call));
	}

	[Fact]
	public void FreeingTheInterstitialReachesJavaOnceAfterItWasSetUp()
	{
		Program.Build(false);
		Program.Run("wait 0.02");
		Assert.Contains("java adInterstitialInit()", Program.Run("GooglePlayAd.CallFullAd"));
		Assert.Contains("java adInterstitialFree()", Program.Run("GooglePlayAd.CallFreeFullAd"));
		// A second free finds nothing set up, so it does not reach Java again.
		Assert.DoesNotContain("java adInterstitialFree()", Program.Run("GooglePlayAd.CallFreeFullAd"));
	}

	[Fact]
	public void GameadShowsItsAdAtStartAndRetriesEverySecondUntilTheAdObjectExists()
	{
		Program.Build(false);
		Assert.Contains("java DisplayAd(1)", Program.Run("wait 0.02"));
		Program.Build(false);
		Object.DestroyObject(GameObject.Find("GooglePlayAd"));
		// For 125 frames there is no PlayMy object, so no ad call is made. One second after the
		// object returns, the ad shows.
		Assert.DoesNotContain("DisplayAd", Program.Run("wait 2.5"));
		new GameObject("GooglePlayAd").AddComponent<PlayMy>();
		Assert.Contains("java DisplayAd(1)", Program.Run("wait 1"));
	}

	[Theory]
	[InlineData("CallAdDisplay 2", "java DisplayAd(2)")]
	[InlineData("CallRate", "java appStartRateActivity()")]
	[InlineData("CallMoreActivity", "java gaShowMoreGame()")]
	[InlineData("CallAdSplash", "java AdSplash()")]
	[InlineData("CallShareApp", "java startShareActivity(I enjoy this game")]
	[InlineData("FreeFullAd", "java adInterstitialFree()")]
	public void GameadCallsReachTheJavaLibraryThroughPlayMy(string call, string expected)
	{
		Program.Build(false);
		Program.Run("wait 0.02");
		// FreeFullAd frees only an interstitial that was set up.
		Program.Run("GooglePlayAd.CallFullAd");
		Assert.Contains(expected, Program.Run("Main Camera." + call));
	}

	[Fact]
	public void DestroyingTheCameraClosesTheAd()
	{
		Program.Build(false);
		Program.Run("wait 0.02");
		Object.DestroyObject(GameObject.Find("Main Camera"));
		// Destruction and OnDestroy happen at once, so the close call is already the last log
		// line.
		Assert.Equal("java CloseAd()", Engine.log.Last());
	}
}
