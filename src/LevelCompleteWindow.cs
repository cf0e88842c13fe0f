/*
 * Shows the level-complete screen. Each show restarts the animation, displays the text dc maps to
 * the player's current word type, and records the show time. A click then calls RePlay, but only
 * once more than 2 seconds have passed.
 */
using UnityEngine;
using Game.UI;
using UnityEngine.UI;

public class LevelCompleteWindow : BaseWindow
{
    public Animator an;
    public Text showWord;
    public LevelCompleteShowWord dc;

    float showTime;
    protected override void OnInitProperty(ref UIWindowProperty property)
    {
        property.windowType = UIWindowType.Normal;
        property.bgMaskMode = UIWindowBgMaskMode.None;
    }

    protected override void OnBeforeShow(UIWindowContextData showData)
    {
        an.Play("Complete", 0, 0f);
        showWord.text = dc[GameMgr.instance.player.CurWordType];
        showTime = Time.time;
    }

    protected override void OnClickButton(GameObject go)
    {
        // For example, if the window was shown at 10 s, a click at 11.5 s is ignored and a click
        // at 12.1 s replays.
        if (Time.time - showTime > 2)
        {
            GameMgr.instance.RePlay();
        }
    }

}
