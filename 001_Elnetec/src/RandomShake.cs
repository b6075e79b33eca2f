using UnityEngine;
using DarkTonic.MasterAudio;

namespace Elnetec
{
    /// <summary>
    /// While shaking, wiggles the object around its z axis every Period seconds and plays Sound
    /// with each wiggle.
    /// </summary>
    public class RandomShake : MonoBehaviour
    {
        [SoundGroup]
        public string Sound;
        public RandomFloat Period = new RandomFloat(2, 4);
        public float Angle = 10;
        public float Duration = 0.5f;
        public int Swings = 3;

        bool shaking;
        bool wiggling;
        float nextShake;
        Coroutine shakeCoroutine;
        Quaternion rotationBeforeShake;

        void Update()
        {
            if (shaking && !wiggling && Time.time >= nextShake)
            {
                Shake();
            }
        }

        public void StartShaking()
        {
            shaking = true;
            nextShake = Time.time + Period.Random();
        }

        /// <summary>
        /// A wiggle in progress is cut off and the rotation put back.
        /// </summary>
        public void StopShaking()
        {
            shaking = false;
            if (wiggling)
            {
                StopCoroutine(shakeCoroutine);
                wiggling = false;
                transform.localRotation = rotationBeforeShake;
            }
        }

        void Shake()
        {
            wiggling = true;
            Sound.PlaySoundGroup();
            rotationBeforeShake = transform.localRotation;
            shakeCoroutine = StartCoroutine(Utils.AnimationCoroutine(t =>
            {
                // Swings back and forth, dying out to the starting rotation at the end.
                float angle = Angle * Mathf.Sin(t * Swings * 2f * Mathf.PI) * (1f - t);
                transform.localRotation = rotationBeforeShake * Quaternion.AngleAxis(angle, Vector3.forward);
            },
            Duration,
            onFinished: () =>
            {
                wiggling = false;
                nextShake = Time.time + Period.Random();
            }));
        }
    }
}
