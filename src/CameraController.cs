/*
 * Moves one persistent camera. StartFollow sets a target and offset that Update eases toward each
 * frame. SetToTarPos and TweenToRotation place or turn the camera directly. Shake adds random
 * jitter for a set time.
 */
using UnityEngine;
using DG.Tweening;

public class CameraController : MonoBehaviour
{
    Vector3 offset, preOffset;
    Transform followTar;
    Vector3 speed;
    public static CameraController instance;
    float rawDis;
    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        cam = GetComponent<Camera>();
    }

    public void StartFollow(Transform tar, Vector3 preOffSet)
    {
        preOffset = preOffSet;
        rawDis = preOffset.magnitude;

        offset = preOffSet;
        followTar = tar;
    }

    public void SetToTarPos(Vector3 pos, Vector3 rotation)
    {
        transform.position = pos;
        transform.rotation = Quaternion.Euler(rotation);
    }

    public void TweenToRotation(Vector3 ro, float t)
    {
        transform.DORotate(ro, t).SetEase(Ease.Linear);
    }

    private void Update()
    {
        if (followTar != null)
        {
            // SmoothDamp keeps its velocity in speed between frames and reaches the target plus
            // offset in about 0.3 seconds.
            var newPos = Vector3.SmoothDamp(transform.position, followTar.position + offset, ref speed, 0.3f);
            transform.position = newPos;
        }

        if (shakeTime > 0f)
        {
            shakeTime -= Time.deltaTime;
            // The jitter is added after the smoothed move, so the next frame's damping pulls the
            // camera back.
            transform.position += Random.onUnitSphere * 0.04f;
        }
    }

    [HideInInspector]
    public Camera cam;
    float shakeTime;
    public void Shake(float time = 0.8f)
    {
        shakeTime = time;
    }
}
