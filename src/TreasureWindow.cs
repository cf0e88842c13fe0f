/*
 * Shows a reward popup that previews the skin material at index toShowMatIndex and offers two
 * buttons: claim it through a rewarded ad, or close. toShowMatIndex is static and must be set
 * before the window opens, because EnterAnimation reads it at once and the claim handler reads it
 * again later. Both paths end in Close, which reloads the level scene and then hides the window.
 */
using UnityEngine;
using DG.Tweening;
using Game.UI;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
public class TreasureWindow : BaseWindow,IWindowAnimation
{
    public CanvasGroup cg;
    public Transform modelParentT;
    public Renderer previewM;
    public Transform claimBtn,closeBtn;
    public static int toShowMatIndex;
    public void EnterAnimation(UIWindowContextData showData, Action onComplete)
    {
        previewM.material = GameMgr.instance.mats[toShowMatIndex];

        cg.alpha = 0;
        cg.DOFade(1,0.4f);

        modelParentT.localScale = Vector3.zero;
        modelParentT.DOScale(1,0.4f).SetEase(Ease.OutBack,3.5f).SetDelay(0.3f);

        claimBtn.localScale = Vector3.zero;
        closeBtn.localScale = Vector3.zero;
        claimBtn.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetDelay(0.6f);
        // The close button pops in last, so onComplete fires only after the whole staged sequence,
        // about 1.3 seconds after opening.
        closeBtn.DOScale(1,0.4f).SetEase(Ease.OutBack).SetDelay(0.9f).OnComplete(()=>{
            onComplete();
        });

        SoundMgr.instance.PlaySound("sound_reward");
    }

    public void ExitAnimation(UIWindowContextData hideData, Action onComplete)
    {
        onComplete();
    }

    protected override void OnInitProperty(ref UIWindowProperty property)
    {
        property.windowType = UIWindowType.Top;
        property.bgMaskMode = UIWindowBgMaskMode.None;
    }

    protected override void OnClickButton(GameObject go)
    {
        if(go == claimBtn.gameObject){
            SDKMgr.instance.ShowReward(()=>{
                // The skin is unlocked and equipped only inside the callback given to ShowReward,
                // not when the button is pressed.
                GameMgr.instance.playerData.UnlockSkin(toShowMatIndex);
                GameMgr.instance.playerData.SetUsingSkin(toShowMatIndex);
                Close();
                SDKMgr.instance.LogGame_RewardShowFinish("SkinUnlock");
            });
        }
        else if(go == closeBtn.gameObject){
            SDKMgr.instance.ShowChaPing();
            Close();
        }
    }

    void Close()
    {
        GameMgr.instance.ReLoadCorrectLevelScene();
        Hide();
    }
}
