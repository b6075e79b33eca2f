using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Elnetec
{
    /// <summary>
    /// UI particles: Images created under this RectTransform at ParticleOrigin's position. Each
    /// flies off in a random direction, tints from StartColor to TargetColor over its lifetime and
    /// is then destroyed. Play() emits a burst of Count; with Looping it also keeps emitting at
    /// EmissionRate until Stop(), as does PlayForDuration for the given time.
    /// </summary>
    public class RectTransformParticles : RectTransformMonoBehaviour
    {
        [Header("Particles")]
        public Sprite ParticleSprite;
        public float Size = 30;
        public RandomFloat Speed = new RandomFloat(100, 300);
        public RandomFloat Lifetime = new RandomFloat(0.5f, 1f);
        [Tooltip("Downward acceleration in units per second squared")]
        public float Gravity;
        public Color StartColor = Color.white;
        public Color TargetColor = new Color(1, 1, 1, 0);

        [Header("Emission")]
        [Tooltip("This transform when not set")]
        public Transform ParticleOrigin;
        public int Count = 10;
        [Tooltip("Particles per second while emitting continuously")]
        public float EmissionRate = 20;
        [Tooltip("Play() keeps emitting until Stop()")]
        public bool Looping;

        class Particle
        {
            public RectTransform RectTransform;
            public Image Image;
            public Vector3 Velocity;
            public Color StartColor;
            public Color TargetColor;
            public float Age;
            public float Lifetime;
        }

        readonly List<Particle> particles = new List<Particle>();

        // Continuous emission runs while Time.time is below this.
        float emitUntil;
        float emissionRemainder;

        void Awake()
        {
            if (ParticleOrigin == null)
            {
                ParticleOrigin = transform;
            }
        }

        /// <summary>
        /// While a looping emission runs, further calls do nothing.
        /// </summary>
        public void Play()
        {
            if (Looping)
            {
                if (IsEmitting())
                {
                    return;
                }
                emitUntil = float.PositiveInfinity;
            }
            Emit(Count);
        }

        public void PlayForDuration(float seconds)
        {
            emitUntil = Time.time + seconds;
        }

        /// <summary>
        /// Stops emitting; particles already out live on.
        /// </summary>
        public void Stop()
        {
            emitUntil = 0f;
        }

        public bool IsPlaying()
        {
            return IsEmitting() || particles.Count > 0;
        }

        bool IsEmitting()
        {
            return Time.time < emitUntil;
        }

        void Update()
        {
            float deltaTime = Time.deltaTime;

            if (IsEmitting())
            {
                emissionRemainder += EmissionRate * deltaTime;
                int count = (int)emissionRemainder;
                emissionRemainder -= count;
                Emit(count);
            }

            for (int i = particles.Count - 1; i >= 0; i--)
            {
                var particle = particles[i];
                particle.Age += deltaTime;
                if (particle.Age >= particle.Lifetime)
                {
                    Destroy(particle.RectTransform.gameObject);
                    particles.RemoveAt(i);
                    continue;
                }
                particle.Velocity.y -= Gravity * deltaTime;
                particle.RectTransform.localPosition += particle.Velocity * deltaTime;
                particle.Image.color = Color.Lerp(particle.StartColor, particle.TargetColor, particle.Age / particle.Lifetime);
            }
        }

        void Emit(int count)
        {
            var origin = rectTransform.InverseTransformPoint(ParticleOrigin.position);
            for (int i = 0; i < count; i++)
            {
                var particleObject = new GameObject("Particle", typeof(RectTransform));
                var particleTransform = particleObject.GetComponent<RectTransform>();
                particleTransform.SetParent(rectTransform, false);
                particleTransform.sizeDelta = new Vector2(Size, Size);
                particleTransform.localPosition = origin;

                var image = particleObject.AddComponent<Image>();
                image.sprite = ParticleSprite;
                image.color = StartColor;
                // Particles must not catch the taps meant for what lies beneath.
                image.raycastTarget = false;

                float angle = Random.Range(0f, 2f * Mathf.PI);
                particles.Add(new Particle
                {
                    RectTransform = particleTransform,
                    Image = image,
                    Velocity = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * Speed.Random(),
                    // Kept per particle, so a colour change affects only later particles.
                    StartColor = StartColor,
                    TargetColor = TargetColor,
                    Lifetime = Lifetime.Random()
                });
            }
        }
    }
}
