/*
 * Adds nothing; all behaviour comes from LevelMiniLogic.
 */
using Match3Level;

namespace Match3Engine
{
    public class JuiceMiniLogic : LevelMiniLogic
    {
    }
}
