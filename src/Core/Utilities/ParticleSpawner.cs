using System;
using UnityEngine;

namespace Core.Utilities
{
    // An effect EffectsManager spawns: its prefab, where it appears and how long it stays
    // (0: until something else pools it).
    [Serializable]
    public class ParticleSpawner
    {
        public ParticleName name;
        public GameObject prefab;
        public Vector3 offset;
        public float lifetime;
    }
}
