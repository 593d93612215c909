// One test a feature of the game, played through the example's scenes on the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests that drive the example's scenes frame by frame and check what they show. Each test but the
/// last starts a scene with Play.Start, moves game time with Play's Frame, For, To and Until, and
/// presses keys or mouse buttons between steps. It then reads sprite names, screen lines, object
/// names and private fields. Checks compare against the row table, against names of the form
/// "X(Clone)", which is how Instantiate names copies, and against fixed spans of seconds. The last
/// test instead runs Host.Main on scripted console input.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The expected programmes: row index is the day (0 to 5), column index is the channel (0 to
    /// 3); the tests compare these names with _curPrograms and, with "(Clone)" added, with the
    /// scenes on air.
    /// </summary>
    private static readonly string[][] _rows =
    {
        new[] { "News", "Basketball", "Theatre", "Shoujo" },
        new[] { "TalkShow", "Kerling", "Nature", "Shounen" },
        new[] { "News", "Basketball", "Concert", "Shoujo" },
        new[] { "TalkShow", "KerlingCensored", "TechnicalWorks", "Shounen" },
        new[] { "TalkShowCensored", "BasketballCensored", "Static", "ShoujoCensored" },
        new[] { "NewsCensored", "KerlingCensored", "Static", "ShounenCensored" }
    };

    /// <summary>
    /// Ads are told apart only by their clone names; every other scene counts as a programme.
    /// </summary>
    private static bool IsAd(TVScene scene)
    {
        return scene.name == "Soda(Clone)" || scene.name == "Rake(Clone)";
    }

    /// <summary>
    /// The true argument also collects sources on inactive children, so a channel's volume checks
    /// cover all of its audio.
    /// </summary>
    private static IEnumerable<float> Volumes(TVScene scene)
    {
        return scene.GetComponentsInChildren<AudioSource>(true).Select(source => source.volume);
    }

    /// <summary>
    /// The logo alpha is 0 on the first frame, 1 after 1.9 s and nearly 0 after 3.8 s; the game
    /// scene is loaded only between 3.8 s and 4.1 s, when the logo sprite is gone.
    /// </summary>
    [Fact]
    public void LogoFadesInAndOutOverFourSecondsThenGameSceneLoads()
    {
        Play.Start(Scenes.Logo);
        Play.Frame();
        Assert.Equal(0f, Play.Alpha("_logo"));

        Play.For(1.9f);
        Assert.Equal(1f, Play.Alpha("_logo"));
        Play.For(1.9f);
        Assert.InRange(Play.Alpha("_logo"), 0.01f, 0.2f);
        Assert.DoesNotContain(Engine.Objects, o => o.name == "GameHandler");

        Play.For(0.3f);
        Assert.Null(Play.Sprite("_logo"));
        Assert.Contains(Engine.Objects, o => o.name == "GameHandler");
    }

    /// <summary>
    /// The title alternates frames (frame 1 at 0.25 s, back to frame 0 at 0.45 s), stays up at 2.85
    /// s with no results, day or clock lines on screen, and is gone by 3.05 s, when the clock
    /// shows.
    /// </summary>
    [Fact]
    public void GameOpensOnTheLoopingTitleForThreeSecondsWithResultsDayAndClockHidden()
    {
        Play.Start(Scenes.Game);
        Play.Frame();
        Assert.Equal("_frames[0]", Play.Sprite("TVManager/_gameTitle"));
        Play.For(0.25f);
        Assert.Equal("_frames[1]", Play.Sprite("TVManager/_gameTitle"));
        Play.For(0.2f);
        Assert.Equal("_frames[0]", Play.Sprite("TVManager/_gameTitle"));

        Play.For(2.4f);
        Assert.NotNull(Play.Sprite("TVManager/_gameTitle"));
        Assert.DoesNotContain(Play.Screen(), l => l.StartsWith("Results/") || l.StartsWith("Days/") || l.StartsWith("Clock/"));

        Play.For(0.2f);
        Assert.Null(Play.Sprite("TVManager/_gameTitle"));
        Assert.NotNull(Play.Sprite("Clock/_numberOne"));
    }

    [Fact]
    public void EachDayShowsItsNumberLoadsItsRowAndRunsTheTvThenTheResultsFollowTheSixth()
    {
        Play.Start(Scenes.Game);
        TVManager tv = Play.Find<TVManager>();
        Play.Frame();
        for (int day = 0; day < 6; day++)
        {
            // Each day starts by showing its number, waited for for up to 10 s.
            Play.Until(() => Play.Sprite("Days/_day") != null, 10f);
            Assert.Equal("_numbers[" + day + "]", Play.Sprite("Days/_day"));
            // Sequence equality is checked in order, so each programme must sit on the channel its
            // column gives.
            Assert.Equal(_rows[day], Play.Get<GameObject[]>(tv, "_curPrograms").Select(p => p.name));

            Play.Until(() => Play.Sprite("TVManager/_tvLight") != null, 5f);
            float on = Play.Now;
            for (int channel = 0; channel < 4; channel++)
            {
                TVScene scene = Play.OnChannel(channel);
                // The scene name is the failure message, so a wrong scene is named in the report.
                Assert.True(IsAd(scene) || scene.name == _rows[day][channel] + "(Clone)", scene.name);
            }
            Assert.Contains(Play.Screen(), l => l.StartsWith("TVManager/Channel" + Play.Channel() + "/"));

            Play.Until(() => Play.Sprite("TVManager/_tvLight") == null, 46f);
            // The TV stays lit 45 s, within 0.1 s either way, then leaves the spark sprite and
            // every channel empty.
            Assert.InRange(Play.Now - on, 44.9f, 45.1f);
            Assert.Equal("_spark", Play.Sprite("TVManager/_spark"));
            Assert.All(Enumerable.Range(0, 4), channel => Assert.Null(Play.OnChannel(channel)));
        }
        Play.Until(() => Play.Sprite("Results/_channelNumber") != null, 10f);
        Assert.Equal("", Play.Errors);
    }

    /// <summary>
    /// Before the TV is on, a press still animates the remote button but shows no channel number;
    /// once on, every press moves one channel and shows the number and logo.
    /// </summary>
    [Fact]
    public void ArrowsAndMouseButtonsSwitchChannelsWhileTheTvIsOn()
    {
        Play.Start(Scenes.Game);
        Play.To(Play.TvOn - 1f);
        Play.Key(KeyCode.RightArrow);
        Play.Click(1);
        Assert.Null(Play.Sprite("TVManager/_secondNumber"));
        Assert.Equal("_rightButton", Play.Sprite("Remote/_rightButton"));

        Play.To(Play.TvOn + 3.5f);
        Assert.Null(Play.Sprite("TVManager/_secondNumber"));
        (Action press, int step, string button)[] presses =
        {
            (() => Play.Key(KeyCode.RightArrow), 1, "_rightButton"),
            (() => Play.Key(KeyCode.UpArrow), 1, "_rightButton"),
            (() => Play.Click(1), 1, "_rightButton"),
            (() => Play.Key(KeyCode.RightArrow), 1, "_rightButton"),
            (() => Play.Key(KeyCode.LeftArrow), -1, "_leftButton"),
            (() => Play.Key(KeyCode.DownArrow), -1, "_leftButton"),
            (() => Play.Click(0), -1, "_leftButton"),
            (() => Play.Key(KeyCode.LeftArrow), -1, "_leftButton")
        };
        foreach ((Action press, int step, string button) in presses)
        {
            int from = Play.Channel();
            // Adding 4 keeps the operand non-negative, because C# % keeps the sign: from 0 with
            // step -1 gives (0 - 1 + 4) % 4 = 3, and from 3 with step +1 gives 0.
            int to = (from + step + 4) % 4;
            TVScene left = Play.OnChannel(from);
            press();
            Assert.Equal(to, Play.Channel());
            // Right after the switch both the left and the new channel are silent; by 0.65 s the
            // new one is back at volume 1.
            Assert.All(Volumes(left), volume => Assert.Equal(0f, volume));
            Assert.All(Volumes(Play.OnChannel(to)), volume => Assert.Equal(0f, volume));
            Assert.Equal("_numbers[" + to + "]", Play.Sprite("TVManager/_secondNumber"));
            Assert.Equal("_logos[" + to + "]", Play.Sprite("TVManager/_channelLogo"));
            Assert.Contains(Play.Screen(), l => l.StartsWith("TVManager/Channel" + to + "/"));
            Assert.DoesNotContain(Play.Screen(), l => l.StartsWith("TVManager/Channel" + from + "/"));

            Play.For(0.15f);
            Assert.Equal(button + "Sprites[1]", Play.Sprite("Remote/" + button));
            Play.For(0.5f);
            Assert.Equal(button + "Sprites[0]", Play.Sprite("Remote/" + button));
            Assert.All(Volumes(Play.OnChannel(to)), volume => Assert.Equal(1f, volume));

            // The channel number is still up 2.85 s after the press and gone at 3.05 s.
            Play.For(2.2f);
            Assert.NotNull(Play.Sprite("TVManager/_secondNumber"));
            Play.For(0.2f);
            Assert.Null(Play.Sprite("TVManager/_secondNumber"));
            Assert.Null(Play.Sprite("TVManager/_firstNumber"));
        }

        // Day index 4 has Static on channel 2 (see _rows), which shows no logo, while channel 3
        // shows its own; 4 * 54 s bounds the wait.
        Play.Until(() => Play.Get<int>(Play.Find<TVManager>(), "_curDay") == 4 && Play.Sprite("TVManager/_tvLight") != null, 4 * 54f);
        while (Play.Channel() != 2)
        {
            Play.Key(KeyCode.RightArrow);
        }
        Assert.Null(Play.Sprite("TVManager/_channelLogo"));
        Play.Key(KeyCode.RightArrow);
        Assert.Equal("_logos[3]", Play.Sprite("TVManager/_channelLogo"));
    }

    [Fact]
    public void ProgrammesAndAdsAlternateButChannelTwoRunsStaticAndTechnicalWorksWithoutAds()
    {
        Play.Start(Scenes.Game);
        TVManager tv = Play.Find<TVManager>();
        Play.To(Play.TvOn - 1f);
        for (int day = 0; day < 5; day++)
        {
            Play.Until(() => Play.Sprite("TVManager/_tvLight") != null, 60f);
            // One list per channel of the scenes in the order they aired, with every ad recorded
            // as "ad".
            List<string>[] shown = { new List<string>(), new List<string>(), new List<string>(), new List<string>() };
            TVScene[] last = new TVScene[4];
            while (Play.Sprite("TVManager/_tvLight") != null)
            {
                for (int channel = 0; channel < 4; channel++)
                {
                    TVScene scene = Play.OnChannel(channel);
                    // A scene is recorded only when it differs from the last one seen on that
                    // channel, so each airing counts once; two separate clones of the same
                    // programme in a row still give two equal entries.
                    if (scene != null && scene != last[channel])
                    {
                        last[channel] = scene;
                        shown[channel].Add(IsAd(scene) ? "ad" : scene.name);
                    }
                }
                Play.Frame();
            }
            // Days 1 and 2 are played through, but their sequences are not checked.
            if (day == 1 || day == 2)
            {
                continue;
            }
            for (int channel = 0; channel < 4; channel++)
            {
                string programme = _rows[day][channel] + "(Clone)";
                Assert.All(shown[channel], name => Assert.Contains(name, new[] { "ad", programme }));
                // On days 3 and 4 channel 2 carries TechnicalWorks or Static, which must air at
                // least twice with no ad between.
                if (channel == 2 && day >= 3)
                {
                    Assert.True(shown[channel].Count >= 2);
                    Assert.DoesNotContain("ad", shown[channel]);
                }
                else
                {
                    // Elsewhere at least three airings and no two equal neighbours, so programme
                    // and ad alternate: "News(Clone),ad,News(Clone)" passes, and
                    // "News(Clone),News(Clone)" fails.
                    Assert.True(shown[channel].Count >= 3, string.Join(",", shown[channel]));
                    for (int i = 1; i < shown[channel].Count; i++)
                    {
                        Assert.NotEqual(shown[channel][i - 1], shown[channel][i]);
                    }
                }
            }
        }
        // The ad sources keep their plain names, so Soda and Rake are matched without "(Clone)".
        Assert.Contains(Play.Get<GameObject[]>(tv, "_adsScenes"), ad => ad.name == "Soda");
        Assert.Contains(Play.Get<GameObject[]>(tv, "_adsScenes"), ad => ad.name == "Rake");
    }

    [Fact]
    public void ResultsShowThePropagandaShareOfProgrammesWatchedAndTheFavouriteChannel()
    {
        Play.Start(Scenes.Game);
        float programmes = 0f;
        float propaganda = 0f;
        Play.To(Play.TvOn - 1f);
        for (int day = 0; day < 6; day++)
        {
            Play.Until(() => Play.Sprite("TVManager/_tvLight") != null, 60f);
            // Channel 3 is watched all six days, so it must come out as the favourite.
            while (Play.Channel() != 3)
            {
                Play.Key(KeyCode.LeftArrow);
            }
            for (TVScene scene = Play.OnChannel(3); scene != null; scene = Play.OnChannel(3))
            {
                if (!IsAd(scene))
                {
                    // Frame time is summed only for programmes, and separately for those with
                    // "Censored" in the name; their ratio is the expected share.
                    programmes += Host.FrameTime;
                    propaganda += scene.name.Contains("Censored") ? Host.FrameTime : 0f;
                }
                Play.Frame();
            }
        }
        Play.Until(() => Play.Sprite("Results/_channelNumber") != null, 10f);

        Assert.Equal("_channelIcons[3]", Play.Sprite("Results/_channelNumber"));
        // Each shown percent sprite gives the one character after "_numbers["; null sprites are
        // skipped, so "_numbers[3]", "_numbers[7]" and null give 37.
        string digits = string.Concat(Enumerable.Range(0, 3)
            .Select(i => Play.Sprite("Results/_percentNumbers[" + i + "]"))
            .Where(sprite => sprite != null)
            .Select(sprite => sprite["_numbers[".Length]));
        // One point either way allows for frame rounding, and the share itself must lie between
        // 20% and 50%.
        Assert.InRange(int.Parse(digits), (int)(propaganda / programmes * 100f) - 1, (int)(propaganda / programmes * 100f) + 1);
        Assert.InRange(propaganda / programmes, 0.2f, 0.5f);
    }

    [Fact]
    public void ClockShowsWholeSecondsAndBlinksItsColonEveryHalfSecond()
    {
        Play.Start(Scenes.Game);
        Play.To(Play.TvOn + 1f);
        // "_numbers[" is 9 characters, so index 9 is the digit; "_numbers[1]" and "_numbers[4]"
        // read as 14.
        Func<int> time = () => int.Parse(Play.Sprite("Clock/_numberOne").Substring(9, 1) + Play.Sprite("Clock/_numberTwo").Substring(9, 1));
        int before = time();
        Play.For(10f);
        Assert.Equal(before + 10, time());

        // Waiting for the colon to vanish and then reappear lines the check up with the start of a
        // visible phase.
        Play.Until(() => Play.Sprite("Clock/_colon") == null, 1f);
        Play.Until(() => Play.Sprite("Clock/_colon") != null, 1f);
        // Each phase holds for 0.45 s and then flips within the next 0.1 s, so four checks cover
        // two full blinks.
        for (int i = 0; i < 4; i++)
        {
            bool shown = Play.Sprite("Clock/_colon") != null;
            Play.For(0.45f);
            Assert.Equal(shown, Play.Sprite("Clock/_colon") != null);
            Play.Until(() => Play.Sprite("Clock/_colon") != null != shown, 0.1f);
        }
    }

    [Fact]
    public void EscapeEndsTheProgram()
    {
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        StringWriter shown = new StringWriter();
        try
        {
            // Main reads the scripted lines "9", "Escape" and "show" and must return 0, set
            // HasQuit and write nothing.
            Console.SetIn(new StringReader("9\nEscape\nshow\n"));
            Console.SetOut(shown);
            Assert.Equal(0, Host.Main(new[] { "1" }));
        }
        finally
        {
            // The console streams are put back even when an assertion throws, so later tests use
            // the real ones.
            Console.SetIn(input);
            Console.SetOut(output);
        }
        Assert.True(Engine.HasQuit);
        Assert.Equal("", shown.ToString());
    }
}
