/*
 * Drives the rolling letter body. Each physics step it spins the body with torque and pushes it
 * forward. While it touches water, it slows sinking and pins forward speed. Once wall breaks have
 * raised speedUpScale, it replaces the velocity. ChangeModel swaps the visible child model so the
 * letter can match a wall, and reads that model's swim speed. ClearState is hooked to the
 * game-start event and resets motion between runs. The extension class maps letters to key codes
 * and strings to letters, falling back to Z.
 */
using UnityEngine;
using DG.Tweening;
public class Word : MonoBehaviour {

    public float forwardSpeed = 10;
    public float forwardAddForce = 1;
    public float maxAngularSpeed = 15;
    protected float speedUpScale;
    protected bool isSwimming = false;

    /// <summary>
    /// The currently shown child model; it starts as the first child and is replaced by
    /// ChangeModel.
    /// </summary>
    private GameObject activeWord;

    Rigidbody rb;


    int waterLayerMask;

    int iceNameLayer, waterNameLayer;

    WordType curWordType;
    public WordType CurWordType { get { return curWordType; } }

    public ParticleSystem changeP;
    public ParticleSystem waterP;
    public ParticleSystem iceP;

    protected void Awake()
    {
        rb = GetComponent<Rigidbody>();
        activeWord = transform.GetChild(0).gameObject;
        rb.maxAngularVelocity = maxAngularSpeed;

        // GetMask gives a bit mask for the physics sphere check, while NameToLayer gives a layer
        // index to compare with GameObject.layer; the two are not interchangeable.
        waterLayerMask = LayerMask.GetMask("Water");

        iceNameLayer = LayerMask.NameToLayer("Ice");
        waterNameLayer = LayerMask.NameToLayer("Water");

        // Unsubscribed in OnDestroy so the static event stops calling this object once it is
        // destroyed.
        GameEvents.onGameStart += ClearState;
    }



    protected virtual void OnDestroy()
    {
        GameEvents.onGameStart -= ClearState;
        if (scaleT != null)
        {
            scaleT.Kill(false);
        }
    }



    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == iceNameLayer)
        {
            iceP.Play();
        }
    }

    protected bool hasArriveRaceEnd;

    Tween scaleT;
    protected virtual void ChangeModel(WordType wt)
    {
        // Killing the running pop first keeps two scale tweens from fighting when letters change
        // quickly; Kill(false) stops it without jumping to its end.
        if (scaleT != null)
        {
            scaleT.Kill(false);
        }

        activeWord.SetActive(false);

        // The child is looked up by the letter's lower-case name, so WordType.A needs a child
        // named a.
        GameObject targetM = transform.Find(wt.ToString().ToLower()).gameObject;
        targetM.SetActive(true);
        // The new model starts at 0.8 scale and overshoots back to 1 over 0.4 seconds.
        targetM.transform.localScale = Vector3.one * 0.8f;
        scaleT = targetM.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack, 3.0f).OnComplete(() =>
        {
            scaleT = null;
        });

        activeWord = targetM;
        curWordType = wt;

        // Must come after the activeWord assignment, since the swim speed is read from the newly
        // shown model.
        SetWaterSpeed();
        if (changeP != null)
        {
            changeP.Play();
        }
        GameMgr.instance.ShowBQ();
    }

    float waterT;

    float curSwimming = 1;

    bool isStop;
    protected void FixedUpdate()
    {

        if(isStop)
            return;

        if (!GameMgr.instance.IsGamePlaying)
            return;

        rb.AddTorque(Vector3.right * forwardSpeed);

        // If spin about x is between -0.1 and 0.1, a kick of 1 is added so the letter keeps
        // rolling.
        if (rb.angularVelocity.x < 0.1f && rb.angularVelocity.x > -0.1f)
        {
            rb.angularVelocity += Vector3.right;
        }


        rb.AddForce(Vector3.forward * forwardAddForce);


        // Re-evaluated every step: true while any Water-layer collider lies within 0.5 units of
        // the centre.
        isSwimming = Physics.CheckSphere(transform.position, 0.5f, waterLayerMask);

        if (isSwimming)
        {
            Vector3 lv = rb.velocity;
            if (lv.y < 0)//下沉速度减慢
            {
                // Each falling step adds 2 (50 × 0.04) to vertical velocity, so -5 becomes -3.
                lv += Vector3.up * 50 * 0.04f;
            }
            lv.z = curSwimming;
            rb.velocity = lv;
            
            // Splash particles are throttled to at most one burst per 0.2 seconds.
            if (Time.time - waterT > 0.2f)
            {
                waterT = Time.time;
                waterP.Play();
            }
        }

        // Once any wall is broken, the whole velocity is replaced each step by straight forward
        // motion at speedUpScale. This also overrides the water handling above. For example, two
        // breaks adding 3 each give (0, 0, 6).
        if (speedUpScale > 0)
        {
            Vector3 lv = Vector3.forward * speedUpScale;

            if (lv.y > 3)
            {
                lv.y = -3;
            }

            rb.velocity = lv;

        }
    }

    /// <summary>
    /// Runs on every game start; isStop is left as it is.
    /// </summary>
    protected virtual void ClearState()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        transform.rotation = Quaternion.identity;
        isSwimming = false;
        speedUpScale = 0;
    }

    /// <summary>
    /// Boosts accumulate; only ClearState sets speedUpScale back to zero.
    /// </summary>
    public void AddSpeedUpLevel(float addSpeed)
    {
        speedUpScale += addSpeed;
    }

    public void ArriveRaceEnd()
    {
        hasArriveRaceEnd = true;
    }

    void SetWaterSpeed()
    {
        // Swim speed is the model's swimmingSpeed times 50 × 0.01, that is halved, so 10 gives 5.
        curSwimming = activeWord.GetComponent<ModelsParameters>().swimmingSpeed * 50.0f * 0.01f;
    }

    /// <summary>
    /// Once set, FixedUpdate returns early for the rest of this object's life.
    /// </summary>
    public void StopMove(){
        isStop = true;
    }
}

public static class WordTypeExtension
{
    /// <summary>
    /// Maps each letter to the key of the same letter; any value not listed returns KeyCode.Z.
    /// </summary>
    public static KeyCode ToKeyCode(this WordType wt)
    {
        switch (wt)
        {
            case WordType.A:
                return KeyCode.A;
            case WordType.B:
                return KeyCode.B;
            case WordType.C:
                return KeyCode.C;
            case WordType.D:
                return KeyCode.D;
            case WordType.E:
                return KeyCode.E;
            case WordType.F:
                return KeyCode.F;
            case WordType.G:
                return KeyCode.G;
            case WordType.H:
                return KeyCode.H;
            case WordType.I:
                return KeyCode.I;
            case WordType.K:
                return KeyCode.K;
            case WordType.J:
                return KeyCode.J;
            case WordType.L:
                return KeyCode.L;
            case WordType.M:
                return KeyCode.M;
            case WordType.N:
                return KeyCode.N;
            case WordType.O:
                return KeyCode.O;
            case WordType.P:
                return KeyCode.P;
            case WordType.Q:
                return KeyCode.Q;
            case WordType.R:
                return KeyCode.R;
            case WordType.S:
                return KeyCode.S;
            case WordType.T:
                return KeyCode.T;
            case WordType.U:
                return KeyCode.U;
            case WordType.V:
                return KeyCode.V;
            case WordType.W:
                return KeyCode.W;
            case WordType.X:
                return KeyCode.X;
            case WordType.Y:
                return KeyCode.Y;
            case WordType.Z:
                return KeyCode.Z;
        }
        return KeyCode.Z;
    }

    /// <summary>
    /// Only exact upper-case single letters match; lower-case, longer or null strings fall through
    /// to WordType.Z.
    /// </summary>
    public static WordType ToWordType(this string s)
    {
        switch (s)
        {
            case "A":
                return WordType.A;

            case "B":
                return WordType.B;

            case "C":
                return WordType.C;

            case "D":
                return WordType.D;

            case "E":
                return WordType.E;

            case "F":
                return WordType.F;

            case "G":
                return WordType.G;

            case "H":
                return WordType.H;

            case "I":
                return WordType.I;

            case "K":
                return WordType.K;

            case "J":
                return WordType.J;

            case "L":
                return WordType.L;

            case "M":
                return WordType.M;

            case "N":
                return WordType.N;

            case "O":
                return WordType.O;

            case "P":
                return WordType.P;

            case "Q":
                return WordType.Q;

            case "R":
                return WordType.R;

            case "S":
                return WordType.S;

            case "T":
                return WordType.T;

            case "U":
                return WordType.U;

            case "V":
                return WordType.V;

            case "W":
                return WordType.W;

            case "X":
                return WordType.X;

            case "Y":
                return WordType.Y;

            case "Z":
                return WordType.Z;
        }
        return WordType.Z;
    }
}
