/*
 * Moves a UI element around its starting anchoredPosition along two independent looping curves,
 * one per axis, each with its own duration and distance. The default curves go 0, 1, -1, 0 over
 * one cycle.
 */
using UnityEngine;

namespace Elnetec
{
    public class HoveringRectTransform : RectTransformMonoBehaviour
    {
        public AnimationCurve XCurve = new AnimationCurve(new Keyframe(0, 0, 0, 10), new Keyframe(0.25f, 1), new Keyframe(0.75f, -1), new Keyframe(1, 0, 10, 0));
        public float XDuration = 3;
        public float XDistance = 10;

        public AnimationCurve YCurve = new AnimationCurve(new Keyframe(0, 0, 0, 10), new Keyframe(0.25f, 1), new Keyframe(0.75f, -1), new Keyframe(1, 0, 10, 0));
        public float YDuration = 2;
        public float YDistance = 6;

        Vector2 originalAnchoredPosition;

        // Use this for initialization
        void Start()
        {
            // The centre of the motion, captured once. Later moves by other code are overwritten
            // every frame.
            originalAnchoredPosition = anchoredPosition;
        }

        float xTime;
        float yTime;

        // Update is called once per frame
        void Update()
        {
            xTime += Time.deltaTime;
            yTime += Time.deltaTime;

            if (xTime > XDuration)
            {
                // Subtracting instead of resetting keeps the overshoot. For example, with
                // XDuration 3, a time of 3.02 becomes 0.02.
                xTime -= XDuration;
            }

            if (yTime > YDuration)
            {
                yTime -= YDuration;
            }

            // Each curve is sampled at its 0 to 1 phase and scaled by its distance. With the
            // defaults, x swings between -10 and 10.
            anchoredPosition = originalAnchoredPosition + new Vector2(XDistance * XCurve.Evaluate(xTime/XDuration), YDistance * YCurve.Evaluate(yTime/YDuration));
        }
    }
}
