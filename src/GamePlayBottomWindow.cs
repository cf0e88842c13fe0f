/*
 * Turns a button press into a word-type click event, using the button object's name converted by
 * ToWordType. The first press also starts the game if it isn't already running.
 */
using UnityEngine;
using Game.UI;

public class GamePlayBottomWindow : BaseWindow
{
    protected override void OnInitProperty(ref UIWindowProperty property)
    {
        property.windowType = UIWindowType.Normal;
        property.bgMaskMode = UIWindowBgMaskMode.None;
    }
    protected override void OnClickButton(GameObject go)
    {
        GameEvents.onClickWord?.Invoke(go.name.ToWordType());
        if (!GameMgr.instance.IsGamePlaying)
        {
           GameMgr.instance.GameStart();
        }
    }
}
