/*
 * The UI widgets, driven by pointer actions through the event system as a player's touches.
 */
using System.Collections.Generic;
using Game.UI;
using Game.UI.Core;
using Game.UI.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Stores every RenderTexture handed to OnPostprocessing, so a test can count how many frames
/// reached it.
/// </summary>
public class RecordingPostprocess : BaseUIPostprocess
{
    public List<RenderTexture> images = new List<RenderTexture>();
    protected override void OnPostprocessing(RenderTexture inoutRT) { images.Add(inoutRT); }
}

public class WidgetTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a fresh scene that
    /// holds only the event system.
    /// </summary>
    public WidgetTests()
    {
        World.ResetWithEventSystem();
    }

    /// <summary>
    /// Sends one pointer action to the object of that name, then runs a single frame so the
    /// listeners and components react before the next assert.
    /// </summary>
    static void Touch(string action, string name)
    {
        Engine.Pointer(action, name);
        World.Frames(1);
    }

    /// <summary>
    /// Builds a named button with an Image on the same object, so Touch can find it by that name.
    /// </summary>
    static Button MakeButton(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    [Fact]
    public void Listeners_HearClicksPressesHoversAndDragsUpTheirParents()
    {
        var panel = new GameObject("Panel");
        var child = new GameObject("Label");
        child.transform.SetParent(panel.transform);
        var events = new List<string>();
        var listener = UIEventListener.Get(panel);
        listener.onClick = (go, d) => events.Add("click " + go.name);
        listener.onPress = (go, down, d) => events.Add(down ? "down" : "up");
        listener.onHover = (go, over, d) => events.Add(over ? "enter" : "exit");
        listener.onBeginDrag = (go, d) => events.Add("begin");
        listener.onDrag = (go, d) => events.Add("drag");
        listener.onEndDrag = (go, d) => events.Add("end");
        Touch("click", "Label");
        Touch("enter", "Label");
        Touch("exit", "Label");
        Touch("drag", "Label");
        // The listener sits on Panel but the touches hit its child Label, so each event must climb
        // to the parent. The click reports Panel as its object, and a click comes out as down, up,
        // then click.
        Assert.Equal(new[] { "down", "up", "click Panel", "enter", "exit", "begin", "drag", "end" }, events);

        var clicks = 0;
        UIClickListener.Get(new GameObject("Tap")).onClick = (go, d) => clicks++;
        bool? pressed = null;
        UIPressListener.Get(new GameObject("Hold")).onPress = (go, down, d) => pressed = down;
        Touch("click", "Tap");
        Touch("down", "Hold");
        Assert.Equal(1, clicks);
        Assert.True(pressed);
        Touch("up", "Hold");
        Assert.False(pressed);
        // No object has this name, so the test only passes if such a click goes by without
        // throwing.
        Touch("click", "Nothing");
    }

    [Fact]
    public void ButtonClickScale_ShrinksOnPressOnUnscaledTimeAndSkipsADisabledButton()
    {
        var button = MakeButton("Play");
        var scale = button.gameObject.AddComponent<ButtonClickScale>();
        World.Frames(1);
        // Time.timeScale is set to 0 so scaled time stands still, and the scale can only change if
        // ButtonClickScale runs on unscaled time.
        Time.timeScale = 0;
        try
        {
            Touch("down", "Play");
            World.Frames(12);
            // Twelve frames of 0.02 s is 0.24 s, by which time the pressed scale has settled at
            // 0.9.
            Assert.Equal(0.9f, button.transform.localScale.x, 3);
            Touch("up", "Play");
            World.Frames(12);
            Assert.Equal(1, button.transform.localScale.x, 3);
        }
        finally { Time.timeScale = 1; }
        button.interactable = false;
        Touch("down", "Play");
        World.Frames(12);
        // With interactable off, a press must leave the scale at 1.
        Assert.Equal(1, button.transform.localScale.x, 3);
    }

    [Fact]
    public void ClickStateSync_TintsChildGraphicsButTheExcludedOnes()
    {
        var button = MakeButton("Shop");
        var icon = new GameObject("Icon").AddComponent<Image>();
        var badge = new GameObject("Badge").AddComponent<Image>();
        icon.transform.SetParent(button.transform);
        badge.transform.SetParent(button.transform);
        var sync = button.gameObject.AddComponent<UIButtonClickStateSync>();
        // The badge is excluded, so it must stay white while the icon takes the pressed color.
        sync.m_ExcludeGraphics.Add(badge);
        World.Frames(1);
        Touch("down", "Shop");
        Assert.Equal(button.colors.pressedColor, icon.canvasRenderer.GetColor());
        Assert.Equal(Color.white, badge.canvasRenderer.GetColor());
        // The button's own image is also asserted to stay white.
        Assert.Equal(Color.white, button.image.canvasRenderer.GetColor());
        Touch("up", "Shop");
        Assert.Equal(button.colors.normalColor, icon.canvasRenderer.GetColor());
    }

    [Fact]
    public void TargetEnableCtrl_TogglesOnClickAndReportsOnlyClicks()
    {
        var ctrl = new GameObject("Toggle").AddComponent<UIButtonTargetEnableCtrl>();
        ctrl.enableTarget = new GameObject("On").AddComponent<Image>();
        ctrl.disableTarget = new GameObject("Off").AddComponent<Image>();
        ctrl.titleInfo = new UIButtonTargetEnableCtrl.TitleInfo { titleLabel = new GameObject("Title").AddComponent<Text>(), enableTextColor = Color.red };
        var reported = new List<bool>();
        ctrl.onStateChanged = on => reported.Add(on);
        // CheckClick on lets a click toggle the state.
        ctrl.CheckClick = true;
        Touch("click", "Toggle");
        Assert.True(ctrl.IsTargetEnable);
        Assert.True(ctrl.enableTarget.gameObject.activeSelf && !ctrl.disableTarget.gameObject.activeSelf);
        Assert.Equal(Color.red, ctrl.titleInfo.titleLabel.color);
        ctrl.IsTargetEnable = false;
        Assert.False(ctrl.enableTarget.gameObject.activeSelf);
        // Only the click was reported: setting IsTargetEnable directly changed the targets but
        // added nothing to the list.
        Assert.Equal(new[] { true }, reported);
        ctrl.CheckClick = false;
        World.Frames(1);
        // With CheckClick off, the click leaves the state false.
        Touch("click", "Toggle");
        Assert.False(ctrl.IsTargetEnable);
    }

    [Fact]
    public void SpriteStateProgressBarAndSpaces_ApplyTheirValues()
    {
        var image = new GameObject("Tab").AddComponent<Image>();
        // Falls back to a new sprite when the resource load returns null, so a normal sprite is
        // always there to be restored.
        image.sprite = Resources.Load<Sprite>("none") ?? new Sprite { name = "tab" };
        var normal = image.sprite;
        var state = image.gameObject.AddComponent<UISpriteState>();
        state.sprite_Selected = new Sprite { name = "tab_on" };
        state.scale_selected = Vector3.one * 1.2f;
        state.IsSelect = true;
        Assert.Equal("tab_on", image.sprite.name);
        Assert.Equal(1.2f, image.transform.localScale.x, 3);
        state.IsSelect = false;
        // Deselecting must put back the very same sprite object that was there before.
        Assert.Same(normal, image.sprite);

        var bar = new GameObject("Bar").AddComponent<UIMaskClipProgressBar>();
        bar.foreground = new GameObject("Fill").transform;
        bar.progressStartPos = new GameObject("Start").transform;
        bar.progressEndPos = new GameObject("End").transform;
        // Start stays at the origin and End is at x 100, so a value maps linearly. For example,
        // 0.25 puts the fill at x 25.
        bar.progressEndPos.position = new Vector3(100, 0, 0);
        bar.value = 0.25f;
        Assert.Equal(25, bar.foreground.position.x, 3);
        // A value of 3 is clamped to 1, which puts the fill at the end position, x 100.
        bar.value = 3;
        Assert.Equal(1, bar.value);
        Assert.Equal(100, bar.foreground.position.x, 3);

        var text = new GameObject("Name").AddComponent<Text>();
        var adaptor = text.gameObject.AddComponent<UITextSpaceCharacterAdaptor>();
        text.text = "big red car";
        // While enabled, the adaptor swaps each ordinary space for a no-break space (U+00A0). Once
        // disabled, text is left as set.
        Assert.Equal("big\u00A0red\u00A0car", text.text);
        adaptor.enabled = false;
        text.text = "a b";
        Assert.Equal("a b", text.text);
    }

    [Fact]
    public void ScreenAdapt_MovesDesignPositionsOnATallerScreen()
    {
        // At the 1080×1920 resolution restored in finally, a height-based length is unchanged.
        Assert.Equal(100, ScreenAdaptUtil.LengthFromHeight(100));
        Screen.SetResolution(1080, 2400, true);
        try
        {
            // On a 2400-high screen, 100 × 2400 / 1920 = 125. The width is still 1080, so the
            // width-based length stays 100.
            Assert.Equal(125, ScreenAdaptUtil.LengthFromHeight(100));
            Assert.Equal(100, ScreenAdaptUtil.LengthFromWidth(100));
            var go = new GameObject("Corner");
            // The object is inactive when the component is added, so adaptX is set to false before
            // activation runs the adapt.
            go.SetActive(false);
            go.transform.localPosition = new Vector3(40, 80, 0);
            go.AddComponent<UIAdaptPosFromDesign>().adaptX = false;
            go.SetActive(true);
            // Only y is adapted, 80 × 1.25 = 100, and x keeps its design value of 40.
            Assert.Equal(new Vector3(40, 100, 0), go.transform.localPosition);
        }
        finally { Screen.SetResolution(1080, 1920, true); }
    }

    [Fact]
    public void UIEffect_PlaysPausesStopsAndEndsByLifetimeOrWhenItsParticlesDie()
    {
        var effect = Object.Instantiate(Resources.Load<GameObject>("TestPrefabs/Effect")).GetComponent<BaseUIEffect>();
        var sparks = effect.GetComponentInChildren<ParticleSystem>();
        var glow = effect.GetComponentInChildren<Animation>();
        Assert.Equal(LayerMask.NameToLayer("UI"), sparks.gameObject.layer);
        effect.Play();
        Assert.True(effect.IsPlaying && sparks.isPlaying && glow.isPlaying);
        effect.Pause();
        Assert.False(effect.IsPlaying);
        // Pausing sets the speed of the glow animation state to 0.
        Assert.Equal(0, glow["glow"].speed);
        effect.Stop();
        Assert.False(effect.gameObject.activeSelf || sparks.isPlaying || glow.isPlaying);

        effect.Play();
        // With the glow stopped, only the particles keep the effect alive. It is still active
        // after 45 frames (0.9 s) and gone by 55 frames (1.1 s).
        glow.Stop();
        World.Frames(45);
        Assert.True(effect.gameObject.activeSelf);
        World.Frames(10);
        Assert.False(effect.gameObject.activeSelf);

        // A two-second lifetime limit keeps the effect active at 90 frames (1.8 s) and ends it by
        // 105 frames (2.1 s).
        effect.SetLifeTimeMax(2);
        effect.Play();
        World.Frames(90);
        Assert.True(effect.gameObject.activeSelf);
        World.Frames(15);
        Assert.False(effect.gameObject.activeSelf);
    }

    [Fact]
    public void Postprocess_GetsTheUICameraImageEachFrameWhileEnabled()
    {
        var post = new GameObject("Blur").AddComponent<RecordingPostprocess>();
        World.Frames(2);
        // One image is recorded per frame while the component is enabled. Disabling it stops the
        // count at 2.
        Assert.Equal(2, post.images.Count);
        post.enabled = false;
        World.Frames(2);
        Assert.Equal(2, post.images.Count);
    }

    [Fact]
    public void PoolSetAgent_PreloadsItsTargetUnderItself()
    {
        var agent = new GameObject("List");
        // Kept inactive until target is assigned, so activation preloads that prefab. It leaves
        // one inactive child and a non-null poolSet.
        agent.SetActive(false);
        agent.AddComponent<UIPoolSetAgent>().target = Resources.Load<GameObject>("TestPrefabs/PoolItem");
        agent.SetActive(true);
        Assert.Equal(1, agent.transform.childCount);
        Assert.False(agent.transform.GetChild(0).gameObject.activeSelf);
        Assert.NotNull(agent.GetComponent<UIPoolSetAgent>().poolSet);
    }

    [Fact]
    public void TweenLinesAndIntersections_FindTheScreenEdges()
    {
        // The diagonals of the 2×2 square cross at (1,1). The next case checks the same point
        // against the vertical line x = 1.
        Assert.True(UIMath.CalculateIntersection(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0), out var hit));
        Assert.Equal(new Vector2(1, 1), hit);
        Assert.True(UIMath.CalculateIntersection(new Vector2(0, 0), new Vector2(2, 2), new Vector2(1, -5), new Vector2(1, 5), out hit));
        Assert.Equal(new Vector2(1, 1), hit);
        // Both segments have slope 1 and are parallel, so there is no hit. The next pair are
        // parallel vertical lines, so there is no hit there either.
        Assert.False(UIMath.CalculateIntersection(new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 1), new Vector2(1, 2), out hit));
        Assert.False(UIMath.CalculateIntersection(new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 0), new Vector2(1, 1), out hit));

        // A null camera gives null instead of lines.
        Assert.Null(UIAnimationHelper.CalculateTweenLines(null, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, 2));
        var cam = new GameObject("UICam").AddComponent<Camera>();
        var lines = UIAnimationHelper.CalculateTweenLines(cam, new Vector3(-1, -1, 0), new Vector3(-1, 1, 0), new Vector3(1, 1, 0), new Vector3(1, -1, 0), 2);
        Assert.Equal(4, lines.Length);
        Assert.All(lines, l => Assert.True(l.isValid));
        var edge = cam.WorldToScreenPoint(lines[0].point2_edge_world);
        // The first line's edge point projects onto the left edge (x ≈ 0) or the top edge (y ≈
        // Screen.height) of the screen.
        Assert.True(Mathf.Abs(edge.x) < 1 || Mathf.Abs(edge.y - Screen.height) < 1);
        Assert.NotEqual(0, lines[0].edgeType);
    }
}
