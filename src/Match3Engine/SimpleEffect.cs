/*
 * Runs a pooled particle effect: its child particle systems are collected once, stopped when it
 * goes back to the pool, and it despawns itself DestroyEnd seconds after leaving the pool.
 */
using UnityEngine;

namespace Match3Engine
{
    public class SimpleEffect : EffectBase
    {
        protected ParticleSystem[] _allPs = new ParticleSystem[0];

        public float endDuration = 0.5f;
        public float DestroyEnd = 4f;

        protected override void Awake()
        {
            base.Awake();

            _allPs = GetComponentsInChildren<ParticleSystem>();
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();

            for (int i = 0; i < _allPs.Length; i++)
            {
                _allPs[i].Stop();
            }
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();

            // Despawn is scheduled by name. With the default of 4 it runs 4 seconds after spawn,
            // regardless of the 0.5 reported by GetDuration.
            Invoke("Despawn", DestroyEnd);
        }

        public override float GetDuration()
        {
            return endDuration;
        }
    }
}
