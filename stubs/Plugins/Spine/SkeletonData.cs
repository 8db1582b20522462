// Stand-in for spine-csharp's SkeletonData (Spine): the animations of a skeleton. Read from the Spine
// JSON export that a SkeletonDataAsset holds: an animation lasts until the last "time" found in it.
// Without an export (or with a binary one) every animation name is known and lasts PlainDuration.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Spine
{
    public class SkeletonData
    {
        internal const float PlainDuration = 1f;
        private readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        private readonly bool plain;

        internal SkeletonData(string json)
        {
            plain = true;
            if (string.IsNullOrEmpty(json)) return;
            try
            {
                using (var doc = JsonDocument.Parse(json))
                {
                    plain = false;
                    JsonElement all;
                    if (!doc.RootElement.TryGetProperty("animations", out all) || all.ValueKind != JsonValueKind.Object) return;
                    foreach (var a in all.EnumerateObject()) animations[a.Name] = new Animation(a.Name, MaxTime(a.Value));
                }
            }
            catch (JsonException) { plain = true; }
        }

        private static float MaxTime(JsonElement e)
        {
            float max = 0;
            if (e.ValueKind == JsonValueKind.Object)
                foreach (var p in e.EnumerateObject())
                    max = Math.Max(max, p.Name == "time" && p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetSingle() : MaxTime(p.Value));
            else if (e.ValueKind == JsonValueKind.Array)
                foreach (var x in e.EnumerateArray()) max = Math.Max(max, MaxTime(x));
            return max;
        }

        // As spine-csharp: null for a name the data lacks.
        internal Animation FindAnimation(string name)
        {
            Animation a;
            if (name == null) return null;
            if (animations.TryGetValue(name, out a)) return a;
            return plain ? (animations[name] = new Animation(name, PlainDuration)) : null;
        }
    }
}
