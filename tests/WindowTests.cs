/*
 * The window framework, through UIManager and prefab files, with windows of the tests' own
 * where a caller's window has to stand in for animations and listeners.
 */
using System;
using System.Collections.Generic;
using Game.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>A caller's window: Normal type, dimmed mask, an enter and exit animation the test finishes.</summary>
public class TestWindow : BaseWindow, IWindowAnimation
{
    /// <summary>
    /// Holds the completion callback of the latest enter or exit animation. The window stays locked
    /// until a test calls it.
    /// </summary>
    public Action finishAnimation;
    public int clicks, backs;
    /// <summary>
    /// Normal type with a black mask, whose mask alpha the tests expect to be 0.6.
    /// </summary>
    protected override void OnInitProperty(ref UIWindowProperty property)
    {
        property.windowType = UIWindowType.Normal;
        property.bgMaskMode = UIWindowBgMaskMode.Black;
    }
    public void EnterAnimation(UIWindowContextData showData, Action onComplete) { finishAnimation = onComplete; }
    public void ExitAnimation(UIWindowContextData hideData, Action onComplete) { finishAnimation = onComplete; }
    protected override void OnClickButton(GameObject go) { clicks++; }
    protected override void OnAndroidBackDown() { backs++; }
    /// <summary>
    /// Moves from the origin over 0.5 s. Scale below runs from one over the same time.
    /// </summary>
    public void Move(Transform t, Vector3 to, Action done) { MoveTo(t, Vector3.zero, to, 0.5f, done); }
    public void Scale(Transform t, Vector3 to) { ScaleTo(t, Vector3.one, to, 0.5f); }
}

/// <summary>
/// Top type with a Normal mask mode, whose mask the tests expect to be fully transparent. It has no
/// animation, so Hide takes effect at once.
/// </summary>
public class TestTopWindow : BaseWindow
{
    public int backs;
    protected override void OnInitProperty(ref UIWindowProperty property)
    {
        property.windowType = UIWindowType.Top;
        property.bgMaskMode = UIWindowBgMaskMode.Normal;
    }
    protected override void OnAndroidBackDown() { backs++; }
}

/// <summary>
/// Records the lifecycle callbacks in the order the window calls them.
/// </summary>
public class TestListener : WindowListener
{
    public List<string> calls = new List<string>();
    public override void OnWindowInit() { calls.Add("Init"); }
    public override void OnWindowInitEnd() { calls.Add("InitEnd"); }
    public override void OnWindowBeforeShow(UIWindowContextData d) { calls.Add("BeforeShow"); }
    public override void OnWindowShow(UIWindowContextData d) { calls.Add("Show"); }
    public override void OnWindowAfterShow(UIWindowContextData d) { calls.Add("AfterShow"); }
    public override void OnWindowBeforeHide(UIWindowContextData d) { calls.Add("BeforeHide"); }
    public override void OnWindowHide(UIWindowContextData d) { calls.Add("Hide"); }
    public override void OnWindowAfterHide(UIWindowContextData d) { calls.Add("AfterHide"); }
}

public class WindowTests
{
    public WindowTests()
    {
        World.ResetWithEventSystem();
    }

    static TestWindow ShowTestWindow()
    {
        var win = UIManager.Instance.ShowWindow<TestWindow>();
        // The enter animation is finished only while the window is still locked on it, so the
        // returned window accepts input.
        if (win.finishAnimation != null && win.IsLock) win.finishAnimation();
        World.Frames(1);
        return win;
    }

    [Fact]
    public void ShowAndHide_RunTheLifecycleUnderTheTypeRootWithMaskAndAnimation()
    {
        // Showing and destroying first means the next show builds a new window, whose listener
        // call list starts at Init.
        UIManager.Instance.DestroyWindow(UIManager.Instance.ShowWindow<TestWindow>());
        World.Frames(1);
        var win = UIManager.Instance.ShowWindow<TestWindow>();
        var listener = win.GetComponentInChildren<TestListener>();
        Assert.Equal("Normal", win.transform.parent.name);
        Assert.True(win.IsShown && win.IsLock);
        Assert.Equal(new[] { "Init", "InitEnd", "BeforeShow", "Show" }, listener.calls);
        Assert.Equal(0.6f, win.transform.Find("_WindowBg").GetComponent<Image>().color.a, 3);

        // Finishing the enter animation unlocks the window and adds AfterShow as the fifth call.
        win.finishAnimation();
        Assert.False(win.IsLock);
        Assert.Equal("AfterShow", listener.calls[4]);

        var top = UIManager.Instance.ShowWindow<TestTopWindow>();
        Assert.Equal("Top", top.transform.parent.name);
        // A Top window must draw above a Normal one.
        Assert.True(top.GetComponent<Canvas>().sortingOrder > win.GetComponent<Canvas>().sortingOrder);
        Assert.Equal(0, top.transform.Find("_WindowBg").GetComponent<Image>().color.a);
        top.Hide();

        win.Hide();
        // Hiding waits on the exit animation: the window stays locked and active until its
        // callback runs.
        Assert.True(win.IsLock && win.gameObject.activeSelf);
        win.finishAnimation();
        Assert.False(win.gameObject.activeSelf);
        Assert.Equal(new[] { "BeforeHide", "Hide", "AfterHide" }, listener.calls.GetRange(5, 3));

        win.Close(false);
        // One frame lets the destruction finish, after which Unity's overloaded equality reports
        // win as null.
        World.Frames(1);
        Assert.True(win == null);
    }

    [Fact]
    public void GameWindowPrefab_ShowsWithoutAMaskAndPlaysItsAnimation()
    {
        // The first show's console output is captured so the assert below can check that it does
        // not contain "failed".
        string log = World.Log(() => UIManager.Instance.ShowWindow<LevelFailedWindow>());
        var win = UIManager.Instance.ShowWindow<LevelFailedWindow>();
        Assert.Equal("Failed", win.an.m_State);
        Assert.Null(win.transform.Find("_WindowBg"));
        Assert.DoesNotContain("failed", log);
        UIManager.Instance.HideWindow<LevelFailedWindow>(true);
        Assert.False(win.IsShown);
    }

    [Fact]
    public void LockedWindow_IgnoresClicksAndAShownWindowIsNotShownAgain()
    {
        var win = UIManager.Instance.ShowWindow<TestWindow>();
        // If the window was not locked, it is hidden and shown again, so it is locked in its enter
        // animation before the click.
        if (!win.IsLock) { win.Hide(); win.finishAnimation(); win = UIManager.Instance.ShowWindow<TestWindow>(); }
        World.Frames(1);
        int clicks = win.clicks;
        Engine.Pointer("click", "Ok");
        World.Frames(1);
        // A click on Ok while the window is locked does not reach OnClickButton.
        Assert.Equal(clicks, win.clicks);

        win.finishAnimation();
        var listener = win.GetComponentInChildren<TestListener>();
        int calls = listener.calls.Count;
        // Showing a window that is already shown returns the same instance and fires no further
        // lifecycle calls.
        Assert.Same(win, UIManager.Instance.ShowWindow<TestWindow>());
        Assert.Equal(calls, listener.calls.Count);
        Engine.Pointer("click", "Ok");
        World.Frames(1);
        Assert.Equal(clicks + 1, win.clicks);
        Assert.Equal("Ok", InputModel.instance.GetCurPointingObj().name);
    }

    [Fact]
    public void Escape_OnlyReachesTheTopWindow()
    {
        var win = ShowTestWindow();
        var top = UIManager.Instance.ShowWindow<TestTopWindow>();
        int backs = win.backs;
        // Escape reaches only the top window. Once that window is hidden, the next Escape goes to
        // the Normal window.
        Engine.PressKey(KeyCode.Escape);
        World.Frames(1);
        Assert.Equal(1, top.backs);
        Assert.Equal(backs, win.backs);
        top.Hide();
        Engine.PressKey(KeyCode.Escape);
        World.Frames(1);
        Assert.Equal(backs + 1, win.backs);
    }

    [Fact]
    public void BaseUITween_MovesScalesAndDelays()
    {
        var win = ShowTestWindow();
        var target = new GameObject("Moved").transform;
        bool moved = false, delayed = false, bound = false;
        win.Move(target, new Vector3(10, 0, 0), () => moved = true);
        win.Scale(target, Vector3.one * 3);
        win.DelayDoAction(0.3f, () => delayed = true);
        win.DelayDoAction(0.3f, true, () => bound = true);
        // Thirteen frames is 0.26 s of the 0.5 s tweens, so x is about 5.2 and the scale about
        // 2.04. The 0.3 s delays have not fired yet.
        World.Frames(13);
        Assert.InRange(target.localPosition.x, 4, 6);
        Assert.InRange(target.localScale.x, 1.8f, 2.2f);
        Assert.False(delayed);
        // Seventeen frames in total is 0.34 s, past both 0.3 s delays.
        World.Frames(4);
        Assert.True(delayed && bound);
        // Twenty-seven frames in total is 0.54 s, so both tweens have ended exactly on their
        // targets.
        World.Frames(10);
        Assert.True(moved);
        Assert.Equal(new Vector3(10, 0, 0), target.localPosition);
        Assert.Equal(Vector3.one * 3, target.localScale);
    }
}
