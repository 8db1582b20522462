/*
 * A field block that takes several hits and keeps its slot without gravity while it stands. Each
 * crush spawns an effect, plays its destroy animation, sends a collect item to the session logic
 * and lowers its level, which is mirrored into the field's block grid. At zero the slot regains
 * gravity and the bottle is destroyed; the bottle stays in the field cache while it is alive.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Bottle : Block
    {
        public string collectPrefabName;

        private void Awake()
        { FieldAssistant.main.CacheItem(this); }

        private void OnDestroy()
        { FieldAssistant.main.RemoveCachedItem(this); }

        public override void Initialize()
        {
            slot.gravity = false;
            sr = GetComponent<SpriteRenderer>();
            eventCountBorn = SessionAssistant.EventCount;
        }

        public override void TryCrush()
        {
            // Ignores a second crush within the same event count, including the count it was
            // created in.
            if (eventCountBorn == SessionAssistant.EventCount) return;
            eventCountBorn = SessionAssistant.EventCount;
            MonoSingleton<PoolManager>.Instance.BottleCrushEffect_Pool.GetObject().Spawn(null, transform.position);
            GetComponent<Animation>().Play("DestroyAnim");
            var logic = SessionAssistant.logic;
            var cargo = new CollectItemData();
            cargo.id = 13;
            cargo.item = transform;
            cargo.prefabName = collectPrefabName;
            cargo.bornPos = transform.position;
            cargo.punchDir = new Vector3(3f, 4f, 0f);
            cargo.upScale = 2f;
            logic.Collect(cargo);

            level--;
            FieldAssistant.main.field.blocks[slot.x, slot.y] = level;
            if (level == 0)
            {
                slot.gravity = true;
                SlotGravity.Reshading();
                Destroy(gameObject);
            }
        }
    }
}
