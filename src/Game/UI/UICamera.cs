/*
 * Sits on the UI camera and hands each rendered image to the post-process listeners.
 */
using System;
using UnityEngine;

namespace Game.UI
{
    public class UICamera : MonoBehaviour
    {
        public event Action<RenderTexture> onPostprocessCallback;

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (onPostprocessCallback != null)
            {
                onPostprocessCallback(source);
            }
            Graphics.Blit(source, destination);
        }
    }
}
