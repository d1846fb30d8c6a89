// Stand-in for the Unity engine: JsonUtility on System.Text.Json with Unity's rules, and the serialized-field reflection shared with prefabs and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Public and [SerializeField] fields only: no properties, no dictionaries, enums as numbers.
    /// Null strings are written as "", null [Serializable] objects as empty ones, null lists as [].
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null)
            {
                return "";
            }
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, options))
            {
                WriteObject(w, obj, 0);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        /// <summary>Unknown keys are ignored; afterwards no [Serializable], list or array field is null.</summary>
        public static T FromJson<T>(string json)
        {
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json ?? "");
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                // Unlike Unity, which throws ArgumentException when T is a MonoBehaviour or
                // ScriptableObject, this stub creates an instance of T with
                // Activator.CreateInstance and fills it like any other type.
                object o = Serial.New(typeof(T));
                Serial.ReadInto(o, doc.RootElement, null);
                Fill(o, 0);
                return (T)o;
            }
        }

        static void Fill(object o, int depth)
        {
            if (o == null || depth > 10)
            {
                return;
            }
            foreach (FieldInfo f in Serial.Fields(o.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v == null && (Serial.IsList(t) || Serial.IsPlain(t)))
                {
                    f.SetValue(o, v = Serial.New(t));
                }
                if (v is IList list)
                {
                    foreach (object x in list)
                    {
                        if (x != null && Serial.IsPlain(x.GetType()))
                        {
                            Fill(x, depth + 1);
                        }
                    }
                }
                else if (v != null && !t.IsValueType && Serial.IsPlain(t))
                {
                    Fill(v, depth + 1);
                }
            }
        }

        static bool Supported(Type t)
        {
            // Unity serializes neither nested lists nor jagged arrays, but here the element check
            // recurses, so a field such as List<List<int>> or int[][] counts as supported and is
            // written as nested arrays. Fields holding engine Object references are left out
            // entirely here, whereas Unity writes them as {"instanceID": n}.
            return t == typeof(string) || t.IsPrimitive || t.IsEnum || Serial.IsPlain(t) || (Serial.IsList(t) && Supported(Serial.Element(t)));
        }

        static void WriteObject(Utf8JsonWriter w, object o, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Serial.Fields(o.GetType()).Where(f => depth < 10 && Supported(f.FieldType)))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(o), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string))
            {
                w.WriteStringValue((string)v ?? "");
            }
            else if (t == typeof(bool))
            {
                w.WriteBooleanValue((bool)v);
            }
            else if (t == typeof(float))
            {
                w.WriteNumberValue((float)v);
            }
            else if (t == typeof(double))
            {
                w.WriteNumberValue((double)v);
            }
            else if (t.IsPrimitive || t.IsEnum)
            {
                w.WriteNumberValue(Convert.ToDecimal(v, CultureInfo.InvariantCulture));
            }
            else if (Serial.IsList(t))
            {
                w.WriteStartArray();
                foreach (object x in (IList)v ?? new object[0])
                {
                    WriteValue(w, x, Serial.Element(t), depth);
                }
                w.WriteEndArray();
            }
            else
            {
                WriteObject(w, v ?? Serial.New(t), depth);
            }
        }
    }

    /// <summary>Unity's serialization rules, for JsonUtility, prefabs and Instantiate.</summary>
    static class Serial
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public and [SerializeField] instance fields, base classes first; not readonly or [NonSerialized].</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (!fields.TryGetValue(type, out FieldInfo[] found))
            {
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                found = chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    .ToArray();
                fields[type] = found;
            }
            return found;
        }

        /// <summary>A [Serializable] class or struct of the game's or the stand-ins' own (or any UnityEvent).</summary>
        internal static bool IsPlain(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && t.Assembly != typeof(object).Assembly
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEventBase).IsAssignableFrom(t));
        }

        internal static bool IsList(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        internal static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        internal static object New(Type t) => t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);

        internal static void ReadInto(object o, JsonElement e, Func<JsonElement, Type, object> refs)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = Fields(o.GetType()).FirstOrDefault(x => x.Name == p.Name);
                if (f != null)
                {
                    f.SetValue(o, Read(p.Value, f.FieldType, f.GetValue(o), refs));
                }
            }
        }

        /// <summary>
        /// A JSON value as type t; cur is the value it replaces. Object references go through refs
        /// (prefabs only; JsonUtility leaves them). Prefabs also write vectors and colours as arrays,
        /// UnityEvents as [target, method, argument] calls and dictionaries as objects.
        /// </summary>
        internal static object Read(JsonElement e, Type t, object cur, Func<JsonElement, Type, object> refs)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                return refs == null ? cur : refs(e, t);
            }
            switch (e.ValueKind)
            {
                case JsonValueKind.String:
                    return t == typeof(string) ? e.GetString() : t.IsEnum ? Enum.Parse(t, e.GetString()) : cur;
                case JsonValueKind.Number:
                    if (t.IsEnum)
                    {
                        return Enum.ToObject(t, e.GetInt64());
                    }
                    if (t == typeof(string))
                    {
                        return e.GetRawText();
                    }
                    return t.IsPrimitive && t != typeof(bool) ? Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture) : cur;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return t == typeof(bool) ? e.GetBoolean() : cur;
                case JsonValueKind.Array:
                    return ReadArray(e, t, cur, refs);
                case JsonValueKind.Object:
                    if (refs != null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                    {
                        var d = (IDictionary)New(t);
                        foreach (JsonProperty p in e.EnumerateObject())
                        {
                            d[p.Name] = Read(p.Value, t.GetGenericArguments()[1], null, refs);
                        }
                        return d;
                    }
                    if (IsPlain(t))
                    {
                        object o = cur ?? New(t);
                        ReadInto(o, e, refs);
                        return o;
                    }
                    return cur;
                default:
                    return t.IsValueType ? cur : null;
            }
        }

        static object ReadArray(JsonElement e, Type t, object cur, Func<JsonElement, Type, object> refs)
        {
            JsonElement[] items = e.EnumerateArray().ToArray();
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                var ev = (UnityEventBase)(cur ?? New(t));
                foreach (JsonElement c in items)
                {
                    int n = c.GetArrayLength();
                    ev.calls.Add(new PersistentCall
                    {
                        target = refs?.Invoke(c[0], typeof(GameObject)) as GameObject,
                        method = c[1].GetString(),
                        hasArgument = n > 2,
                        argument = n < 3 ? null : c[2].ValueKind == JsonValueKind.String ? c[2].GetString() : c[2].ValueKind == JsonValueKind.Number ? c[2].GetDouble() : (object)c[2].GetBoolean()
                    });
                }
                return ev;
            }
            if (IsList(t))
            {
                Type et = Element(t);
                object[] values = items.Select(x => Read(x, et, null, refs)).ToArray();
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(et, values.Length);
                    Array.Copy(values, a, values.Length);
                    return a;
                }
                var list = (IList)New(t);
                foreach (object v in values)
                {
                    list.Add(v);
                }
                return list;
            }
            if (t.IsValueType && !t.IsPrimitive)
            {
                object o = cur ?? New(t);
                FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                for (int i = 0; i < items.Length && i < fs.Length; i++)
                {
                    fs[i].SetValue(o, Convert.ChangeType(items[i].GetDouble(), fs[i].FieldType, CultureInfo.InvariantCulture));
                }
                return o;
            }
            return cur;
        }
    }
}
