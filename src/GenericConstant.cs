/// <summary>
/// Key/value holder that FloatConstant and StringConstant extend with defaults.
/// </summary>
public class GenericConstant<T> {
	public string key;
	public T value;
}
