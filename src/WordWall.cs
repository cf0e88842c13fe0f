/*
 * Sets up a wall that carries one letter and shatters only for a Player showing the same letter.
 * Awake tints the wall, writes its letter and registers it with GameMgr. It also gives every
 * debris piece the wall's own material, so the fragments keep its color.
 */
using UnityEngine;
using UnityEngine.UI;
public class WordWall : MonoBehaviour {

    public WordType worldOnWall;
    public float speedUpAdd = 3;
    public Color wallColor;
    public Renderer r;
    public GameObject breakStoneObj;
    public Text wordText;
	
	void Awake () {
        r.material.color = wallColor;
        wordText.text = worldOnWall.ToString();
        GameMgr.instance.AddWall(this);

        foreach (var rr in breakStoneObj.GetComponentsInChildren<Renderer>(true))
        {
            rr.material = r.material;
        }

	}

    void OnCollisionEnter(Collision collision)
    {
        Rigidbody ro = collision.collider.attachedRigidbody;
        
        Player p = ro.GetComponent<Player>();
        if (p != null)
        {
            // A match swaps in the debris and disables the collider so the body passes through. It
            // adds 5 forward speed at once and raises the Player's speed-up level. Any other
            // letter ends the level.
            if (p.CurWordType == worldOnWall)
            {
                breakStoneObj.SetActive(true);
                r.gameObject.SetActive(false);
                CameraController.instance.Shake(0.8f);
                GetComponent<Collider>().enabled = false;
                ro.velocity += Vector3.forward * 5;
                GameMgr.instance.OnHitWall(this);
                p.AddSpeedUpLevel(speedUpAdd);
                SoundMgr.instance.PlaySound("sound_break");
            }
            else
            {
                GameMgr.instance.LevelComplete();
            }
        }
    }


}
