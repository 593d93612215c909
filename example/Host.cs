/*
 * The host's part of the engine: it builds the scenes and prefabs (Scenes.cs), loads the logo scene
 * and plays the commands read from standard input, one a line: a number N plays N seconds of game
 * time at 60 frames a second; LeftArrow, RightArrow, UpArrow, DownArrow, Escape, Mouse0 or Mouse1
 * goes down for one frame; show prints what the camera would draw. An optional argument seeds the
 * engine's Random. It ends at the end of its input or when the game quits.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Host
{
    public const float FrameTime = 1f / 60f;

    /// <summary>
    /// Objects farther than this from the camera are off screen; the channel containers that
    /// TVManager moves aside stand 50 units away.
    /// </summary>
    private const float ScreenReach = 25f;

    public static int Main(string[] args)
    {
        if (args.Length > 0)
        {
            UnityEngine.Random.InitState(int.Parse(args[0], CultureInfo.InvariantCulture));
        }
        Scenes.Register();
        Engine.Begin(Scenes.Logo);

        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            string command = line.Trim();
            if (float.TryParse(command, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                Play(seconds);
            }
            else if (command == "show")
            {
                Console.Write(Show());
            }
            else if (command == "Mouse0" || command == "Mouse1")
            {
                Engine.Click(command[5] - '0');
                Engine.Frame(FrameTime);
            }
            else if (Enum.TryParse(command, out KeyCode key) && Enum.IsDefined(key) && key != KeyCode.None)
            {
                Engine.Press(key);
                Engine.Frame(FrameTime);
            }
            else if (command.Length > 0)
            {
                Console.Error.WriteLine("unknown command: " + command);
            }
        }
        return 0;
    }

    public static void Play(float seconds)
    {
        int frames = (int)Math.Round(seconds / FrameTime);
        for (int i = 0; i < frames && !Engine.HasQuit; i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>
    /// Each enabled SpriteRenderer on an active object on screen, one a line: the object's path,
    /// the sprite's name and the alpha.
    /// </summary>
    public static string Show()
    {
        StringBuilder text = new StringBuilder();
        foreach (GameObject gameObject in Engine.Objects)
        {
            SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
            if (renderer == null || !renderer.enabled || !gameObject.activeInHierarchy)
            {
                continue;
            }
            Vector3 position = WorldPosition(gameObject.transform, Vector3.zero);
            if (Math.Abs(position.x) > ScreenReach || Math.Abs(position.y) > ScreenReach)
            {
                continue;
            }
            string sprite = renderer.sprite == null ? "none" : renderer.sprite.name;
            text.AppendLine(PathOf(gameObject.transform) + " " + sprite + " " + renderer.color.a.ToString("0.00", CultureInfo.InvariantCulture));
        }
        return text.ToString();
    }

    private static string PathOf(Transform transform)
    {
        return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
    }

    /// <summary>
    /// Where a local point of the transform stands in the world, scaled by the transform and its
    /// parents (the scenes here turn nothing that would move a child far).
    /// </summary>
    private static Vector3 WorldPosition(Transform transform, Vector3 point)
    {
        Vector3 scale = transform.localScale;
        Vector3 inParent = transform.localPosition + new Vector3(point.x * scale.x, point.y * scale.y, point.z * scale.z);
        return transform.parent == null ? inParent : WorldPosition(transform.parent, inParent);
    }
}
