/// <summary>
/// Base AI for character
/// </summary>
using CharacterSystem;
using UnityEngine;

namespace CharacterSystem
{
    /// <summary>
    /// Holds a character's components and keeps the character out of buildings that are being
    /// customized. It checks the planned path when movement starts and checks its own position
    /// about once a second. When it is inside such a building, it walks to the building's nearest
    /// near point and then restarts its AI idle.
    /// </summary>
    [RequireComponent(typeof (CharacterAnimatorController))]
    public class BaseCharacter : MonoBehaviour
    {
        public string characterName;

        public Vector3 dialogueOffset;

        public CharacterAnimatorController AnimController;
        public MovementController MovementController;
        public MainCharacterAI CharacterAI;
        public CharacterCustomizer CharacterCustomizer;

        /// <summary>
        /// Raised once from OnDestroy with this character, then set to null so the handlers are
        /// released.
        /// </summary>
        public event System.Action<BaseCharacter> OnRemoveCharacter;

        /// <summary>
        /// CharacterAI is not set here; it must be assigned before movement starts. OnMovingStart
        /// and the walk-away coroutine call it without a null check.
        /// </summary>
        protected virtual void Awake()
        {
            AnimController = GetComponent<CharacterAnimatorController>();
            MovementController = GetComponent<MovementController>();
            CharacterCustomizer = GetComponent<CharacterCustomizer>();

            // GetPosition and GetRotation return Vector3.zero while this cache is unset.
            _transform = transform;

            if (MovementController)
            {
                MovementController.OnCantFindPath += OnCantFindPath;
                MovementController.OnMovingStart += OnMovingStart;
            }
        }

        /// <summary>
        /// Unsubscribes so the movement controller stops calling back into a destroyed character.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (MovementController)
            {
                MovementController.OnCantFindPath -= OnCantFindPath;
                MovementController.OnMovingStart -= OnMovingStart;
            }

            if (OnRemoveCharacter != null)
            {
                OnRemoveCharacter(this);
                OnRemoveCharacter = null;
            }
        }


        /// <summary>
        /// When the movement controller reports that no path exists, this stops the AI's front
        /// stage if it is running.
        /// </summary>
        public void OnCantFindPath()
        {
            if (CharacterAI)
            {
                CharacterAI.BreakStage();
            }
        }

        /// <summary>
        /// Checks every point of the new path. If any point maps to a waypoint inside a building
        /// that is being customized, the move is cancelled and the AI queue is emptied before
        /// idling restarts.
        /// </summary>
        public void OnMovingStart()
        {
            // Skipped while the character is already walking away from such a building.
            if (_ignoreBuildings) return;

            bool goAway = false;
            foreach (var p in MovementController.Path)
            {
                var wp = MovementController.GetNearPoint(p.position);
                if (wp != null && !string.IsNullOrEmpty(wp.building))
                {
                    var b = GameController.Instance.Locations.GetBuildingByName(wp.building);
                    if (b.Customizing)
                    {
                        goAway = true;
                        break;
                    }
                }
            }
            if (goAway)
            {
                MovementController.ResetMovement();
                MovementController.Stop();
                CharacterAI.Finish();
                CharacterAI.StartIdle();
            }
        }

        private Transform _transform;

        public Vector3 GetPosition()
        {
            if (_transform == null) return Vector3.zero;
            return _transform.position;
        }

        public Vector3 GetRotation()
        {
            if (_transform == null) return Vector3.zero;
            return _transform.eulerAngles;
        }

        /// <summary>
        /// Unlike the getters, the setters expect Awake to have cached the transform.
        /// </summary>
        public void SetPosition(Vector3 pos)
        {
            _transform.position = pos;
        }

        public void SetRotation(Vector3 rot)
        {
            _transform.eulerAngles = rot;
        }

        #region Check for buildings

        private float _checkBuildingTimer;
        private void Update()
        {
            // The timer resets to zero after each check. With 0.016 s frames it passes 1 on about
            // the 63rd frame, so the check runs roughly once a second.
            _checkBuildingTimer += Time.deltaTime;
            if (_checkBuildingTimer > 1)
            {
                _checkBuildingTimer = 0;

                var wp = MovementController.GetNearPoint(GetPosition());
                if (wp != null && !string.IsNullOrEmpty(wp.building))
                {
                    var b = GameController.Instance.Locations.GetBuildingByName(wp.building);
                    if (!_ignoreBuildings && b != null && b.Customizing)
                    {
                        Vector3 currentPos = GetPosition();
                        Vector3 nearPoint = currentPos;
                        // Squared distances pick the same nearest point without square roots. If
                        // the building has no near points, the target stays at the current
                        // position.
                        float minDist = float.PositiveInfinity;
                        for (int i = 0; i < b.Object.nearPoints.Length; i++)
                        {
                            var p = b.Object.nearPoints[i].position;
                            float sqrDist = (currentPos - p).sqrMagnitude;
                            if (sqrDist < minDist)
                            {
                                minDist = sqrDist;
                                nearPoint = p;
                            }
                        }
                        // The coroutine sets _ignoreBuildings before its first yield, so later
                        // checks skip this while the walk is under way.
                        StartCoroutine(GoAwayCustomizingBuilding(nearPoint));
                    }
                }
            }
        }


        /// <summary>
        /// True while the character walks away from a customizing building. It turns off both the
        /// path scan and the periodic check.
        /// </summary>
        private bool _ignoreBuildings;
        System.Collections.IEnumerator GoAwayCustomizingBuilding(Vector3 nearPoint)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode2)
            {
                Debug.Log("GoAway start");
            }

            MovementController.Stop();
            CharacterAI.Finish();
            _ignoreBuildings = true;
            // IsMoving may not be true straight after MoveToTarget. Without waiting for movement
            // to start, WaitWhile could end at once and the character would be released too early.
            MovementController.MoveToTarget(nearPoint, MovementController.moveSpeed, -1, false);
            if (!MovementController.IsMoving)
            {
                yield return new WaitUntil(() =>
                {
                    return MovementController.IsMoving;
                });
            }

            yield return new WaitWhile(() =>
            {
                return MovementController.IsMoving;
            });

            // Building checks resume, and the AI restarts with the queue that Finish emptied, so
            // its next stage is taken from the available actions.
            _ignoreBuildings = false;
            CharacterAI.StartIdle();

            if (ResourceManager.GetGeneralSettings().DebugMode2)
            {
                Debug.Log("GoAway end");
            }
        }

        #endregion


    }
}
