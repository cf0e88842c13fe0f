/*
 * The player's word. At start it places the camera, registers with GameMgr, applies the saved skin
 * and listens for word clicks. Keys or clicks then switch its WordType through ChangeModel, and
 * EnterRunToEndMode moves the camera to the finish view after a win.
 */
using UnityEngine;

public class Player : Word
{
    public Vector3 gameStartOffset;
    public Vector3 runToEndOffset;
    public Vector3 gameStartRoation;
    public Vector3 runToEndRotation;

    private void Start()
    {
        CameraController.instance.SetToTarPos(transform.position+ gameStartOffset, gameStartRoation);
        CameraController.instance.StartFollow(this.transform, gameStartOffset);
        GameEvents.onClickWord += ClickToChangeWordType;
        GameMgr.instance.SetPlayer(this);
        PlayerResetSkin();
    }
    /// <summary>
    /// Unsubscribes so a destroyed player is not called on the next click.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameEvents.onClickWord -= ClickToChangeWordType;
    }

    public void EnterRunToEndMode()
    {
        CameraController.instance.TweenToRotation(runToEndRotation, 0.4f);
        CameraController.instance.StartFollow(this.transform, runToEndOffset);
    }

    void ClickToChangeWordType(WordType wt)
    {
        ChangeModel(wt);
        SoundMgr.instance.PlaySound("sound_switch");
    }

    void Update()
    {

        // Checks one key per WordType below count; if several go down in one frame, the last in
        // enum order wins.
        for (int i = 0; i < (int)WordType.count; i++)
        {
            WordType t = (WordType)i;
            if (Input.GetKeyDown(t.ToKeyCode()))
            {
                ChangeModel(t);
            }
        }
    }

  public  void SetSkin(Material mat)
    {
       // Includes inactive children, so parts shown later already wear the skin.
       var renders= GetComponentsInChildren<MeshRenderer>(true);
        foreach (var item in renders)
        {
            item.material = mat;
        }
    }

    void PlayerResetSkin()
    {
     // Uses curSkinIndex directly as an index into mats, as SetWordSkin does.
     Material mat=   GameMgr.instance.mats[GameMgr.instance.playerData.curSkinIndex];
        SetSkin(mat);
    }
}
