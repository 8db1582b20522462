namespace TMPro
{
	/// <summary>
	/// Define the sort order of the geometry.
	/// </summary>
	public enum VertexSortingOrder { Normal = 0, Reverse = 1 }
}
