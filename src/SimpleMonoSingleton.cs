/*
 * Generic lazy singleton for MonoBehaviours. The first access to Instance creates a GameObject
 * named after T with a T component, and later accesses return that component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SimpleMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance = null;

    public static T Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }

            var go = new GameObject(typeof(T).Name);

            var component = go.AddComponent<T>();
            _instance = component;

            return component;
        }
    }
}
