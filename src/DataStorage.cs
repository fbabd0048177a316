/*
 * Turns objects into indented JSON and back with one shared settings object, and wraps file access
 * around it. Loading returns null instead of throwing for a missing file, empty text, an IO error
 * or a JSON error, and logs the last two. Storing creates the folder first. The settings combine
 * three parts: a resolver that picks fields the Unity way, a binder that shortens the type names
 * of the SaveData assembly, and converters for hierarchy children and for enums written as names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>
/// Reads and writes objects as JSON files. Fields are saved as Unity saves them (public and
/// [SerializeField] ones), SaveData subclasses carry their type name ("$type"), and the children of
/// a HierarchyData node, keyed by node, are written as a list of nodes with their area index.
/// </summary>
public static class DataStorage
{
    /// <summary>
    /// Every load and store shares these settings, so files written here read back with the same
    /// type names and field rules. TypeNameHandling.Auto writes "$type" only where a value's type
    /// differs from its declared type, for example a DockData held in a SaveData field.
    /// </summary>
    private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Auto,
        SerializationBinder = new GameTypeBinder(),
        ContractResolver = new FieldContractResolver(),
        Converters = { new HierarchyChildrenConverter(), new StringEnumConverter() },
        Formatting = Formatting.Indented
    };

    /// <summary>
    /// Null when the file is missing or cannot be read.
    /// </summary>
    public static object LoadObjectFromFile(string path, Type type)
    {
        if (!File.Exists(path))
        {
            return null;
        }

        // Only IOException is caught here, and JSON errors are caught in LoadObjectFromString.
        // Other exception types pass to the caller.
        try
        {
            return LoadObjectFromString(File.ReadAllText(path), type);
        }
        catch (IOException e)
        {
            Debug.LogError("Cannot read " + path + ": " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Null when the text is empty or is not JSON of the type.
    /// </summary>
    public static object LoadObjectFromString(string json, Type type)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        try
        {
            return JsonConvert.DeserializeObject(json, type, settings);
        }
        catch (JsonException e)
        {
            Debug.LogError("Cannot read " + type.Name + " data: " + e.Message);
            return null;
        }
    }

    public static void StoreObjectToFile(object data, string path)
    {
        // GetDirectoryName gives an empty string for a bare file name, and then no folder is
        // created.
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        // WriteAllText replaces any file already at the path.
        File.WriteAllText(path, JsonConvert.SerializeObject(data, settings));
    }

    public static void DeleteFile(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Public and [SerializeField] fields only; objects without a parameterless constructor are
    /// made empty and filled from the file, as Unity does.
    /// </summary>
    private class FieldContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<Type> chain = new List<Type>();
            // Walks up from the type, stopping before object or ValueType. Each type is inserted
            // at the front, so base-class fields come first in the JSON, for example SaveData's
            // fields before DockData.Position.
            for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }

            List<MemberInfo> members = new List<MemberInfo>();
            foreach (Type t in chain)
            {
                // DeclaredOnly is combined with the walk through the chain because GetFields on a
                // derived type does not return private fields of its base classes.
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A public field, or a private field with [SerializeField], is kept unless it
                    // is marked [NonSerialized]. Properties are never serialized.
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        members.Add(field);
                    }
                }
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            // Forces private [SerializeField] fields such as BaseItemData._price to be both read
            // and written.
            property.Readable = true;
            property.Writable = true;
            return property;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            // A class with only parameterised constructors, such as a SaveData subclass that takes
            // a base data, is created without running any constructor or field initializer. Its
            // fields that are missing from the JSON keep their defaults: null, 0 or false.
            if (!objectType.IsValueType && objectType.GetConstructor(Type.EmptyTypes) == null)
            {
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                contract.DefaultCreatorNonPublic = false;
            }
            return contract;
        }
    }

    /// <summary>
    /// Types of the game are named without their assembly ("AnimalSaveData").
    /// </summary>
    private class GameTypeBinder : ISerializationBinder
    {
        public Type BindToType(string assemblyName, string typeName)
        {
            // A null assembly name, as BindToName writes for the game's own types, is looked up in
            // SaveData's assembly. The true argument makes an unknown name throw instead of
            // returning null.
            return assemblyName == null ? typeof(SaveData).Assembly.GetType(typeName, true) : Type.GetType(typeName + ", " + assemblyName, true);
        }

        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            // Types from other assemblies keep their short assembly name.
            assemblyName = serializedType.Assembly == typeof(SaveData).Assembly ? null : serializedType.Assembly.GetName().Name;
            typeName = serializedType.FullName;
        }
    }

    /// <summary>
    /// Writes each child as { "dataId", "area", "children" }.
    /// </summary>
    private class HierarchyChildrenConverter : JsonConverter<Dictionary<HierarchyData, int>>
    {
        public override void WriteJson(JsonWriter writer, Dictionary<HierarchyData, int> value, JsonSerializer serializer)
        {
            // The dictionary's keys are the nodes, so each node is written inline as an array
            // element rather than as a property name. Elements follow the dictionary's enumeration
            // order.
            writer.WriteStartArray();
            foreach (KeyValuePair<HierarchyData, int> child in value)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("dataId");
                writer.WriteValue(child.Key.dataId);
                writer.WritePropertyName("area");
                writer.WriteValue(child.Value);
                writer.WritePropertyName("children");
                // A null child dictionary is written as an empty array. This call passes back
                // through the serializer, which uses this converter again for the next level down.
                serializer.Serialize(writer, child.Key.children ?? new Dictionary<HierarchyData, int>());
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }

        public override Dictionary<HierarchyData, int> ReadJson(JsonReader reader, Type objectType, Dictionary<HierarchyData, int> existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A null token gives an empty dictionary, never null.
            Dictionary<HierarchyData, int> children = new Dictionary<HierarchyData, int>();
            if (reader.TokenType == JsonToken.Null)
            {
                return children;
            }

            foreach (JToken token in JArray.Load(reader))
            {
                HierarchyData child = new HierarchyData();
                child.dataId = (string)token["dataId"];
                JToken grandChildren = token["children"];
                if (grandChildren != null)
                {
                    // When the "children" property is missing, the child keeps the empty
                    // dictionary made by its constructor.
                    child.children = grandChildren.ToObject<Dictionary<HierarchyData, int>>(serializer);
                }
                // When the "area" property is missing, the area reads as 0.
                children.Add(child, (int?)token["area"] ?? 0);
            }
            return children;
        }
    }
}
