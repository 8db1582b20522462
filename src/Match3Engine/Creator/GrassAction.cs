/*
 * Level-editor action that cycles a slot's jelly level. Level 0 creates a level-1 jelly. Higher
 * levels are incremented until they exceed the jelly's sprite count, and then the jelly is
 * destroyed and its level reset to 0. With 3 sprites, clicks go 1, 2, 3, then removed.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class GrassAction : BaseCreatorAction
    {
		public int level = 1;
        public override void DoAction(CreatorSlot slot)
        {
			CreatorFieldAssistant.main.Ischanged = true;
            Field field = FieldAssistant.main.field;
            int x = slot.Slot.x, y = slot.Slot.y;
			// Slots absent from the field grid are skipped, though the level was already marked
			// changed.
			if (!field.slots[x, y])
                return;

            int jellyLevel = field.jellies[x, y];

            // create jelly
            if (jellyLevel == 0)
            {
                jellyLevel += 1;
                field.jellies[x, y] = jellyLevel;

                GameObject go = ContentAssistant.main.GetItem("Jelly");
                go.transform.position = slot.Slot.transform.position;
                go.name = "Jelly_" + x + "x" + y;
                go.transform.parent = slot.Slot.transform;
                Jelly jelly = go.GetComponent<Jelly>();

                jelly.level = jellyLevel;
                jelly.slot = slot.Slot;
                jelly.Initialize();
            }
            // increase jelly level
            else
            {
                jellyLevel += 1;
                field.jellies[x, y] = jellyLevel;

                // Assumes a Jelly child exists whenever the grid records a nonzero level.
                Jelly jelly = slot.GetComponentInChildren<Jelly>();
                jelly.level = jellyLevel;
                int maxLevel = jelly.sprites.Length;

                // remove jelly
                if (jellyLevel > maxLevel)
                {
                    // DestroyImmediate removes the jelly at once, and the grid is reset to 0 so
                    // the data matches.
                    Object.DestroyImmediate(jelly.gameObject);
                    field.jellies[x, y] = 0;
                    return;
                }
                jelly.Initialize();
            }
        }
    }
}
