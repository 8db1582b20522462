/*
 * AdditionalItem subclass that adds no members of its own.
 */
namespace Match3Engine.FUE
{
    public class AdditionalHandItem : AdditionalItem
    {
        
    }
}
