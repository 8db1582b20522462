/// <summary>
/// Contract for pooled objects, with pool setup and a Reset.
/// </summary>
public interface IPoolableObject
{
	void Reset();

	void InitPool();
}
