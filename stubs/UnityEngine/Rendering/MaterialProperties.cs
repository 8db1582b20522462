// Stand-in helper (no Unity counterpart): the named values kept by Material and
// MaterialPropertyBlock, keyed by Shader.PropertyToID.
using System.Collections.Generic;

namespace UnityEngine
{
    internal class MaterialProperties
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void Set(int id, object value) { values[id] = value; }
        public T Get<T>(int id) { object v; return values.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
        public bool Has(int id) { return values.ContainsKey(id); }
        public void CopyFrom(MaterialProperties other) { foreach (var kv in other.values) values[kv.Key] = kv.Value; }
        public void Clear() { values.Clear(); }
    }
}
