// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag == value) return; enabledFlag = value; if (this is MonoBehaviour mb) mb.Refresh(); }
        }
        public bool isActiveAndEnabled => enabledFlag && go != null && go.inScene && go.activeInHierarchy;
    }
}
