/*
 * Pops a randomly varied character in from offscreen to wave and speak, then optionally slides it
 * back out. Awake picks one variation, applies its material, scale and sound config, and parks the
 * character at its offscreen position. Each public coroutine slides the character in, waves, plays
 * a line and waits. The Do methods start these coroutines without waiting for them.
 */
using System.Collections;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Elnetec
{
    public class PopinCharacter : MonoBehaviour
    {
        public Vector3 CharacterOffscreenLocalPositionOffset;
        public CurveAndDuration SlideInCurveAndDuration;
        public CurveAndDuration SlideOutCurveAndDuration;

        [Header("References")]
        public Transform CharacterTransform;
        public CharacterAnimator CharacterAnimator;
        public Renderer CharacterRenderer;
        public CharacterVariations CharacterVariations;

        Vector3 characterOnscreenLocalPosition;
        Vector3 characterOffscreenLocalPosition;

        CharacterSoundConfig soundConfig;

        CharacterVariations.Config pickedVariation;

        void Awake()
        {
            characterOnscreenLocalPosition = CharacterTransform.localPosition;
            // The offscreen spot is the scene position plus the offset, so the offset is relative
            // to where the character was placed.
            characterOffscreenLocalPosition = characterOnscreenLocalPosition + CharacterOffscreenLocalPositionOffset;
            CharacterTransform.localPosition = characterOffscreenLocalPosition;

            pickedVariation = CharacterVariations.Variations.RandomElement();

            CharacterRenderer.material = pickedVariation.Material;
            soundConfig = pickedVariation.CharacterSoundConfigPrefab.InstantiateAsChild(transform).GetComponent<CharacterSoundConfig>();

            // The variation scale multiplies the existing scale per axis; for example, (1,1,1)
            // scaled by (1.2,1.2,1) becomes (1.2,1.2,1).
            CharacterTransform.localScale = Vector3.Scale(CharacterTransform.localScale, pickedVariation.Scale);
        }

        /// <summary>
        /// Excludes only the variation picked in Awake; with a single variation, nothing remains to
        /// choose from.
        /// </summary>
        public CharacterVariations.Config GetRandomUnusedVariation()
        {
            return CharacterVariations.Variations.Where(v => v != pickedVariation).RandomElement();
        }

        IEnumerator SlideInCoroutine()
        {
            return CharacterTransform.AnimateLocalPosition(characterOnscreenLocalPosition, SlideInCurveAndDuration);
        }

        IEnumerator SlideOutCoroutine()
        {
            return CharacterTransform.AnimateLocalPosition(characterOffscreenLocalPosition, SlideOutCurveAndDuration);
        }

        public float WaitAfterWaving = 3f;

        public IEnumerator HelloCoroutine()
        {
            yield return StartCoroutine(SlideInCoroutine());
            CharacterAnimator.Wave();
            soundConfig.Hello.PlaySoundGroup();
            yield return new WaitForSeconds(WaitAfterWaving);
            yield return StartCoroutine(SlideOutCoroutine());
        }

        public void DoHello()
        {
            StartCoroutine(HelloCoroutine());
        }

        public IEnumerator ThoughtfulCoroutine()
        {
            yield return StartCoroutine(SlideInCoroutine());
            CharacterAnimator.Wave();
            soundConfig.Thoughtful.PlaySoundGroup();
            yield return new WaitForSeconds(WaitAfterWaving);
            yield return StartCoroutine(SlideOutCoroutine());
        }

        public void DoThoughtful()
        {
            StartCoroutine(ThoughtfulCoroutine());
        }

        /// <summary>
        /// With leaveAfter false, the character stays onscreen after cheering, and the coroutine
        /// ends right after the sound starts.
        /// </summary>
        public IEnumerator SuccessCoroutine(bool leaveAfter = false)
        {
            yield return StartCoroutine(SlideInCoroutine());
            CharacterAnimator.Wave();
            soundConfig.Wohoo.PlaySoundGroup();
            if (leaveAfter)
            {
                yield return new WaitForSeconds(WaitAfterWaving);
                yield return StartCoroutine(SlideOutCoroutine());
            }
        }

        public void DoSuccess(bool leaveAfter = false)
        {
            StartCoroutine(SuccessCoroutine(leaveAfter));
        }
    }
}
