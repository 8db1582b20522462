using UnityEngine;

/// <summary>
/// A settings asset of which the game has one, found in Resources under the type's name. Without
/// that asset an empty instance stands in, so callers always get an object.
/// </summary>
public abstract class SingleScriptableObject<T> : ScriptableObject where T : SingleScriptableObject<T>
{
    private static T _asset;

    public static T Asset
    {
        get
        {
            if (_asset == null)
            {
                _asset = ResourceManager.GetResource<T>(typeof(T).Name);
                if (_asset == null)
                    _asset = CreateInstance<T>();
            }
            return _asset;
        }
    }
}
