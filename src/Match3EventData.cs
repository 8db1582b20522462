/*
 * Serializable pairing of a Match2Type value with a string key.
 */
using UnityEngine;
using System;
using Match3Engine;
using DG.Tweening;

[Serializable]
public struct Match3EventData
{
    public Match2Type type;
    public string key;
}
