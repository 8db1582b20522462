// Part of the engine stand-in (no Unity type): reads the project's plain asset files for Resources
// and asset bundles. `folder` is an absolute folder (Host.AssetsPath + "/Resources", or
// Host.AssetsPath + "/AssetBundles/<name>"); `path` has no extension, '/' separated.
//
// Data-file formats (<folder>/<path>.<ext>):
//  * <path>.txt / .xml / .bytes / .csv / .json asked for as a TextAsset: a TextAsset with the file's
//    text and bytes, named after the file.
//  * <path>.json, a ScriptableObject or any other Object with a parameterless constructor:
//      { "$type": "ClassName", "someField": 1, "list": [ ... ], "nested": { ...fields... },
//        "icon": { "$asset": "Sprites/icon" } }
//    Keys name the serialized fields (public or [SerializeField], Unity's rules); missing ones keep
//    their defaults. "$type" (class name or full name) is needed only when the caller's type is not
//    the concrete class. Enums: number or name. A reference to another asset of the same folder:
//    { "$asset": "<path>" } (a prefab path gives its root GameObject, or the root's component of the
//    field's type). A ScriptableObject held in the same file (a sub-asset, such as a cutscene's
//    stages and actions): { "$type": "ClassName", ...its fields }. Loading calls the
//    ScriptableObject's Awake and OnEnable.
//  * <path>.json holding a prefab:
//      { "$prefab": [
//          { "name": "Window", "active": true, "tag": "Untagged", "layer": 5,
//            "transform": { "localPosition": {"x":0,"y":0,"z":0}, "localEulerAngles": {...},
//                           "localScale": {...}, "rect": true, "anchorMin": {"x":0,"y":0},
//                           "anchorMax": {...}, "pivot": {...}, "sizeDelta": {...}, "anchoredPosition": {...} },
//            "components": [ { "$type": "UIWindow", "enabled": true, "title": { "$ref": 1 } } ] },
//          { "name": "Title", "parent": 0, "components": [ { "$type": "TextMeshProUGUI" } ] } ] }
//    A component's keys are its serialized fields as for a ScriptableObject; the engine's own
//    components (Image, CanvasGroup, SpriteRenderer, ...) take their field names (m_Color,
//    m_Sprite, ...) or the names of their auto-properties (alpha, sprite, ...).
//    Components that a listed one requires ([RequireComponent]) are added when not listed.
//    Objects in list order, the first is the root; "parent" is an earlier object's index. A
//    reference inside the prefab: { "$ref": <index> }, which gives that GameObject, its Transform,
//    or its first component of the field's type; { "$ref": <index>, "$type": "ClassName" } gives
//    that object's component of the named class. A prefab asset never runs messages; Instantiate
//    gives a live copy.
//  * A UnityEvent field (a Button's m_OnClick, a Toggle's or Slider's onValueChanged, a game class's
//    own UnityEvent) in a prefab or asset file: its inspector wiring, the persistent calls that Invoke
//    calls before the runtime listeners (Instantiate copies them, targets remapped):
//      "m_OnClick": { "m_PersistentCalls": [ { "m_Target": { "$ref": 0, "$type": "UIGameWindow" },
//                                              "m_MethodName": "OnHeartsButtonClick" } ] }
//    "m_Mode" says what the method gets: "EventDefined" (the default: the event's own arguments,
//    none for a plain UnityEvent), "Void" (nothing), or the one stored argument, "Int", "Float",
//    "String", "Bool" or "Object", in "m_IntArgument", "m_FloatArgument", "m_StringArgument",
//    "m_BoolArgument" or "m_ObjectArgument" (a $ref or $asset).
//  * Any other <path>.<ext> (png, wav, anim, ...): a blank placeholder of the asked type (Sprite,
//    Texture2D, AudioClip, ...), named after the file.
// Returns null where Unity would (no file, or an asset not of the asked type). An asset is loaded once
// and handed out again on the next Load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class AssetFiles
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExt = { ".txt", ".xml", ".bytes", ".csv", ".json", ".html", ".htm", ".yaml", ".fnt" };

        public static Object Load(string folder, string path, Type type)
        {
            type ??= typeof(Object);
            var dir = Path.GetDirectoryName(Path.Combine(folder, path));
            var stem = Path.GetFileName(path);
            if (stem.Length == 0 || !Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir, stem + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta")).OrderBy(f => f).ToList();
            foreach (var file in files)
            {
                var asset = LoadFile(folder, file, type);
                if (asset != null) return asset;
            }
            return null;
        }

        public static Object[] LoadAll(string folder, string path, Type type)
        {
            type ??= typeof(Object);
            var dir = Path.Combine(folder, path);
            if (!Directory.Exists(dir)) { var one = Load(folder, path, type); return one == null ? new Object[0] : new[] { one }; }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
                .Select(f => LoadFile(folder, f, type)).Where(o => o != null).Distinct().ToArray();
        }

        static Object LoadFile(string folder, string file, Type type)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            var key = file + "|" + (type == typeof(TextAsset) || !(ext == ".json") ? type.FullName : "");
            if (!cache.TryGetValue(key, out var asset) || !asset)
            {
                asset = Read(folder, file, ext, type);
                if (asset == null) return null;
                cache[key] = asset;
            }
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static Object Read(string folder, string file, string ext, Type type)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            if (typeof(TextAsset).IsAssignableFrom(type) && textExt.Contains(ext)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
            if (ext == ".json")
            {
                var text = File.ReadAllText(file);
                JObject j;
                try { j = JObject.Parse(text); } catch (Exception) { j = null; }
                if (j?["$prefab"] is JArray list) return ReadPrefab(folder, list, name);
                var t = j?["$type"] != null ? Serializer.FindType((string)j["$type"]) : type;
                if (j == null || t == null || t.IsAbstract || t == typeof(Object))
                    return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllBytes(file)) { name = name } : null;
                if (!type.IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(type)) return null;
                var obj = (Object)Serializer.Create(t);
                obj.name = name;
                Serializer.FromJson(j, obj, (tok, ft) => Resolve(folder, tok, ft, null));
                return obj is ScriptableObject so ? ScriptableObject.Wake(so) : obj;
            }
            if (type == typeof(Object))
            {
                if (textExt.Contains(ext)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
                type = typeof(Object).Assembly.GetType(ext == ".png" || ext == ".jpg" ? "UnityEngine.Texture2D" : ext == ".wav" || ext == ".ogg" || ext == ".mp3" ? "UnityEngine.AudioClip" : "");
                if (type == null) return null;
            }
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            var blank = (Object)Serializer.Create(type);
            blank.name = name;
            return blank;
        }

        static GameObject ReadPrefab(string folder, JArray list, string name)
        {
            var objects = new List<GameObject>();
            var fills = new List<(JObject, Component)>();
            foreach (JObject e in list)
            {
                var go = new GameObject((string)e["name"] ?? name, false);
                go.activeSelfFlag = (bool?)e["active"] ?? true;
                go.tag = (string)e["tag"] ?? "Untagged";
                go.layer = (int?)e["layer"] ?? 0;
                if (e["parent"] != null) go.transform.SetParentRaw(objects[(int)e["parent"]].transform);
                if (e["transform"] is JObject t)
                {
                    var tr = t["rect"] != null || t["sizeDelta"] != null || t["anchorMin"] != null ? go.UseRectTransform() : go.transform;
                    Vector3 V3(string k, Vector3 d) => t[k] == null ? d : (Vector3)Serializer.ReadValue(t[k], typeof(Vector3), null, null);
                    Vector2 V2(string k, Vector2 d) => t[k] == null ? d : (Vector2)Serializer.ReadValue(t[k], typeof(Vector2), null, null);
                    tr.localPosition = V3("localPosition", tr.localPosition);
                    tr.localScale = V3("localScale", tr.localScale);
                    if (t["localEulerAngles"] != null) tr.localEulerAngles = V3("localEulerAngles", default);
                    if (tr is RectTransform rt)
                    {
                        rt.anchorMin = V2("anchorMin", rt.anchorMin); rt.anchorMax = V2("anchorMax", rt.anchorMax);
                        rt.pivot = V2("pivot", rt.pivot); rt.sizeDelta = V2("sizeDelta", rt.sizeDelta);
                        if (t["anchoredPosition"] != null) rt.anchoredPosition = V2("anchoredPosition", default);
                    }
                }
                foreach (JObject c in (e["components"] as JArray ?? new JArray()))
                {
                    var type = Serializer.FindType((string)c["$type"]);
                    if (type == null) { Debug.LogError("Prefab " + name + ": no type " + c["$type"]); continue; }
                    if (type == typeof(RectTransform)) { go.UseRectTransform(); continue; }
                    var comp = (Component)Serializer.Create(type);
                    comp.gameObject = go;
                    if (comp is Behaviour b) b.enabledFlag = (bool?)c["enabled"] ?? true;
                    go.components.Add(comp);
                    fills.Add((c, comp));
                }
                foreach (var comp in go.components.ToArray())
                    foreach (RequireComponent rc in comp.GetType().GetCustomAttributes(typeof(RequireComponent), true))
                        foreach (var need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                            if (need != null && go.GetComponent(need) == null) go.AddComponent(need);
                objects.Add(go);
            }
            foreach (var (j, comp) in fills) Serializer.FromJson(j, comp, (tok, ft) => Resolve(folder, tok, ft, objects));
            objects[0].name = name;
            return objects[0];
        }

        static Object Resolve(string folder, JToken tok, Type type, List<GameObject> objects)
        {
            if (!(tok is JObject j)) return null;
            if (j["$ref"] != null && objects != null)
            {
                var go = objects[(int)j["$ref"]];
                if (j["$type"] != null) return go.GetComponent(Serializer.FindType((string)j["$type"]));
                return type.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(type);
            }
            if (j["$asset"] != null) return Load(folder, (string)j["$asset"], type);
            var sub = j["$type"] != null ? Serializer.FindType((string)j["$type"]) : null;
            if (sub == null || !typeof(ScriptableObject).IsAssignableFrom(sub) || !type.IsAssignableFrom(sub)) return null;
            var so = (ScriptableObject)Serializer.Create(sub);
            so.name = sub.Name;
            Serializer.FromJson(j, so, (t, ft) => Resolve(folder, t, ft, objects));
            return ScriptableObject.Wake(so);
        }
    }
}
