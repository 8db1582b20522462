/// <summary>
/// Contract for assets that can be checked, preloaded, unloaded, stored and restored.
/// </summary>
public interface IPreloadable
{
	bool CanLoad();
	
	bool IsLoaded();

	bool Preload(bool restore);

	void Unload();

	void Store();

	void Restore();
}
