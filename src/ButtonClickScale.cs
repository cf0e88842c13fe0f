/*
 * Shrinks a UI target while a pointer is held on it and restores it on release. Both steps are
 * skipped while the linked Button is not interactable. Start falls back to this transform and this
 * object's Button when the fields are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class ButtonClickScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public Transform scaleTar;
    public float normalScale = 1;
    public float clickDownScale = 0.9f;
    public float tweenTime = 0.2f;

    Tweener scaleDownT, scaleUpT;

    public Button btn;
    void Start()
    {
        if (scaleTar == null)
        {
            scaleTar = transform;
        }
        if(btn == null)
        {
            btn = GetComponent<Button>();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (btn != null)
        {
            if (!btn.interactable)
            {
                return;
            }
        }

        // Killing the opposite tween first stops the press and release animations from driving the
        // same scale at once.
        if (scaleUpT != null)
        {
            scaleUpT.Kill();
            scaleUpT = null;
        }

        // SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale
        // is 0.
        scaleDownT = scaleTar.DOScale(clickDownScale, tweenTime).SetUpdate(true).OnComplete(() => { scaleDownT = null; });
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (btn != null)
        {
            if (!btn.interactable)
            {
                return;
            }
        }

        if (scaleDownT != null)
        {
            scaleDownT.Kill();
            scaleDownT = null;
        }

        scaleUpT = scaleTar.DOScale(normalScale, tweenTime).SetUpdate(true).OnComplete(() => { scaleUpT = null; });
    }
}
