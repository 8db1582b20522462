// Stand-in for spine-unity's SkeletonAnimation (Spine.Unity): a SkeletonRenderer with an AnimationState
// that its Update moves by Time.deltaTime times timeScale. AnimationName reads or sets track 0 (set
// before the state exists, it is played when Initialize builds the state, with `loop`).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        [System.NonSerialized] public Spine.AnimationState state;
        [SerializeField] protected string _animationName;
        public bool loop;
        public float timeScale = 1f;

        public Spine.AnimationState AnimationState { get { Initialize(false); return state; } }

        public string AnimationName
        {
            get
            {
                if (!valid) return _animationName;
                var entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                _animationName = value;
                if (!valid) return;
                var entry = state.GetCurrent(0);
                if (entry != null && entry.Animation.Name == value && entry.loop == loop) return;
                if (string.IsNullOrEmpty(value)) return;
                state.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = new Spine.AnimationState(skeleton.Data);
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }

        public virtual void Update() { Update(Time.deltaTime); }

        public virtual void Update(float deltaTime)
        {
            if (!valid || state == null) return;
            state.Update(deltaTime * timeScale);
        }
    }
}
