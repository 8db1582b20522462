// Stand-in for spine-unity's SkeletonGraphic (Spine.Unity): the UI skeleton, a MaskableGraphic with a
// Skeleton (from skeletonDataAsset, with initialSkinName) and an AnimationState that plays
// startingAnimation from Initialize and moves in Update by Time.deltaTime times timeScale.
// OverrideTexture replaces the texture mainTexture reports; nothing is drawn.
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

        private Texture overrideTexture;
        private Skeleton skeleton;
        private Spine.AnimationState state;

        private bool IsValid { get { return skeleton != null; } }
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

        public virtual void Update() { Update(Time.deltaTime); }

        public virtual void Update(float deltaTime)
        {
            if (!IsValid) return;
            state.Update(deltaTime * timeScale);
        }
    }
}
