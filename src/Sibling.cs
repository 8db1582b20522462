/// <summary>
/// Choice of placing an object first or last among its siblings.
/// </summary>
public enum Sibling
{
	SetAsFirstSibling,
	SetAsLastSibling
}
