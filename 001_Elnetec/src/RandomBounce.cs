using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// An idle "tap me" bounce: while enabled, the scale pops once every Period seconds, the
    /// same way DragAndDropRectTransform.Bounce does. StartBouncing / StopBouncing enable it.
    /// </summary>
    public class RandomBounce : MonoBehaviour
    {
        public RandomFloat Period = new RandomFloat(3, 5);
        // The scale overshoots to 1.3 at 30% of the time and dips to 0.9 at 80%.
        public CurveAndDuration BounceCurveAndDuration = new CurveAndDuration
        {
            Curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.3f, 1.3f), new Keyframe(0.8f, 0.9f), new Keyframe(1, 1)),
            Duration = 0.25f
        };

        bool animating;
        float nextBounce;
        Vector3? originalScale;

        /// <summary>
        /// The first bounce comes one period after enabling.
        /// </summary>
        void OnEnable()
        {
            nextBounce = Time.time + Period.Random();
        }

        void Update()
        {
            if (Time.time >= nextBounce)
            {
                nextBounce = Time.time + Period.Random();
                BounceOnce();
            }
        }

        public void StartBouncing()
        {
            enabled = true;
        }

        /// <summary>
        /// A bounce in progress still finishes.
        /// </summary>
        public void StopBouncing()
        {
            enabled = false;
        }

        /// <summary>
        /// Ignored while a bounce runs. Every bounce returns to the scale found at the first one.
        /// </summary>
        public void BounceOnce()
        {
            if (animating)
            {
                return;
            }
            animating = true;

            if (originalScale == null)
            {
                originalScale = transform.localScale;
            }

            StartCoroutine(Utils.AnimationCoroutine(t =>
            {
                transform.localScale = originalScale.Value * t;
            },
            BounceCurveAndDuration.Duration,
            BounceCurveAndDuration.Curve,
            delegate
            {
                animating = false;
            }));
        }
    }
}
