// Stand-in for spine-csharp's Animation (Spine): an animation's name and duration in seconds (no
// timeline is applied to any bone).
namespace Spine
{
    public class Animation
    {
        internal Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; private set; }
    }
}
