using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// The puzzle's prefabs by name (Resources/Match3/Items/name): GetItem makes a copy at a place.
    /// A missing prefab for a component kind gives a new object carrying that component, so a
    /// plain slot or mark needs no prefab.
    /// </summary>
    public class ContentAssistant : MonoBehaviour
    {
        public const string ItemsPath = "Match3/Items/";

        public static ContentAssistant main;

        private void Awake()
        {
            main = this;
        }

        public GameObject GetItem(string key)
        {
            return GetItem(key, Vector3.zero, Quaternion.identity);
        }

        public GameObject GetItem(string key, Vector3 position)
        {
            return GetItem(key, position, Quaternion.identity);
        }

        public GameObject GetItem(string key, Vector3 position, Quaternion rotation)
        {
            var prefab = Resources.Load<GameObject>(ItemsPath + key);
            GameObject go;
            if (prefab)
            {
                go = Instantiate(prefab, position, rotation);
            }
            else
            {
                // Without art the item is a bare object; a puzzle component named like the item
                // (Lock, Wall, Portal, ...) is added so the field still works.
                go = new GameObject(key);
                var type = System.Type.GetType("Match3Engine." + key);
                if (type != null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                    go.AddComponent(type);
            }
            go.name = key;
            go.transform.position = position;
            go.transform.rotation = rotation;
            return go;
        }

        public T GetItem<T>(string key) where T : Component
        {
            return GetItem<T>(key, Vector3.zero);
        }

        public T GetItem<T>(string key, Vector3 position) where T : Component
        {
            var go = GetItem(key, position);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
    }
}
