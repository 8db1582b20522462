// Stand-in for UnityEngine.ScriptableObject: a data object (settings assets load from Resources JSON
// files, see AssetFiles); CreateInstance calls Awake and OnEnable as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> live = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in a.GetTypes())
                    if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
            return null;
        }
        public static ScriptableObject CreateInstance(Type type) => Wake((ScriptableObject)Serializer.Create(type));

        // Registers a new instance and calls its Awake and OnEnable (after its fields are filled, for a loaded asset).
        internal static ScriptableObject Wake(ScriptableObject so)
        {
            live.Add(so);
            so.Message("Awake");
            so.Message("OnEnable");
            return so;
        }
        internal void Message(string name) => Messages.Call(this, name);
    }
}
