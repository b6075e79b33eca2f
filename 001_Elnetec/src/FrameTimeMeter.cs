/*
 * Shows the average frame time in whole milliseconds over the last NumberOfSamples frames. It
 * keeps a ring buffer and adjusts the average by each replaced sample instead of summing the
 * buffer again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
    public class FrameTimeMeter : MonoBehaviour
    {
        public int NumberOfSamples = 60;
        public Text Label;

        int currentSampleIndex;
        int[] samples;
        float average;
       
        // Use this for initialization
        void Start()
        {
            // NumberOfSamples is read only here, so changing it later has no effect. A value of 0
            // makes the modulo in Update throw DivideByZeroException.
            samples = new int[NumberOfSamples];
            for (int i = 0; i < NumberOfSamples; i++)
            {
                samples[i] = 0;
            }
            average = 0;

            currentSampleIndex = 0;
        }

        // Update is called once per frame
        void Update()
        {
            int previousValue = samples[currentSampleIndex];
            // Truncated to whole milliseconds, so 16.7 ms is stored as 16.
            samples[currentSampleIndex] = (int) (Time.deltaTime * 1000);
            // Replacing the oldest sample shifts the mean by (new - old) / N. With N = 60,
            // replacing 0 with 16 raises it by about 0.27. The buffer starts at zeros, so the
            // reading ramps up over the first N frames.
            average = average + (1.0f * (samples[currentSampleIndex] - previousValue) / samples.Length);
            Label.text = (int)average + "ms";

            currentSampleIndex = (currentSampleIndex + 1) % samples.Length;
        }
    }
}
