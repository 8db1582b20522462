using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// The player's own part of the save: names typed in by the player (key "name" is the player's
/// name), where the camera was and how much it showed, and when the save was last written (the
/// save's Check).
/// </summary>
[Serializable]
[DataContract]
public class UserData : BaseData
{
    [Serializable]
    [DataContract]
    public struct UserInput
    {
        [DataMember(Name = "1")]
        public string key;

        [DataMember(Name = "2")]
        public string name;
    }

    [DataMember(Name = "1")]
    public long lastSaveTime;

    [DataMember(Name = "2")]
    public Vector3 cameraPosition;

    [DataMember(Name = "3")]
    public float cameraWidth;

    [DataMember(Name = "4")]
    public float cameraHeight;

    [DataMember(Name = "5")]
    public List<UserInput> userInput = new List<UserInput>();

    /// <summary>
    /// Takes the typed names from the game and the camera as it is now; without a camera
    /// controller the stored view stays. CameraController reads the view back itself on Start.
    /// </summary>
    public override void Update()
    {
        if (GameController.HasInstance)
            userInput = new List<UserInput>(GameController.Instance.GetUserInputDict());

        CameraController camera = CameraController.Instance;
        if (camera == null)
            return;
        cameraPosition = camera.transform.position;
        cameraWidth = camera.cameraVisibleRect.width;
        cameraHeight = camera.cameraVisibleRect.height;
    }

    public override void Apply()
    {
        if (GameController.HasInstance)
            GameController.Instance.SetUserInputDict(new List<UserInput>(userInput ?? new List<UserInput>()));
    }
}
