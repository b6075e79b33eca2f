/*
 * Pulses an Image from StartColor to EndColor over and over. Each cycle snaps to StartColor,
 * animates to EndColor and, on completion, starts the next cycle unless StopPulsing has set the
 * stopped flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
    public class ColorPulse : MonoBehaviour
    {
        public bool StartAutomatically = true;
        public Color StartColor = Color.white;
        public Color EndColor = Color.red;
        public CurveAndDuration CurveAndDuration;

        bool stopped = false;
        Coroutine animateColorCoroutine;

        void StartPulseCycle()
        {
            stopped = false;
            // Stopping the previous coroutine keeps a restart from running two fades on the same
            // Image at once.
            if (animateColorCoroutine != null)
            {
                StopCoroutine(animateColorCoroutine);
            }
            Image image = GetComponent<Image>();
            image.color = StartColor;
            animateColorCoroutine = StartCoroutine(image.AnimateColor(EndColor, CurveAndDuration, () =>
            {
                if (!stopped)
                {
                    StartPulseCycle();
                }
            }));
        }

        void Start()
        {
            if (StartAutomatically)
            {
                StartPulseCycle();
            }
        }

        public void StopPulsing()
        {
            // Only the flag is set, so the running cycle still finishes its fade before pulsing
            // ends.
            stopped = true;
        }

        public void StartPulsing()
        {
            StartPulseCycle();
        }
    }
}
