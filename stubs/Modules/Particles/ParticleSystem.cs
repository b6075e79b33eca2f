// Stand-in for UnityEngine.ParticleSystem (Unity particle module): emits one particle a frame while playing; particles fly and die.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float startSpeed
            {
                get { return system.startSpeedValue; }
                set { system.startSpeedValue = value; }
            }

            public float startLifetime
            {
                get { return system.startLifetimeValue; }
                set { system.startLifetimeValue = value; }
            }

            public int maxParticles
            {
                get { return system.maxParticlesValue; }
                set { system.maxParticlesValue = Math.Max(0, value); }
            }
        }

        float startSpeedValue = 5f;
        float startLifetimeValue = 5f;
        int maxParticlesValue = 1000;
        /// <summary>
        /// Starts false, so a system emits only after Play(), while Unity's default playOnAwake
        /// starts it at once.
        /// </summary>
        bool playing;
        readonly List<Particle> live = new List<Particle>();

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        [Obsolete("maxParticles property is deprecated. Use main.maxParticles instead.", false)]
        public int maxParticles
        {
            get { return maxParticlesValue; }
            set { maxParticlesValue = Math.Max(0, value); }
        }

        // With its children, as Unity's Play() does.
        public void Play()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system.playing = true;
            }
        }

        // Emission stops, with the children's; particles already out live on until their lifetime ends.
        public void Stop()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system.playing = false;
            }
        }

        public int GetParticles(Particle[] particles)
        {
            if (particles == null)
            {
                throw new ArgumentNullException("particles");
            }
            int count = Math.Min(particles.Length, live.Count);
            live.CopyTo(0, particles, 0, count);
            return count;
        }

        // Replaces the live particles with the first size entries; those whose lifetime has run out are dropped.
        public void SetParticles(Particle[] particles, int size)
        {
            if (particles == null)
            {
                throw new ArgumentNullException("particles");
            }
            live.Clear();
            int count = Math.Min(size, particles.Length);
            for (int i = 0; i < count && live.Count < maxParticlesValue; i++)
            {
                if (particles[i].remainingLifetime > 0f)
                {
                    live.Add(particles[i]);
                }
            }
        }

        // One frame: particles move by their velocity and age; then a playing system emits one more.
        private void Update()
        {
            float deltaTime = Time.deltaTime;
            for (int i = live.Count - 1; i >= 0; i--)
            {
                Particle p = live[i];
                p.position = p.position + p.velocity * deltaTime;
                p.remainingLifetime = p.remainingLifetime - deltaTime;
                if (p.remainingLifetime <= 0f)
                {
                    live.RemoveAt(i);
                }
                else
                {
                    live[i] = p;
                }
            }
            if (playing)
            {
                // One particle per frame, whatever the frame length, while Unity emits at the
                // emission rate (by default 10 per second), so its count depends on time rather
                // than frames.
                EmitOne();
            }
        }

        void EmitOne()
        {
            if (live.Count >= maxParticlesValue || startLifetimeValue <= 0f)
            {
                return;
            }
            Particle p = new Particle();
            p.position = transform.position;
            // Every particle flies straight along the system's forward axis, while Unity's default
            // cone shape spreads their directions.
            p.velocity = (transform.rotation * Vector3.forward) * startSpeedValue;
            p.remainingLifetime = startLifetimeValue;
            live.Add(p);
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            ParticleSystem other = source as ParticleSystem;
            if (other != null)
            {
                startSpeedValue = other.startSpeedValue;
                startLifetimeValue = other.startLifetimeValue;
                maxParticlesValue = other.maxParticlesValue;
            }
        }
    }
}
