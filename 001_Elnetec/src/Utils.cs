using UnityEngine;
using System;
using System.Collections;

namespace Elnetec
{
    public static class Utils
    {
        /// <summary>
        /// Calls update every frame with the time running from 0 to 1 over duration, eased by
        /// curve when one is given, and last with the value at 1. Then calls done.
        /// </summary>
        public static IEnumerator AnimationCoroutine(Action<float> update, float duration, AnimationCurve curve = null, Action done = null)
        {
            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                update(curve != null ? curve.Evaluate(time / duration) : time / duration);
                yield return null;
            }
            update(curve != null ? curve.Evaluate(1f) : 1f);
            if (done != null)
            {
                done();
            }
        }

        public static IEnumerator AnimationCoroutine(Action<float> update, float duration, Action onFinished)
        {
            return AnimationCoroutine(update, duration, null, onFinished);
        }

        /// <summary>
        /// Runs until the coroutine is stopped or its behaviour ends.
        /// </summary>
        public static IEnumerator EveryFrameCoroutine(Action action)
        {
            while (true)
            {
                action();
                yield return null;
            }
        }

        /// <summary>
        /// Clears to the colour (transparent by default). A given 1x1 texture is set to the colour
        /// and drawn over the whole texture as well.
        /// </summary>
        public static void ClearRenderTexture(RenderTexture renderTexture, Color? color = null, Texture2D texture = null)
        {
            var clearColor = color ?? Color.clear;
            RenderTexture.active = renderTexture;
            GL.Clear(true, true, clearColor);
            if (texture != null)
            {
                texture.SetPixel(0, 0, clearColor);
                texture.Apply();
                DrawTexture(renderTexture, new Rect(0, 0, renderTexture.width, renderTexture.height), texture, null);
            }
            RenderTexture.active = null;
        }

        public static void CenterSpriteInRenderTexture(Sprite sprite, RenderTexture renderTexture, float scale = 1f, Material material = null)
        {
            CenterTexture(sprite.texture, sprite.rect.width * scale, sprite.rect.height * scale, renderTexture, material);
        }

        public static void CenterTextureInRenderTexture(Texture2D texture, RenderTexture renderTexture)
        {
            CenterTexture(texture, texture.width, texture.height, renderTexture, null);
        }

        /// <summary>
        /// A render texture of the size, cleared to transparent.
        /// </summary>
        public static RenderTexture CreateTransparentRenderTexture(int width, int height, bool useMipMap)
        {
            var renderTexture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
            renderTexture.useMipMap = useMipMap;
            renderTexture.Create();
            ClearRenderTexture(renderTexture);
            return renderTexture;
        }

        static void CenterTexture(Texture texture, float width, float height, RenderTexture renderTexture, Material material)
        {
            var rect = new Rect((renderTexture.width - width) / 2f, (renderTexture.height - height) / 2f, width, height);
            RenderTexture.active = renderTexture;
            DrawTexture(renderTexture, rect, texture, material);
            RenderTexture.active = null;
        }

        /// <summary>
        /// Draws into the active render texture in its pixel coordinates.
        /// </summary>
        static void DrawTexture(RenderTexture renderTexture, Rect rect, Texture texture, Material material)
        {
            GL.PushMatrix();
            GL.LoadPixelMatrix(0, renderTexture.width, 0, renderTexture.height);
            Graphics.DrawTexture(rect, texture, material);
            GL.PopMatrix();
        }
    }
}
