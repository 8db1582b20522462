/*
 * Extends the pooled effect for particle systems. It computes the effect's lifetime from the main
 * system and despawns itself when that lifetime ends. Despawning stops every child system first
 * and waits despawnDelay before the object goes away, so particles already emitted can finish.
 * Objects without a DespawnAction destroy themselves from Start instead of the pool timer.
 */
using UnityEngine;

namespace Match3Engine
{
    public class ParticleEffectBase : EffectBase
    {
        public ParticleSystem mainPs;
        protected ParticleSystem[] _allPs;

        public float endDuration = 0.5f;

        public float despawnDelay = 0.5f;

        public bool killAfterLifetime = true;

        protected override void Awake()
        {
            base.Awake();
            
            if (mainPs == null)
                mainPs = GetComponent<ParticleSystem>();

            // GetComponentsInChildren also returns a system on this object, so _allPs includes
            // mainPs when it sits on the root.
            _allPs = GetComponentsInChildren<ParticleSystem>();
        }

        protected virtual void Start()
        {
            // Start runs only once per object, so this timer covers objects used without a pool;
            // pooled reuse is timed in OnPoolExit.
            if (killAfterLifetime && DespawnAction == null)
                Destroy(gameObject, GetDuration());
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
            
            mainPs.Play();

            if (killAfterLifetime)
                Invoke(nameof(Despawn), GetDuration());
        }

        /// <summary>
        /// Duration plus start lifetime covers the last particle emitted; with 1.0s and 0.8s the
        /// effect lasts 1.8s.
        /// </summary>
        public override float GetDuration()
        {
            return mainPs.duration + mainPs.startLifetime;
        }

        public override float GetActualDuration()
        {
            // Subtracts endDuration from the full time; 1.8s minus the default 0.5s gives 1.3s.
            return GetDuration() - endDuration;
        }

        public override void Despawn()
        {
            for (int i = 0; i < _allPs.Length; i++)
            {
                _allPs[i].Stop();
            }

            // A positive delay lets stopped systems finish their live particles before DespawnNow
            // runs.
            if (despawnDelay > 0)
            {
                Invoke(nameof(DespawnNow), despawnDelay);
            }
            else
            {
                DespawnNow();
            }
        }

        void DespawnNow()
        {
            if (DespawnAction != null)
                DespawnAction();
            else
                Destroy(gameObject);
        }
    }
}
