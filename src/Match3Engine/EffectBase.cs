/*
 * Base class for pooled visual effects. It remembers each renderer's sorting order in Awake.
 * AddToOrder lets a caller shift all renderers above or below other sprites, and entering the pool
 * puts the saved orders back, so each reuse starts from its prefab layering. Despawn gives the
 * object back through DespawnAction when one is set, and otherwise destroys it.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public class EffectBase : MonoBehaviour, IUnityPoolable
    {
        /// <summary>
        /// Holds the sorting orders captured in Awake, at the same indices as renderers;
        /// SetInitOrders reads them back.
        /// </summary>
        protected int[] initOrders;
        public Renderer[] renderers;
        public Transform effectAnchor;

        public Action DespawnAction { get; set; }
        
        public virtual void OnPoolEnter()
        {
            SetInitOrders();
        }

        public virtual void OnPoolExit()
        {
        }

        public virtual float GetDuration()
        {
            return 0;
        }

        public virtual float GetActualDuration()
        {
            return 0;
        }

        protected void SetInitOrders()
        {
            if (renderers.Length > 0)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].sortingOrder = initOrders[i];
                }
            }
        }

        /// <summary>
        /// Shifts every renderer by the same amount; for example, orders 5 and 7 with adding 10
        /// become 15 and 17 until the object next enters the pool.
        /// </summary>
        public void AddToOrder(int adding)
        {
            if (renderers.Length > 0)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].sortingOrder += adding;
                }
            }
        }

        protected virtual void Awake()
        {
            if (renderers.Length > 0)
            {
                initOrders = new int[renderers.Length];

                for (int i = 0; i < renderers.Length; i++)
                {
                    initOrders[i] = renderers[i].sortingOrder;
                }
            }
        }

        GameObject IUnityPoolable.gameObject => gameObject;

        public EffectBase Spawn(Transform parent, Vector3 pos)
        {
            // Parenting with worldPositionStays false and then setting the world position puts the
            // effect exactly at pos, whatever the parent's transform.
            transform.SetParent(parent, false);
            transform.position = pos;

            return this;
        }

        /// <summary>
        /// DespawnAction decides where the object goes; without one the effect is destroyed instead
        /// of reused.
        /// </summary>
        public virtual void Despawn()
        {
            if (DespawnAction != null)
                DespawnAction();
            else
                Destroy(gameObject);
        }
    }
}
