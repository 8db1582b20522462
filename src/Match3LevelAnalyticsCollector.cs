/*
 * Holds per-level analytics state. TotalTries adds the level logic's fail count to
 * _returnLizardCount.
 */
using Match3Engine;
using UnityEngine;

public class Match3LevelAnalyticsCollector
{
    private int TotalTries => _levelLogic.FailsCount + _returnLizardCount;
    private Match3Engine.LevelLogic _levelLogic = null;

    private float _analyticsStartTime = 0;
    private int _returnLizardCount = 0;
}
