/*
 * Lets the player pick an owned skin in a Top-type window. Button i, material mats[i] and skin
 * index i match by position. On show, unowned skins are disabled and their icons tinted with
 * unOwnColor, and the current skin's button gets selectingSprite. Choosing a skin updates the
 * preview material, passes the index to GameMgr.SetWordSkin, then redraws the highlight from
 * playerData.curSkinIndex.
 */
using UnityEngine;
using Game.UI;
using UnityEngine.UI;

public class SkinWindow : BaseWindow
{
    public Renderer previewRenderer;//形象
    public Button[] skinsBtns;
    public Color unOwnColor;
    public Sprite selectingSprite;
    public Sprite normalSprite;
    protected override void OnInitProperty(ref UIWindowProperty property)
    {
        property.windowType = UIWindowType.Top;
        property.bgMaskMode = UIWindowBgMaskMode.None;
    }

    protected override void OnBeforeShow(UIWindowContextData showData)
    {
        SetBtns();
        previewRenderer.material = GameMgr.instance.mats[GameMgr.instance.playerData.curSkinIndex];
    }

    private void SetBtns()
    {
        for (int i = 0; i < skinsBtns.Length; i++)
        {
            bool has = GameMgr.instance.playerData.HasSkin(i);
            skinsBtns[i].interactable = has;
            // The ownership tint goes on the button's first child image, while the button's own
            // image carries the selection sprite.
            skinsBtns[i].transform.GetChild(0).GetComponent<Image>().color = has ? Color.white : unOwnColor;
            SetBtnsColors();
        }
    }

    private void SetBtnsColors()
    {
        for (int i = 0; i < skinsBtns.Length; i++)
        {
            skinsBtns[i].image.sprite = GameMgr.instance.playerData.curSkinIndex == i ? selectingSprite : normalSprite;
        }
    }

    protected override void OnClickButton(GameObject go)
    {
        if (go.name == "Close")
		{
            this.Hide();
		}
		else if (go.name == "Skin")
		{
			UIManager.Instance.ShowWindow<SkinWindow>();
		}
		else
		{
            // Buttons are matched by object identity against skinsBtns, so the index passed on is
            // the button's position in the array.
            for (int i = 0; i < skinsBtns.Length; i++)
            {
                if (go == skinsBtns[i].gameObject)
                {
                    SelectSkin(i);

                    SetBtnsColors();
                }
            }
        }

    }

    private void SelectSkin(int i)
    {
        previewRenderer.material = GameMgr.instance.mats[i];
        GameMgr.instance.SetWordSkin(i);
    }
}
