// The rules that the game rests on: the results' arithmetic, input in one frame, the censored
// programmes' fixed outcomes, fades that cut into each other and callbacks that arrive after a
// scene is gone.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests set TVManager's private stats by reflection or drive input and fades directly, then
/// check results, the screen lines and standard error.
/// </summary>
public class RuleTests
{
    private static TVManager StartGame()
    {
        Play.Start(Scenes.Game);
        // One frame is played before TVManager is looked up.
        Play.Frame();
        return Play.Find<TVManager>();
    }

    [Fact]
    public void LoyaltyIsZeroWithNothingWatchedAndTruncatesItsPercentage()
    {
        TVManager tv = StartGame();
        Assert.Equal(0, tv.GetLoyaltyPercent());
        Play.Set(tv, "_propagandaStatsTime", 2f);
        Play.Set(tv, "_fullStatsTime", 3f);
        // 2 of 3 seconds is 66.67 percent, and the expected 66 shows the value is truncated, not
        // rounded.
        Assert.Equal(66, tv.GetLoyaltyPercent());
    }

    [Fact]
    public void FavouriteChannelTieGoesToTheLowerChannel()
    {
        TVManager tv = StartGame();
        // The channel totals are 1, 2, 0 and 2. Channels 1 and 3 tie, and the lower one is
        // expected.
        Play.Set(tv, "_programsStatsTime", new[] { new[] { 1f, 0f, 0f, 0f }, new[] { 1f, 1f, 0f, 0f }, new[] { 0f, 0f, 0f, 0f, 0f }, new[] { 0f, 0f, 0f, 2f } });
        Assert.Equal(1, tv.GetFavChannel());
    }

    [Theory]
    [InlineData(0f, 4f, "_numbers[0]", null, null)]
    [InlineData(3f, 4f, "_numbers[7]", "_numbers[5]", null)]
    [InlineData(4f, 4f, "_numbers[1]", "_numbers[0]", "_numbers[0]")]
    public void ResultsShowOneDigitSpritePerPlaceAndHideTheUnusedSlots(float propaganda, float watched, string first, string second, string third)
    {
        TVManager tv = StartGame();
        Play.Set(tv, "_propagandaStatsTime", propaganda);
        Play.Set(tv, "_fullStatsTime", watched);
        // Get returns TVManager's own array, so this write puts the watched time on channel 2,
        // which the results icon must then show.
        Play.Get<float[][]>(tv, "_programsStatsTime")[2][1] = watched;
        Play.Call(Play.Find<GameHandler>(), "ShowStats");

        // For example, 3 of 4 gives 75, shown as digits 7 and 5, with the third slot not drawn at
        // all.
        Assert.Equal(new[] { first, second, third }, Enumerable.Range(0, 3).Select(i => Play.Sprite("Results/_percentNumbers[" + i + "]")));
        Assert.Equal("_channelIcons[2]", Play.Sprite("Results/_channelNumber"));
    }

    [Fact]
    public void BothDirectionsInOneFrameGoBack()
    {
        StartGame();
        Play.To(Play.TvOn + 1f);
        int channel = Play.Channel();
        Engine.Press(KeyCode.RightArrow);
        Engine.Click(0);
        Play.Frame();
        // A right arrow and a left click in the same frame move back one channel. (channel + 3) %
        // 4 turns 0 into 3.
        Assert.Equal((channel + 3) % 4, Play.Channel());
        Play.For(0.1f);
        Assert.Equal("_leftButtonSprites[1]", Play.Sprite("Remote/_leftButton"));
        Assert.Equal("_rightButtonSprites[0]", Play.Sprite("Remote/_rightButton"));
    }

    [Fact]
    public void CensoredKerlingTeamZeroAlwaysHitsAndTeamOneAlwaysMisses()
    {
        StartGame();
        TVScene kerling = Play.Show("Sport/KerlingCensored");
        KerlingHit hit = Play.Get<KerlingHit>(kerling, "_hit");
        HashSet<int> teams = new HashSet<int>();
        for (int shot = 0; shot < 4; shot++)
        {
            // Each shot waits for _hit to appear, then one second for its rock sprite and clip,
            // then for it to hide before the next shot.
            Play.Until(() => hit.gameObject.activeSelf, 4f);
            Play.For(1f);
            int team = Play.Get<int>(kerling, "_curTeamId");
            teams.Add(team);
            Assert.Equal("_rockSprites[" + team + "]", Play.Get<SpriteRenderer[]>(hit, "_attackRocks")[0].sprite.name);
            string clip = hit.GetComponent<AudioSource>().clip.name;
            Assert.True(team == 0 ? clip == "_hit" : clip.StartsWith("_grunts"), team + " " + clip);
            Play.Until(() => !hit.gameObject.activeSelf, 3f);
        }
        // Four shots must include both teams, so the alternation covers both fixed outcomes.
        Assert.Equal(2, teams.Count);
    }

    [Fact]
    public void CensoredBasketballPlaysTheFixedTeamsScoringOneWayAndHittingTheRimTheOther()
    {
        StartGame();
        TVScene basketball = Play.Show("Sport/BasketballCensored");
        CloseUp closeUp = Play.Get<CloseUp>(basketball, "_closeUp");
        Field field = Play.Get<Field>(basketball, "_field");
        HashSet<string> outcomes = new HashSet<string>();
        for (int shot = 0; shot < 8; shot++)
        {
            Play.Until(() => field.gameObject.activeSelf, 3f);
            Assert.All(Play.Get<Transform[]>(field, "_players"), player =>
                Assert.Contains(player.GetComponent<SpriteRenderer>().sprite.name, Enumerable.Range(0, 6).Select(i => "_playerSprites[" + i + "]")));
            Play.Until(() => closeUp.gameObject.activeSelf, 3f);
            Play.For(1.2f);
            Assert.Contains(Play.Get<SpriteRenderer>(closeUp, "_player").sprite.name, new[] { "_playerSprites[0]", "_playerSprites[1]" });
            // The frame's x scale is formatted as 1 or -1 and paired with the clip, giving one
            // string per outcome.
            string outcome = Play.Get<Transform>(closeUp, "_frame").localScale.x + " " + closeUp.GetComponent<AudioSource>().clip.name;
            Assert.Contains(outcome, new[] { "1 _whistle", "-1 _basketHit" });
            outcomes.Add(outcome);
        }
        Assert.Equal(2, outcomes.Count);
    }

    [Fact]
    public void AnAppearDuringAFadeOutEndsShownAtItsAlpha()
    {
        TVManager tv = StartGame();
        Reflection reflection = Play.Get<Reflection>(tv, "_screenReflection");
        Foreground foreground = Play.Get<Foreground>(Play.Find<GameHandler>(), "_foreground");
        reflection.Disappear();
        foreground.Disappear();
        Play.For(0.5f);
        // Both Appear calls start half a second into their fade-outs.
        reflection.Appear(0f, 1f, 0.5f);
        foreground.Appear(0f, 1f, 0.5f);
        Play.For(2f);
        // Each Screen line reads "path sprite alpha", so this checks both are drawn at alpha 1.00.
        Assert.Contains("TVManager/_screenReflection _screenReflection 1.00", Play.Screen());
        Assert.Contains("GameHandler/_foreground _foreground 1.00", Play.Screen());
    }

    [Fact]
    public void ASegmentCallbackThatArrivesAfterItsSceneIsDestroyedIsIgnored()
    {
        StartGame();
        foreach (string programme in new[] { "News/News", "Sport/Kerling", "Sport/Basketball", "Culture/Concert", "Anime/Shounen" })
        {
            TVScene scene = Play.Show(programme);
            // Each scene runs for a second, so its segments have begun when it is destroyed.
            Play.For(1f);
            scene.DestroyScene();
        }
        // Six more seconds let any pending callbacks arrive, and none may write an error.
        Play.For(6f);
        Assert.Equal("", Play.Errors);
    }
}
