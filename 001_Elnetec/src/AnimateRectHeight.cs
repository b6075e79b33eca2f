/*
 * Animates the attached RectTransform's height toward a fraction of its current height, over and
 * over, while the component is enabled. Play starts one looping coroutine. Stop and OnDisable drop
 * its handle, and OnEnable calls Play again when AutoStart is set.
 */
using UnityEngine;
using System.Collections;

namespace Elnetec
{
    public class AnimateRectHeight : MonoBehaviour
    {
        public bool AutoStart = true;
        public float TargetHeightPercentage;
        public CurveAndDuration CurveDuration;
        public bool DebugOutput;

        private Coroutine coroutine;

        /// <summary>
        /// The height is read again on each pass, so the targets compound. With
        /// TargetHeightPercentage 0.5, a 200 high rect first targets 100, then 50 once that height
        /// is reached, then 25.
        /// </summary>
        IEnumerator AnimationCoroutine()
        {
            RectTransform rt = GetComponent<RectTransform>();
            while (true)
            {
                float targetHeight = rt.rect.size.y * TargetHeightPercentage;
                if (DebugOutput)
                {
                    Debug.Log("Target height: " + targetHeight);
                }
                yield return StartCoroutine(rt.AnimateHeight(targetHeight, CurveDuration.Duration, CurveDuration.Curve));
            }
        }

        public void Play()
        {
            // The null check keeps a second Play from starting a parallel loop on the same
            // RectTransform.
            if (coroutine == null)
            {
                coroutine = StartCoroutine(AnimationCoroutine());
            }
        }

        public void Stop()
        {
            this.StopCoroutineIfNotNull(coroutine);
            coroutine = null;
        }

        void OnEnable()
        {
            if (AutoStart)
            {
                Play();
            }
        }

        void OnDisable()
        {
            // Disabling stops the coroutine, so its handle goes too and OnEnable can play again.
            coroutine = null;
        }
    }
}
