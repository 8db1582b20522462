/// <summary>
/// How a value is compared with a threshold in a condition.
/// </summary>
public enum ComparerType
{
    Less,
    LessEqual,
    Equal,
    GreaterEqual,
    Greater
}
