// Stand-in for UnityEngine.AnimationEvent: the parameters an animation event passes to its handler.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
    }
}
