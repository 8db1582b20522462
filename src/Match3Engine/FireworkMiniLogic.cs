namespace Match3Engine
{
    /// <summary>
    /// Fireworks (chip 11) of a level: they are placed by the level file and fire at the goals'
    /// targets when matched, so the logic itself only keeps the level playing.
    /// </summary>
    public class FireworkMiniLogic : LevelMiniLogic
    {
        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            _complete = true;
        }
    }
}
