/*
 * Character identifiers, with None at zero and an explicit value for each name.
 */
namespace CharacterSystem
{
	public enum CharactersName
	{
		None 			= 0,
		Alice 			= 1,
		Cat 			= 2,
	}
}
