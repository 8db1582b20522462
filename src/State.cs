/*
 * Serializable progress states: active or plain checkpoint, active, locked and unlocked.
 */
using System;
using UnityEngine;

[Serializable]
public enum State
{
	ActiveCheckPoint,
	CheckPoint,
	Active,
	Locked,
	Unlocked
}
