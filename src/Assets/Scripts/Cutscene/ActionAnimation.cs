using CharacterSystem;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Plays an animation of a character (or of one of its child objects) and finishes when the
    /// animation has ended; a looped one finishes at once and keeps playing.
    /// </summary>
    internal class ActionAnimation : ActionBase
    {
        public string CharacterName;
        public string Animation;
        public float Time;
        public int Count;
        public bool Loop;
        public string ObjectName;

        private BaseCharacter _character;

        public override void Start()
        {
            base.Start();
            _character = FindCharacter(ref CharacterName);
            if (_character == null)
            {
                Finish();
                return;
            }
            _character.AnimController.PlayAnimation(Animation, Time, Count, Loop, ObjectName);
            if (Loop)
                Finish();
        }

        public override void Update()
        {
            if (_character == null || _character.AnimController.isSetAnimationEnd)
                Finish();
        }
    }
}
