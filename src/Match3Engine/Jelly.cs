/*
 * A layered slot covering: each match or explosion in it removes one level. Removing the last
 * level fades it out, clears its cell in field.jellies and destroys the object. The sprite shown
 * is sprites[level - 1], and it is left unchanged when level exceeds the sprite count.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class Jelly : Immovable
    {
        public Slot slot;
        public Sprite[] sprites;
        public int level = 1;

        private SpriteRenderer sr;

        private void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void Initialize()
        {
            // With level 3 and two sprites, index 2 is out of range, so the current sprite is
            // kept.
            if (level - 1 < sprites.Length)
            {
                sr.sprite = sprites[level - 1];
            }
        }

        public override Chip GetChip()
        {
            return slot.GetChip();
        }

        public bool ProcessMatchIn()
        {
            StartCoroutine(JellyCrush());
            // Both entry points return false at once, and the crush runs later as a coroutine.
            return false;
        }

        public bool ProcessExplodeIn()
        {
            StartCoroutine(JellyCrush());
            return false;
        }

        private IEnumerator JellyCrush()
        {
            // Level 1 takes its effect from crush pool 0, and any higher level from pool 1.
            int type = level == 1 ? 0 : 1;
            var effect = PoolManager.Instance.GrassCrushEffect_Pools[type].GetObject();
            effect.Spawn(null, transform.position);
            AudioAssistant.Shot("GrassCrush", 0.5f);
            if (level == 1)
            {
                var anim = GetComponent<Animation>();
                anim.Play("FadeOutAnim");
                // The field entry and the object stay until the fade animation stops playing.
                yield return new WaitWhile(() => anim.isPlaying);
                FieldAssistant.main.field.jellies[slot.x, slot.y] = 0;
                Destroy(gameObject);
            }
            else
            {
                // Above level 1 the object survives, and only its level and sprite drop by one.
                --level;
                if (level - 1 < sprites.Length)
                {
                    sr.sprite = sprites[level - 1];
                }
            }
        }
    }
}
