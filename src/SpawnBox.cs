using System;
using UnityEngine;

/// <summary>
/// The box a character comes out of in a cutscene: once its opening clip has played (or at once
/// without an Animation), OnComplete is raised one time.
/// </summary>
public class SpawnBox : MonoBehaviour
{
    public event Action OnComplete;

    private Animation _anim;
    private bool _done;

    private void Start()
    {
        _anim = GetComponentInChildren<Animation>();
        if (_anim)
            _anim.Play();
    }

    private void Update()
    {
        if (_done || (_anim && _anim.isPlaying))
            return;
        _done = true;
        if (OnComplete != null)
            OnComplete();
    }
}
