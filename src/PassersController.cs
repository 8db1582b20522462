/*
 * Each frame adds elapsed time to a timer. Once the timer reaches spawnInterval it resets, drops
 * names whose character has left the scene, and, if fewer than maxPassers remain, creates one
 * unused passer at random and gives its data to the character's AI.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Brings passers-by (Resources "Passers") onto the farm while spawning is on: one every
/// spawnInterval seconds up to maxPassers, each with its random idle actions; RemoveSpawnFully
/// stops it and takes them all away.
/// </summary>
public class PassersController : MonoSingleton<PassersController>
{
    public const string SETTINGS_PATH = "Passers";

    private Passers _settings;
    private bool _spawnOn;
    private float _timer;
    /// <summary>
    /// Names of the characters created here. The same name is used to find free passers, so each
    /// passer is on the farm at most once at a time.
    /// </summary>
    private readonly List<string> _spawned = new List<string>();

    protected override void Init()
    {
        base.Init();
        _settings = Resources.Load<Passers>(SETTINGS_PATH);
    }

    public void TurnSpawnOn()
    {
        _spawnOn = true;
        // Resetting here means the first passer appears a full interval after spawning is turned
        // on.
        _timer = 0;
    }

    public void RemoveSpawnFully()
    {
        _spawnOn = false;
        if (GameController.HasInstance)
            foreach (var characterName in _spawned)
                GameController.Instance.RemoveCharacterFromScene(characterName);
        _spawned.Clear();
    }

    void Update()
    {
        if (!_spawnOn || _settings == null || !GameController.HasInstance)
            return;
        _timer += Time.deltaTime;
        if (_timer < _settings.spawnInterval)
            return;
        _timer = 0;
        // Characters removed by other code are pruned here, which frees their slot and their name
        // again.
        _spawned.RemoveAll(x => GameController.Instance.GetCharacterByName(x) == null);
        if (_spawned.Count >= _settings.maxPassers)
            return;
        var free = _settings.passers.FindAll(x => !_spawned.Contains(x.characterName));
        if (free.Count > 0)
            Spawn(free[Random.Range(0, free.Count)]);
    }

    void Spawn(Passers.PassersData data)
    {
        GameController.Instance.CreateCharacterInScene(data.characterName, data.prefabName, data.spawnPosition, Vector3.zero, false, true);
        var character = GameController.Instance.GetCharacterByName(data.characterName);
        // When creation fails nothing is tracked, so the next attempt waits another full interval.
        if (character == null)
            return;
        _spawned.Add(data.characterName);
        if (character.CharacterAI != null)
        {
            character.CharacterAI.passerData = data;
            character.CharacterAI.Enable(true);
        }
    }
}
