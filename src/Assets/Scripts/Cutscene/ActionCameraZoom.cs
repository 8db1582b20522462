/*
 * Zooms the camera to a value read from XML, either instantly or with animation. An instant zoom
 * finishes the action inside Start. An animated zoom is polled each frame through Update, which
 * finishes the action once the controller reports it is no longer zooming.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionCameraZoom : ActionBase
    {
        /// <summary>
        /// Passed unchanged to the controller, which defines its scale and range.
        /// </summary>
        public float zoomValue;
        public bool immediately;
        private CameraController _cameraController;

        public ActionCameraZoom()
        {
        }

        public override void Start()
        {
            base.Start();
            _cameraController = CameraController.Instance;
            // With no controller the action finishes immediately instead of waiting on a zoom that
            // never starts.
            if (_cameraController == null)
            {
                Debug.LogError("[ActionCameraZoom.Start] CameraController.Instance is null!");
                Finish();
                return;
            }

            if (immediately)
            {
                _cameraController.ZoomCameraImmediately(zoomValue);
                this.Finish();
            }
            else
            {
                _cameraController.ZoomCamera(zoomValue);
            }
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            // Finishes on the first frame that IsZooming reads false, so the zoom must report
            // itself as running as soon as ZoomCamera returns.
            if (!_cameraController.IsZooming)
            {
                this.Finish();
            }
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            var name = string.Empty;
            var value = string.Empty;
            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element) continue;
                    name = subtree.Name;
                    subtree.Read();
                    value = subtree.Value;
                    switch (name)
                    {
                        case "zoomvalue": zoomValue = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "immediately": immediately = Convert.ToBoolean(value);
                            break;
                        case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // A failed parse, such as non-numeric zoomvalue text, is logged with the element
                // name and value, and ReadXml returns false.
                Debug.LogErrorFormat("Error {0}: {1} {2}", e.Message, name, value);
            }
            return false;
        }
    }
}
