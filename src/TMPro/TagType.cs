/*
 * Tag value kinds with power-of-two values 0, 1, 2 and 4: none, numeric, string and color.
 */
namespace TMPro
{
	public enum TagType { None = 0x0, NumericalValue = 0x1, StringValue = 0x2, ColorValue = 0x4 }
}
