/*
 * Moves the camera during a cutscene, either panning to a fixed ground point or following a named
 * character, at a lerp rate scaled by Speed. Start freezes the camera, begins the move and
 * subscribes to the controller's move-finished event. Depending on DoNotWaitForFinish, the action
 * finishes at once or only when that event fires. Either handler unsubscribes itself and resets
 * the camera with the DetachCamera flag, so it runs once per Start.
 */
using System;
using System.Globalization;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionCamera : ActionBase
    {
        /// <summary>
        /// Ground-plane coordinates from XML: x maps to world x and y maps to world z, with the
        /// height fixed at zero.
        /// </summary>
        public Vector2 Target;
        public string CharacterToFollow;
        public bool DetachCamera;
        public float Speed = 1;
        /// <summary>
        /// Cached in Start and used by both event handlers, so each handler talks to the controller
        /// that was current when the move began.
        /// </summary>
        private CameraController _cameraController;

        public ActionCamera()
        {
        }

        public override void Start()
        {
            base.Start();
            _cameraController = CameraController.Instance;
            // Without a controller the action finishes straight away, so the cutscene continues
            // even though the camera does not move.
            if (_cameraController == null)
            {
                Debug.LogError("[ActionCamera.Start] CameraController.Instance is null!");
                Finish();
                return;
            }
            _cameraController.IsFreezed = true;

            if (!string.IsNullOrEmpty(CharacterToFollow))
            {
                var charTransform =  GameController.Instance.GetCharacterByName(CharacterToFollow);
                // Uses Unity's overloaded bool check on the returned object, so an object that has
                // been destroyed also counts as missing.
                if (charTransform)
                {
                    _cameraController.SetTargetTransform(charTransform.transform, _cameraController.defaultLerpValue * Speed);
                }
                else
                {
                    Debug.LogErrorFormat("[ActionCamera.Start] Character {0} not found", CharacterToFollow);
                    // A missing character ends the action after resetting the camera, without
                    // subscribing to the move-finished event.
                    _cameraController.ResetCamera(DetachCamera);
                    Finish();
                    return;
                }
            }
            else
            {
                // Example: target (5, -3) moves toward world position (5, 0, -3) with a lerp
                // factor of defaultLerpValue times Speed.
                _cameraController.MoveCameraByTargetPosition(new Vector3(Target.x, 0f, Target.y), _cameraController.defaultLerpValue * Speed);
            }

            // When not waiting, the action finishes now while the camera keeps moving, and the
            // reset is left to the move-finished handler.
            if (DoNotWaitForFinish)
            {
                _cameraController.onMovingToTargetFinish += OnMovingToTargetFinishDoNotWaitForFinish;
                Finish();
            }
            else
            {
                _cameraController.onMovingToTargetFinish += OnMovingToTargetFinish;
            }
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            var name = string.Empty;
            var value = string.Empty;
            try
            {
                subtree.MoveToContent();
                // Target is reset first, so a missing targetx or targety element leaves that
                // coordinate at zero.
                Target = new Vector2();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element) continue;
                    name = subtree.Name;
                    subtree.Read();
                    value = subtree.Value;
                    switch (name)
                    {
                        case "targetx": Target.x = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                            break;
                        case "targety": Target.y = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                            break;
                        case "charactertofollow": CharacterToFollow = value;
                            break;
                        case "detachcamera": DetachCamera = Convert.ToBoolean(value);
                            break;
                        // The time value multiplies the lerp factor; "time" 2 gives twice
                        // defaultLerpValue.
                        case "time": Speed = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                            break;
                        case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}", name, value);
            }
            return false;
        }

        /// <summary>
        /// Runs after the action has already finished, so it only resets the camera and does not
        /// call Finish again.
        /// </summary>
        public void OnMovingToTargetFinishDoNotWaitForFinish()
        {
            _cameraController.onMovingToTargetFinish -= OnMovingToTargetFinishDoNotWaitForFinish;
            _cameraController.ResetCamera(DetachCamera);
            if(ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogFormat("ActionCamera OnMovingToTargetFinishDoNotWaitForFinish");
        }

        public void OnMovingToTargetFinish()
        {
            // Unsubscribing first stops a later move started by another action from calling this
            // handler again.
            _cameraController.onMovingToTargetFinish -= OnMovingToTargetFinish;
            Finish();
            _cameraController.ResetCamera(DetachCamera);
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogFormat("ActionCamera OnMovingToTargetFinish");
        }
    }
}
