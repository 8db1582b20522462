/*
 * Pooled component whose only per-use state is a collecting flag, set through Collect and read
 * through IsCollecting. It is reset when the object leaves the pool and destroyed when the next
 * session ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Match3Engine;
using DG.Tweening;

public class BigToyFull: MonoBehaviour, IUnityPoolable
{
    private bool _isCollecting;
    private bool _isDestroyed;

    private void Awake()
    {
        SessionAssistant.OnNextSessionStart += () => SessionAssistant.ObjectsToDestroyOnSessionStart.Add(gameObject);
        SessionAssistant.OnNextSessionEnd += () =>
        {
            if (gameObject != null)
                Destroy(gameObject);
        };
    }

    public void OnPoolEnter()
    {
        _isDestroyed = false;
    }

    public void OnPoolExit()
    {
        // Starts each reuse as not collecting. _isDestroyed is reset on the way into the pool
        // instead.
        _isCollecting = false;
    }

    public bool IsCollecting()
    {
        return _isCollecting;
    }

    public void Collect(bool collect)
    {
        _isCollecting = collect;
    }


    public Action DespawnAction { get; set; }
    public void Despawn()
    {
        gameObject.SetActive(false);
    }
}
