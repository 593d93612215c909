// Plays the game as the example host does: its scenes and prefabs, the engine stand-in's frames,
// keys down for one frame, and what the camera would draw.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class Play
{
    /// <summary>
    /// Game time from the start of GameScene until the TV of the first day comes on.
    /// </summary>
    public const float TvOn = 8f;

    private static StringWriter _errors;
    private static int _frames;

    public static void Start(string scene, int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        _errors = new StringWriter();
        Console.SetError(_errors);
        Scenes.Register();
        Engine.Begin(scene);
        _frames = 0;
    }

    /// <summary>
    /// What the engine wrote to standard error since Start.
    /// </summary>
    public static string Errors
    {
        get { return _errors.ToString(); }
    }

    /// <summary>
    /// Game time since Start.
    /// </summary>
    public static float Now
    {
        get { return _frames * Host.FrameTime; }
    }

    public static void For(float seconds)
    {
        To(Now + seconds);
    }

    /// <summary>
    /// Plays frames until the game time since Start reaches the time.
    /// </summary>
    public static void To(float time)
    {
        while (Now < time - Host.FrameTime / 2f)
        {
            Frame();
        }
    }

    /// <summary>
    /// Plays frames until the condition holds, for at most the given seconds.
    /// </summary>
    public static void Until(Func<bool> condition, float seconds)
    {
        float end = Now + seconds;
        while (!condition())
        {
            Assert.True(Now < end, "still waiting at " + Now + " s");
            Frame();
        }
    }

    public static void Frame()
    {
        Engine.Frame(Host.FrameTime);
        _frames++;
    }

    public static void Key(KeyCode key)
    {
        Engine.Press(key);
        Frame();
    }

    public static void Click(int button)
    {
        Engine.Click(button);
        Frame();
    }

    /// <summary>
    /// The lines that `show` prints, each "path sprite alpha".
    /// </summary>
    public static string[] Screen()
    {
        return Host.Show().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }

    /// <summary>
    /// The sprite drawn at the path, or null where nothing is drawn.
    /// </summary>
    public static string Sprite(string path)
    {
        string line = Screen().FirstOrDefault(l => l.Split(' ')[0] == path);
        return line?.Split(' ')[1];
    }

    public static float Alpha(string path)
    {
        string line = Screen().First(l => l.Split(' ')[0] == path);
        return float.Parse(line.Split(' ')[2], System.Globalization.CultureInfo.InvariantCulture);
    }

    public static T Find<T>() where T : Component
    {
        return Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);
    }

    /// <summary>
    /// The scene that the channel's container holds.
    /// </summary>
    public static TVScene OnChannel(int channel)
    {
        Transform container = Engine.Objects.First(o => o.name == "Channel" + channel).transform;
        return Engine.Objects.Where(o => o.transform.parent == container).Select(o => o.GetComponent<TVScene>()).SingleOrDefault();
    }

    /// <summary>
    /// The channel on screen, read from the channel number that TVManager shows.
    /// </summary>
    public static int Channel()
    {
        return Array.IndexOf(Get<Sprite[]>(Find<TVManager>(), "_numbers"), Get<SpriteRenderer>(Find<TVManager>(), "_secondNumber").sprite);
    }

    /// <summary>
    /// Instantiates a programme (by its resource path) or an ad (by its name) and starts it, as
    /// TVManager does.
    /// </summary>
    public static TVScene Show(string programme)
    {
        GameObject prefab = Resources.Load<GameObject>("TVScenes/" + programme)
            ?? Get<GameObject[]>(Find<TVManager>(), "_adsScenes").First(ad => ad.name == programme);
        TVScene scene = UnityEngine.Object.Instantiate(prefab).GetComponent<TVScene>();
        scene.Init();
        scene.Activate();
        scene.UnmuteSound();
        return scene;
    }

    public static T Get<T>(object target, string field)
    {
        return (T)Scenes.FieldOf(target, field).GetValue(target);
    }

    public static void Set(object target, string field, object value)
    {
        Scenes.FieldOf(target, field).SetValue(target, value);
    }

    public static void Call(object target, string method)
    {
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
    }
}
