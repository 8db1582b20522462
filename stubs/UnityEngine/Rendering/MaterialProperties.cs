// Stand-in helper (no Unity counterpart): the named values kept by Material and
// MaterialPropertyBlock.
using System.Collections.Generic;

namespace UnityEngine
{
    internal class MaterialProperties
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Set(string name, object value) { values[name] = value; }
        public T Get<T>(string name) { object v; return values.TryGetValue(name, out v) && v is T ? (T)v : default(T); }
        public void CopyFrom(MaterialProperties other) { foreach (var kv in other.values) values[kv.Key] = kv.Value; }
        public void Clear() { values.Clear(); }
    }
}
