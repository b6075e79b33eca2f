/*
 * Drives a planting spot's Animator and its particle effects. Callers advance the animation with
 * the NextStep trigger, play an optional particle effect for each growth stage (the seed and
 * watering effects after a configurable delay), and can ask for a callback once the current
 * animation ends, which a coroutine checks every frame.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Elnetec
{
    public class PlantingSpot : RectTransformMonoBehaviour
    {
        Animator animator;

        public RectTransformParticles SeedDroppedParticles;
        public RectTransformParticles SoilWateredParticles;
        public RectTransformParticles HalfGrownParticles;
        public RectTransformParticles FullyGrownParticles;

        public float SeedDroppedParticlesDelay = 0.4f;
        public float SoilWateredParticlesDelay = 0.4f;

        void Awake()
        {
            this.animator = GetComponent<Animator>();
        }

        public bool Animating
        {
            // True while the layer 0 state's normalized time is below 1; a looping state passes 1
            // after its first cycle and so counts as finished.
            get { return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f; }
        }

        void PlayParticles(RectTransformParticles particles, float delay = 0)
        {
            // Unassigned particle fields are skipped, so any stage may have no effect.
            if (!particles)
                return;

            if (delay > 0)
            {
                this.CallAfterDelay(delay, () => particles.Play());
            }
            else
            {
                particles.Play();
            }
        }


        public void PlaySeedDroppedParticles()
        {
            this.PlayParticles(SeedDroppedParticles, SeedDroppedParticlesDelay);
        }

        public void PlaySoilWateredParticles()
        {
            this.PlayParticles(SoilWateredParticles, SoilWateredParticlesDelay);
        }

        public void PlayHalfGrownParticles()
        {
            this.PlayParticles(HalfGrownParticles);
        }

        public void PlayFullyGrownParticles()
        {
            this.PlayParticles(FullyGrownParticles);
        }

        public void PlayNextStep()
        {
            animator.SetTrigger("NextStep");
        }

        public void CallAfterAnimationFinished(Action callback)
        {
            StartCoroutine(CallAfterAnimationFinishedCoroutine(callback));
        }

        IEnumerator CallAfterAnimationFinishedCoroutine(Action callback)
        {
            // Waits one frame before polling so a trigger set just before has time to switch the
            // Animator state; otherwise the previous, finished state could end the wait at once.
            yield return null;
            while (Animating)
            {
                yield return null;
            }
            callback();
        }
    }
}
