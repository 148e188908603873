/*
 * Base classes for the legacy XML readers: a shared result log, plus a dispatcher that sends each
 * attribute and child element of a node to a handler chosen by name. The generic subclass loads an
 * XmlDocument from a path or a stream, ignoring comments and DTDs. It then hands the document to
 * the abstract TryDeserialize that each concrete reader implements. Each public load starts a new
 * Result, so Errors reports only the latest load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

internal abstract class LegacyRhinoXmlFileSerializer
{
  protected LegacyRhinoXmlFileSerializer()
  {
  }

  public string FilePath { get; protected set; } = string.Empty;

  protected SerializerResult Result { get; set; } = new(Severity.Err);

  /// <summary>
  /// Falls back to an empty collection when Result is null; each Log overload recreates Result in
  /// that case.
  /// </summary>
  public IReadOnlyCollection<LogMessage> Errors => Result?.Messages ?? [];

  protected void Log(Exception ex)
  {
    Result ??= new(Severity.Err);
    Result.Log(ex);
  }

  protected void Log(string message)
  {
    Result ??= new(Severity.Err);
    Result.Log(message, Severity.Err);
  }

  protected void Log(string message, Severity severity)
  {
    Result ??= new(Severity.Err);
    Result.Log(message, severity);
  }

  protected void Log(LogMessage message)
  {
    Result ??= new(Severity.Err);
    Result.Log(message);
  }

  protected void LogUnknown(XmlNode xmlNode)
  {
    Log($"{GetType().Name} : Element {xmlNode.Name} is Unknown");
  }

  #region static methods

  private const string COMMENT_NAME = "#comment";

  /// <summary>
  /// Without ordered names, attributes come straight from the node, but child nodes always pass
  /// through XmlUtils.InOrder. Names that have no handler go to Assert, which does nothing, so
  /// unknown entries are ignored.
  /// </summary>
  protected static void DeserializeWithInstructions(
    XmlNode node,
    Dictionary<string, Action<XmlAttribute>>? attribs = null,
    Dictionary<string, Action<XmlNode>>? properties = null,
    params string[] ordered)
  {
    IEnumerable<XmlAttribute> attrs = ordered.Length < 1 ? XmlUtils.Attribs(node) : XmlUtils.InOrder(XmlUtils.Attribs(node), ordered);

    foreach (var x in attrs)
    {
      if (attribs != null && attribs.TryGetValue(x.Name, out var m))
        m(x);
      else
        Assert(x);
    }

    foreach (var x in XmlUtils.InOrder(XmlUtils.Nodes(node), ordered))
    {
      // Comment nodes are skipped before the handler lookup.
      if (string.Equals(x.Name, COMMENT_NAME, StringComparison.OrdinalIgnoreCase))
        continue;

      else if (properties != null && properties.TryGetValue(x.Name, out var m))
        m(x);
      else
        Assert(x);
    }
  }

  /// <summary>
  /// Performs the same dispatch but passes data to every handler; unlike the non-generic form, it
  /// does not skip comment nodes.
  /// </summary>
  protected static void DeserializeWithInstructions<TNode>(
    XmlNode node,
    TNode data,
    Dictionary<string, Action<XmlAttribute, TNode>>? attribs = null,
    Dictionary<string, Action<XmlNode, TNode>>? properties = null,
    params string[] ordered)
  {
    IEnumerable<XmlAttribute> attrs = ordered.Length < 1 ? XmlUtils.Attribs(node) : XmlUtils.InOrder(XmlUtils.Attribs(node), ordered);

    foreach (var x in attrs)
    {
      if (attribs != null && attribs.TryGetValue(x.Name, out var m))
        m(x, data);
      else
        Assert(x);
    }

    foreach (var x in XmlUtils.InOrder(XmlUtils.Nodes(node), ordered))
    {
      if (properties != null && properties.TryGetValue(x.Name, out var m))
        m(x, data);
      else
        Assert(x);
    }
  }

  private static void Assert(XmlNode node) { }

  #endregion
}

internal abstract class LegacyRhinoXmlFileSerializer<TFile> : LegacyRhinoXmlFileSerializer where TFile : LegacyRhinoXmlFile, new()
{
  protected LegacyRhinoXmlFileSerializer()
  {
  }

  public abstract SerializerResult TryDeserialize(string filePath, XmlDocument doc, out TFile file);

  public abstract SerializerResult TryResolveReferences();

  public SerializerResult TryDeserialize(string filePath, out TFile file)
  {
    // A fresh result for each load keeps errors from an earlier file out of this one.
    Result = new(Severity.Err);

    FilePath = filePath;

    file = new();

    try
    {
      XmlReaderSettings readerSettings = new() { IgnoreComments = true, DtdProcessing = DtdProcessing.Ignore };

      XmlDocument doc = new();

      using CancellationTokenSource cts = new();

      // The read is cancelled after 1500 ms; a failed read is logged and returned without parsing.
      cts.CancelAfter(1500);
      if (ReadWriteStream.Read(filePath, stream =>
      {
        using XmlReader reader = XmlReader.Create(stream, readerSettings);
        doc.Load(reader);
      }, cts.Token) is Err<WriteStamp, IReadError> e)
      {
        Result.Log(e.ToString(), Severity.Err);
        return Result;
      }

      return TryDeserialize(filePath, doc, out file);
    }
    catch (Exception ex)
    {
      // Any exception, including one from the concrete reader, is logged here, and file keeps the
      // empty instance created above.
      Log(ex);
    }

    return Result;
  }

  public SerializerResult TryDeserialize(Stream stream, out TFile file)
  {
    Result = new(Severity.Err);

    try
    {
      XmlReaderSettings readerSettings = new() { IgnoreComments = true, DtdProcessing = DtdProcessing.Ignore };

      XmlDocument doc = new();

      using (XmlReader reader = XmlReader.Create(stream, readerSettings))
        doc.Load(reader);

      // A stream has no path, so the concrete reader gets an empty one and FilePath is left
      // unchanged.
      return TryDeserialize(string.Empty, doc, out file);
    }
    catch (Exception ex)
    {
      Log(ex);
    }

    // The out parameter must also be assigned on the exception path.
    file = new();
    return Result;
  }
}
