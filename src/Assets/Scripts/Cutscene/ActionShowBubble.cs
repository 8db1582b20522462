using CharacterSystem;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Shows the speech bubble over a character with a text (or icons). With a duration the bubble
    /// hides again after it; without one it stays until the dialogue hides it.
    /// </summary>
    internal class ActionShowBubble : ActionBase
    {
        public string CharacterName;
        public string Text;
        public float Duration;

        private UIDialogueBubble _bubble;
        private float _endTime;

        public override void Start()
        {
            base.Start();
            BaseCharacter character = FindCharacter(ref CharacterName);
            if (character == null || Duration <= 0)
                Finish();
            if (character == null)
                return;
            _bubble = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").dialogueBubble;
            _bubble.Show(character, Text);
            _endTime = UnityEngine.Time.time + Duration;
        }

        public override void Update()
        {
            if (UnityEngine.Time.time < _endTime)
                return;
            _bubble.Hide();
            Finish();
        }
    }
}
