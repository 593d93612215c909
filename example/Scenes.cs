/*
 * The host's part of the engine: the scenes and prefabs that the engine would load from files,
 * built in code. Every serialized field that the scripts read gets a placeholder: child objects
 * with the components that the scripts look up, blank sprites and clips named after their field
 * and index, curves from 0 to 1, and arrays as long as the code indexes them. Private serialized
 * fields are set by reflection, as the engine's loader does.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the logo and game scenes in code. Register gives the engine one builder method per scene
/// name, and each builder makes GameObjects, adds the scripts' components and fills their fields.
/// BuildGame first makes the seventeen channel programmes as path-named assets. It then makes the
/// TV, clock, remote, days and results, and last the GameHandler, which takes references to all of
/// them. All builders share the same helpers: Node and Part make the hierarchy; Sr, Sprites, Clips
/// and Curve make placeholder values; Asset registers a root object with the engine; and Set writes
/// fields through FieldOf. Every name passed to Set must match a field declared on the target's
/// class or one of its base classes.
/// </summary>
public static class Scenes
{
    public const string Logo = "Logo";
    public const string Game = "GameScene";

    public static void Register()
    {
        // Each scene is handed over as a builder method rather than as built objects; Host starts
        // the engine on the Logo name.
        Engine.AddScene(Logo, BuildLogo);
        Engine.AddScene(Game, BuildGame);
    }

    private static void BuildLogo()
    {
        LogoHandler handler = Part<LogoHandler>("LogoHandler", null);
        // The logo renderer is made at the root, and LogoHandler's _logo field gets the
        // TweenSpriteAlpha added to that renderer's object, not the renderer itself.
        Set(handler, "_logo", Sr("_logo", null).gameObject.AddComponent<TweenSpriteAlpha>());
    }

    private static void BuildGame()
    {
        // Each programme is a root object of its own, not a child of the TV, and is registered as
        // an asset under its TVScenes path.
        BuildPrograms();

        Camera camera = Part<Camera>("Camera", null);

        // The third argument puts one AudioSource on the TV node ahead of TVManager.
        TVManager tv = Part<TVManager>("TVManager", null, 1);
        Transform[] containers = new Transform[4];
        for (int i = 0; i < containers.Length; i++)
        {
            // The four containers are empty nodes named Channel0 to Channel3, with no renderer, so
            // Show never lists them; four also matches the _numbers and _logos arrays given to the
            // TV below.
            containers[i] = Node("Channel" + i, tv.transform).transform;
        }
        // The title object carries both a SpriteRenderer, from Sr, and the SpriteSheetAnimation,
        // and the TV's _gameTitle field gets its GameObject.
        SpriteSheetAnimation title = Sr("_gameTitle", tv.transform).gameObject.AddComponent<SpriteSheetAnimation>();
        // Set takes names and values in alternating pairs; a frame time of 0.2 is a real value
        // rather than a placeholder.
        Set(title, "_frameTime", 0.2f, "_frames", Sprites("_frames", 2));
        // The two Foreground faders are separate objects, each with its own renderer and
        // _appearCurve. The two ads are registered as assets with no path, and _adsScenes gets
        // their GameObjects.
        Set(tv, "_channelContainers", containers,
            "_foreground", Fader<Foreground>("_foreground", tv.transform),
            "_foregroundSwitch", Fader<Foreground>("_foregroundSwitch", tv.transform),
            "_firstNumber", Sr("_firstNumber", tv.transform),
            "_secondNumber", Sr("_secondNumber", tv.transform),
            "_screenReflection", Fader<Reflection>("_screenReflection", tv.transform),
            "_tvLight", Sr("_tvLight", tv.transform),
            "_gameTitle", title.gameObject,
            "_adsScenes", new[] { Asset(Soda(), null), Asset(Rake(), null) },
            "_numbers", Sprites("_numbers", 4),
            "_static", Clip("_static"),
            "_switch", Clip("_switch"),
            "_channelLogo", Sr("_channelLogo", tv.transform),
            "_logos", Sprites("_logos", 4),
            "_spark", Sr("_spark", tv.transform).transform,
            "_sparkCurve", Curve());

        Clock clock = Part<Clock>("Clock", null);
        // There are ten digit sprites, _numbers[0] to _numbers[9], for the two digit renderers;
        // the colon is a third renderer under the same node.
        Set(clock, "_numbers", Sprites("_numbers", 10),
            "_numberOne", Sr("_numberOne", clock.transform),
            "_numberTwo", Sr("_numberTwo", clock.transform),
            "_colon", Sr("_colon", clock.transform));

        Remote remote = Part<Remote>("Remote", null);
        Set(remote, "_leftButton", Sr("_leftButton", remote.transform),
            "_rightButton", Sr("_rightButton", remote.transform),
            "_leftButtonSprites", Sprites("_leftButtonSprites", 2),
            "_rightButtonSprites", Sprites("_rightButtonSprites", 2),
            "_appearCurve", Curve());

        Days days = Part<Days>("Days", null);
        // The days counter gets six digit sprites, fewer than the clock's ten.
        Set(days, "_day", Sr("_day", days.transform), "_numbers", Sprites("_numbers", 6));

        Results results = Part<Results>("Results", null);
        // The three percent digits are renderer objects, of which only the transforms are stored.
        Set(results, "_numbers", Sprites("_numbers", 10),
            "_percentNumbers", Transforms("_percentNumbers", 3, results.transform),
            "_percent", Sr("_percent", results.transform).transform,
            "_channelNumber", Sr("_channelNumber", results.transform),
            "_channelIcons", Sprites("_channelIcons", 4));

        // GameHandler comes last because Set stores references, so the camera, TV, clock, remote,
        // days and results must already exist. Its _foreground is a third Foreground, separate
        // from the two under the TV.
        GameHandler handler = Part<GameHandler>("GameHandler", null);
        Set(handler, "_gameCamera", camera,
            "_tvManager", tv,
            "_foreground", Fader<Foreground>("_foreground", handler.transform),
            "_clock", clock,
            "_remote", remote,
            "_days", days,
            "_results", results);
    }

    /// <summary>
    /// The channel programmes that TVManager loads by path.
    /// </summary>
    private static void BuildPrograms()
    {
        // Each censored variant is an object of its own with a distinct name. Asset adds the
        // TVScenes prefix, so "News/News" is registered as "TVScenes/News/News".
        Asset(News("News"), "News/News");
        Asset(TalkShow("TalkShow"), "News/TalkShow");
        Asset(News("NewsCensored"), "News/NewsCensored");
        Asset(TalkShow("TalkShowCensored"), "News/TalkShowCensored");
        Asset(Kerling("Kerling", false), "Sport/Kerling");
        Asset(Basketball("Basketball", false), "Sport/Basketball");
        Asset(Basketball("BasketballCensored", true), "Sport/BasketballCensored");
        Asset(Kerling("KerlingCensored", true), "Sport/KerlingCensored");
        Asset(Concert(), "Culture/Concert");
        Asset(Theatre(), "Culture/Theatre");
        Asset(Nature(), "Culture/Nature");
        Asset(Static(), "Culture/Static");
        Asset(TechnicalWorks(), "Culture/TechnicalWorks");
        Asset(Shoujo("Shoujo"), "Anime/Shoujo");
        Asset(Shounen("Shounen"), "Anime/Shounen");
        Asset(Shoujo("ShoujoCensored"), "Anime/ShoujoCensored");
        Asset(Shounen("ShounenCensored"), "Anime/ShounenCensored");
    }

    private static Component News(string name)
    {
        // Each News object gets one AudioSource, and the host and the report are children of it.
        News news = Part<News>(name, null, 1);

        NewsHost host = Part<NewsHost>("_newsHost", news.transform);
        Set(host, "_eyes", Sr("_eyes", host.transform),
            "_mouth", Sr("_mouth", host.transform),
            "_screen", Sr("_screen", host.transform),
            "_mouthSprites", Sprites("_mouthSprites", 2),
            "_eyesSprites", Sprites("_eyesSprites", 2),
            "_screens", Sprites("_screens", 2));

        NewsReport report = Part<NewsReport>("_newsReport", news.transform);
        // The three backgrounds are children of the report and are listed in _backgrounds in the
        // order CornField, ForestFire, Hurricane, as the array's base type NewsBackground.
        CornField cornField = Part<CornField>("CornField", report.transform);
        Set(cornField, "_object", Sr("_object", cornField.transform).transform);
        ForestFire forestFire = Part<ForestFire>("ForestFire", report.transform);
        // _fire is the transform of an animated sprite object, so it carries an Animation as well
        // as a renderer.
        Set(forestFire, "_fire", Animated("_fire", forestFire.transform).transform,
            "_helicopter", Sr("_helicopter", forestFire.transform).transform);
        Hurricane hurricane = Part<Hurricane>("Hurricane", report.transform);
        Set(hurricane, "_rain", Sr("_rain", hurricane.transform),
            "_object", Sr("_object", hurricane.transform).transform,
            "_rainSprites", Sprites("_rainSprites", 2),
            "_objSprites", Sprites("_objSprites", 2));
        Set(report, "_backgrounds", new NewsBackground[] { cornField, forestFire, hurricane },
            "_mouth", Sr("_mouth", report.transform),
            "_eyes", Sr("_eyes", report.transform),
            "_mouthSprites", Sprites("_mouthSprites", 2),
            "_eyesSprites", Sprites("_eyesSprites", 2));

        Set(news, "_newsHost", host, "_newsReport", report,
            "_hostClips", Clips("_hostClips", 2),
            "_reportClips", Clips("_reportClips", 2));
        return news;
    }

    private static Component TalkShow(string name)
    {
        TalkShow show = Part<TalkShow>(name, null, 1);
        // The guest is built at the root rather than under the show and registered as an asset
        // with no path; _guests then holds one GameObject.
        TalkShowGuest guest = Part<TalkShowGuest>("Guest", null);
        Set(guest, "_head", Sr("_head", guest.transform).transform, "_nodCurve", Curve());
        Set(show, "_hostMouth", Sr("_hostMouth", show.transform),
            "_hostEyes", Sr("_hostEyes", show.transform),
            "_eyesSprites", Sprites("_eyesSprites", 2),
            "_guests", new[] { Asset(guest, null) },
            "_hostVoices", Clips("_hostVoices", 2),
            "_applauds", Clip("_applauds"),
            "_laughs", Clip("_laughs"));
        return show;
    }

    private static Component Kerling(string name, bool isCensored)
    {
        // Kerling gets two AudioSources and its _hit part one more, so they sit on separate nodes.
        Kerling kerling = Part<Kerling>(name, null, 2);

        KerlingBoost boost = Part<KerlingBoost>("_boost", kerling.transform);
        // Each player prefab is an animated sprite made at the root and registered as an asset
        // with no path, so the arrays hold GameObjects.
        Set(boost, "_bgAnimation", Animated("_bgAnimation", boost.transform),
            "_plOnePrefabs", new[] { Asset(Animated("PlayerOne0", null), null), Asset(Animated("PlayerOne1", null), null) },
            "_plTwoPrefabs", new[] { Asset(Animated("PlayerTwo0", null), null), Asset(Animated("PlayerTwo1", null), null) });

        KerlingHit hit = Part<KerlingHit>("_hit", kerling.transform, 1);
        Set(hit, "_rockAnimation", Animated("_rockAnimation", hit.transform),
            "_attackRocks", Renderers("_attackRocks", 2, hit.transform),
            "_defenceRocks", Renderers("_defenceRocks", 2, hit.transform),
            "_rockSprites", Sprites("_rockSprites", 2),
            "_grunts", Clips("_grunts", 2),
            "_hit", Clip("_hit"),
            "_bell", Clip("_bell"));

        // Only the Kerling and Basketball programmes take a censorship flag, false for the plain
        // one and true for the censored one.
        Set(kerling, "_boost", boost, "_hit", hit, "_isCensored", isCensored);
        return kerling;
    }

    private static Component Basketball(string name, bool isCensored)
    {
        Basketball basketball = Part<Basketball>(name, null, 1);

        Field field = Part<Field>("_field", basketball.transform, 1);
        // The field has four player transforms but twelve player sprites.
        Set(field, "_players", Transforms("_players", 4, field.transform),
            "_playerSprites", Sprites("_playerSprites", 12),
            "_ball", Sr("_ball", field.transform).transform,
            "_ballCurve", Curve(),
            "_fieldSounds", Clips("_fieldSounds", 2));

        CloseUp closeUp = Part<CloseUp>("_closeUp", basketball.transform, 1);
        Animation frame = Animated("_frame", closeUp.transform);
        // _player is nested under the animated frame, so Show prints its path as, for example,
        // Basketball/_closeUp/_frame/_player.
        Set(closeUp, "_frame", frame.transform,
            "_player", Sr("_player", frame.transform),
            "_playerSprites", Sprites("_playerSprites", 4),
            "_grunts", Clips("_grunts", 2),
            "_whistle", Clip("_whistle"),
            "_basketHit", Clip("_basketHit"));

        Set(basketball, "_field", field, "_closeUp", closeUp, "_isCensored", isCensored);
        return basketball;
    }

    private static Component Concert()
    {
        Concert concert = Part<Concert>("Concert", null, 2);
        Piano piano = Part<Piano>("_piano", concert.transform);
        // The piano, drum and conductor each get a child named _animation; the names repeat, but
        // the parents differ, so the paths differ.
        Set(piano, "_animation", Animated("_animation", piano.transform));
        Drum drum = Part<Drum>("_drum", concert.transform);
        Set(drum, "_animation", Animated("_animation", drum.transform));
        Conductor conductor = Part<Conductor>("_conductor", concert.transform);
        Set(conductor, "_animation", Animated("_animation", conductor.transform));
        Set(concert, "_piano", piano, "_drum", drum, "_conductor", conductor,
            "_pianos", Clips("_pianos", 2),
            "_drums", Clips("_drums", 2));
        return concert;
    }

    private static Component Theatre()
    {
        Theatre theatre = Part<Theatre>("Theatre", null, 2);
        Transform scene = Sr("_scene", theatre.transform).transform;
        // The wizard, the dragon and the dragon's eyes are nested under the scene renderer, while
        // the clouds and the curtain are direct children of the theatre.
        Set(theatre, "_scene", scene,
            "_clouds", Transforms("_clouds", 2, theatre.transform),
            "_wizardAnimation", Animated("_wizardAnimation", scene),
            "_dragonAnimation", Animated("_dragonAnimation", scene),
            "_dragonEyes", Sr("_dragonEyes", scene),
            "_curtain", Sr("_curtain", theatre.transform).transform,
            "_curtainCurve", Curve(),
            "_cloudCurve", Curve(),
            "_dragonEyesSprites", Sprites("_dragonEyesSprites", 2),
            "_applause", Clip("_applause"),
            "_talkVoices", Clips("_talkVoices", 2),
            "_battleVoices", Clips("_battleVoices", 2));
        return theatre;
    }

    private static Component Nature()
    {
        Nature nature = Part<Nature>("Nature", null, 2);
        Transform fox = Animated("_fox", nature.transform).transform;
        Transform bird = Sr("_bird", nature.transform).transform;
        // The fox is animated and the bird is a plain renderer; each one's eyes, and the bird's
        // wing, are nested under it.
        Set(nature, "_fox", fox, "_bird", bird,
            "_foxEyes", Sr("_foxEyes", fox),
            "_birdEyes", Sr("_birdEyes", bird),
            "_birdWing", Sr("_birdWing", bird),
            "_foxEyesSprites", Sprites("_foxEyesSprites", 2),
            "_birdEyesSprites", Sprites("_birdEyesSprites", 2),
            "_birdWalkWings", new Sprite { name = "_birdWalkWings" },
            "_birdFlyWings", Sprites("_birdFlyWings", 2),
            "_birdAppearCurve", Curve(),
            "_birdDisappearCurve", Curve(),
            "_foxSound", Clip("_foxSound"),
            "_crowSound", Clip("_crowSound"));
        return nature;
    }

    private static Component Static()
    {
        Static noise = Part<Static>("Static", null, 1);
        // The static programme has one AudioSource, one renderer and two sprites to choose from.
        Set(noise, "_static", Sr("_static", noise.transform), "_statics", Sprites("_statics", 2));
        return noise;
    }

    private static Component TechnicalWorks()
    {
        TechnicalWorks works = Part<TechnicalWorks>("TechnicalWorks", null, 1);
        // The _screen renderer is only added as a child; no field of TechnicalWorks is set to it.
        Sr("_screen", works.transform);
        return works;
    }

    private static Component Shoujo(string name)
    {
        Shoujo shoujo = Part<Shoujo>(name, null, 2);
        // The four actors are separate root assets, not children of the show, and each side has
        // four voice clips for its two actors.
        Set(shoujo, "_moon", Sr("_moon", shoujo.transform).transform,
            "_leftActors", new[] { ShoujoActor("LeftActor0"), ShoujoActor("LeftActor1") },
            "_rightActors", new[] { ShoujoActor("RightActor0"), ShoujoActor("RightActor1") },
            "_leftVoices", Clips("_leftVoices", 4),
            "_rightVoices", Clips("_rightVoices", 4));
        return shoujo;
    }

    private static GameObject ShoujoActor(string name)
    {
        ShoujoActor actor = Part<ShoujoActor>(name, null);
        // Each actor has a mouth, open eyes, closed eyes and two highlight renderers, all as
        // separate children.
        Set(actor, "_mouth", Sr("_mouth", actor.transform),
            "_openEyes", Sr("_openEyes", actor.transform),
            "_closedEyes", Sr("_closedEyes", actor.transform),
            "_hlights", Renderers("_hlights", 2, actor.transform));
        // The actor is returned as the registered asset GameObject, with no channel path.
        return Asset(actor, null);
    }

    private static Component Shounen(string name)
    {
        // Shounen itself has no AudioSource; the charge part has one and the fight part three.
        Shounen shounen = Part<Shounen>(name, null);

        Charge charge = Part<Charge>("_charge", shounen.transform, 1);
        Set(charge, "_boy", Sr("_boy", charge.transform).transform,
            "_fire", Sr("_fire", charge.transform),
            "_background", Sr("_background", charge.transform),
            "_bgSprites", Sprites("_bgSprites", 2),
            "_fireSprites", Sprites("_fireSprites", 2));

        ShounenFight fight = Part<ShounenFight>("_fight", shounen.transform, 3);
        Transform frame = Animated("_frame", fight.transform).transform;
        // The fight's background renderer is nested under the animated _frame, not directly under
        // _fight.
        Set(fight, "_frame", frame,
            "_background", Sr("_background", frame),
            "_bgSprites", Sprites("_bgSprites", 2),
            "_voices", Clips("_voices", 2));

        Set(shounen, "_charge", charge, "_fight", fight);
        return shounen;
    }

    private static Component Soda()
    {
        Soda soda = Part<Soda>("Soda", null, 2);
        Transform bottle = Sr("_bottle", soda.transform).transform;
        // There are six line transforms, and _bottleWhite is a child of the bottle rather than of
        // the soda.
        Set(soda, "_lines", Transforms("_lines", 6, soda.transform),
            "_bottle", bottle,
            "_bottleWhite", Sr("_bottleWhite", bottle).transform,
            "_logo", Sr("_logo", soda.transform).transform,
            "_appearCurve", Curve());
        return soda;
    }

    private static Component Rake()
    {
        Rake rake = Part<Rake>("Rake", null, 1);
        Set(rake, "_rake", Sr("_rake", rake.transform).transform,
            "_lowBorder", Sr("_lowBorder", rake.transform).transform,
            "_highBorder", Sr("_highBorder", rake.transform).transform,
            "_sticker", Sr("_sticker", rake.transform).transform,
            "_dots", Node("_dots", rake.transform).AddComponent<MeshRenderer>(),
            "_appearCurve", Curve(),
            "_stickerAppearCurve", Curve(),
            "_rakeRotateCurve", Curve(),
            "_stickerSprites", Sprites("_stickerSprites", 2));
        return rake;
    }

    private static GameObject Asset(Component root, string channelPath)
    {
        // The root's GameObject is registered, not the component. A null path stays null, so the
        // asset has no channel path; otherwise the path gets the TVScenes prefix.
        return Engine.AddAsset(root.gameObject, channelPath == null ? null : "TVScenes/" + channelPath);
    }

    private static GameObject Node(string name, Transform parent)
    {
        GameObject node = new GameObject(name);
        // The parent is set through the Transform property, so the engine is told about the change
        // of active state; a null parent leaves the node at the root.
        node.transform.parent = parent;
        return node;
    }

    /// <summary>
    /// A child with the component, after as many AudioSources as the script takes by index.
    /// </summary>
    private static T Part<T>(string name, Transform parent, int audioSources = 0) where T : Component
    {
        // For example, Part<Kerling>(name, null, 2) gives a node whose components are two
        // AudioSources followed by Kerling.
        GameObject node = Node(name, parent);
        for (int i = 0; i < audioSources; i++)
        {
            node.AddComponent<AudioSource>();
        }
        return node.AddComponent<T>();
    }

    private static SpriteRenderer Sr(string name, Transform parent)
    {
        SpriteRenderer renderer = Node(name, parent).AddComponent<SpriteRenderer>();
        // Each renderer gets a new sprite named after its node, so Show prints that name twice, as
        // in "Clock/_colon _colon 1.00".
        renderer.sprite = new Sprite { name = name };
        return renderer;
    }

    private static SpriteRenderer[] Renderers(string field, int count, Transform parent)
    {
        SpriteRenderer[] renderers = new SpriteRenderer[count];
        for (int i = 0; i < count; i++)
        {
            // The node and its sprite both get the indexed name, for example _players[2].
            renderers[i] = Sr(field + "[" + i + "]", parent);
        }
        return renderers;
    }

    private static Transform[] Transforms(string field, int count, Transform parent)
    {
        // Only the transforms are kept, but every node still carries its SpriteRenderer and so
        // still appears in Show.
        return Array.ConvertAll(Renderers(field, count, parent), renderer => renderer.transform);
    }

    private static Animation Animated(string name, Transform parent)
    {
        // An animated object is also a sprite renderer.
        return Sr(name, parent).gameObject.AddComponent<Animation>();
    }

    private static T Fader<T>(string name, Transform parent) where T : Component
    {
        T fader = Sr(name, parent).gameObject.AddComponent<T>();
        // Set looks up _appearCurve on T and its base classes; a type without it makes FieldOf
        // throw MissingFieldException.
        Set(fader, "_appearCurve", Curve());
        return fader;
    }

    private static Sprite[] Sprites(string field, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            // These sprites belong to no renderer; they are named after the field and index, from
            // _numbers[0] upward.
            sprites[i] = new Sprite { name = field + "[" + i + "]" };
        }
        return sprites;
    }

    private static AudioClip Clip(string field)
    {
        return new AudioClip { name = field };
    }

    private static AudioClip[] Clips(string field, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            clips[i] = Clip(field + "[" + i + "]");
        }
        return clips;
    }

    private static AnimationCurve Curve()
    {
        // The curve runs from value 0 at time 0 to value 1 at time 1.
        return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    }

    /// <summary>
    /// Sets serialized fields by name, as the engine's loader does.
    /// </summary>
    private static void Set(object target, params object[] namesAndValues)
    {
        // Names sit at even indexes and values right after them. An odd-length list throws
        // IndexOutOfRangeException, a name that is not a string throws InvalidCastException, and a
        // value of the wrong type makes SetValue throw ArgumentException.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            FieldOf(target, (string)namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
        }
    }

    /// <summary>
    /// The field of the target's class or of a class it derives from, private ones included.
    /// </summary>
    public static FieldInfo FieldOf(object target, string name)
    {
        // The loop walks the base types because GetField with NonPublic does not return private
        // fields declared on a base class. The most derived class that declares the name wins.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                return field;
            }
        }
        // The exception names the runtime type of the target, not the class where the search
        // ended.
        throw new MissingFieldException(target.GetType().Name, name);
    }
}
