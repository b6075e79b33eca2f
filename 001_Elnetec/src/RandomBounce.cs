using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// An idle "tap me" bounce: while bouncing, the scale pops once every Period seconds, the
    /// same way DragAndDropRectTransform.Bounce does.
    /// </summary>
    public class RandomBounce : MonoBehaviour
    {
        [Tooltip("Starts bouncing when first enabled")]
        public bool StartAutomatically;
        public RandomFloat Period = new RandomFloat(3, 5);
        // The scale overshoots to 1.3 at 30% of the time and dips to 0.9 at 80%.
        public CurveAndDuration BounceCurveAndDuration = new CurveAndDuration
        {
            Curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.3f, 1.3f), new Keyframe(0.8f, 0.9f), new Keyframe(1, 1)),
            Duration = 0.25f
        };

        bool bouncing;
        bool animating;
        float nextBounce;
        Vector3? originalScale;

        void Start()
        {
            if (StartAutomatically)
            {
                StartBouncing();
            }
        }

        void Update()
        {
            if (bouncing && Time.time >= nextBounce)
            {
                nextBounce = Time.time + Period.Random();
                BounceOnce();
            }
        }

        /// <summary>
        /// The first bounce comes one period later.
        /// </summary>
        public void StartBouncing()
        {
            bouncing = true;
            nextBounce = Time.time + Period.Random();
        }

        /// <summary>
        /// A bounce in progress still finishes.
        /// </summary>
        public void StopBouncing()
        {
            bouncing = false;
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
