using System;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Base of every chip kind's behaviour: the view the chip shows, the pool callbacks, and the
    /// Spawn/Despawn pair that puts a pooled chip on the field and hands it back.
    /// </summary>
    public abstract class ChipBehaviour : MonoBehaviour, IUnityPoolable
    {
        public GameObject chipView;
        public SpriteRenderer concreteSpriteRenderer;
        [HideInInspector]
        public bool matching;

        public Action DespawnAction { get; set; }

        public abstract Chip GetChip();

        public virtual void OnPoolEnter()
        {
            matching = false;
        }

        public virtual void OnPoolExit()
        {
            var chip = GetChip();
            if (chip)
                chip.ResetState();
        }

        public void Spawn(Transform parent, Vector3 position)
        {
            transform.SetParent(parent, true);
            transform.position = position;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Back to the pool that made it, or destroyed when it came from no pool.
        /// </summary>
        public void Despawn()
        {
            var chip = GetChip();
            if (chip)
                chip.ParentRemove();
            if (DespawnAction != null)
                DespawnAction();
            else
                Destroy(gameObject);
        }
    }
}
