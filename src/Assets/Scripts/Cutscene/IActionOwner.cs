namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Whoever runs a stage (the cutscene manager or a character's AI); a step with no character
    /// name asks its owner for one.
    /// </summary>
    public interface IActionOwner
    {
        bool TryRenameCharacterName(ref string characterName);
    }
}
