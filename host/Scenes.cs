/*
 * The scenes the engine would load from the project: Main with the main scene's objects (GameMgr
 * last), Level1 to Level50 as one small stand-in track, Entry and the three empty demo scenes.
 * Objects are built inactive and woken at the end, so their fields are set before Awake, as a
 * scene file would have them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Scenes
{
    /// <summary>
    /// Holds the roots built since the last Wake. Each scene builder adds to it and then calls
    /// Wake, which empties it.
    /// </summary>
    static readonly List<GameObject> s_Roots = new List<GameObject>();
    /// <summary>
    /// Levels cycle through these words, so each one is used every fifth level.
    /// </summary>
    static readonly string[] s_Words = { "CAT", "DOG", "SUN", "BOX", "HAT" };

    public static void Register()
    {
        Engine.RegisterScene("Main", MainScene);
        for (int i = 1; i <= 50; i++)
        {
            // Each lambda gets its own copy of the level. Captured directly, the shared loop
            // variable would be 51 for every scene.
            int level = i;
            Engine.RegisterScene("Level" + i, () => Level(level));
        }
        // Entry builds a single root holding the Entry component.
        Engine.RegisterScene("Entry", () => { Add<Entry>(Root("Entry", Vector3.zero)); Wake(); });
        // The three demo scenes register empty builders, so loading them creates no objects.
        foreach (var demo in new[] { "AnalyticsEntry", "PushDemo", "SocialDemo" }) Engine.RegisterScene(demo, () => { });
    }

    static GameObject Root(string name, Vector3 position)
    {
        var go = new GameObject(name);
        // Only roots are switched off. Their children keep their own flag and stay dormant through
        // their inactive root until Wake.
        go.SetActive(false);
        go.transform.position = position;
        s_Roots.Add(go);
        return go;
    }

    /// <summary>
    /// Children are active by default, so they wake with their root. Passing false keeps them off
    /// even after Wake, as for Debris and the letter models b to z.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 local = default(Vector3), bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = local;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// set runs straight after AddComponent while the root is still inactive, so its values are in
    /// place before the component wakes.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        if (set != null) set(c);
        return c;
    }

    static void Wake()
    {
        // The list is copied and cleared before anything is activated, so roots created while
        // these wake are not activated by this call. Roots wake in creation order, which makes
        // GameMgr, added last in MainScene, wake after the others.
        var roots = s_Roots.ToList();
        s_Roots.Clear();
        foreach (var go in roots) go.SetActive(true);
    }

    /// <summary>
    /// These assets carry only a name, and that name is what ScreenPrinter prints.
    /// </summary>
    static AudioClip Clip(string name) { return new AudioClip { name = name }; }
    static Material Mat(string name) { return new Material { name = name }; }

    static void MainScene()
    {
        var cam = Root("Main Camera", new Vector3(0, 5, -8));
        Add<Camera>(cam);
        Add<CameraController>(cam);
        var events = Root("EventSystem", Vector3.zero);
        Add<EventSystem>(events);
        Add<InputModel>(events);
        Add<SDKMgr>(Root("SDKMgr", Vector3.zero));
        var sound = Root("SoundMgr", Vector3.zero);
        var bgm = Add<AudioSource>(Child(sound, "BGM"), a => { a.clip = Clip("bgm_music"); a.loop = true; });
        var sfx = Add<AudioSource>(Child(sound, "Sound"));
        Add<SoundMgr>(sound, s =>
        {
            s.bgm = bgm;
            s.sound = sfx;
            s.clips = new[] { "sound_success", "sound_switch", "sound_break", "sound_reward" }.Select(Clip).ToArray();
        });
        Add<UmengAndroidLifeCycleCallBack>(Root("UmengAndroidLifeCycleCallBack", Vector3.zero));
        // Gives nine skin materials, named skin0 to skin8.
        Add<GameMgr>(Root("GameMgr", Vector3.zero), g => g.mats = Enumerable.Range(0, 9).Select(i => Mat("skin" + i)).ToArray());
        Wake();
    }

    /// <summary>Swim speed of letter i: the letter O swims far faster than the rest.</summary>
    static float Swim(int i) { return i == 'o' - 'a' ? 16 : 2 + i % 4; }

    /// <summary>
    /// Builds a word root with a Rigidbody (drag 2) and a BoxCollider, plus 26 child models named a
    /// to z, each with its own material instance of the given name. The speeds come from Swim: a
    /// gives 2, b gives 3, d gives 5, e gives 2 again, and o (index 14) gives 16.
    /// </summary>
    static GameObject Letter(string name, float x, string material)
    {
        var word = Root(name, new Vector3(x, 0, 0));
        Add<Rigidbody>(word, r => r.drag = 2);
        Add<BoxCollider>(word);
        for (int i = 0; i < 26; i++)
        {
            int index = i;
            // Only model "a" starts active, so a fresh letter shows as A.
            var model = Child(word, ((char)('a' + i)).ToString(), active: i == 0);
            Add<ModelsParameters>(model, p => p.swimmingSpeed = Swim(index));
            Add<MeshRenderer>(model, r => r.sharedMaterial = Mat(material));
        }
        return word;
    }

    static ParticleSystem Particles(GameObject parent, string name)
    {
        return Add<ParticleSystem>(Child(parent, name));
    }

    static void Level(int level)
    {
        // The player runs at x 0 and the robot at x 4. Both start at z 0.
        var player = Letter("Player", 0, "skin0");
        Add<Player>(player, p =>
        {
            p.forwardAddForce = 16;
            p.gameStartOffset = new Vector3(0, 5, -8);
            p.gameStartRoation = new Vector3(30, 0, 0);
            p.runToEndOffset = new Vector3(0, 3, -6);
            p.runToEndRotation = new Vector3(15, 0, 0);
            p.changeP = Particles(player, "ChangeP");
            p.waterP = Particles(player, "WaterP");
            p.iceP = Particles(player, "IceP");
            Add<ParticleFollow>(p.waterP.gameObject, f => f.offset = new Vector3(0, -0.5f, 0));
        });
        var robot = Letter("Robot", 4, "robot");
        Add<Robot>(robot, r =>
        {
            r.forwardAddForce = 16;
            r.changeP = Particles(robot, "ChangeP");
            r.waterP = Particles(robot, "WaterP");
            r.iceP = Particles(robot, "IceP");
            r.ice = Child(robot, "Ice");
            r.ice.layer = LayerMask.NameToLayer("Ice");
            Add<MeshRenderer>(r.ice, m => m.sharedMaterial = Mat("ice"));
        });

        // The water box is centred at (2, 0, 14) and sized 8 by 12, so it covers x from -2 to 6
        // and z from 8 to 20. That spans both lanes.
        var water = Root("Water", new Vector3(2, 0, 14));
        water.layer = LayerMask.NameToLayer("Water");
        Add<BoxCollider>(water, c => { c.size = new Vector3(8, 2, 12); c.isTrigger = true; });
        // The speed-up box is 3 wide around x 0, so it covers x from -1.5 to 1.5. Only the
        // player's lane runs through it.
        var speedUp = Root("SpeedUpArea", new Vector3(0, 0, 24));
        Add<BoxCollider>(speedUp, c => { c.size = new Vector3(3, 3, 1); c.isTrigger = true; });
        Add<SpeedUpArea>(speedUp, s => s.speedUpAdd = 6);
        // The race end is 10 wide around x 2, covering x from -3 to 7. It catches both letters at
        // z 30.
        var raceEnd = Root("RaceEnd", new Vector3(2, 0, 30));
        Add<BoxCollider>(raceEnd, c => { c.size = new Vector3(10, 4, 1); c.isTrigger = true; });
        Add<RaceEnd>(raceEnd);

        // Level 1 gives CAT and level 5 gives HAT. Level 6 wraps back to CAT, because (6 - 1) % 5
        // = 0.
        string word = s_Words[(level - 1) % s_Words.Length];
        for (int i = 0; i < word.Length; i++)
        {
            // Walls stand 10 apart from z 40, so CAT puts them at z 40, 50 and 60.
            var wall = Root("WordWall" + i, new Vector3(0, 0, 40 + 10 * i));
            Add<BoxCollider>(wall, c => c.size = new Vector3(3, 3, 1));
            var debris = Child(wall, "Debris", active: false);
            for (int k = 0; k < 3; k++)
            {
                var piece = Child(debris, "Piece" + k);
                Add<MeshRenderer>(piece, m => m.sharedMaterial = Mat("stone"));
                var rb = Add<Rigidbody>(piece);
                Add<RandomSpeedWhenShow>(piece, s => s.rb = rb);
            }
            var letter = word[i].ToString().ToWordType();
            var renderer = Add<MeshRenderer>(Child(wall, "Wall"), m => m.sharedMaterial = Mat("wall"));
            var text = Add<Text>(Child(wall, "Letter"));
            Add<WordWall>(wall, w =>
            {
                w.worldOnWall = letter;
                // The lambda runs inside Add at once, so i is still this wall's index. The red
                // part goes 0.2, 0.5, 0.8 for a three-letter word.
                w.wallColor = new Color(0.2f + 0.3f * i, 0.5f, 0.8f);
                w.r = renderer;
                w.breakStoneObj = debris;
                w.wordText = text;
            });
        }
        // The level end sits one spacing past the last wall. For a three-letter word that is z =
        // 40 + 10 × 3 = 70.
        var levelEnd = Root("LevelEnd", new Vector3(0, 0, 40 + 10 * word.Length));
        Add<BoxCollider>(levelEnd, c => c.size = new Vector3(3, 3, 1));
        var confetti = Particles(levelEnd, "Confetti");
        Add<LevelEnd>(levelEnd, l => l.p = confetti);
        Wake();
    }
}
