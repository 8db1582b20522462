/*
 * Adds a named stage from a character action asset to a character's AI action queue. This happens
 * on init and on each event update where the loaded match-3 type equals this part's type. The
 * addition is deferred to the end of the frame through a coroutine.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using CharacterSystem;
using Match3Engine;
using UnityEngine;

[System.Serializable]
public class IdlePart : EventPart {
    public Match3EventData  match3Data;
    public string           characterName;
    public string           idleObject;
    public string           stage;
    public bool             reset;

    private BaseCharacter            character;
    private ActionStage              actionStage;
    private const     string         ACTION_SCRIPTABLE_PATH = "CharacterActionsScriptableObjects";

    public override void OnInit() {
        InvokeHelper.Invoke(AddAction());
    }

    public override void UpdateEvent() {
        base.UpdateEvent();
        if (LevelLoadController.Match2Type == match3Data.type) {
            InvokeHelper.Invoke(AddAction());
        }
    }

    IEnumerator AddAction() {
        yield return new WaitForEndOfFrame();
        AddActionStage();
    }

    void AddActionStage() {
        character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
        if (character != null) {
            actionStage = ReadActionStageFromAsset(idleObject, stage);
            character.CharacterAI.AddStageToActionQueue(actionStage, reset);
        }
    }

    /// <summary>
    /// Returns null when the asset is missing or when looking up or setting up the stage throws. It
    /// reads the character field, so AddActionStage must have assigned it before this call.
    /// </summary>
    ActionStage ReadActionStageFromAsset(string idleObjectName, string stageName) {
        var asset = AssetBundlesLoader.Instance.GetActionAsset(ACTION_SCRIPTABLE_PATH, idleObjectName);
        if (asset == null) {
            return null;
        }
            
        ActionStage stage;
        try {
            stage              = asset.GetStageByName(stageName);
            stage.Owner        = ActionStage.StageType.Character;
            stage.ActionOwner  = character.CharacterAI;
            // A weight of 0 is replaced by a base weight of 1; any other weight is used unchanged.
            stage.BaseWeight   = stage.Weight != 0 ? stage.Weight : 1;
        }
        catch (System.Exception e) {
            Debug.LogError(e.Message);
            return null;
        }
        return stage;
    }
}
