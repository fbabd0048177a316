// Stand-in for the FullSerializer plug-in (namespace IxlaZo.FullSerializer): fsData, the JSON
// parser and printer and fsSerializer, handing on to Newtonsoft.Json. Like FullSerializer, it
// reads and writes public fields and properties and [SerializeField] private fields, and enums by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace IxlaZo.FullSerializer
{
    public struct fsAotVersionInfo
    {
    }

    public struct fsResult
    {
        private readonly string _error;

        private fsResult(string error) { _error = error; }

        public static fsResult Success { get { return new fsResult(null); } }
        public static fsResult Fail(string error) { return new fsResult(error); }

        public bool Succeeded { get { return _error == null; } }
        public bool Failed { get { return _error != null; } }

        /// <summary>
        /// This stub keeps no warnings, so only a failure throws here; in FullSerializer a result
        /// that succeeded with warnings throws too.
        /// </summary>
        public fsResult AssertSuccessWithoutWarnings()
        {
            if (Failed) throw new Exception(_error);
            return this;
        }
    }

    public sealed class fsData
    {
        internal readonly JToken Token;

        internal fsData(JToken token) { Token = token; }

        public Dictionary<string, fsData> AsDictionary
        {
            get
            {
                JObject o = Token as JObject;
                if (o == null) throw new InvalidCastException("fsData is not a dictionary: " + Token.Type);
                // This builds a new dictionary on each call, so adding or changing entries leaves
                // this data unchanged, unlike FullSerializer, where the returned dictionary is the
                // data itself.
                return o.Properties().ToDictionary(p => p.Name, p => new fsData(p.Value));
            }
        }

        public override string ToString() { return fsJsonPrinter.CompressedJson(this); }
    }

    public static class fsJsonParser
    {
        public static fsData Parse(string input)
        {
            return new fsData(JToken.Parse(input));
        }
    }

    public static class fsJsonPrinter
    {
        public static string PrettyJson(fsData data) { return data.Token.ToString(Formatting.Indented); }

        public static string CompressedJson(fsData data) { return data.Token.ToString(Formatting.None); }
    }

    public class fsSerializer
    {
        private sealed class MemberResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = base.GetSerializableMembers(objectType);
                members.AddRange(objectType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SerializeField), true)));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo) p.Readable = p.Writable = true;
                return p;
            }
        }

        private readonly JsonSerializer _json = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new MemberResolver(),
            Converters = { new StringEnumConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        });

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            data = null;
            try
            {
                data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, _json));
                return fsResult.Success;
            }
            catch (JsonException e)
            {
                return fsResult.Fail("Serializing " + storageType.Name + " failed: " + e.Message);
            }
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try
            {
                result = data.Token.ToObject(storageType, _json);
                return fsResult.Success;
            }
            catch (Exception e) when (e is JsonException || e is ArgumentException || e is FormatException)
            {
                return fsResult.Fail("Deserializing " + storageType.Name + " failed: " + e.Message);
            }
        }
    }
}
