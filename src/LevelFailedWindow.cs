/*
 * Shows the level-failed screen and restarts its "Failed" animation from the start on layer 0 on
 * every show, so reopening never resumes partway through.
 */
using UnityEngine;
using Game.UI;

public class LevelFailedWindow : BaseWindow
{
    public Animator an;
    protected override void OnInitProperty(ref UIWindowProperty property)
    {
        property.windowType = UIWindowType.Normal;
        property.bgMaskMode = UIWindowBgMaskMode.None;
    }

    protected override void OnBeforeShow(UIWindowContextData showData)
    {
        an.Play("Failed", 0, 0f);
    }

}
