// Stand-in for spine-unity's SkeletonGraphic (Spine.Unity): the UI skeleton, a MaskableGraphic with a
// Skeleton (from skeletonDataAsset, with initialSkinName) and an AnimationState that plays
// startingAnimation from Initialize and moves in Update by Time.deltaTime (unscaled if unscaledTime)
// times timeScale. OverrideTexture replaces the texture mainTexture reports; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        public bool freeze;
        public bool unscaledTime;

        private Texture overrideTexture;
        private Skeleton skeleton;
        private Spine.AnimationState state;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }
        public bool IsValid { get { return skeleton != null; } }
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        public Spine.AnimationState AnimationState { get { Initialize(false); return state; } }

        public Texture OverrideTexture
        {
            get { return overrideTexture; }
            set { overrideTexture = value; SetMaterialDirty(); }
        }

        public override Texture mainTexture { get { return overrideTexture; } }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite) return;
            skeleton = SkeletonRenderer.Build(skeletonDataAsset, initialSkinName);
            state = new Spine.AnimationState(skeleton.Data);
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }

        public virtual void Update() { Update(unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime); }

        public virtual void Update(float deltaTime)
        {
            if (!IsValid || freeze) return;
            state.Update(deltaTime * timeScale);
        }
    }
}
