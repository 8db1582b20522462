/// <summary>
/// Lazily builds a shared instance the first time Instance is read; its constructor creates the
/// LocalStorage and, when the general settings flag ClearIosKeychain is set, immediately calls
/// ClearKeyChain on it.
/// </summary>
public class GlobalStorageController
{
    private static GlobalStorageController _instance;

    public GlobalStorageController ()
    {
        LocalStorage = new LocalStorage ();
        if (ResourceManager.GetGeneralSettings ().ClearIosKeychain) {
            LocalStorage.ClearKeyChain ();
        }
    }

    public static GlobalStorageController Instance {
        get {
            if (_instance == null) {
                _instance = new GlobalStorageController ();
            }
            return _instance;
        }
    }

    public LocalStorage LocalStorage { get; private set; }
}
