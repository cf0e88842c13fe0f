/*
 * Stand-in for Unity's asset side: Resources.Load of JSON prefabs (format in the README),
 * Instantiate's copy rules, blank placeholder art, PlayerPrefs in a JSON file and JsonUtility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    internal static class Assets
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static readonly Dictionary<(Type, string), Object> s_Placeholders = new Dictionary<(Type, string), Object>();

        /// <summary>Public fields only, as Unity's serializer sees them.</summary>
        static JsonSerializerOptions Options(bool enumNames)
        {
            var o = new JsonSerializerOptions
            {
                IncludeFields = true,
                TypeInfoResolver = new DefaultJsonTypeInfoResolver
                {
                    Modifiers =
                    {
                        ti =>
                        {
                            if (ti.Kind != JsonTypeInfoKind.Object) return;
                            for (int i = ti.Properties.Count - 1; i >= 0; i--)
                                if (!(ti.Properties[i].AttributeProvider is FieldInfo f) || f.IsDefined(typeof(NonSerializedAttribute)))
                                    ti.Properties.RemoveAt(i);
                        }
                    }
                }
            };
            if (enumNames) o.Converters.Add(new JsonStringEnumConverter());
            return o;
        }
        static readonly JsonSerializerOptions s_PrefabOptions = Options(true);
        /// <summary>Fields only, enums as numbers: JsonUtility's and PlayerPrefs' file format.</summary>
        internal static readonly JsonSerializerOptions FieldOptions = Options(false);

        /// <summary>
        /// Each asset name in a prefab gives one blank object per type and name, cached and shared,
        /// so two references with the same name get the same instance. Unity loads the real asset
        /// here.
        /// </summary>
        internal static Object Placeholder(Type type, string name)
        {
            Object o;
            if (!s_Placeholders.TryGetValue((type, name), out o))
            {
                o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                s_Placeholders[(type, name)] = o;
            }
            return o;
        }

        // ---- prefabs ----

        internal static Object LoadFile(string path, Type type)
        {
            string file = Path.Combine(Engine.ResourcesPath, path + ".json");
            if (!File.Exists(file)) return null;
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                    return (Object)Convert(doc.RootElement, type, null);
                var pending = new List<KeyValuePair<object, JsonElement>>();
                var root = Build(doc.RootElement, null, pending);
                foreach (var p in pending) Apply(p.Key, p.Value, root.transform);
                return type == typeof(GameObject) || type == typeof(Object) ? root : (Object)root.GetComponent(type);
            }
        }

        static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<object, JsonElement>> pending)
        {
            JsonElement v;
            var go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", true);
            if (e.TryGetProperty("active", out v)) go.m_Active = v.GetBoolean();
            if (e.TryGetProperty("layer", out v))
                go.layer = v.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(v.GetString()) : v.GetInt32();
            if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
            if (e.TryGetProperty("components", out v))
                foreach (var spec in v.EnumerateArray())
                {
                    var type = FindType(spec.GetProperty("type").GetString());
                    Component c = typeof(Transform).IsAssignableFrom(type) ? go.transform : (Component)Activator.CreateInstance(type, true);
                    if (c != go.transform) go.Attach(c);
                    pending.Add(new KeyValuePair<object, JsonElement>(c, spec));
                }
            if (e.TryGetProperty("children", out v))
                foreach (var child in v.EnumerateArray()) Build(child, go.transform, pending);
            return go;
        }

        static Type FindType(string name)
        {
            Type t;
            if (!s_Types.TryGetValue(name, out t))
            {
                t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                    .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
                if (t == null) throw new InvalidDataException("Unknown component type in prefab: " + name);
                s_Types[name] = t;
            }
            return t;
        }

        static void Apply(object target, JsonElement spec, Transform root)
        {
            foreach (var p in spec.EnumerateObject())
            {
                if (p.Name == "type") continue;
                MemberInfo member = null;
                for (var t = target.GetType(); t != null && member == null; t = t.BaseType)
                    member = (MemberInfo)t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        ?? t.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (member is FieldInfo f) f.SetValue(target, Convert(p.Value, f.FieldType, root));
                else if (member is PropertyInfo pi && pi.CanWrite) pi.SetValue(target, Convert(p.Value, pi.PropertyType, root));
                else throw new InvalidDataException("No field " + p.Name + " on " + target.GetType().Name);
            }
        }

        static object Convert(JsonElement e, Type t, Transform root)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || (t.IsInterface && e.ValueKind == JsonValueKind.String))
            {
                string path = e.GetString();
                var tr = path == "" || path == "." ? root : root.Find(path);
                if (tr == null) throw new InvalidDataException("No object at " + path + " in prefab " + root.name);
                if (t == typeof(GameObject)) return tr.gameObject;
                var c = tr.GetComponent(t);
                if (c == null) throw new InvalidDataException("No " + t.Name + " at " + path + " in prefab " + root.name);
                return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                var so = ScriptableObject.CreateInstance(t);
                Apply(so, e, root);
                return so;
            }
            if (typeof(Object).IsAssignableFrom(t)) return Placeholder(t, e.GetString());
            if (t.IsArray)
            {
                var items = e.EnumerateArray().ToList();
                var arr = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(Convert(items[i], t.GetElementType(), root), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in e.EnumerateArray()) list.Add(Convert(item, t.GetGenericArguments()[0], root));
                return list;
            }
            return JsonSerializer.Deserialize(e.GetRawText(), t, s_PrefabOptions);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // Every plain field is copied, private ones included. Unity clones an asset such
                // as a ScriptableObject through serialization, so its private fields without
                // [SerializeField] come back at their defaults.
                CopyFields(original, copy, new Dictionary<object, object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = Copy(go, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, p.Key.GetType().Assembly == typeof(Object).Assembly);
            root.name = go.name + "(Clone)";
            if (parent != null) { root.transform.m_Parent = parent; parent.m_Children.Add(root.transform); }
            foreach (var t in root.GetComponentsInChildren<Transform>(true)) Engine.Register(t.gameObject);
            if (root.activeInHierarchy) Engine.Activate(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject Copy(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, true) { layer = src.layer, tag = src.tag };
            dst.m_Active = src.m_Active;
            map[src] = dst;
            map[src.transform] = dst.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, dst.transform));
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in src.transform)
            {
                var cc = Copy(child.gameObject, map, pairs);
                cc.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(cc.transform);
            }
            return dst;
        }

        /// <summary>
        /// Copies what Unity serializes: public fields not [NonSerialized] and [SerializeField] ones;
        /// for the engine's own types every plain field. References into the copied tree are remapped.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
        {
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!all && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    object v;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, out v)) f.SetValue(dst, v);
                }
        }

        static bool TryCopy(object value, Type type, Dictionary<object, object> map, out object result)
        {
            result = value;
            if (value == null) return true;
            if (value is Object o) { object m; if (map.TryGetValue(o, out m)) result = m; return true; }
            if (value is Delegate) return false;
            var vt = value.GetType();
            if (vt.IsValueType || value is string) return true;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object item;
                    if (!TryCopy(arr.GetValue(i), vt.GetElementType(), map, out item)) return false;
                    copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (var x in (IList)value)
                {
                    object item;
                    if (!TryCopy(x, vt.GetGenericArguments()[0], map, out item)) return false;
                    copy.Add(item);
                }
                result = copy;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                result = Activator.CreateInstance(vt);
                CopyFields(value, result, map, false);
                return true;
            }
            return false;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        /// <summary>Reads Resources/&lt;path&gt;.json once; the result is an asset and gets no script calls.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object o;
            string key = typeof(T).Name + ":" + path;
            if (!s_Loaded.TryGetValue(key, out o) || o == null)
                s_Loaded[key] = o = Assets.LoadFile(path, typeof(T));
            return o as T;
        }
    }

    public static class PlayerPrefs
    {
        internal static string s_Path;
        static Dictionary<string, string> s_Strings = new Dictionary<string, string>();
        static Dictionary<string, int> s_Ints = new Dictionary<string, int>();
        class Store { public Dictionary<string, string> strings = new Dictionary<string, string>(); public Dictionary<string, int> ints = new Dictionary<string, int>(); }

        internal static void Open(string path)
        {
            s_Path = path;
            var store = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Assets.FieldOptions) : new Store();
            s_Strings = store.strings;
            s_Ints = store.ints;
        }

        /// <summary>
        /// Every SetString or SetInt rewrites the whole file at once. Unity keeps changes in memory
        /// and writes them on PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Write()
        {
            if (s_Path != null)
                File.WriteAllText(s_Path, JsonSerializer.Serialize(new Store { strings = s_Strings, ints = s_Ints }, Assets.FieldOptions));
        }

        public static string GetString(string key, string defaultValue = "") { string v; return s_Strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { s_Strings[key] = value; Write(); }
        public static int GetInt(string key, int defaultValue = 0) { int v; return s_Ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { s_Ints[key] = value; Write(); }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Only public fields are written, because the options drop every other member. Unity's
        /// JsonUtility also writes private fields marked [SerializeField], and it skips
        /// dictionaries and nested types without [Serializable], which System.Text.Json writes
        /// here.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), Assets.FieldOptions); }
        /// <summary>
        /// This reads the same public-field format, so private [SerializeField] fields keep their
        /// defaults, unlike Unity, which fills them from the JSON.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, Assets.FieldOptions); }
    }
}
