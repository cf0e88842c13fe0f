/*
 * Extends the standalone input module to expose the currently focused UI object through a static
 * instance set in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputModel : StandaloneInputModule
{
    public static InputModel instance;
    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }
    public GameObject GetCurPointingObj()
    {
        return GetCurrentFocusedGameObject();
    }
}
