/*
 * Keeps a list of action asset paths for each character name and can later give those paths back
 * to that character's AI. The paths are stored without duplicates. ReplayActions finds the
 * character through the game controller and adds each stored path to its AI again.
 */
using Assets.Scripts.AI;
using Assets.Scripts.Quests;
using System.Collections.Generic;
using UnityEngine;



namespace Assets.Scripts.AI
{
    public class AIActions
    {
        public Dictionary<string, List<string>> ActionsPool = new Dictionary<string, List<string>>();


        public void AddActionsToPool(string characterName, string fileName)
        {
            if (!ActionsPool.ContainsKey(characterName))
            {
                ActionsPool.Add(characterName, new List<string>());
            }
            if (!ActionsPool[characterName].Contains(fileName))
            {
                ActionsPool[characterName].Add(fileName);
            }
        }

        #region Cache

        public void ReplayActions(string characterName)
        {
            if (ActionsPool.ContainsKey(characterName))
            {
                var character = GameController.Instance.GetCharacterByName(characterName);
                if (character == null) return;
                var ai = character.CharacterAI;
                if (ai == null) return;
                foreach (var action in ActionsPool[characterName])
                {
                    // Passing false stops the replay from adding the same path to this pool a
                    // second time.
                    ai.AddActionStage(action, false);
                }
            }
        }

        #endregion
    }
}
