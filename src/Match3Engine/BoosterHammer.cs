/*
 * Adds nothing to BoosterBase; applying it runs the base's empty routine.
 */
namespace Match3Engine
{
    public class BoosterHammer : BoosterBase
    {
    }

}
