using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One character's animations as the settings bundle holds them
/// ("CharacterAnimScriptableObjects/&lt;name&gt;AnimationContainer"): how long each plays and the
/// sound that goes with it.
/// </summary>
public class CharacterAnimationContainer : ScriptableObject
{
    [Serializable]
    public class AnimationData
    {
        public string name;
        public float duration;
        public string sound;
    }

    public string audioContainerName = "QuestAudioContainer";
    public List<AnimationData> animations = new List<AnimationData>();

    public AnimationData GetAnimation(string animationName)
    {
        return animations.Find(x => x.name == animationName);
    }
}
