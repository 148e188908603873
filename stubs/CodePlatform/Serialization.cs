// Stand-in for the scripting platform's serialization (readers/writers over JSON) and platform registry types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Rhino.Runtime.Code.Execution;

namespace Rhino.Runtime.Code.Serialization
{
  public interface ISerializable
  {
    void Read(IReader reader);
    void Write(IWriter writer);
  }

  /// <summary>Marks the constructor the reader uses to create an object before Read.</summary>
  [AttributeUsage(AttributeTargets.Constructor)]
  public sealed class DataConstructorAttribute : Attribute { }

  public interface IPrimitiveReader<T> : IDisposable
  {
    bool TryRead(out T value);
  }

  public interface IReader
  {
    string ReadString(string key);
    int ReadInt32(string key);
    Version ReadVersion(string key);
    T ReadObject<T>(string key) where T : ISerializable;
    bool TryReadArray<T>(string key, out T[] values) where T : ISerializable;
    IPrimitiveReader<T> ToPrimitive<T>();
  }

  public interface IWriter
  {
    void WriteString(string key, string value);
    void WriteInt32(string key, int value);
    void WriteVersion(string key, Version value);
    void WriteObject<T>(string key, T value) where T : ISerializable;
    void WriteArray<T>(string key, IEnumerable<T> values) where T : ISerializable;
    void WritePrimitive(string value);
  }
}

namespace Rhino.Runtime.Code.Serialization.Json
{
  /// <summary>Reads and writes <see cref="ISerializable"/> objects as JSON.</summary>
  public static class JsonStream
  {
    public static T Read<T>(string json) where T : ISerializable => (T)JsonNodeReader.Create(typeof(T), JsonNode.Parse(json));

    public static string Write(ISerializable value, JsonSerializerOptions options)
    {
      var w = new JsonNodeWriter();
      value.Write(w);
      return w.Node.ToJsonString(options);
    }

    sealed class Primitive<T> : IPrimitiveReader<T>
    {
      readonly JsonNode _node;
      public Primitive(JsonNode node) { _node = node; }
      public bool TryRead(out T value)
      {
        value = default;
        if (_node is JsonValue v && v.TryGetValue(out T t)) { value = t; return true; }
        return false;
      }
      public void Dispose() { }
    }

    sealed class JsonNodeReader : IReader
    {
      readonly JsonNode _node;
      JsonNodeReader(JsonNode node) { _node = node; }

      public static object Create(Type type, JsonNode node)
      {
        var ctor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
          .OrderByDescending(c => c.GetCustomAttribute<DataConstructorAttribute>() != null).First(c => c.GetParameters().Length == 0);
        var obj = (ISerializable)ctor.Invoke(null);
        obj.Read(new JsonNodeReader(node));
        return obj;
      }

      JsonNode Get(string key) => (_node as JsonObject)?[key];
      public string ReadString(string key) => Get(key)?.GetValue<string>();
      public int ReadInt32(string key) => Get(key)?.GetValue<int>() ?? 0;
      public Version ReadVersion(string key) => Version.TryParse(ReadString(key) ?? string.Empty, out var v) ? v : null;
      public T ReadObject<T>(string key) where T : ISerializable => Get(key) is JsonNode n ? (T)Create(typeof(T), n) : default;
      public bool TryReadArray<T>(string key, out T[] values) where T : ISerializable
      {
        values = null;
        if (!(Get(key) is JsonArray a)) return false;
        values = a.Select(n => (T)Create(typeof(T), n)).ToArray();
        return true;
      }
      public IPrimitiveReader<T> ToPrimitive<T>() => new Primitive<T>(_node);
    }

    sealed class JsonNodeWriter : IWriter
    {
      public JsonNode Node { get; private set; } = new JsonObject();
      JsonObject Obj => (JsonObject)Node;
      static JsonNode Of(ISerializable value)
      {
        var w = new JsonNodeWriter();
        value.Write(w);
        return w.Node;
      }
      public void WriteString(string key, string value) => Obj[key] = value;
      public void WriteInt32(string key, int value) => Obj[key] = value;
      public void WriteVersion(string key, Version value) => Obj[key] = value?.ToString();
      public void WriteObject<T>(string key, T value) where T : ISerializable => Obj[key] = value == null ? null : Of(value);
      public void WriteArray<T>(string key, IEnumerable<T> values) where T : ISerializable => Obj[key] = new JsonArray(values.Select(v => Of(v)).ToArray());
      public void WritePrimitive(string value) => Node = JsonValue.Create(value);
    }
  }
}

namespace Rhino.Runtime.Code.Platform
{
  public sealed class PlatformIdentity
  {
    public string Domain { get; }
    public Version Version { get; }
    public PlatformIdentity(string domain, Version version) { Domain = domain; Version = version; }
    public override string ToString() => $"{Domain}@{Version}";
  }

  /// <summary>A platform scripts run in (the host application or a plugin) and the assemblies it offers.</summary>
  public interface IPlatform
  {
    PlatformIdentity Id { get; }
    IEnumerable<CompileReference> GetReferences(TargetFramework framework);
  }
}
