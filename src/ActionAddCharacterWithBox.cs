/*
 * Spawns a box prefab at the configured position and, once that box reports completion, places the
 * named character at the same spot, pauses its AI, sets its facing and registers it in the storage
 * cache. Start only creates the box, and the character is added from the box's OnComplete event.
 * AddCharacter then ends the action by calling Finish. ForceFinish removes that handler before
 * adding the character directly, so a box that completes afterwards does not add the character a
 * second time.
 */
using UnityEngine;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Core;

public class ActionAddCharacterWithBox : ActionBase {
    public string characterPrefabName;
    public string characterName;
    public Vector3 characterPosition;
    public int direction;
    public string boxName;

    public ActionAddCharacterWithBox() {
        
    }

    public override void Start() {
        base.Start();

        //create box
        AddBox();
    }

    public override void ForceFinish() {
        base.ForceFinish();

        if (spawnBox) {

            spawnBox.OnComplete -= AddCharacter;
        }

        AddCharacter();
    }

    void AddBox() {
        GameObject prefab = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<GameObject>("characters",
        "Characters", boxName, "prefab", true);

        GameObject taskObject = GameObject.Instantiate(prefab) as GameObject;
        taskObject.transform.position = new Vector3(characterPosition.x, characterPosition.y, characterPosition.z);

        // With direction -1 no rotation is applied.
        if (direction != -1) {
            taskObject.transform.rotation = Quaternion.Euler(0f, MovementController.GetAngleFromDirection(direction), 0f);
        }

        // Kept in a field so ForceFinish can remove the same handler it added here.
        spawnBox = taskObject.GetComponent<SpawnBox>();
        spawnBox.OnComplete += AddCharacter;
    }

    SpawnBox spawnBox;

    void AddCharacter() {
        string prefabName = characterPrefabName;
        // When no prefab name is set, the character name doubles as the prefab name.
        if (string.IsNullOrEmpty(characterPrefabName))
        {
            prefabName = this.characterName;
        }
        MonoSingleton<GameController>.Instance.CreateCharacterInScene(this.characterName, prefabName, new Vector3(characterPosition.x, characterPosition.y, characterPosition.z), Vector3.zero, true, false);
        CharacterSystem.BaseCharacter newCharacter = MonoSingleton<GameController>.Instance.GetCharacterByName(this.characterName);
        // If creation registered no character under that name, the AI, facing and cache steps are
        // skipped, and Finish is not called from here.
        if (newCharacter == null)
        {
            return ;
        }

        MainCharacterAI characterAI = newCharacter.CharacterAI;
        // Only characters that have an AI are paused and told to ignore waypoints.
        if (characterAI != null)
        {
            characterAI.Pause (true);
            newCharacter.MovementController.SetIgnoreWaypoints(true);
        }

        if (newCharacter.MovementController)
        {
            newCharacter.MovementController.SetDirectionImmediate(direction);
        }

        MonoSingleton<StorageController>.Instance.AddCharactersInCache(newCharacter);

        Finish();
    }
}
