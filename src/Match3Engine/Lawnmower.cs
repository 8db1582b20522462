/*
 * A block whose bottle counter is filled by a collecting task. Once the counter reaches
 * activateCount, it drives across the board in one direction, exploding chips until it reaches the
 * field edge or a block or obstacle, and then destroys itself. Initialize waits for session start,
 * where CreateTask registers a TargetHiddenTask for targetColor with the session logic. Task
 * updates set Bottle, and task completion calls Activate. While the block exists, its slot has
 * gravity switched off.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class Lawnmower : Block
    {
        public MoveDirection direction;
        public float speed = 10.0f;
        public int targetColor;
        public int activateCount;

        private bool _activated;
        private int _bottleCount;
        private TargetHiddenTask _activateTask;

        public int Bottle
        {
            set
            {
                // Negative values are ignored and keep the previous count.
                if (0 <= value)
                {
                    _bottleCount = value;
                    UpdateBottle();
                }
            }
            get { return _bottleCount; }
        }

        void Awake()
        {
            _activated = false;
            _bottleCount = 0;
            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            // Restores the gravity that Initialize turned off and unhooks the session and task
            // callbacks so none reach a destroyed object.
            slot.gravity = true;
            FieldAssistant.main.RemoveCachedItem(this);
            SessionAssistant.OnSessionStart -= CreateTask;
            if (null != _activateTask)
            {
                _activateTask.Dispose();
                _activateTask = null;
            }
        }

        public override void Initialize()
        {
            slot.gravity = false;
            eventCountBorn = SessionAssistant.EventCount;
            SessionAssistant.OnSessionStart += CreateTask;
        }

        void CreateTask()
        {
            // Unsubscribes itself first, so later session starts create no further task.
            SessionAssistant.OnSessionStart -= CreateTask;

            var logic = SessionAssistant.logic;
            // With no session logic, no task is created and nothing feeds Bottle from collecting.
            if(null != logic)
            {
                _activateTask = new TargetHiddenTask(targetColor, activateCount);
                _activateTask.target = this.gameObject.GetComponent<Transform>();
                _activateTask.OnUpdate += OnTaskUpdate;
                _activateTask.OnComplete += OnTaskComplete;
                logic.AddTask(_activateTask);
            }
        }

        public void Activate()
        {
            // Requires the bottle count to have reached activateCount, e.g. activateCount 5 needs
            // Bottle 5 or more. After the first run, _activated blocks any repeat.
            if (activateCount <= this.Bottle && false == _activated)
            {
                _activated = !_activated;
                if(ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.Log("Activate!");
                StartCoroutine(DestroyLine());
            }
        }

        public override void TryCrush()
        {
        }

        private void UpdateBottle()
        {
            if(ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogFormat("UpdateBottle {0}", _bottleCount);
        }

        void OnTaskComplete(CollectingTask controlTask)
        {
            Activate();
        }

        void OnTaskUpdate(CollectingTask controlTask)
        {
            this.Bottle = controlTask.Collected;
        }

        IEnumerator DestroyLine()
        {
            // The animate counter stays raised for the whole drive and is lowered after the
            // destroy call.
            SessionAssistant.Instance.animate++;
            Slot target = GetNextSlot(slot, direction);
            // Stops at the field edge (null neighbour) or before a slot holding a block or
            // obstacle; such slots are never entered.
            while (null != target && null == target.GetBlock() && null == target.GetObstacle())
            {
                // Each step waits until the mower reaches the slot centre before exploding the
                // chip there.
                yield return MoveTo(target.transform.position);
                var targetChip = target.GetChip();
                if (null != targetChip)
                {
                    if(ResourceManager.GetGeneralSettings().DebugMode)
                        Debug.LogFormat("Destroy {0}", targetChip.name);
                    targetChip.ProcessExplodeIn();
                }
                target = GetNextSlot(target, direction);
            }
            RemoveTask();
            Destroy(this.gameObject);
            SessionAssistant.Instance.animate--;
            yield return null;
        }

        void RemoveTask()
        {
            var logic = SessionAssistant.logic;
            if (null != logic)
            {
                logic.RemoveTask(_activateTask);
            }
        }

        IEnumerator MoveTo(Vector3 position)
        {
            while (transform.position != position)
            {
                // Moves at most speed * deltaTime units per frame, so speed 10 at 60 fps covers
                // about 0.167 units a frame. MoveTowards lands exactly on the target, which ends
                // the loop.
                transform.position = Vector3.MoveTowards(transform.position, position, (speed*Time.deltaTime));
                yield return new WaitForEndOfFrame();
            }
        }

        Slot GetNextSlot(Slot currSlot, MoveDirection dir)
        {
            Slot ret = null;
            // A direction outside the four cases returns null, which DestroyLine treats as the
            // field edge.
            switch (dir)
            {
                case MoveDirection.Up: ret = currSlot.topSlot; break;
                case MoveDirection.Down: ret = currSlot.bottomSlot; break;
                case MoveDirection.Left: ret = currSlot.leftSlot; break;
                case MoveDirection.Right: ret = currSlot.rightSlot; break;
            }
            return ret;
        }

        Vector3 GetMoveDirectionVector(MoveDirection dir)
        {
            Vector3 ret;
            switch (dir)
            {
                case MoveDirection.Up: ret = Vector3.up; break;
                case MoveDirection.Down: ret = Vector3.down; break;
                case MoveDirection.Left: ret = Vector3.left; break;
                case MoveDirection.Right: ret = Vector3.right; break;
                default: ret = Vector3.zero; break;
            }            
            return ret;
        }

        /// <summary>
        /// Member order gives Down 0, Up 1, Left 2, Right 3.
        /// </summary>
        public enum MoveDirection
        {
            Down,
            Up,
            Left,
            Right
        }
    }
}
