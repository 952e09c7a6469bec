// Stand-in for UnityEngine.ParticleSystem (Unity engine): playing state, the module settings that scripts set, and the
// particles that Emit and SetParticles make (they do not move).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        readonly List<Particle> particles = new List<Particle>();
        MinMaxGradient startColorValue = new MinMaxGradient(Color.white);
        Mesh shapeMesh;

        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public void Play(bool withChildren = true) => Each(withChildren, p => p.isPlaying = true);
        public void Stop(bool withChildren = true) => Each(withChildren, p => p.isPlaying = false);
        /// <summary>
        /// Same as Stop here; Unity keeps a separate paused state, and Play resumes.
        /// </summary>
        public void Pause(bool withChildren = true) => Each(withChildren, p => p.isPlaying = false);
        void Each(bool withChildren, Action<ParticleSystem> act)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) act(p);
        }

        public void Emit(int count)
        {
            // All at the transform's position; Unity places them by the shape module.
            for (int i = 0; i < count; i++) particles.Add(new Particle { position = transform.position });
        }
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            this.particles.AddRange(new ArraySegment<Particle>(particles, 0, size));
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get => system.startColorValue; set => system.startColorValue = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public Mesh mesh { get => system.shapeMesh; set => system.shapeMesh = value; }
        }
    }
}
