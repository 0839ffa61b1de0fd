// Stand-in for the Unity engine (UnityEngine): JsonUtility, on System.Text.Json with Unity's field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // As Unity: public instance fields only (no properties, no static/readonly/[NonSerialized]),
        // of serializable types; enums as numbers.
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { KeepUnityFields } }
        };

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        // Sets the fields named in the text; the others keep their values. Malformed text throws.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentException("objectToOverwrite is null");
            }
            try
            {
                // Null or empty text throws here, as a parse error turned into ArgumentException
                // below, while Unity returns at once for it and leaves the object unchanged.
                using (JsonDocument document = JsonDocument.Parse(json ?? ""))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        throw new ArgumentException("JSON must represent an object type.");
                    }
                    Type type = objectToOverwrite.GetType();
                    foreach (JsonProperty property in document.RootElement.EnumerateObject())
                    {
                        FieldInfo field = type.GetField(property.Name, BindingFlags.Public | BindingFlags.Instance);
                        if (field != null && Serialized(field))
                        {
                            field.SetValue(objectToOverwrite, property.Value.Deserialize(field.FieldType, options));
                        }
                    }
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        static void KeepUnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                FieldInfo field = info.Properties[i].AttributeProvider as FieldInfo;
                if (field == null || !Serialized(field))
                {
                    info.Properties.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Unity also keeps non-public fields marked [SerializeField]; this test takes public
        /// fields only, so such fields are neither written nor read here.
        /// </summary>
        static bool Serialized(FieldInfo field)
        {
            return field.IsPublic && !field.IsStatic && !field.IsInitOnly
                && !field.IsDefined(typeof(NonSerializedAttribute), false)
                && SerializableType(field.FieldType);
        }

        // Primitives, enums, strings, [Serializable] classes and structs, and arrays or List<T> of those.
        static bool SerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && SerializableType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return SerializableType(type.GetGenericArguments()[0]);
            }
            if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)
                || typeof(IEnumerable).IsAssignableFrom(type) || type.IsAbstract)
            {
                return false;
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
