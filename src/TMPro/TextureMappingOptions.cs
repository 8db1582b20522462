/*
 * How a texture maps over text: per character, line or paragraph, or by matching aspect.
 */
namespace TMPro
{
	public enum TextureMappingOptions { Character, Line, Paragraph, MatchAspect }
}
