/// <summary>
/// Size in pixels of a historical photo fragment.
/// </summary>
public struct FragmentSize
{
    public int Width;
    public int Height;
}
