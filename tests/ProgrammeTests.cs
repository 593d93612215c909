// Each programme and ad plays its loop once started as TVManager starts it, in the running game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts GameScene with random seed 1, shows one programme or ad as TVManager would, and
/// checks what it does as frames pass, either by sampling a state string every frame or by stopping
/// at fixed game times.
/// </summary>
public class ProgrammeTests
{
    /// <summary>
    /// Starts the programme in GameScene and plays it for the seconds, listing the states it goes
    /// through, each once per run.
    /// </summary>
    private static List<string> States(string path, float seconds, Func<TVScene, string> state)
    {
        Play.Start(Scenes.Game);
        TVScene scene = Play.Show(path);
        List<string> states = new List<string> { state(scene) };
        // The state is read once before the first frame. The condition is checked after each
        // Play.Frame, so sampling stops as soon as Now reaches the end.
        for (float end = Play.Now + seconds; Play.Now < end; Play.Frame())
        {
            // A state is added only when it differs from the last recorded one. For example,
            // per-frame readings host, host, report, host give host, report, host.
            if (state(scene) != states[states.Count - 1])
            {
                states.Add(state(scene));
            }
        }
        // Errors gathers everything written to standard error since Play.Start, so an engine error
        // anywhere in the run fails the test.
        Assert.Equal("", Play.Errors);
        return states;
    }

    /// <summary>
    /// This uses activeSelf, the object's own flag, so a child counts as active even when its
    /// parent is not.
    /// </summary>
    private static bool Active(TVScene scene, string field)
    {
        return Play.Get<Component>(scene, field).gameObject.activeSelf;
    }

    /// <summary>
    /// State i must equal cycle[i % cycle.Length], so the run must open on cycle[0]. With a cycle
    /// of two and five states the expected list is a, b, a, b, a.
    /// </summary>
    private static void AssertCycle(List<string> states, int atLeast, params string[] cycle)
    {
        Assert.True(states.Count >= atLeast, string.Join(",", states));
        for (int i = 0; i < states.Count; i++)
        {
            Assert.Equal(cycle[i % cycle.Length], states[i]);
        }
    }

    [Fact]
    public void NewsHostAndReportTakeTurnsOverTheThreeBackgrounds()
    {
        // The state is "host" while _newsHost is active. Otherwise it is the names of the active
        // NewsBackground children joined by "+", because inactive ones are excluded.
        List<string> states = States("News/News", 90f, news => Active(news, "_newsHost") ? "host"
            : string.Join("+", news.GetComponentsInChildren<NewsBackground>(false).Select(b => b.name)));
        Assert.True(states.Count >= 18);
        // Consecutive states never repeat, so host at every even index means every odd state is a
        // report. The distinct, sorted report names must then be exactly the three backgrounds,
        // with no combined "+" names.
        for (int i = 0; i < states.Count; i += 2)
        {
            Assert.Equal("host", states[i]);
        }
        Assert.Equal(new[] { "CornField", "ForestFire", "Hurricane" }, states.Where(s => s != "host").Distinct().OrderBy(s => s));
    }

    [Fact]
    public void TalkShowHostTalksThenTheAudienceApplaudsOrLaughsWhileTheGuestNods()
    {
        float nod = 0f;
        List<string> states = States("News/TalkShow", 12f, show =>
        {
            // nod keeps the lowest z angle of the first guest's head, inactive guests included,
            // over every sampled frame.
            nod = Math.Min(nod, Play.Get<Transform>(show.GetComponentsInChildren<TalkShowGuest>(true)[0], "_head").localEulerAngles.z);
            string clip = show.GetComponent<AudioSource>().clip.name;
            // Any clip whose name starts with _hostVoices counts as "talk". Other clips get " with
            // mouth" appended when _hostMouth is drawn, and those states then match neither
            // accepted reaction.
            return clip.StartsWith("_hostVoices") ? "talk" : clip + (Play.Get<SpriteRenderer>(show, "_hostMouth").enabled ? " with mouth" : "");
        });
        Assert.True(states.Count >= 3);
        for (int i = 0; i < states.Count; i++)
        {
            Assert.Contains(states[i], i % 2 == 0 ? new[] { "talk" } : new[] { "_applauds", "_laughs" });
        }
        Assert.True(nod < -1f);
    }

    [Fact]
    public void KerlingRunsUpThenShootsAndTheTeamsAlternate()
    {
        List<string> states = States("Sport/Kerling", 13f, kerling => Active(kerling, "_hit") ? "shot"
            : string.Join("+", kerling.GetComponentsInChildren<Animation>(false).Select(a => a.name).Where(n => n.StartsWith("Player"))));
        // The opening pair decides which team starts. If states[0] is
        // PlayerOne1(Clone)+PlayerTwo1(Clone), team is 1 and the cycle expects team 1, shot, team
        // 0, shot.
        int team = states[0] == "PlayerOne0(Clone)+PlayerTwo0(Clone)" ? 0 : 1;
        AssertCycle(states, 5, "PlayerOne" + team + "(Clone)+PlayerTwo" + team + "(Clone)", "shot",
            "PlayerOne" + (1 - team) + "(Clone)+PlayerTwo" + (1 - team) + "(Clone)", "shot");
    }

    [Fact]
    public void BasketballShowsTheCourtThenTheCloseUp()
    {
        // The run must begin on the court, and a frame with both views active would produce
        // "True/True" and fail the cycle.
        AssertCycle(States("Sport/Basketball", 10f, game => Active(game, "_field") + "/" + Active(game, "_closeUp")), 4, "True/False", "False/True");
    }

    [Fact]
    public void ConcertGoesFromPianoToDrumToConductor()
    {
        // Only the active parts are joined, so two parts active at once give a name like
        // "_piano+_drum" that breaks the cycle.
        AssertCycle(States("Culture/Concert", 16f, concert => string.Join("+", new[] { "_piano", "_drum", "_conductor" }.Where(part => Active(concert, part)))), 4, "_piano", "_drum", "_conductor");
    }

    [Fact]
    public void TheatreOpensTheCurtainPlaysAnActThenClosesToApplauseAndStartsTheNextAct()
    {
        float cloudDrift = 0f;
        List<string> states = States("Culture/Theatre", 20f, theatre =>
        {
            cloudDrift = Play.Get<Transform[]>(theatre, "_clouds").Select(cloud => Math.Abs(cloud.localPosition.y)).Append(cloudDrift).Max();
            float y = Play.Get<Transform>(theatre, "_curtain").localPosition.y;
            string voice = theatre.GetComponents<AudioSource>()[1].clip.name;
            // Curtain y of 14.99 or more counts as open and 7.01 or less as closed; anything
            // between is moving. While the curtain is open, the second AudioSource's clip tells
            // applause from an act.
            return y >= 14.99f ? "open " + (voice == "_applause" ? "applause" : "act") : y <= 7.01f ? "closed" : "moving";
        });
        // Eleven states means two full five-state loops plus the closed state that starts the
        // third.
        AssertCycle(states, 11, "closed", "moving", "open act", "open applause", "moving");
        // One loop a cloud bobs it by at most 0.25 around where it stood, however many acts begin.
        Assert.True(cloudDrift <= 0.2501f, cloudDrift.ToString());
    }

    [Fact]
    public void NatureSendsTheFoxOrTheBirdAcrossTheScreen()
    {
        List<string> states = States("Culture/Nature", 60f, nature =>
        {
            // The fox is sampled while it is active, otherwise the bird. Only x at or beyond ±9.99
            // adds an edge word.
            Transform animal = Play.Get<Transform>(nature, Active(nature, "_fox") ? "_fox" : "_bird");
            float x = animal.localPosition.x;
            return animal.name + (x <= -9.99f ? " left" : x >= 9.99f ? " right" : "");
        });
        int crossings = 0;
        for (int i = 2; i < states.Count; i++)
        {
            string from = states[i - 2];
            string to = states[i];
            // A crossing is two edge states two apart, for the same animal on opposite edges, with
            // an edge-less state between them. For example, "Fox left", "Fox", "Fox right" counts
            // one.
            crossings += from.Split(' ')[0] == to.Split(' ')[0] && from.Contains(' ') && to.Contains(' ') && from != to && !states[i - 1].Contains(' ') ? 1 : 0;
        }
        Assert.True(crossings >= 3, string.Join(",", states));
    }

    [Fact]
    public void StaticCyclesItsNoiseFrames()
    {
        // Nine states within one second means the sprite changes at least eight times, alternating
        // the two frames from _statics[0].
        AssertCycle(States("Culture/Static", 1f, noise => Play.Get<SpriteRenderer>(noise, "_static").sprite.name), 9, "_statics[0]", "_statics[1]");
    }

    [Fact]
    public void ShoujoActorsTakeTurnsWithTheMoonBehindTheSpeaker()
    {
        List<string> states = States("Anime/Shoujo", 15f, shoujo =>
        {
            ShoujoActor[] actors = shoujo.GetComponentsInChildren<ShoujoActor>(false);
            Vector2 moon = Play.Get<Transform>(shoujo, "_moon").localPosition;
            return actors.Length + (moon.x > 0f ? " right " : " left ") + actors[0].name;
        });
        Assert.True(states.Count >= 4);
        for (int i = 0; i < states.Count; i++)
        {
            // The first state's moon side fixes the parity. If it opened on the right, even states
            // must be "1 right RightActor" and odd ones "1 left LeftActor", so exactly one actor
            // is active at a time.
            Assert.Matches(states[0].Contains("right") == (i % 2 == 0) ? "^1 right RightActor" : "^1 left LeftActor", states[i]);
        }
    }

    [Fact]
    public void ShounenChargesForThreeSecondsThenFightsForTwo()
    {
        Play.Start(Scenes.Game);
        TVScene shounen = Play.Show("Anime/Shounen");
        // The checkpoints sit 0.1 s either side of 3 s and 5 s: charge before 3, fight until 5,
        // then charge again.
        foreach ((float time, bool charge) in new[] { (2.9f, true), (3.1f, false), (4.9f, false), (5.1f, true) })
        {
            Play.To(time);
            Assert.Equal(charge, Active(shounen, "_charge"));
            Assert.Equal(!charge, Active(shounen, "_fight"));
        }
    }

    [Fact]
    public void SodaSlidesItsBottleAndStripesInThenItsLogoInAndBlinks()
    {
        Play.Start(Scenes.Game);
        TVScene soda = Play.Show("Soda");
        Play.To(3.05f);
        Assert.Equal(-0.7f, Play.Get<Transform>(soda, "_bottle").localPosition.x, 3);
        Assert.All(Play.Get<Transform[]>(soda, "_lines"), line => Assert.Equal(1f, line.localScale.y));
        Assert.Equal(-1f, Play.Get<Transform>(soda, "_bottleWhite").localPosition.x, 3);
        Play.To(4.05f);
        Assert.Equal(2.5f, Play.Get<Transform>(soda, "_logo").localPosition.x, 3);
        SpriteRenderer logo = Play.Get<Transform>(soda, "_logo").GetComponent<SpriteRenderer>();
        // Each Until fails if its wait passes 0.8 s, so the logo must turn off and back on within
        // these bounds.
        Play.Until(() => !logo.enabled, 0.8f);
        Play.Until(() => logo.enabled, 0.8f);
    }

    [Fact]
    public void RakeRisesTheBordersCloseAndTheStickerAppearsAndAnimates()
    {
        Play.Start(Scenes.Game);
        TVScene rake = Play.Show("Rake");
        Play.To(1.05f);
        Assert.Equal(-1f, Play.Get<Transform>(rake, "_rake").localPosition.y, 3);
        Play.To(2.1f);
        Assert.Equal(-3.44f, Play.Get<Transform>(rake, "_lowBorder").localPosition.y, 3);
        Assert.Equal(3.55f, Play.Get<Transform>(rake, "_highBorder").localPosition.y, 3);
        Play.To(2.85f);
        Assert.Equal(1f, Play.Get<Transform>(rake, "_sticker").localScale.x, 3);
        SpriteRenderer sticker = Play.Get<Transform>(rake, "_sticker").GetComponent<SpriteRenderer>();
        // The sticker must switch to its second sprite and back to the first within 0.4 s each.
        Play.Until(() => sticker.sprite.name == "_stickerSprites[1]", 0.4f);
        Play.Until(() => sticker.sprite.name == "_stickerSprites[0]", 0.4f);
    }
}
