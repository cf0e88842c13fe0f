/*
 * Flings a debris piece when it is enabled: random velocity inside a sphere of radius 10, with z
 * forced between -8 and -3, plus a fixed spin. It then hides itself after 2 seconds.
 */
using UnityEngine;

public class RandomSpeedWhenShow : MonoBehaviour
{
    public Rigidbody rb;
    float breakSpeedScale = 10;
    /// <summary>
    /// Set only here, so a re-enable after the countdown has run out hides the piece on the next
    /// frame.
    /// </summary>
    float lifeTime = 2f;
    void OnEnable()
    {
        Vector3 v = Random.insideUnitSphere * breakSpeedScale;
        v.z = Random.Range(-3, -8f);
        rb.velocity = v;
        rb.angularVelocity = new Vector3(7, 2, 4);
    }
    void OnValidate()
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
    }
    void Update()
    {
        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
