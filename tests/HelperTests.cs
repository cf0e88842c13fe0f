/*
 * The helpers, and the letter mappings and word lookup the game rests on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game;
using Game.UI;
using Game.UI.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[UIResPath("UIPrefabs/SomeWindow")]
public class PathedView { }
/// <summary>
/// Inherits the attributed class without an attribute of its own, and the lookup returns null for
/// it, so only an attribute placed on the class itself counts.
/// </summary>
public class UnpathedChildView : PathedView { }

public class PlainSingleton : Game.Singleton<PlainSingleton>
{
    /// <summary>
    /// Counts OnInit runs, so the test can check that Instance followed by Init still leaves
    /// exactly one.
    /// </summary>
    public int inits;
    protected override void OnInit() { inits++; }
}

/// <summary>A singleton whose OnInit waits until the test lets it finish.</summary>
public class SlowSingleton : Game.Singleton<SlowSingleton>
{
    /// <summary>
    /// Shared by the test and both threads: entered is set once OnInit has begun, and release keeps
    /// OnInit blocked until the test sets it.
    /// </summary>
    public static readonly System.Threading.ManualResetEventSlim entered = new System.Threading.ManualResetEventSlim(), release = new System.Threading.ManualResetEventSlim();
    public int inits;
    /// <summary>
    /// The count rises only after release, so a thread handed the instance before OnInit ends would
    /// read 0.
    /// </summary>
    protected override void OnInit() { entered.Set(); release.Wait(); inits++; }
}

public class HelperTests
{
    [Fact]
    public void DelayDo_RunsAfterItsDelayAndStopCancels()
    {
        int ran = 0, stopped = 0;
        // Both actions get the same delay of 1, and the second is cancelled through the handle Do
        // returns, so only the first may ever run.
        DelayDo.Do(() => ran++, 1);
        var cancelled = DelayDo.Do(() => stopped++, 1);
        DelayDo.Stop(cancelled);
        // After 45 frames the delay has not passed and after 55 it has, which bounds when the
        // action fires.
        World.Frames(45);
        Assert.Equal(0, ran);
        World.Frames(10);
        Assert.Equal(1, ran);
        Assert.Equal(0, stopped);
        Assert.True(DelayDo.Instance.transform.parent == null);
    }

    [Fact]
    public void MethodExtensions_ComponentsChildrenConversionsAndSorting()
    {
        var go = new GameObject("parent");
        var image = go.transform.GetOrAddComponent<Image>();
        Assert.Same(image, go.transform.GetOrAddComponent<Image>());
        go.transform.DestroyImmediateComponentIfExist<Image>();
        Assert.Null(go.GetComponent<Image>());

        var a = new GameObject("a").transform; a.SetParent(go.transform);
        var b = new GameObject("b").transform; b.SetParent(a);
        Assert.Equal(new[] { a }, go.transform.GetChilds(t => t.name == "a"));
        var all = new List<Transform>();
        // The recursive walk fills the given list parent first, a before its child b, and leaves
        // the root out.
        go.transform.GetAllChildRecurse(all);
        Assert.Equal(new[] { a, b }, all);

        // Every parent sits at the origin unrotated, so local y 2 is world y 2, and setting world
        // x to 5 keeps that y, giving (5, 2, 0).
        b.SetLocalPositionY(2);
        b.SetPositionX(5);
        Assert.Equal(new Vector3(5, 2, 0), b.position);

        var list = new List<float> { 0.3f, 0.1f, 0.2f };
        // fSort takes a float comparer, and x - y is positive when x is larger: 0.3 - 0.1 = 0.2
        // puts 0.3 after 0.1, so the list ends ascending.
        list.fSort((x, y) => x - y);
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f }, list);
        var found = new List<float>();
        // Matches go into the list the caller passes, and only 0.2 and 0.3 exceed 0.15.
        list.FindAllNonAlloc(x => x > 0.15f, found);
        Assert.Equal(2, found.Count);

        Assert.False("0".ToBool());
        Assert.True("True".ToBool());
        Assert.Equal(12, "12".ToInt());
        Assert.Equal(new Color(1, 0, 0, 1), new Color(1, 0, 0, 1).ToColor32().ToColor());
        var text = go.AddComponent<Text>();
        // An alpha of 3 reads back as 1, so values above the range are clamped.
        text.SetAlpha(3);
        Assert.Equal(1, text.GetAlpha());

        int steps = 0;
        // Outer yields Inner, and ExecuteToEnd runs a yielded enumerator to its end, so Inner adds
        // 2 and Outer adds 1 for 3; stepping Outer alone would give 1.
        IEnumerator Inner() { steps++; yield return null; steps++; }
        IEnumerator Outer() { yield return Inner(); steps++; }
        Outer().ExecuteToEnd();
        Assert.Equal(3, steps);
    }

    [Fact]
    public void UIWindowContextData_ReplacesKeysAndIgnoresEmptyOnes()
    {
        // The constructor keeps the given pairs but drops the one with an empty key.
        var data = new UIWindowContextData("show", 5, new Dictionary<string, object> { { "a", 1 }, { "", 2 } });
        Assert.Equal(1, data["a"]);
        Assert.False(data.ContainsKey(""));
        data["a"] = 3;
        // A null key is ignored: once a is removed the data is empty, so no null entry was added.
        data[null] = 4;
        Assert.Equal(3, data["a"]);
        data.Remove("a");
        Assert.Null(data["a"]);
        Assert.Empty(data);

        Assert.Null(data.GetAction("go"));
        int calls = 0;
        data.AddAction("go", () => calls++);
        // Adding null under a taken key leaves the earlier action in place, so calling it still
        // counts once.
        data.AddAction("go", null);
        data.GetAction("go")();
        Assert.Equal(1, calls);
        data.RemoveAction("go");
        Assert.False(data.ContainsActionKey("go"));
    }

    [Fact]
    public void UIResPath_IsReadFromItsOwnClassOnly()
    {
        Assert.Equal("UIPrefabs/SomeWindow", UIAttributeTools.GetResourcePathFromAttribute<UIResPathAttribute>(typeof(PathedView)));
        Assert.Null(UIAttributeTools.GetResourcePathFromAttribute<UIResPathAttribute>(typeof(UnpathedChildView)));
        Assert.Null(UIAttributeTools.GetResourcePathFromAttribute<UIResPathAttribute>(null));
    }

    [Fact]
    public void Singletons_MakeOneInstanceAndInitItOnce()
    {
        // No instance exists before the first Instance access; this holds only if no earlier test
        // touched PlainSingleton.
        Assert.Null(PlainSingleton.InstanceNotAutoCreate);
        Assert.Same(PlainSingleton.Instance, PlainSingleton.Instance);
        PlainSingleton.Instance.Init();
        Assert.Equal(1, PlainSingleton.Instance.inits);
        Assert.Same(Singleton<EventDispatcher>.Instance, Singleton<EventDispatcher>.Instance);

        var pools = Game.ObjPool.PoolManager.Instance;
        // The PoolManager instance is a scene component named [PoolManager] that a scene search
        // finds.
        Assert.Same(pools, UnityEngine.Object.FindObjectOfType<Game.ObjPool.PoolManager>());
        Assert.Equal("[PoolManager]", pools.name);
        // Adding and destroying a second PoolManager leaves the first one as Instance.
        UnityEngine.Object.DestroyImmediate(new GameObject("Second").AddComponent<Game.ObjPool.PoolManager>().gameObject);
        Assert.Same(pools, Game.ObjPool.PoolManager.Instance);

        SlowSingleton made = null;
        // Starting at -1 tells a second thread that never got an instance apart from one that read
        // 0.
        int initsSeen = -1;
        var first = new System.Threading.Thread(() => made = SlowSingleton.Instance);
        var second = new System.Threading.Thread(() => initsSeen = SlowSingleton.Instance.inits);
        first.Start();
        // Waiting on entered makes sure the first thread is inside OnInit before the second asks
        // for Instance.
        SlowSingleton.entered.Wait();
        second.Start();
        // The second thread gets up to 200 ms while OnInit is blocked, and it must wait rather
        // than return the half-built instance.
        second.Join(200);
        SlowSingleton.release.Set();
        first.Join();
        second.Join();
        // After release the second thread saw a count of 1 and both threads share one instance, so
        // OnInit ran once and Instance waited for it.
        Assert.Equal(1, initsSeen);
        Assert.Same(made, SlowSingleton.Instance);
    }

    [Fact]
    public void EventDispatcher_CallsAOnceListenerOnlyOnce()
    {
        var dispatcher = new EventDispatcher();
        var got = new List<object[]>();
        dispatcher.AddListenerOnce("SDKCall", (id, args) => got.Add(args));
        // An event with another name does not use up the once listener; the SDKCall carrying 7
        // does, and the one carrying 8 finds none.
        dispatcher.DispatchEvent("Other");
        dispatcher.DispatchEvent("SDKCall", 7);
        dispatcher.DispatchEvent("SDKCall", 8);
        Assert.Single(got);
        Assert.Equal(7, got[0][0]);
    }

    [Fact]
    public void MainThreadCall_RunsTheActionOnTheNextFrameOnce()
    {
        int calls = 0;
        MainThreadCall.SafeCallback(() => calls++);
        // SafeCallback queues the action rather than running it at once; it runs on the next frame
        // and is not repeated later.
        Assert.Equal(0, calls);
        World.Frames(1);
        Assert.Equal(1, calls);
        World.Frames(2);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void TestScripts_LogAwakeBeforeStart()
    {
        string log = World.Log(() =>
        {
            // Awake runs as each component is added and Start waits for the frame, so T1's Awake
            // still comes before T's Start even though T was made first.
            new GameObject("T").AddComponent<Test>();
            new GameObject("T1").AddComponent<Test1>();
            World.Frames(1);
        });
        Assert.True(log.IndexOf("TAwake") < log.IndexOf("TStart"));
        Assert.True(log.IndexOf("T1Awake") < log.IndexOf("T1Start"));
        Assert.True(log.IndexOf("T1Awake") < log.IndexOf("TStart"));
    }

    [Fact]
    public void SoundMgr_SavesItsSwitchesAndIgnoresUnknownSounds()
    {
        var go = new GameObject("SoundMgr");
        // Kept inactive so SoundMgr starts up only after its sources and clips are set.
        go.SetActive(false);
        var sound = go.AddComponent<SoundMgr>();
        sound.bgm = go.AddComponent<AudioSource>();
        sound.bgm.clip = new AudioClip { name = "bgm_music" };
        sound.sound = go.AddComponent<AudioSource>();
        sound.clips = new[] { new AudioClip { name = "sound_break" } };
        string log = World.Log(() =>
        {
            go.SetActive(true);
            // The repeated SetBGM(false), the unknown sound name and the sound played while sound
            // is off all log nothing, which leaves exactly three lines.
            SoundMgr.SetBGM(false);
            SoundMgr.SetBGM(false);
            sound.PlaySound("sound_missing");
            sound.PlaySound("sound_break");
            SoundMgr.SetSound(false);
            sound.PlaySound("sound_break");
        });
        Assert.Equal(new[] { "[Audio] play bgm_music", "[Audio] stop bgm_music", "[Audio] one-shot sound_break" }, log.Trim().Split('\n'));
        // The BGM switch is stored under Audio_BG_ON as 0; the default of 1 makes a missing key
        // fail the check.
        Assert.Equal(0, PlayerPrefs.GetInt("Audio_BG_ON", 1));
        Assert.False(SoundMgr.IsSound_ON());
        SoundMgr.SetBGM(true);
        SoundMgr.SetSound(true);
        Assert.True(sound.bgm.isPlaying && SoundMgr.IsSound_ON());
    }

    [Fact]
    public void LetterMappings_FallBackToZ()
    {
        // Each letter before count maps to the key code of the same name and parses back from that
        // name, while count, lowercase input and null fall back to Z.
        for (var t = WordType.A; t < WordType.count; t++)
        {
            Assert.Equal(t.ToString(), t.ToKeyCode().ToString());
            Assert.Equal(t, t.ToString().ToWordType());
        }
        Assert.Equal(KeyCode.Z, WordType.count.ToKeyCode());
        Assert.Equal(WordType.Z, "a".ToWordType());
        Assert.Equal(WordType.Z, ((string)null).ToWordType());
    }

    [Fact]
    public void LevelCompleteShowWord_GivesEmptyForAnUnlistedLetter()
    {
        var dc = ScriptableObject.CreateInstance<LevelCompleteShowWord>();
        dc.ww = new List<WordWord> { new WordWord { wt = WordType.A, word = "APPLE" } };
        Assert.Equal("APPLE", dc[WordType.A]);
        // A letter with no entry in ww gives an empty string.
        Assert.Equal("", dc[WordType.B]);
    }
}
