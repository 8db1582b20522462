/// <summary>
/// Holds category, mask and group integers, defaulting to 1, 0xFFFF and 0; Clone makes a separate
/// copy and Assign copies another filter's three values in.
/// </summary>
public class Filter
{
  public int CategoryBits = 1;
  public int MaskBits = 0xFFFF;
  public int GroupIndex = 0;

  public Filter Clone()
  {
    Filter f = new Filter();
    f.CategoryBits = this.CategoryBits;
    f.MaskBits = this.MaskBits;
    f.GroupIndex = this.GroupIndex;
    return f;
  }

  public void Assign(Filter filter)
  {
    CategoryBits = filter.CategoryBits;
    MaskBits = filter.MaskBits;
    GroupIndex = filter.GroupIndex;
  }
}
